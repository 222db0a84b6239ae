/// <summary>
/// Test build switches. isActive is false in a release build; the force flags are toggled from
/// the Setup screen's test rows, which are shown only in a test build.
/// </summary>
public static class TestVersion
{
	public static readonly bool isActive = false;
	public static bool forceDay = false;
	public static bool forceNight = false;
	public static bool forceRain = false;
	public static bool forceCollapse = false;
}
