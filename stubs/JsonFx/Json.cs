// Stand-in for the JsonFx plug-in (JsonFx.Json): hands on to System.Text.Json, names matched
// case-insensitively; empty text gives default(T).
using System.Text.Json;

namespace JsonFx.Json
{
	public static class JsonReader
	{
		static readonly JsonSerializerOptions options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };

		public static T Deserialize<T>(string text)
		{
			return string.IsNullOrWhiteSpace(text) ? default(T) : JsonSerializer.Deserialize<T>(text, options);
		}
	}

	public static class JsonWriter
	{
		public static string Serialize(object value) { return JsonSerializer.Serialize(value); }
	}
}
