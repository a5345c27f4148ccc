/*
 * Stand-in for the TinyJson library (not served by any registry here): FromJson and ToJson on
 * public fields, done by System.Text.Json. Like the library, text that does not parse gives the
 * type's default rather than an exception.
 */
using System.Text.Json;

namespace TinyJson
{
  public static class JSONParser
  {
    static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
    public static T FromJson<T>(this string json)
    {
      try { return JsonSerializer.Deserialize<T>(json, options); }
      catch (JsonException) { return default; }
    }
    internal static JsonSerializerOptions Options => options;
  }

  public static class JSONWriter
  {
    public static string ToJson(object item) => JsonSerializer.Serialize(item, item?.GetType() ?? typeof(object), JSONParser.Options);
  }
}
