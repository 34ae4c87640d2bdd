// The program's folders: the start sets the user data folder, where the settings database, the
// downloaded projects and the demo project live.
public static class Globals
{
	/// <summary>
	/// Must be set before BuildDemoScene, which joins it with the separator.
	/// </summary>
	public static string DirectoryUserData { get; set; }
	public static char DirectorySeparatorChar { get { return System.IO.Path.DirectorySeparatorChar; } }
}
