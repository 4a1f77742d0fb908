/*
 * The start: registers the scene builders with the engine stand-in, opens LoadingScene, then
 * runs one command a line from standard input (see Shell). --seed N makes a run repeatable.
 */
using System;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		int seed = Array.IndexOf(args, "--seed");
		if (seed >= 0)
		{
			UnityEngine.Random.InitState(int.Parse(args[seed + 1]));
		}
		Engine.SetScreen(480, 854);
		MenuScenes.Register();
		PlayScene.Register();
		Shell shell = new Shell(Console.Out);
		Engine.LoadScene("LoadingScene");
		string line;
		while ((line = Console.ReadLine()) != null && shell.Execute(line))
		{
		}
		return 0;
	}
}
