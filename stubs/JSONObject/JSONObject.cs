// Stand-in for the JSON object library's JSONObject: a parsed JSON value whose objects keep their
// keys and values in file order; System.Text.Json does the parsing.
using System.Collections.Generic;
using System.Text.Json;

/// <summary>
/// One JSON value. An object has keys and list (its values, in the same order), an array has only
/// list, a string has str; ToString gives the value's JSON text, strings with their quotes.
/// </summary>
public class JSONObject
{
    public List<JSONObject> list;
    public List<string> keys;
    public string str;
    string json;

    public JSONObject(string str)
    {
        using (var document = JsonDocument.Parse(str))
        {
            Read(document.RootElement);
        }
    }

    JSONObject(JsonElement element)
    {
        Read(element);
    }

    void Read(JsonElement element)
    {
        json = element.GetRawText();
        if (element.ValueKind == JsonValueKind.Object)
        {
            keys = new List<string>();
            list = new List<JSONObject>();
            foreach (var property in element.EnumerateObject())
            {
                keys.Add(property.Name);
                list.Add(new JSONObject(property.Value));
            }
        }
        else if (element.ValueKind == JsonValueKind.Array)
        {
            list = new List<JSONObject>();
            foreach (var item in element.EnumerateArray())
            {
                list.Add(new JSONObject(item));
            }
        }
        else if (element.ValueKind == JsonValueKind.String)
        {
            str = element.GetString();
        }
    }

    /// <summary>The value under name in an object; null when there is none.</summary>
    public JSONObject GetField(string name)
    {
        int index = keys == null ? -1 : keys.IndexOf(name);
        return index < 0 ? null : list[index];
    }

    public override string ToString()
    {
        return json;
    }
}
