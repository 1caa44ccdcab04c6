// The build's flags: this is the full Google Play build.
public class Globals
{
	public static bool isGoogleBuild = true;
	public static bool isNookBuild = false;
	public static bool isKindleBuild = false;
	public static bool isRetailBuild = false;
	public static bool isLimitedBuild = false;

	// The level packs' asset version (DistrictInfo passes it as the download cache version).
	public static int saveVersion = 1;
}
