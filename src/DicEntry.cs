/*
 * Turns JSON text into a tree of DicEntry and back. FromJson parses with System.Text.Json, and
 * FromElement walks the elements recursively, filling the field that matches each one and
 * recording its Kind. ToJson walks the tree through Write, which reads only the field of that
 * recorded Kind.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

/// <summary>
/// One value of the settings or the saved globals: a dictionary (d), a list (l), a string (s), a
/// number (i and f) or a flag (b). Read from and written to JSON.
/// </summary>
public class DicEntry
{
	enum Kind { NUMBER, FLOAT, BOOL, STRING, LIST, DICTIONARY }

	public Dictionary<string, DicEntry> d;
	public List<DicEntry> l;
	public string s;
	public int i;
	public float f;
	public bool b;

	private Kind pKind;

	/// <summary>
	/// Fills both number fields. pKind keeps its default, the first member NUMBER, so ToJson writes
	/// i.
	/// </summary>
	public DicEntry(int anInt)
	{
		i = anInt;
		f = anInt;
	}

	public DicEntry(Dictionary<string, DicEntry> aDictionary)
	{
		d = aDictionary;
		pKind = Kind.DICTIONARY;
	}

	public static DicEntry FromJson(string aJson)
	{
		// FromElement reads each value out into fields before the parsed document is disposed.
		using (JsonDocument tDocument = JsonDocument.Parse(aJson))
		{
			return FromElement(tDocument.RootElement);
		}
	}

	static DicEntry FromElement(JsonElement anElement)
	{
		DicEntry tEntry = new DicEntry(0);
		switch (anElement.ValueKind)
		{
		case JsonValueKind.Object:
			tEntry.pKind = Kind.DICTIONARY;
			tEntry.d = new Dictionary<string, DicEntry>();
			foreach (JsonProperty tProperty in anElement.EnumerateObject())
			{
				// A repeated key keeps its last value.
				tEntry.d[tProperty.Name] = FromElement(tProperty.Value);
			}
			break;
		case JsonValueKind.Array:
			tEntry.pKind = Kind.LIST;
			tEntry.l = new List<DicEntry>();
			foreach (JsonElement tItem in anElement.EnumerateArray())
			{
				tEntry.l.Add(FromElement(tItem));
			}
			break;
		case JsonValueKind.String:
			tEntry.pKind = Kind.STRING;
			tEntry.s = anElement.GetString();
			break;
		case JsonValueKind.True:
		case JsonValueKind.False:
			tEntry.pKind = Kind.BOOL;
			tEntry.b = anElement.GetBoolean();
			break;
		default:
			// Any other kind is read as a number. 2.5 gives f 2.5, i 2 and FLOAT, and is written
			// back as 2.5. 3 gives f 3, i 3 and NUMBER, and is written back from i as 3.
			tEntry.f = (float)anElement.GetDouble();
			tEntry.i = (int)tEntry.f;
			tEntry.pKind = (tEntry.i == tEntry.f) ? Kind.NUMBER : Kind.FLOAT;
			break;
		}
		return tEntry;
	}

	public string ToJson()
	{
		using (MemoryStream tStream = new MemoryStream())
		{
			// The writer must be disposed, which flushes it, before the stream is read, or
			// buffered output would be missing.
			using (Utf8JsonWriter tWriter = new Utf8JsonWriter(tStream, new JsonWriterOptions { Indented = true }))
			{
				Write(tWriter);
			}
			return Encoding.UTF8.GetString(tStream.ToArray());
		}
	}

	void Write(Utf8JsonWriter aWriter)
	{
		// Only the field of pKind is written, so setting another field of an entry changes nothing
		// in the JSON.
		switch (pKind)
		{
		case Kind.DICTIONARY:
			aWriter.WriteStartObject();
			foreach (KeyValuePair<string, DicEntry> kvp in d)
			{
				aWriter.WritePropertyName(kvp.Key);
				kvp.Value.Write(aWriter);
			}
			aWriter.WriteEndObject();
			break;
		case Kind.LIST:
			aWriter.WriteStartArray();
			foreach (DicEntry tItem in l)
			{
				tItem.Write(aWriter);
			}
			aWriter.WriteEndArray();
			break;
		case Kind.STRING:
			aWriter.WriteStringValue(s);
			break;
		case Kind.BOOL:
			aWriter.WriteBooleanValue(b);
			break;
		case Kind.FLOAT:
			aWriter.WriteNumberValue(f);
			break;
		default:
			aWriter.WriteNumberValue(i);
			break;
		}
	}
}
