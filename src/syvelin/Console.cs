namespace syvelin
{
	// The project's log: what the program reports goes to the standard error of the player.
	public static class Console
	{
		public static void WriteLine(object obj)
		{
			System.Console.Error.WriteLine(obj);
		}
	}
}
