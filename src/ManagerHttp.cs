/*
 * Coroutines that download a URL with WWW and pass the callback the text or bytes, or null when
 * the request reported an error.
 */
using System;
using System.Collections;
using UnityEngine;

public class ManagerHttp
{
    public static IEnumerator GetText(string url, Action<string> callback)
    {
        WWW www = new WWW(url);
        yield return www;
        callback(www.error == null ? www.text : null);
        www.Dispose();
    }

    public static IEnumerator GetBytes(string url, Action<byte[]> callback)
    {
        WWW www = new WWW(url);
        yield return www;
        callback(www.error == null ? www.bytes : null);
        www.Dispose();
    }
}
