/*
 * The play scene's commands and view.
 */
using System.IO;

public static class PlayCommands
{
	public static bool Execute(string command, float[] n, TextWriter output) => false;

	public static void ShowBoard(TextWriter output) { }
}
