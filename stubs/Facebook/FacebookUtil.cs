// Stand-in for the Facebook helper that builds picture addresses and reads Graph API answers (real JSON parsing).
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

public static class FacebookUtil
{
	public static string GetPictureURL (string facebookID, int width, int height)
	{
		return "/" + facebookID + "/picture?width=" + width + "&height=" + height;
	}

	public static Dictionary<string, string> DeserializeJSONProfile (string response)
	{
		return ((Dictionary<string, object>)Parse (response)).ToDictionary (p => p.Key, p => p.Value?.ToString ());
	}

	public static List<object> DeserializeScores (string response)
	{
		return (List<object>)((Dictionary<string, object>)Parse (response)) ["data"];
	}

	static object Parse (string json)
	{
		using (JsonDocument document = JsonDocument.Parse (json))
			return Convert (document.RootElement);
	}

	static object Convert (JsonElement e)
	{
		switch (e.ValueKind) {
		case JsonValueKind.Object:
			return e.EnumerateObject ().ToDictionary (p => p.Name, p => Convert (p.Value));
		case JsonValueKind.Array:
			return e.EnumerateArray ().Select (Convert).ToList ();
		case JsonValueKind.String:
			return e.GetString ();
		case JsonValueKind.Number:
			return e.TryGetInt64 (out long n) ? n : e.GetDouble ();
		case JsonValueKind.True:
		case JsonValueKind.False:
			return e.GetBoolean ();
		default:
			return null;
		}
	}
}
