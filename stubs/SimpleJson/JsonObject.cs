// Stand-in for the SimpleJson library's JsonObject and JsonArray (the JSON values the Pomelo
// client hands to the game): a small real JSON reader and writer on System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace SimpleJson
{
	/// <summary>A JSON object: string keys in their order; ToString() is its JSON text.</summary>
	public class JsonObject : IDictionary<string, object>
	{
		/// <summary>
		/// Keeps keys in insertion order, which SimpleJson's Dictionary-backed JsonObject does not
		/// promise.
		/// </summary>
		private readonly OrderedDictionary<string, object> members = new OrderedDictionary<string, object>();

		public object this[string key] { get { return members[key]; } set { members[key] = value; } }
		public ICollection<string> Keys { get { return members.Keys; } }
		public ICollection<object> Values { get { return members.Values; } }
		public int Count { get { return members.Count; } }
		public bool IsReadOnly { get { return false; } }

		public void Add(string key, object value) { members.Add(key, value); }
		public bool ContainsKey(string key) { return members.ContainsKey(key); }
		public bool Remove(string key) { return members.Remove(key); }
		public bool TryGetValue(string key, out object value) { return members.TryGetValue(key, out value); }
		public void Add(KeyValuePair<string, object> item) { members.Add(item.Key, item.Value); }
		public void Clear() { members.Clear(); }
		public bool Contains(KeyValuePair<string, object> item) { return ((ICollection<KeyValuePair<string, object>>)members).Contains(item); }
		public void CopyTo(KeyValuePair<string, object>[] array, int arrayIndex) { ((ICollection<KeyValuePair<string, object>>)members).CopyTo(array, arrayIndex); }
		public bool Remove(KeyValuePair<string, object> item) { return ((ICollection<KeyValuePair<string, object>>)members).Remove(item); }
		public IEnumerator<KeyValuePair<string, object>> GetEnumerator() { return members.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return members.GetEnumerator(); }

		public override string ToString() { return Json.Write(this); }

		/// <summary>Reads JSON text whose top level is an object.</summary>
		public static JsonObject Parse(string json)
		{
			var value = Json.Read(json);
			var result = value as JsonObject;
			if (result == null) {
				throw new FormatException("JSON text is not an object: " + json);
			}
			return result;
		}
	}

	/// <summary>A JSON array; ToString() is its JSON text.</summary>
	public class JsonArray : List<object>
	{
		public override string ToString() { return Json.Write(this); }
	}

	/// <summary>The reader and writer behind JsonObject and JsonArray.</summary>
	public static class Json
	{
		private static readonly JsonWriterOptions writerOptions = new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		/// <summary>Objects become JsonObject, arrays JsonArray, integral numbers long, other numbers double.</summary>
		public static object Read(string json)
		{
			// Malformed text throws System.Text.Json's JsonException, where SimpleJson's
			// deserializer throws a SerializationException.
			using (var document = JsonDocument.Parse(json)) {
				return Convert(document.RootElement);
			}
		}

		private static object Convert(JsonElement element)
		{
			switch (element.ValueKind) {
			case JsonValueKind.Object:
				var obj = new JsonObject();
				foreach (var property in element.EnumerateObject()) {
					obj[property.Name] = Convert(property.Value);
				}
				return obj;
			case JsonValueKind.Array:
				var array = new JsonArray();
				foreach (var item in element.EnumerateArray()) {
					array.Add(Convert(item));
				}
				return array;
			case JsonValueKind.String:
				return element.GetString();
			case JsonValueKind.Number:
				long integral;
				if (element.TryGetInt64(out integral)) {
					return integral;
				}
				return element.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
			}
		}

		public static string Write(object value)
		{
			using (var stream = new MemoryStream()) {
				using (var writer = new Utf8JsonWriter(stream, writerOptions)) {
					WriteValue(writer, value);
				}
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		private static void WriteValue(Utf8JsonWriter writer, object value)
		{
			if (value == null) {
				writer.WriteNullValue();
			} else if (value is string) {
				writer.WriteStringValue((string)value);
			} else if (value is bool) {
				writer.WriteBooleanValue((bool)value);
			} else if (value is IDictionary<string, object>) {
				writer.WriteStartObject();
				foreach (var pair in (IDictionary<string, object>)value) {
					writer.WritePropertyName(pair.Key);
					WriteValue(writer, pair.Value);
				}
				writer.WriteEndObject();
			} else if (value is IEnumerable) {
				writer.WriteStartArray();
				foreach (var item in (IEnumerable)value) {
					WriteValue(writer, item);
				}
				writer.WriteEndArray();
			} else if (value is float || value is double || value is decimal) {
				writer.WriteNumberValue(System.Convert.ToDouble(value));
			} else if (value is ulong) {
				writer.WriteNumberValue((ulong)value);
			} else if (value is long || value is int || value is short || value is byte || value is sbyte || value is uint || value is ushort) {
				writer.WriteNumberValue(System.Convert.ToInt64(value));
			} else {
				writer.WriteStringValue(value.ToString());
			}
		}
	}
}
