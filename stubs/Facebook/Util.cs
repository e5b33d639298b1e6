// Stands in for the Facebook SDK's Util helpers: logging and reading graph answers.
using System.Collections.Generic;
using Facebook.MiniJSON;
using UnityEngine;

public static class Util
{
	public static void Log(string message)
	{
		Debug.Log(message);
	}

	public static void LogError(string message)
	{
		Debug.LogError(message);
	}

	public static List<object> DeserializeScores(string json)
	{
		Dictionary<string, object> d = Json.Deserialize(json) as Dictionary<string, object>;
		return d != null && d.TryGetValue("data", out object data) && data is List<object> l ? l : new List<object>();
	}

	public static Dictionary<string, string> DeserializeJSONProfile(string json)
	{
		Dictionary<string, string> profile = new Dictionary<string, string>();
		if (Json.Deserialize(json) is Dictionary<string, object> d)
			foreach (KeyValuePair<string, object> kv in d)
				profile[kv.Key] = kv.Value == null ? null : kv.Value.ToString();
		return profile;
	}

	public static string GetPictureURL(string facebookID, int? width = null, int? height = null, string type = null)
	{
		return "/" + facebookID + "/picture?redirect=false" + (type == null ? "" : "&type=" + type) + (width == null ? "" : "&width=" + width) + (height == null ? "" : "&height=" + height);
	}

	public static string DeserializePictureURLString(string response)
	{
		Dictionary<string, object> d = Json.Deserialize(response) as Dictionary<string, object>;
		return d != null && d.TryGetValue("data", out object data) && data is Dictionary<string, object> pic ? pic["url"] as string : null;
	}
}
