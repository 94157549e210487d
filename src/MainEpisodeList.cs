/*
 * Fetches the episode list JSON from the bundle server in a coroutine on AsyncHelper, reports
 * progress as it runs, and keeps the last successful result in Latest.
 */
using System;
using System.Collections;
using UnityEngine;
using NightTools.Core;
using NightTools.AssetBundleManagement;

public static class MainEpisodeList
{
    public static RalraniaEpisodeList Latest;

    public static void Request(Action<RalraniaEpisodeList> onComplete, Action<float> onProgress)
    {
        AsyncHelper.StartCoroutine(Download(onComplete, onProgress));
    }

    static IEnumerator Download(Action<RalraniaEpisodeList> onComplete, Action<float> onProgress)
    {
        var www = new WWW(AssetBundleManifestSingleton.instance.OdrUrl + "episodelist");
        // Reported once some has arrived, and when the answer is there: the first report ends the menu's waiting sweep.
        while (!www.isDone)
        {
            if (www.progress > 0)
            {
                onProgress(www.progress);
            }
            yield return null;
        }
        // A final report after the download, even when nothing was reported while it ran.
        onProgress(www.progress);
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogError("Episode list: " + www.error);
            ConnectionError.Show();
            // On error onComplete is never called and Latest keeps its earlier value.
            yield break;
        }
        Latest = JsonUtility.FromJson<RalraniaEpisodeList>(www.text);
        www.Dispose();
        onComplete(Latest);
    }
}
