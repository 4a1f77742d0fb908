// A run of the start program inside a test: a fresh engine, the host's scenes and its shell.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Game
{
	public readonly StringWriter Output = new StringWriter();
	public readonly Shell Shell;
	string prefs;

	/// <summary>A new run; with prefs, it keeps that earlier run's saved PlayerPrefs.</summary>
	public Game(Game earlier = null)
	{
		prefs = earlier?.prefs ?? Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefs);
		Engine.Reset();
		Engine.SetScreen(480, 854);
		UnityEngine.Random.InitState(7);
		MenuScenes.Register();
		PlayScene.Register();
		Shell = new Shell(Output);
		Console.SetOut(Output);
	}

	public Game Start(string scene = "LoadingScene")
	{
		Engine.LoadScene(scene);
		return this;
	}

	/// <summary>Runs the commands and returns what they printed.</summary>
	public string Run(params string[] lines)
	{
		int from = Output.GetStringBuilder().Length;
		foreach (string line in lines)
		{
			Shell.Execute(line);
		}
		return Output.ToString().Substring(from);
	}

	/// <summary>From the start to the map scene.</summary>
	public Game ToMap()
	{
		Start();
		Run("wait 2.1", "click Play", "wait 0.1");
		return this;
	}

	public static GameObject Find(string name) => Shell.Find(name);
}
