/// <summary>
/// Serializes any object to a JSON string with JsonFx's JsonWriter.
/// </summary>
public static class ObjectExtensions
{
	public static string ToJSON(this object obj)
	{
		return JsonFx.Json.JsonWriter.Serialize(obj);
	}
}
