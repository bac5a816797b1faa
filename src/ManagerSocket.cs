/*
 * Keeps a TCP connection to host and port and splits incoming bytes into frames. Each frame starts
 * with a two-byte length that counts the prefix itself, and frame bodies are appended to
 * protocols. LateUpdate drains the stream into a 4 KB buffer, and ParseRecvData consumes complete
 * frames and keeps any partial frame for the next read.
 */
using System.Net.Sockets;
using System;
using System.Collections.Generic;
using UnityEngine;

public class ManagerSocket : MonoBehaviour
{
    public string host;
    public int port;

    private TcpClient socket;
    private NetworkStream stream;

    private byte[] buf;
    /// <summary>
    /// Number of valid bytes at the start of buf.
    /// </summary>
    private int offset;

    List<byte[]> protocols;


    void Awake()
    {
        buf = new byte[1024 * 4];
        socket = new TcpClient();
        protocols = new List<byte[]>();
    }

    void Start()
    {
        socket.Connect(host, port);
        stream = socket.GetStream();
    }

    void OnDestroy()
    {
        socket.Close();
    }

    void LateUpdate()
    {
        while (stream.DataAvailable)
        {
            if (offset < buf.Length)
            {
                int n = stream.Read(buf, offset, buf.Length - offset);
                offset += n;
            }
            else
            {
                ParseRecvData();
            }
        }

        ParseRecvData();
    }

    void ParseRecvData()
    {
        // Local cursor into buf; it is separate from the field this.offset, which marks the end of
        // received data.
        int offset = 0;

        while ((this.offset - offset) >= 2)
        {
            // The length is read in machine byte order; for example, 5 means 3 body bytes follow.
            // A length below 2 or above the buffer size discards everything buffered.
            ushort want = BitConverter.ToUInt16(buf, offset);
            if (want < 2 || want > buf.Length)
            {
                this.offset = 0;
                return;
            }
            if ((this.offset - offset) >= want)
            {
                byte[] protocolData = new byte[want - 2];
                Array.Copy(buf, offset + 2, protocolData, 0, want - 2);
                protocols.Add(protocolData);

                offset += want;
            }
            else
            {
                break;
            }
        }

        if (offset > 0)
        {
            // Moves the unparsed tail to the front of buf.
            Array.Copy(buf, offset, buf, 0, this.offset - offset);
            this.offset -= offset;
        }
    }

    public void Send(byte[] data)
    {
        stream.Write(data, 0, data.Length);
    }
}
