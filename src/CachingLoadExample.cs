/*
 * Clears the asset-bundle cache on start, then loads one bundle by URL and version, from cache or
 * by download, and instantiates one asset from it.
 */
using UnityEngine;
using System.Collections;

public class CachingLoadExample : MonoBehaviour {

    void Start () {
        Caching.CleanCache();
        string URL= "https://dl.dropboxusercontent.com/Asset.unity3d.android.unity3d";
        StartCoroutine(DownloadAndCache("black", URL, 1));
    }

    public IEnumerator DownloadAndCache(string assetName, string url, int version = 1) {

        // LoadFromCacheOrDownload needs the cache system ready, so the coroutine waits one frame
        // at a time until it is.
        while (!Caching.ready) {
            yield return null;
        }

        using(WWW www = WWW.LoadFromCacheOrDownload(url, version))
        {

            Debug.Log ("p5:" + url);

            yield return www;

            if (www.error != null) {
                throw new System.Exception("WWWダウンロードにエラーがありました:" + www.error);
            }

            AssetBundle bundle = www.assetBundle;
            // An empty asset name instantiates the bundle's main asset instead of a named one.
            if (assetName == string.Empty) {

                Debug.Log ("p9");

                Instantiate(bundle.mainAsset);
            } else {

                Debug.Log ("p10:" + assetName);

                Instantiate(bundle.LoadAsset(assetName));
            }

            // Unload(false) releases the bundle but keeps objects already instantiated from it.
            bundle.Unload(false);
        }
     
        Debug.Log(Caching.IsVersionCached(url, 1));
        Debug.Log ("DownloadAndCache end");
    }
}
