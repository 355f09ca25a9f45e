/*
 * Parses JSON with System.Text.Json and fills a DataContainer through its Set, so parsed values
 * pass through the same normalization as any other caller's. Serialize walks a container's stored
 * values and writes them back as indented UTF-8 JSON. Read and ToValue recurse into nested objects
 * and arrays, and Write recurses the same way in the other direction.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace Sticky.Utils.Data
{
	/// <summary>
	/// Turns JSON (the Weave server's responses, the saved data packets) into DataContainers and back:
	/// an object becomes a container, a number a double, an array an array typed by its first element.
	/// </summary>
	public static class DataContainerJSONSerializer
	{
		public static DataContainer Deserialize(string json)
		{
			return Deserialize(json, new DataContainer());
		}

		/// <summary>
		/// Fills the given container with the keys of the JSON object.
		/// </summary>
		internal static T Deserialize<T>(string json, T container) where T : DataContainer
		{
			// Parse throws on malformed JSON, and Read needs an object at the root because
			// EnumerateObject throws for any other kind.
			using (JsonDocument document = JsonDocument.Parse(json))
			{
				return Read(document.RootElement, container);
			}
		}

		public static string Serialize(DataContainer container)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true }))
				{
					Write(writer, container);
				}
				// The writer is disposed first so that it flushes everything into the stream
				// before the bytes are read.
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		private static T Read<T>(JsonElement element, T container) where T : DataContainer
		{
			foreach (JsonProperty property in element.EnumerateObject())
			{
				container.Set(property.Name, ToValue(property.Value));
			}
			return container;
		}

		private static object ToValue(JsonElement element)
		{
			switch (element.ValueKind)
			{
				case JsonValueKind.Object:
					return Read(element, new DataContainer());
				case JsonValueKind.Array:
					object[] items = element.EnumerateArray().Select(ToValue).ToArray();
					// The array takes the type of its first item, so ["a","b"] becomes a string[],
					// while an empty array or one that starts with null becomes an object[].
					// Array.Copy throws if a later item has another type, as in [1,"a"].
					Array array = Array.CreateInstance(items.Length > 0 && items[0] != null ? items[0].GetType() : typeof(object), items.Length);
					Array.Copy(items, array, items.Length);
					return array;
				case JsonValueKind.String:
					return element.GetString();
				case JsonValueKind.Number:
					return element.GetDouble();
				case JsonValueKind.True:
				case JsonValueKind.False:
					return element.GetBoolean();
				default:
					return null;
			}
		}

		private static void Write(Utf8JsonWriter writer, object value)
		{
			if (value is DataContainer)
			{
				writer.WriteStartObject();
				foreach (KeyValuePair<string, object> pair in ((DataContainer)value).Values)
				{
					writer.WritePropertyName(pair.Key);
					Write(writer, pair.Value);
				}
				writer.WriteEndObject();
			}
			else if (value is Array)
			{
				writer.WriteStartArray();
				foreach (object item in (Array)value)
				{
					Write(writer, item);
				}
				writer.WriteEndArray();
			}
			else if (value is string)
			{
				writer.WriteStringValue((string)value);
			}
			else if (value is bool)
			{
				writer.WriteBooleanValue((bool)value);
			}
			else if (value is double)
			{
				writer.WriteNumberValue((double)value);
			}
			else
			{
				// Null, and any type not matched above, is written as JSON null.
				writer.WriteNullValue();
			}
		}
	}
}
