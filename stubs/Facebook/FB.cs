// Stands in for the Facebook SDK (v6 API): sign-in and graph answers for the user in Facebook/user.json, callbacks on a later frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Facebook;
using Facebook.MiniJSON;
using UnityEngine;

namespace Facebook
{
	public enum HttpMethod { GET, POST }
}

public delegate void FacebookDelegate(FBResult result);
public delegate void InitDelegate();
public delegate void HideUnityDelegate(bool isGameShown);

public class FBResult
{
	public string Text;
	public string Error;

	public FBResult(string text, string error = null)
	{
		Text = text;
		Error = error;
	}
}

public static class FB
{
	public static bool RefuseLogin;
	public static bool IsLoggedIn { get; private set; }
	public static string UserId { get { Load(); return IsLoggedIn ? (string)user["id"] : ""; } }
	public static string AppId { get { Load(); return appId; } }
	public static List<string[]> SentRequests { get; } = new List<string[]>();
	public static List<string> Posts { get; } = new List<string>();

	static Dictionary<string, object> user;
	static List<Dictionary<string, object>> friends;
	static int invitableCount;
	static string appId;
	static int sent;

	static void Load()
	{
		if (user != null)
			return;
		Dictionary<string, object> d = (Dictionary<string, object>)Json.Deserialize(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Facebook", "user.json")));
		appId = (string)d["appId"];
		user = (Dictionary<string, object>)d["user"];
		friends = ((List<object>)d["friends"]).Cast<Dictionary<string, object>>().ToList();
		invitableCount = Convert.ToInt32(d["invitableCount"]);
	}

	public static void Reset()
	{
		IsLoggedIn = false;
		RefuseLogin = false;
		user = null;
		Load();
		SentRequests.Clear();
		Posts.Clear();
		sent = 0;
	}

	static void Answer(FacebookDelegate callback, string text, string error = null)
	{
		FBResult result = new FBResult(text, error);
		Engine.NextFrame(() => { if (callback != null) callback(result); });
	}

	static Dictionary<string, object> Entry(Dictionary<string, object> f, string name)
	{
		return new Dictionary<string, object> { ["score"] = f["score"], ["user"] = new Dictionary<string, object> { ["id"] = f["id"], ["name"] = name } };
	}

	static string PictureUrl(string id)
	{
		return (GameServer.Current == null ? "" : GameServer.Current.Url) + id + "/picture";
	}

	public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null)
	{
		Load();
		Engine.NextFrame(() => { if (onInitComplete != null) onInitComplete(); });
	}

	/// <summary>
	/// Unlike the Facebook SDK, which shows its login dialog, this stub signs in on the next frame
	/// unless RefuseLogin is set, and ignores scope.
	/// </summary>
	public static void Login(string scope, FacebookDelegate callback)
	{
		Load();
		Engine.NextFrame(() => {
			FBResult result = new FBResult(null, "login refused");
			if (!RefuseLogin) {
				IsLoggedIn = true;
				result = new FBResult("{\"is_logged_in\":true,\"user_id\":\"" + user["id"] + "\"}");
			}
			if (callback != null)
				callback(result);
		});
	}

	public static void Logout()
	{
		IsLoggedIn = false;
	}

	/// <summary>
	/// Only five graph paths are answered, from user.json; the real SDK sends any query to
	/// Facebook, while here other paths, and any call made while signed out, get an error on the
	/// next frame.
	/// </summary>
	public static void API(string query, HttpMethod method, FacebookDelegate callback, Dictionary<string, string> formData = null)
	{
		Load();
		if (!IsLoggedIn) {
			Answer(callback, null, "not logged in");
			return;
		}
		string path = query.TrimStart('/').Split('?')[0];
		string me = (string)user["id"];
		if (path == "me/scores" && method == HttpMethod.POST && formData != null && long.TryParse(formData.GetValueOrDefault("score"), out long score)) {
			user["score"] = score;
			Answer(callback, "{\"success\":true}");
		} else if (path == "app/scores") {
			List<Dictionary<string, object>> list = friends.Select(f => Entry(f, (string)f["name"])).ToList();
			list.Add(Entry(user, user["first_name"] + " " + user["last_name"]));
			Answer(callback, Json.Serialize(new Dictionary<string, object> { ["data"] = list.OrderByDescending(e => Convert.ToInt64(e["score"])).ToList() }));
		} else if (path == "me") {
			Answer(callback, Json.Serialize(new[] { "id", "first_name", "last_name", "email", "gender" }.ToDictionary(k => k, k => user[k])));
		} else if (path == "me/invitable_friends") {
			List<object> list = new List<object>();
			for (int i = 1; i <= invitableCount; i++)
				list.Add(new Dictionary<string, object> { ["id"] = "inv" + i, ["name"] = "Friend " + i, ["picture"] = new Dictionary<string, object> { ["data"] = new Dictionary<string, object> { ["url"] = PictureUrl("inv" + i) } } });
			Answer(callback, Json.Serialize(new Dictionary<string, object> { ["data"] = list }));
		} else if (path.EndsWith("/picture")) {
			string id = path.Substring(0, path.Length - "/picture".Length);
			Answer(callback, Json.Serialize(new Dictionary<string, object> { ["data"] = new Dictionary<string, object> { ["url"] = PictureUrl(id == "me" ? me : id) } }));
		} else {
			Answer(callback, null, "unknown query: " + query);
		}
	}

	/// <summary>
	/// No dialog appears: the request goes at once to the given ids, or to every friend in
	/// user.json when none are given, and is recorded in SentRequests.
	/// </summary>
	public static void AppRequest(string message, string[] to = null, List<object> filters = null, string[] excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate callback = null)
	{
		Load();
		if (!IsLoggedIn) {
			Answer(callback, null, "not logged in");
			return;
		}
		string[] ids = to == null || to.Length == 0 ? friends.Select(f => (string)f["id"]).ToArray() : to.Where(id => id != null).ToArray();
		SentRequests.Add(ids);
		Debug.Log("Facebook request to " + ids.Length + " friends: " + message);
		Answer(callback, Json.Serialize(new Dictionary<string, object> { ["request"] = (500000000 + ++sent).ToString(), ["to"] = ids }));
	}

	public static void Feed(string toId = "", string link = "", string linkName = "", string linkCaption = "", string linkDescription = "", string picture = "", string mediaSource = "", string actionName = "", string actionLink = "", string reference = "", Dictionary<string, string[]> properties = null, FacebookDelegate callback = null)
	{
		Load();
		if (!IsLoggedIn) {
			Answer(callback, null, "not logged in");
			return;
		}
		Posts.Add(linkName);
		Debug.Log("Facebook post: " + linkName + " " + link);
		Answer(callback, "{\"id\":\"" + user["id"] + "_" + (700000000 + ++sent) + "\"}");
	}
}
