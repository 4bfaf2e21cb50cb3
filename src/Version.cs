/// <summary>
/// Holds the product name, version, build number and build id as static read-only strings.
/// </summary>
public class Version
{
	// To disable ctor
	private Version() {}

	// STATIC
	public static readonly string productName	= "Euclid";
	public static readonly string version 		= "1.1.6";
	public static readonly string buildNumber 	= "1.1.8.16";
	public static readonly string buildId 		= "1185";
}
