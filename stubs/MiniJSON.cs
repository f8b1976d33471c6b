// Stand-in for the MiniJSON library (MiniJSON.Json), which no package registry serves.
// Only the two members the panel calls, with the work done by Newtonsoft.Json.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MiniJSON
{
	public static class Json
	{
		/// <summary>
		/// Parses JSON text: an object becomes Dictionary&lt;string, object&gt;, an array
		/// List&lt;object&gt;, a value a long, double, string, bool or null. Text that is not JSON throws.
		/// </summary>
		public static object Deserialize(string json)
		{
			return ToObject(JsonConvert.DeserializeObject<JToken>(json, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None }));
		}

		static object ToObject(JToken token)
		{
			switch (token.Type) {
				case JTokenType.Object:
					return ((JObject)token).Properties().ToDictionary(p => p.Name, p => ToObject(p.Value));
				case JTokenType.Array:
					return token.Select(ToObject).ToList();
				default:
					return ((JValue)token).Value;
			}
		}

		public static string Serialize(object obj)
		{
			return JsonConvert.SerializeObject(obj);
		}
	}
}
