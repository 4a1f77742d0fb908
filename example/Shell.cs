/*
 * The player's hands and eyes: runs one typed command a line and prints what comes of it.
 * wait SECONDS, click NAME, drag X1 Y1 X2 Y2, key NAME, seed N, show; in the play scene also
 * swap X1 Y1 X2 Y2 and item NAME X Y. Scene changes, a quit and ads are printed as they happen.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Shell
{
	readonly TextWriter output;

	public Shell(TextWriter output)
	{
		this.output = output;
		Engine.SceneLoaded += scene => output.WriteLine("scene: " + scene);
	}

	/// <summary>Runs one command; false once the game has quit.</summary>
	public bool Execute(string line)
	{
		string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#"))
		{
			return true;
		}
		string rest = line.Trim().Substring(words[0].Length).Trim();
		float[] n = words.Skip(1).Select(w => float.TryParse(w, out float f) ? f : 0).ToArray();
		switch (words[0])
		{
			case "wait":
				Engine.Run(n[0]);
				break;
			case "seed":
				UnityEngine.Random.InitState((int)n[0]);
				break;
			case "key":
				Engine.KeyDown(Enum.TryParse(rest, out KeyCode key) ? key : KeyCode.None);
				Engine.Frame();
				break;
			case "click":
				Click(rest);
				break;
			case "drag":
				Drag(new Vector3(n[0], n[1]), new Vector3(n[2], n[3]));
				break;
			case "show":
				Show();
				break;
			default:
				if (!PlayCommands.Execute(words, n, output))
				{
					output.WriteLine("unknown command: " + words[0]);
				}
				break;
		}
		if (Engine.quit)
		{
			output.WriteLine("quit");
		}
		return !Engine.quit;
	}

	public static GameObject Find(string name) => Engine.Objects.FirstOrDefault(go => go.name == name && go.activeInHierarchy);

	void Click(string name)
	{
		GameObject go = Find(name);
		if (go == null)
		{
			output.WriteLine("no such object: " + name);
			return;
		}
		Button button = go.GetComponent<Button>();
		if (button != null)
		{
			if (button.enabled)
			{
				button.onClick.Invoke();
			}
			Engine.Frame();
			return;
		}
		Vector3 screen = Camera.main.WorldToScreenPoint(go.transform.position);
		if (screen.x < 0 || screen.y < 0 || screen.x > Screen.width || screen.y > Screen.height)
		{
			output.WriteLine("not on screen: " + name);
			return;
		}
		Tap(screen);
	}

	public static void Tap(Vector3 screen)
	{
		Engine.PointerMove(screen.x, screen.y);
		Engine.PointerDown();
		Engine.Frame();
		Engine.PointerUp();
		Engine.Frame();
	}

	/// <summary>Presses at from, moves to to over that many frames, and releases there.</summary>
	public static void Drag(Vector3 from, Vector3 to, int frames = 10)
	{
		Engine.PointerMove(from.x, from.y);
		Engine.PointerDown();
		Engine.Frame();
		for (int i = 1; i <= frames; i++)
		{
			Vector3 p = Vector3.Lerp(from, to, (float)i / frames);
			Engine.PointerMove(p.x, p.y);
			Engine.Frame();
		}
		Engine.PointerUp();
		Engine.Frame();
	}

	void Show()
	{
		output.WriteLine("scene " + Engine.sceneName);
		if (Engine.sceneName == "PlayScene")
		{
			PlayCommands.ShowBoard(output);
		}
		foreach (GameObject go in Engine.Objects.Where(go => go.activeInHierarchy && go.name != "" && InView(go)))
		{
			string shown = Shows(go);
			for (int i = 0; i < go.transform.childCount; i++)
			{
				GameObject part = go.transform.GetChild(i).gameObject;
				if (part.name == "" && part.activeInHierarchy)
				{
					shown += Shows(part);
				}
			}
			if (shown != "")
			{
				output.WriteLine("  " + go.name + ":" + shown);
			}
		}
		if (MusicController.Music != null)
		{
			AudioSource music = MusicController.Music.audiosource;
			output.WriteLine("  audio: music " + music.clip + (music.mute ? " (muted)" : "") + ", sound " + (SoundController.Sound.audiosource.mute ? "muted" : "on"));
		}
	}

	/// <summary>UI is always in view; a world object only within the camera's height.</summary>
	static bool InView(GameObject go)
	{
		Camera cam = Camera.main;
		return go.GetComponent<Text>() != null || go.GetComponent<Image>() != null || cam == null
			|| Math.Abs(go.transform.position.y - cam.transform.position.y) <= cam.orthographicSize;
	}

	static string Shows(GameObject go)
	{
		string s = "";
		if (go.GetComponent<Text>() is Text text && text.enabled) s += " \"" + text.text + "\"";
		if (go.GetComponent<TextMesh>() is TextMesh mesh) s += " \"" + mesh.text + "\"";
		if (go.GetComponent<Image>() is Image image && image.enabled && image.sprite != null)
		{
			s += " [" + image.sprite.name + "]" + (image.fillAmount < 1 ? " " + Math.Round(image.fillAmount * 100) + "%" : "");
		}
		if (Engine.sceneName != "PlayScene" && go.GetComponent<SpriteRenderer>() is SpriteRenderer r && r.enabled && r.sprite != null) s += " [" + r.sprite.name + "]";
		return s;
	}
}
