// Stand-in for the LumenWorks CSV reader (LumenWorks.Framework.IO.Csv.CsvReader)
// (not LumenWorks' code; written from the game's calls): quoted fields, "" escapes, commas and line breaks in quotes,
// unquoted fields trimmed, empty lines skipped, optional header row.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace LumenWorks.Framework.IO.Csv
{
    public class CsvReader : IDisposable
    {
        TextReader reader;
        List<string[]> rows = new List<string[]>();
        string[] headers;
        int row = -1;

        /// <summary>
        /// This stub parses the whole text into rows here, at construction. The LumenWorks reader
        /// instead reads records from the TextReader one at a time as ReadNextRecord asks for them.
        /// </summary>
        public CsvReader(TextReader reader, bool hasHeaders)
        {
            this.reader = reader;
            Parse(reader.ReadToEnd().TrimStart('\uFEFF'));
            if (hasHeaders && rows.Count > 0) { headers = rows[0]; rows.RemoveAt(0); }
        }

        public string[] GetFieldHeaders() { return headers; }
        public bool ReadNextRecord() { return ++row < rows.Count; }

        // A field missing from a short record reads as "".
        public string this[int field] { get { string[] r = rows[row]; return field < r.Length ? r[field] : ""; } }

        public void Dispose() { reader.Dispose(); }

        void Parse(string s)
        {
            List<string> fields = new List<string>();
            StringBuilder f = new StringBuilder();
            bool quoted = false, wasQuoted = false;
            for (int i = 0; i <= s.Length; i++)
            {
                char c = i < s.Length ? s[i] : '\n';
                if (quoted)
                {
                    if (c != '"' || i == s.Length) f.Append(c);
                    else if (i + 1 < s.Length && s[i + 1] == '"') { f.Append('"'); i++; }
                    else quoted = false;
                    continue;
                }
                if (c == '"' && f.ToString().Trim().Length == 0) { f.Clear(); quoted = wasQuoted = true; }
                else if (c == ',' || c == '\n' || c == '\r')
                {
                    fields.Add(wasQuoted ? f.ToString() : f.ToString().Trim());
                    f.Clear();
                    wasQuoted = false;
                    if (c == ',') continue;
                    if (c == '\r' && i + 1 < s.Length && s[i + 1] == '\n') i++;
                    if (fields.Count > 1 || fields[0].Length > 0) rows.Add(fields.ToArray());
                    fields.Clear();
                }
                else if (!wasQuoted) f.Append(c);
            }
        }
    }
}
