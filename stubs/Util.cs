// Stand-in for the Facebook SDK sample's Util: logging, picture paths and JSON parsing through System.Text.Json.
using System.Collections.Generic;
using System.Text;
using System.Text.Json;

public class Util
{
	public static void Log(string message)
	{
		UnityEngine.Debug.Log(message);
	}

	public static void LogError(string message)
	{
		UnityEngine.Debug.LogError(message);
	}

	public static string GetPictureURL(string facebookID, int? width = null, int? height = null, string type = null)
	{
		StringBuilder url = new StringBuilder("/" + facebookID + "/picture?");
		if (width.HasValue)
			url.Append("width=" + width.Value + "&");
		if (height.HasValue)
			url.Append("height=" + height.Value + "&");
		if (!string.IsNullOrEmpty(type))
			url.Append("type=" + type + "&");
		url.Append("redirect=false");
		return url.ToString();
	}

	public static Dictionary<string, string> DeserializeJSONProfile(string response)
	{
		Dictionary<string, string> profile = new Dictionary<string, string>();
		Dictionary<string, object> root = Parse(response) as Dictionary<string, object>;
		if (root == null)
			return profile;
		foreach (KeyValuePair<string, object> pair in root) {
			string text = pair.Value as string;
			if (text != null)
				profile[pair.Key] = text;
		}
		return profile;
	}

	public static List<object> DeserializeJSONFriends(string response)
	{
		Dictionary<string, object> friends = Field(Parse(response), "friends") as Dictionary<string, object>;
		List<object> data = Field(friends, "data") as List<object>;
		return data ?? new List<object>();
	}

	public static List<object> DeserializeScores(string response)
	{
		List<object> data = Field(Parse(response), "data") as List<object>;
		return data ?? new List<object>();
	}

	public static string DeserializePictureURLString(string response)
	{
		return Field(Field(Parse(response), "data"), "url") as string;
	}

	private static object Field(object obj, string name)
	{
		Dictionary<string, object> dict = obj as Dictionary<string, object>;
		object value;
		if (dict != null && dict.TryGetValue(name, out value))
			return value;
		return null;
	}

	private static object Parse(string json)
	{
		if (string.IsNullOrEmpty(json))
			return null;
		using (JsonDocument doc = JsonDocument.Parse(json)) {
			return Convert(doc.RootElement);
		}
	}

	private static object Convert(JsonElement element)
	{
		switch (element.ValueKind) {
		case JsonValueKind.Object:
			Dictionary<string, object> dict = new Dictionary<string, object>();
			foreach (JsonProperty property in element.EnumerateObject())
				dict[property.Name] = Convert(property.Value);
			return dict;
		case JsonValueKind.Array:
			List<object> list = new List<object>();
			foreach (JsonElement item in element.EnumerateArray())
				list.Add(Convert(item));
			return list;
		case JsonValueKind.String:
			return element.GetString();
		case JsonValueKind.Number:
			long number;
			if (element.TryGetInt64(out number))
				return number;
			return element.GetDouble();
		case JsonValueKind.True:
			return true;
		case JsonValueKind.False:
			return false;
		default:
			return null;
		}
	}
}
