// Stand-in for MiniJSON: Json.Deserialize gives Dictionary<string, object>/List<object>/string/long/double/bool/null, parsed by System.Text.Json.
using System.Collections.Generic;
using System.Text.Json;

namespace MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string _json)
		{
			if (_json == null)
			{
				return null;
			}
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(_json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
				{
					return toObject(doc.RootElement);
				}
			}
			catch (JsonException)
			{
				return null;
			}
		}

		static object toObject(JsonElement _e)
		{
			switch (_e.ValueKind)
			{
				case JsonValueKind.Object:
					Dictionary<string, object> d = new Dictionary<string, object>();
					foreach (JsonProperty p in _e.EnumerateObject())
					{
						d[p.Name] = toObject(p.Value);
					}
					return d;
				case JsonValueKind.Array:
					List<object> l = new List<object>();
					foreach (JsonElement i in _e.EnumerateArray())
					{
						l.Add(toObject(i));
					}
					return l;
				case JsonValueKind.String: return _e.GetString();
				case JsonValueKind.Number:
					long n;
					return _e.TryGetInt64(out n) ? n : (object)_e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
			}
			return null;
		}
	}
}
