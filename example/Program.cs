using UnityEngine;

// The host's part: a GameObject with the program's start, handed over to the player loop.
public static class Program
{
	public static void Main()
	{
		new GameObject("Eden", typeof(syvelinEdenMain));
		Player.Run(System.Console.In);
	}
}
