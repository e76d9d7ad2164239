/*
 * Boots the game, then runs commands from standard input.
 */
using System;

public static class Program
{
	public static void Main()
	{
		Player.Boot();
		Player.Run(Console.In);
	}
}
