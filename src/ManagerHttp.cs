using System;
using System.Collections;
using UnityEngine;

public class ManagerHttp
{
    public static IEnumerator GetText(string url, Action<string> callback)
    {
        WWW www = new WWW(url);
        yield return www;
        callback(www.text);
    }

    public static IEnumerator GetBytes(string url, Action<byte[]> callback)
    {
        WWW www = new WWW(url);
        yield return www;
        callback(www.bytes);
    }
}
