// Stand-in for the JSONObject plug-in (outside code that can't be had): a JSON value (object, array, string,
// number, boolean or null) built field by field or parsed from text, written back as compact JSON.
// Parsing is handed on to System.Text.Json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

public class JSONObject {
	public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

	public Type type = Type.NULL;
	public string str;
	private double number;
	private bool boolean;
	private readonly List<string> keys = new List<string>();
	private readonly List<JSONObject> list = new List<JSONObject>();

	public JSONObject(Type t) {
		type = t;
	}

	/// <summary>Parses JSON text; text that isn't JSON gives a NULL object.</summary>
	public JSONObject(string json) {
		try {
			using (JsonDocument document = JsonDocument.Parse(json))
				Read(document.RootElement);
		} catch (Exception) {
			type = Type.NULL;
		}
	}

	private JSONObject() {
	}

	public float n {
		get { return (float)number; }
	}

	public int Count {
		get { return list.Count; }
	}

	public JSONObject this[int index] {
		get { return list[index]; }
	}

	/// <summary>The field's value, or null when the object has no such field.</summary>
	public JSONObject this[string key] {
		get {
			int index = keys.IndexOf(key);
			return index < 0 ? null : list[index];
		}
	}

	private void Read(JsonElement element) {
		switch (element.ValueKind) {
			case JsonValueKind.Object:
				type = Type.OBJECT;
				foreach (JsonProperty property in element.EnumerateObject()) {
					var value = new JSONObject();
					value.Read(property.Value);
					keys.Add(property.Name);
					list.Add(value);
				}
				break;
			case JsonValueKind.Array:
				type = Type.ARRAY;
				foreach (JsonElement item in element.EnumerateArray()) {
					var value = new JSONObject();
					value.Read(item);
					list.Add(value);
				}
				break;
			case JsonValueKind.String:
				type = Type.STRING;
				str = element.GetString();
				break;
			case JsonValueKind.Number:
				type = Type.NUMBER;
				number = element.GetDouble();
				break;
			case JsonValueKind.True:
			case JsonValueKind.False:
				type = Type.BOOL;
				boolean = element.GetBoolean();
				break;
			default:
				type = Type.NULL;
				break;
		}
	}

	/// <summary>Appends an unnamed item: an object holding no named fields becomes a list.</summary>
	public void Add(JSONObject obj) {
		if (type == Type.NULL || (type == Type.OBJECT && keys.Count == 0))
			type = Type.ARRAY;
		list.Add(obj);
	}

	public void AddField(string name, JSONObject obj) {
		if (type == Type.NULL)
			type = Type.OBJECT;
		keys.Add(name);
		list.Add(obj);
	}

	public void AddField(string name, string val) {
		AddField(name, new JSONObject { type = Type.STRING, str = val });
	}

	public void AddField(string name, float val) {
		AddField(name, new JSONObject { type = Type.NUMBER, number = double.Parse(val.ToString("R", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture) });
	}

	public void AddField(string name, int val) {
		AddField(name, new JSONObject { type = Type.NUMBER, number = val });
	}

	public override string ToString() {
		var builder = new StringBuilder();
		Write(builder);
		return builder.ToString();
	}

	private void Write(StringBuilder builder) {
		switch (type) {
			case Type.OBJECT:
				builder.Append('{');
				for (int i = 0; i < list.Count; i++) {
					if (i > 0)
						builder.Append(',');
					builder.Append(JsonSerializer.Serialize(keys[i])).Append(':');
					list[i].Write(builder);
				}
				builder.Append('}');
				break;
			case Type.ARRAY:
				builder.Append('[');
				for (int i = 0; i < list.Count; i++) {
					if (i > 0)
						builder.Append(',');
					list[i].Write(builder);
				}
				builder.Append(']');
				break;
			case Type.STRING:
				builder.Append(str == null ? "null" : JsonSerializer.Serialize(str));
				break;
			case Type.NUMBER:
				builder.Append(number.ToString("R", CultureInfo.InvariantCulture));
				break;
			case Type.BOOL:
				builder.Append(boolean ? "true" : "false");
				break;
			default:
				builder.Append("null");
				break;
		}
	}
}
