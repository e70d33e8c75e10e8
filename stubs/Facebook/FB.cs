// Stand-in for the Facebook SDK, a sign-in service: one local player signs in (unless a test has told it to
// refuse), and FB.API is a small Graph API for that player, answering on the next frame as a network would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Web;
using UnityEngine;

namespace Facebook
{
	public enum HttpMethod
	{
		GET,
		POST
	}

	public delegate void InitDelegate ();

	public delegate void HideUnityDelegate (bool isGameShown);

	public delegate void FacebookDelegate (FBResult result);
}

public class FBResult
{
	public string Error;
	public string Text = "";
	public Texture2D Texture;
}

public static class FB
{
	public const string UserId = "10001";
	public const string UserName = "Local Player";
	/// <summary>Only a test sets this: the next logins are refused.</summary>
	public static bool refuseLogin;
	public static bool IsInitialized, IsLoggedIn;
	public static string AccessToken;
	public static Dictionary<string, long> scores = new Dictionary<string, long> ();
	public static List<byte[]> photos = new List<byte[]> ();
	public static List<string> requests = new List<string> ();
	/// <summary>Graph API calls answered; only a test reads it.</summary>
	public static int calls;
	static Facebook.HideUnityDelegate onHide;

	internal static void Reset ()
	{
		refuseLogin = IsInitialized = IsLoggedIn = false;
		AccessToken = null;
		scores.Clear ();
		photos.Clear ();
		requests.Clear ();
		calls = 0;
	}

	public static void Init (Facebook.InitDelegate onInit, Facebook.HideUnityDelegate onHideUnity)
	{
		IsInitialized = true;
		onHide = onHideUnity;
		onInit ();
	}

	/// <summary>The login dialog covers the game for one frame, with the hide callback around it.</summary>
	public static void LogInWithPublishPermissions (string scope, Facebook.FacebookDelegate callback)
	{
		onHide?.Invoke (false);
		Later (() => {
			IsLoggedIn = !refuseLogin;
			AccessToken = IsLoggedIn ? Guid.NewGuid ().ToString ("N") : null;
			onHide?.Invoke (true);
			return IsLoggedIn ? Answer (new { access_token = AccessToken }) : Refuse ("login refused");
		}, callback);
	}

	public static void API (string query, Facebook.HttpMethod method, Facebook.FacebookDelegate callback, Dictionary<string, string> formData = null)
	{
		Later (() => Graph (query, method, formData, null), callback);
	}

	public static void API (string query, Facebook.HttpMethod method, Facebook.FacebookDelegate callback, WWWForm formData)
	{
		Later (() => Graph (query, method, null, formData), callback);
	}

	public static void AppRequest (string message, Facebook.FacebookDelegate callback)
	{
		Later (() => {
			if (!IsLoggedIn)
				return Refuse ("not logged in");
			requests.Add (message);
			return Answer (new { request = requests.Count.ToString () });
		}, callback);
	}

	static FBResult Graph (string query, Facebook.HttpMethod method, Dictionary<string, string> form, WWWForm www)
	{
		calls++;
		if (!IsLoggedIn)
			return Refuse ("not logged in");
		string[] parts = query.TrimStart ('/').Split ('?');
		var args = HttpUtility.ParseQueryString (parts.Length > 1 ? parts [1] : "");
		string path = parts [0];
		if (method == Facebook.HttpMethod.GET && path == "me")
			return Answer (new { id = UserId, name = UserName });
		if (method == Facebook.HttpMethod.GET && (path == "me/picture" || path == UserId + "/picture"))
			return new FBResult { Texture = new Texture2D (int.Parse (args ["width"]), int.Parse (args ["height"])) { name = UserName } };
		if (method == Facebook.HttpMethod.POST && path == "me/scores" && form != null && long.TryParse (form ["score"], out long score)) {
			scores [UserId] = score;
			return Answer (new { success = true });
		}
		if (method == Facebook.HttpMethod.GET && path == "app/scores")
			return Answer (new { data = scores.OrderByDescending (s => s.Value).Select (s => new { score = s.Value, user = new { id = s.Key, name = UserName } }) });
		if (method == Facebook.HttpMethod.POST && path == "me/photos" && www != null && www.files.Count > 0) {
			photos.Add (www.files.Values.First ());
			return Answer (new { id = photos.Count.ToString () });
		}
		// Any other path or method is refused here, while the real Graph API answers far more.
		return Refuse ("unknown path " + query);
	}

	static FBResult Answer (object body)
	{
		return new FBResult { Text = JsonSerializer.Serialize (body) };
	}

	static FBResult Refuse (string error)
	{
		return new FBResult { Error = error };
	}

	static void Later (Func<FBResult> answer, Facebook.FacebookDelegate callback)
	{
		Host.Run (null, Reply ());

		IEnumerator Reply ()
		{
			yield return null;
			FBResult result = answer ();
			callback?.Invoke (result);
		}
	}
}
