/*
 * Shared loader for assets: Resources.Load wrappers plus a WWW download cache keyed by full URL.
 * Repeated or concurrent requests for the same URL share one WWW, and failed downloads are dropped
 * from the cache so they are retried. Asset-bundle and coroutine-based loads are built on LoadWWW
 * and CoroutineManager.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;

public class ManagerResource
{
    private readonly Dictionary<string, WWW> _dicCachedWWW;

    private ManagerResource()
    {
        _dicCachedWWW = new Dictionary<string, WWW>();
    }

    readonly private static ManagerResource sInstance = new ManagerResource();

    public static ManagerResource GetInstance()
    {
        return sInstance;
    }

    public void LoadRes<T>(string path, Action<T> callback) where T : UnityEngine.Object
    {
        callback(Resources.Load<T>(path));
    }

    public IEnumerator LoadWWW(string url, Action<WWW> callback)
    {
        if (url.IndexOf("://") < 0)
        {
            url = GetFullStreamingAssetsPath(url);
        }

        if (_dicCachedWWW.ContainsKey(url))
        {
            WWW init_www = _dicCachedWWW[url];
            // A finished entry still waits until the end of the frame, so in both branches the
            // callback runs only after a yield.
            if (init_www.isDone == true)
            {
                yield return new WaitForEndOfFrame();
            }
            else
            {
                yield return init_www;
            }
            callback(init_www);
        }
        else
        {
            WWW www = new WWW(url);
            // 把url相同的WWW缓存起来，使用相同的实例。
            _dicCachedWWW.Add(url, www);
            yield return www;
            // 失败的不留在缓存里，下次重新下载
            if (www.error != null)
            {
                _dicCachedWWW.Remove(url);
            }
            callback(www);
        }
    }

    public IEnumerator LoadFromAssetBundle<T>(string url, string name, Action<T> callback) where T : UnityEngine.Object
    {
        // Returns LoadWWW's enumerator unchanged, so nothing loads until the caller runs it as a
        // coroutine; a missing bundle gives the callback null.
        return LoadWWW(url, (www) =>
        {
            AssetBundle ab = www.assetBundle;
            T result = ab != null ? (T)ab.Load(name, typeof(T)) : null;
            callback(result);
        });
    }

    public void UnloadAsset(UnityEngine.Object assetToUnload)
    {
        Resources.UnloadAsset(assetToUnload);
    }

    public AsyncOperation UnloadUnusedAssets()
    {
        return Resources.UnloadUnusedAssets();
    }

    static string GetFullStreamingAssetsPath(string path)
    {
		return "jar:file://" + Application.dataPath + "!/assets/" + path;
    }

    public Coroutine LoadResource(string url, CoroutineParam param)
    {
        return Core.Managers.CoroutineManager.StartCoroutine(LoadResource_Impl(url, param));
    }

    IEnumerator LoadResource_Impl(string url, CoroutineParam param)
    {
        // The load is synchronous, and ret_obj is set before the coroutine ends, so callers yield
        // on the returned Coroutine and then read param.ret_obj.
        param.ret_obj =Resources.Load(url);
        yield break;
    }
}
