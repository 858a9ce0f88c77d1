// Stand-in for the MiniJSON2 library's JSON class, over System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace MiniJSON2
{
	/// <summary>A JSON object: values are string, long, double, bool, null, JSON or object[].</summary>
	public class JSON
	{
		// Text stays as it is (no \u escapes), as the device reads it.
		static readonly JsonWriterOptions opts = new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		public Dictionary<string, object> fields = new Dictionary<string, object>();

		public object this[string key]
		{
			get { object v; return fields.TryGetValue(key, out v) ? v : null; }
			set { fields[key] = value; }
		}

		public string serialized
		{
			get
			{
				MemoryStream ms = new MemoryStream();
				using (Utf8JsonWriter w = new Utf8JsonWriter(ms, opts))
					Write(w, this);
				return Encoding.UTF8.GetString(ms.ToArray());
			}
			set
			{
				using (JsonDocument doc = JsonDocument.Parse(value))
					fields = ((JSON)Read(doc.RootElement)).fields;
			}
		}

		public JSON ToJSON(string key)
		{
			return this[key] as JSON;
		}

		public T[] ToArray<T>(string key)
		{
			IList list = this[key] as IList;
			if (list == null)
				return null;
			T[] arr = new T[list.Count];
			for (int i = 0; i < arr.Length; i++)
				arr[i] = typeof(T) == typeof(string) ? (T)(object)Str(list[i])
					: (T)Convert.ChangeType(list[i], typeof(T), CultureInfo.InvariantCulture);
			return arr;
		}

		public string ToString(string key)
		{
			return Str(this[key]);
		}

		public override string ToString()
		{
			return serialized;
		}

		static string Str(object v)
		{
			if (v == null || v is string)
				return (string)v;
			if (v is IConvertible)
				return ((IConvertible)v).ToString(CultureInfo.InvariantCulture);
			MemoryStream ms = new MemoryStream();
			using (Utf8JsonWriter w = new Utf8JsonWriter(ms, opts))
				Write(w, v);
			return Encoding.UTF8.GetString(ms.ToArray());
		}

		static object Read(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					JSON js = new JSON();
					foreach (JsonProperty p in e.EnumerateObject())
						js.fields[p.Name] = Read(p.Value);
					return js;
				case JsonValueKind.Array:
					List<object> list = new List<object>();
					foreach (JsonElement item in e.EnumerateArray())
						list.Add(Read(item));
					return list.ToArray();
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number:
					long l;
					return e.TryGetInt64(out l) ? (object)l : e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}

		static void Write(Utf8JsonWriter w, object v)
		{
			if (v == null) w.WriteNullValue();
			else if (v is JSON) Write(w, ((JSON)v).fields);
			else if (v is string || v is char || v is Enum) w.WriteStringValue(v.ToString());
			else if (v is bool) w.WriteBooleanValue((bool)v);
			else if (v is IDictionary)
			{
				w.WriteStartObject();
				foreach (DictionaryEntry d in (IDictionary)v)
				{
					w.WritePropertyName(d.Key.ToString());
					Write(w, d.Value);
				}
				w.WriteEndObject();
			}
			else if (v is IEnumerable)
			{
				w.WriteStartArray();
				foreach (object item in (IEnumerable)v)
					Write(w, item);
				w.WriteEndArray();
			}
			else if (v is IConvertible)
				w.WriteRawValue(((IConvertible)v).ToString(CultureInfo.InvariantCulture));
			else w.WriteStringValue(v.ToString());
		}
	}
}
