/*
 * Helpers that the scene builders share: objects, placeholder sprites and clips, and buttons.
 * The sprites and clips are blank placeholders standing in for the game's art.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Build
{
	/// <summary>
	/// Sprites by name, shared by every builder for the life of the process, so the same name
	/// always yields the same Sprite object.
	/// </summary>
	static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

	/// <summary>
	/// With a null parent the object stays at the root; either way x, y and z are set as the local
	/// position, so they are relative to the parent, or world values when there is none.
	/// </summary>
	public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.SetParent(parent, false);
		}
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	public static Sprite Sprite(string name)
	{
		// A name is created once and then reused: asking twice for "star" returns the first
		// instance both times.
		if (!sprites.TryGetValue(name, out Sprite s))
		{
			sprites[name] = s = new Sprite(name);
		}
		return s;
	}

	/// <summary>
	/// Sprites("bg", 3) gives bg0, bg1 and bg2 through the cache; a count of 0 gives an empty
	/// array.
	/// </summary>
	public static Sprite[] Sprites(string prefix, int count)
	{
		Sprite[] list = new Sprite[count];
		for (int i = 0; i < count; i++)
		{
			list[i] = Sprite(prefix + i);
		}
		return list;
	}

	/// <summary>A clip that lasts its length and calls each (time, method, argument) event.</summary>
	public static AnimationClip Clip(string name, float length, params (float time, string method, int arg)[] events)
	{
		// Marked legacy because these clips also go to Animation components, not only to
		// controllers.
		AnimationClip clip = new AnimationClip { name = name, legacy = true };
		// A curve on no property the stand-in applies: it only gives the clip its length.
		clip.SetCurve(string.Empty, typeof(Transform), "length", AnimationCurve.Linear(0, 0, length, 0));
		foreach (var e in events)
		{
			// Each event calls its method with the int at its time; (0.4f, "Disable", 3) calls
			// Disable(3) at 0.4 seconds.
			clip.AddEvent(new AnimationEvent { time = e.time, functionName = e.method, intParameter = e.arg });
		}
		return clip;
	}

	public static Animation Animation(GameObject go, params AnimationClip[] clips)
	{
		Animation animation = go.AddComponent<Animation>();
		foreach (AnimationClip clip in clips)
		{
			animation.AddClip(clip, clip.name);
		}
		// The first clip is the one played by default; with no clips there is none.
		animation.clip = clips.Length > 0 ? clips[0] : null;
		return animation;
	}

	public static RuntimeAnimatorController Controller(params AnimationClip[] states)
	{
		RuntimeAnimatorController controller = new RuntimeAnimatorController();
		foreach (AnimationClip clip in states)
		{
			controller.states[clip.name] = clip;
		}
		// The first state is the entry state; an empty controller, as PlayScene makes several of,
		// has no default.
		controller.defaultState = states.Length > 0 ? states[0].name : null;
		return controller;
	}

	public static Animator Animator(GameObject go, RuntimeAnimatorController controller = null)
	{
		Animator animator = go.AddComponent<Animator>();
		animator.runtimeAnimatorController = controller;
		return animator;
	}

	public static Image Image(GameObject go, string sprite, float fill = 1f)
	{
		Image image = go.AddComponent<Image>();
		image.sprite = Sprite(sprite);
		image.fillAmount = fill;
		return image;
	}

	public static SpriteRenderer Renderer(GameObject go, string sprite)
	{
		SpriteRenderer r = go.AddComponent<SpriteRenderer>();
		// A null name gives a renderer with no sprite instead of reaching the cache, whose
		// dictionary rejects a null key.
		r.sprite = sprite == null ? null : Sprite(sprite);
		return r;
	}

	public static Text Text(GameObject go, string text = "")
	{
		Text t = go.AddComponent<Text>();
		t.text = text;
		return t;
	}

	public static GameObject Button(string name, Transform parent, UnityAction onClick)
	{
		GameObject go = Obj(name, parent);
		go.AddComponent<Button>().onClick.AddListener(onClick);
		return go;
	}

	public static BoxCollider2D Collider(GameObject go, float size, string tag = null)
	{
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.size = new Vector2(size, size);
		if (tag != null)
		{
			go.tag = tag;
		}
		return box;
	}

	public static Camera Camera(float y = 0)
	{
		// At z -10 the camera sits in front of objects at z 0, and the tag is what lets
		// Camera.main find it.
		GameObject go = Obj("Main Camera", null, 0, y, -10);
		go.tag = "MainCamera";
		return go.AddComponent<Camera>();
	}
}
