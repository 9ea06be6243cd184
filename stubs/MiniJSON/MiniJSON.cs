// Stand-in for MiniJSON (Prime31 style jsonEncode/jsonDecode), handing on to System.Text.Json. Decoding gives
// what MiniJSON's callers cast to: ArrayList for arrays, Hashtable for objects, double for numbers, string,
// bool and null; a text that is not JSON decodes to null, as MiniJSON does.
using System.Collections;
using System.Text.Json;

public class MiniJSON
{
	public static string jsonEncode(object json)
	{
		return JsonSerializer.Serialize(json, json == null ? typeof(object) : json.GetType());
	}

	public static object jsonDecode(string json)
	{
		try
		{
			using (JsonDocument doc = JsonDocument.Parse(json))
				return ToValue(doc.RootElement);
		}
		catch (JsonException)
		{
			return null;
		}
	}

	static object ToValue(JsonElement e)
	{
		switch (e.ValueKind)
		{
			case JsonValueKind.Array:
				ArrayList list = new ArrayList();
				foreach (JsonElement item in e.EnumerateArray()) list.Add(ToValue(item));
				return list;
			case JsonValueKind.Object:
				Hashtable table = new Hashtable();
				foreach (JsonProperty p in e.EnumerateObject()) table[p.Name] = ToValue(p.Value);
				return table;
			case JsonValueKind.Number: return e.GetDouble();
			case JsonValueKind.String: return e.GetString();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			default: return null;
		}
	}
}
