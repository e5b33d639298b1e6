// Stands in for Unity Ads (UnityEngine.Advertisements): no video unless a test sets videoAvailable; a shown one finishes on the next frame.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public static bool videoAvailable;

		public static bool IsReady(string zoneId)
		{
			return videoAvailable;
		}

		public static void Show(string zoneId, ShowOptions options)
		{
			ShowResult result = videoAvailable ? ShowResult.Finished : ShowResult.Failed;
			Debug.Log("Ad: Unity video " + result);
			Engine.NextFrame(() => { if (options != null && options.resultCallback != null) options.resultCallback(result); });
		}
	}
}
