using JsonFx.Json;

/// <summary>
/// JsonName maps the lower-case JSON keys error, title and details onto these properties.
/// </summary>
public class WarriorsErrorDTO
{
	/// <summary>
	/// Initializes a new instance of the <see cref="WarriorsErrorDTO"/> class.
	/// </summary>
	public WarriorsErrorDTO ()
	{

	}
	/// <summary>
	/// Get or set Error string.
	/// </summary>
	[JsonName ("error")]
	public string Error { get; set; }

	/// <summary>
	/// Get or set Title string.
	/// </summary>
	[JsonName ("title")]
	public string Title { get; set; }

	/// <summary>
	/// Get or set Details string.
	/// </summary>
	[JsonName ("details")]
	public string Details { get; set; }

	public override string ToString ()
	{
		// Null fields print as empty text.
		return string.Format ("[WarriorsErrorDTO: Error={0}, Title={1}, Details={2}]", Error, Title, Details);
	}
}
