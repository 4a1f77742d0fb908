/*
 * Builds in code the objects of PlayScene that the play scripts read, as the scene would hold
 * them: the board's layers, 64 cells, the jewel pool and the virus, Res with its placeholder
 * sprites and effect templates, EffectManager's pools, the items, the hearts, the intro panel,
 * the hint, the tutorial and the pause, game over and win panels. The effects' clips end in the
 * animation events that bring them back to their pools.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static class PlayScene
{
	public static void Register()
	{
		Engine.Register("PlayScene", Build);
	}

	/// <summary>
	/// Root for effect templates; Build sets it before the first Template call, which parents under
	/// it, so EffectPrefabs and the border templates must come after.
	/// </summary>
	static Transform templates;

	/// <summary>An effect template, kept out of the scene as a prefab is.</summary>
	static GameObject Template(string name) => Obj(name, templates);

	/// <summary>A pooled effect: a JewelCrash whose default clip ends in Disable(box).</summary>
	static JewelCrash Crash(string name, Transform parent, int box, params string[] states)
	{
		// The renderer takes the object's name as its sprite name.
		GameObject go = Obj(name, parent);
		Renderer(go, name);
		JewelCrash crash = go.AddComponent<JewelCrash>();
		List<AnimationClip> clips = new List<AnimationClip>();
		// With no states given, one state named play is used.
		foreach (string state in states.Length > 0 ? states : new[] { "play" })
		{
			clips.Add(Clip(state, 0.4f, (0.4f, "Disable", box)));
		}
		// The first clip is the controller's entry state, so an object with several states starts
		// in the first one.
		crash.animator = Animator(go, Controller(clips.ToArray()));
		return crash;
	}

	static void Build()
	{
		templates = Obj("Templates").transform;
		templates.gameObject.template = true;

		Camera();
		GameObject stage = Obj("Stage");
		stage.AddComponent<MultiResolution>();

		// The board's layers: 0 cells and jewels (it slides in), 1 birds and items, 2 effects, 3 scores.
		GribManager grib = Obj("GribManager").AddComponent<GribManager>();
		// Five slots: four layers under Stage and, in the last, the intro panel, which is not a
		// layer.
		grib.Parent = new Transform[5];
		for (int i = 0; i < 4; i++)
		{
			grib.Parent[i] = Obj("Layer" + i, stage.transform).transform;
		}
		GameObject intro = Obj("Intro", stage.transform, -543, 0);
		Image(Obj("IntroBox", intro.transform), "intro");
		Text(Obj("IntroText", intro.transform));
		Image(Obj("IntroBird", intro.transform), "intro-bird");
		Text(Obj("IntroTarget", intro.transform)).gameObject.SetActive(false);
		grib.Parent[4] = intro.transform;
		Transform board = grib.Parent[0];

		grib.Cells = new Cell[64];
		for (int i = 0; i < 64; i++)
		{
			// Cell i lies at column i % 8 and row i / 8, 0.59 apart, so index = x + y * 8, as the
			// board printout and the cell coordinates of swap and item assume; cell 10 is (2, 1)
			// at (1.18, 0.59).
			GameObject cell = Obj("Cell", board, i % 8 * 0.59f, i / 8 * 0.59f);
			cell.tag = Valuables.CELLTAG;
			Renderer(Obj("", cell.transform), "cell");
			grib.Cells[i] = cell.AddComponent<Cell>();
			grib.Cells[i].CellType = 1;
			// Every cell starts inactive and prints as -- until something enables it.
			cell.SetActive(false);
		}
		grib.JewelsBox = new List<Jewel>();
		// A pool of 120 jewels, each built inactive at y 4.8 on the board.
		for (int i = 0; i < 120; i++)
		{
			grib.JewelsBox.Add(Jewel(board, "Jewel"));
		}
		// The box sits three cells in on each axis (3 × 0.59 = 1.77) and at z -0.15 in front of
		// the board, then starts hidden.
		grib.boxSpriteRenderer = Renderer(Obj("Box", board, 1.77f, 1.77f, -0.15f), "box0");
		Animation(grib.boxSpriteRenderer.gameObject, Clip("lac", 1f));
		Animation(Obj("BoxLid", grib.boxSpriteRenderer.transform), Clip("box1", 1f), Clip("box2", 1f));
		grib.boxSpriteRenderer.gameObject.SetActive(false);

		Res res = Obj("Res").AddComponent<Res>();
		res.BG = Renderer(Obj("Background", null, 0, 0, 10), "bg0");
		res.BGSprite = Sprites("bg", 3);
		res.jewelSprites = Sprites("jewel", 7);
		res.EggSprites = Sprites("egg", 6);
		res.BirdSprites = Sprites("bird", 6);
		res.BirdCrySprites = Sprites("bird-cry", 6);
		res.CellSprites = Sprites("cell", 6);
		res.FzBoomSprites = Sprites("freeze", 6);
		res.BoomPowerSprite = Sprites("boom", 6);
		res.LightPowerSprite = Sprites("lightning", 6);
		res.ItemSprite = Sprites("item", 9);
		res.BoxSprites = Sprites("box", 4);
		res.EnergySprites = Sprites("energy", 6);
		res.RandomItemSprite = Sprites("gift", 3);
		res.SuperBird = Sprite("superbird");
		res.featherMaterial = new Material[6];
		res.eggMaterial = new Material[6];
		res.jewelsMaterial = new Material[6];
		for (int i = 0; i < 6; i++)
		{
			res.featherMaterial[i] = new Material("feather" + i);
			res.eggMaterial[i] = new Material("egg" + i);
			res.jewelsMaterial[i] = new Material("jewel" + i);
		}
		// Empty controllers: no states and no default state.
		res.runtimeAnimatorController = new RuntimeAnimatorController[9];
		for (int i = 0; i < 9; i++)
		{
			res.runtimeAnimatorController[i] = Controller();
		}
		res.CryruntimeAnimatorController = new RuntimeAnimatorController[6];
		for (int i = 0; i < 6; i++)
		{
			res.CryruntimeAnimatorController[i] = Controller();
		}
		res.BorderPrefabs = new GameObject[12];
		for (int i = 0; i < 12; i++)
		{
			res.BorderPrefabs[i] = Template("Border" + i);
			Renderer(res.BorderPrefabs[i], "border" + i);
		}
		res.EffectPrefabs = EffectPrefabs();

		EffectManager effects = Obj("EffectManager").AddComponent<EffectManager>();
		Effects(effects, grib, stage.transform);

		GameController game = Obj("GameController").AddComponent<GameController>();
		// The virus is built like a pooled jewel but kept out of JewelsBox.
		game.Virus = Jewel(board, "Virus");
		game.Virus.JewelType = 9;
		game.Virus.Render.sprite = Sprite("virus");
		// LifeBar becomes the Render's second child after Glow; the board printout reads child 1's
		// x scale times 3 as the virus's life, so the untouched scale of 1 prints VV3.
		Renderer(Obj("LifeBar", game.Virus.Render.transform), "virus-life");
		game.Virus.gameObject.SetActive(false);
		game.BlackPanel = Obj("BlackPanel");
		Items(game, grib.Parent[1]);

		Obj("Common").AddComponent<Common>();
		Obj("PLayerInfo").AddComponent<PLayerInfo>();

		Supporter supporter = Obj("Supporter").AddComponent<Supporter>();
		// Two hint markers on the board at z -1; the printout lists their cells while the first is
		// active.
		supporter.ObjRender = new GameObject[2];
		for (int i = 0; i < 2; i++)
		{
			supporter.ObjRender[i] = Obj("Hint", board, 0, 0, -1);
			Renderer(supporter.ObjRender[i], "hint");
			supporter.ObjRender[i].SetActive(false);
		}

		// Help sits at z -6; the printout names as tutorial cells the jewels whose local z is
		// below -6.
		GameObject helpObj = Obj("Help", null, 0, 0, -6);
		Renderer(Obj("HelpHand", helpObj.transform), "hand").gameObject.SetActive(false);
		Help help = helpObj.AddComponent<Help>();
		Renderer(helpObj, "help-dim").enabled = false;
		help.Panel = Renderer(Obj("HelpPanel", helpObj.transform, 0, 3.5f), "help0");
		help.Panel.gameObject.SetActive(false);
		help.PanelSprites = Sprites("help", 7);

		Panels();
	}

	static Jewel Jewel(Transform board, string name)
	{
		// Each jewel gets a 0.59 square collider, one cell wide, tagged as a jewel.
		GameObject go = Obj(name, board, 0, 4.8f);
		Collider(go, 0.59f, Valuables.JEWELTAG);
		Jewel jewel = go.AddComponent<Jewel>();
		GameObject render = Obj("Render", go.transform);
		jewel.Render = Renderer(render, null);
		jewel.RenderAnimator = Animator(render);
		// Glow is the Render's first child; the virus adds a second.
		Renderer(Obj("Glow", render.transform), null);
		jewel.amountRender = Obj("Amount", go.transform, 0.2f, -0.2f, -0.1f).AddComponent<TextMesh>();
		jewel.amountRender.gameObject.SetActive(false);
		go.SetActive(false);
		return jewel;
	}

	static GameObject[] EffectPrefabs()
	{
		// Twenty plain templates, each with a renderer named after its index; the lines below
		// replace or extend some of them.
		GameObject[] prefabs = new GameObject[20];
		for (int i = 0; i < 20; i++)
		{
			prefabs[i] = Template("Effect" + i);
			Renderer(prefabs[i], "effect" + i);
		}
		// 4: the "no more moves" banner, shown in the scene and hidden by its clip.
		prefabs[4] = Crash("NoMoreMoves", null, 99).gameObject;
		prefabs[4].SetActive(false);
		// Template 5 is tagged as ice, sits 0.05 in front and gets a collider one cell wide.
		prefabs[5].tag = Valuables.ICETAG;
		prefabs[5].transform.localPosition = new Vector3(0, 0, -0.05f);
		Collider(prefabs[5], 0.59f);
		prefabs[6] = Crash("BirdCrash", templates, 11).gameObject;
		// Template 7 gets an unnamed first child and a Counter text reading 3 as its second.
		Obj("", prefabs[7].transform);
		Obj("Counter", prefabs[7].transform).AddComponent<TextMesh>().text = "3";
		prefabs[10] = Crash("IceCrash", templates, 5).gameObject;
		Animation(prefabs[12], Clip("item", 0.3f));
		prefabs[14] = Crash("RocketFire", templates, 12).gameObject;
		// 15 and 17 take their states from Valuables.CrashTrigger instead of the single play
		// state.
		prefabs[15] = Crash("JewelCrash", templates, 0, Valuables.CrashTrigger).gameObject;
		Particles(prefabs[16]);
		prefabs[17] = Crash("EggCrash", templates, 50, Valuables.CrashTrigger).gameObject;
		// The egg crash holds an inactive particle Shell, as each pooled egg crash does below.
		Particles(Obj("Shell", prefabs[17].transform)).SetActive(false);
		prefabs[19] = Crash("Cross", templates, 11).gameObject;
		return prefabs;
	}

	static GameObject Particles(GameObject go)
	{
		go.AddComponent<ParticleSystem>();
		go.AddComponent<Renderer>();
		return go;
	}

	static void Effects(EffectManager effects, GribManager grib, Transform stage)
	{
		effects.mainParent = stage;
		effects.EffectParent = grib.Parent[2];
		Transform layer = grib.Parent[1];
		// Each pass adds one jewel crash and one score popup, 80 of each.
		for (int i = 0; i < 80; i++)
		{
			effects.JewelCrashBox.Add(Inactive(Crash("JewelCrash", effects.EffectParent, 0, Valuables.CrashTrigger)));
			// The score text is a child of an inactive holder, so it only shows once the holder is
			// activated; ScoreBox keeps the text, not the holder.
			GameObject holder = Obj("ScoreHolder", grib.Parent[3]);
			JewelCrash score = Obj("Points", holder.transform).AddComponent<JewelCrash>();
			score.Score = score.gameObject.AddComponent<TextMesh>();
			Animation(score.gameObject, Clip("Score", 0.6f, (0.6f, "Disable", 4)));
			holder.SetActive(false);
			effects.ScoreBox.Add(score);
		}
		// Twelve of each remaining pooled effect, each parented and hidden; Rocketfire and
		// EggCrashBox store GameObjects rather than components.
		for (int i = 0; i < 12; i++)
		{
			effects.BoomBox.Add(Inactive(Crash("Boom", effects.EffectParent, 1)));
			effects.BonusEffectBox.Add(Inactive(Crash("Bonus", effects.EffectParent, 2)));
			effects.SetBox.Add(Inactive(Crash("Set", effects.EffectParent, 3)));
			effects.IceCrashBox.Add(Inactive(Crash("IceCrash", effects.EffectParent, 5)));
			effects.Rocketfire.Add(Inactive(Crash("RocketFire", effects.EffectParent, 12)).gameObject);
			effects.EggCrashBox.Add(Inactive(Crash("EggCrash", effects.EffectParent, 50, Valuables.CrashTrigger)).gameObject);
			// EggCrashBox[i] is the egg crash added in this pass only if the list was empty before
			// the loop.
			Particles(Obj("Shell", effects.EggCrashBox[i].transform)).SetActive(false);
			GameObject feather = Particles(Obj("Feathers", effects.EffectParent));
			feather.SetActive(false);
			effects.BirdEscapeObj.Add(feather);
			GameObject item = Obj("ItemEffect", stage);
			Renderer(item, null);
			Animation(item, Clip("item", 0.3f));
			item.SetActive(false);
			effects.ItemEffectBox.Add(item);
			GameObject bird = Obj("FlyingBird", layer);
			Renderer(bird, "bird");
			BirdFlying flying = bird.AddComponent<BirdFlying>();
			flying.animator = Animator(bird, Controller(Clip("vang", 0.3f)));
			bird.SetActive(false);
			effects.birdFlyingBox.Add(flying);
		}
		// Two unnamed children are added first; the 40 magic effects all go under child 0, parked
		// at (10, 10, -3).
		effects.magicEffectParent = Obj("MagicEffects", layer).transform;
		Obj("", effects.magicEffectParent);
		Obj("", effects.magicEffectParent);
		for (int i = 0; i < 40; i++)
		{
			GameObject magic = Obj("Magic", effects.magicEffectParent.GetChild(0), 10, 10, -3);
			MagicEffect m = magic.AddComponent<MagicEffect>();
			m.Render = Renderer(magic, null);
			Particles(Obj("", magic.transform));
			magic.SetActive(false);
			effects.magicEffect.Add(m);
		}
		effects.Trap = Obj("Trap", stage, 0, 2.5f, -1).transform;
		Animation(effects.Trap.gameObject, Clip("trap", 0.8f));
		// Four hearts at x -2.2 + 0.5 i, that is -2.2, -1.7, -1.2 and -0.7, at y 4.3; only the
		// first three are hearts, the fourth a frame, and the printout counts only those three.
		effects.Hearts = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			effects.Hearts[i] = Obj("Heart" + (i + 1), null, -2.2f + i * 0.5f, 4.3f);
			Renderer(effects.Hearts[i], i < 3 ? "heart" : "heart-frame");
			Animator(effects.Hearts[i], Controller(Clip("Heart", 0.3f), Clip("heart1", 0.3f)));
			effects.Hearts[i].SetActive(false);
		}
		// The energy image starts at fill 0, printed by the board view as 0%, and its animator
		// starts disabled.
		effects.SuperBirdEnergy = Image(Obj("Energy", null, 2.1f, 4.3f), "superbird", 0);
		Animator(effects.SuperBirdEnergy.gameObject).enabled = false;
		// Index 0, ready, starts hidden; index 1, charging, stays active.
		effects.superBirdEffect = new[] { Obj("SuperBirdReady"), Obj("SuperBirdCharging") };
		effects.superBirdEffect[0].SetActive(false);
		effects.UIText = new[] { Text(Obj("Score")), Text(Obj("Birds")), Text(Obj("Level")) };
		effects.Tesla = new[] { Obj("Tesla", layer, 2, 4.8f, -2), Obj("TeslaStrike", layer, 2, 4.8f, -2) };
		effects.Tesla[0].SetActive(false);
		effects.ItemAnimation = new GameObject[5];
		effects.ItemAnimation[0] = Obj("SuperBirdFlight", layer);
		effects.ItemAnimation[0].AddComponent<SuperBird>();
		effects.ItemAnimation[1] = Obj("Hammer", stage);
		effects.ItemAnimation[1].AddComponent<Hammer>();
		// The hammer's one clip calls HammerActive at 0.3 s and HammerEnding at its 0.6 s end.
		Animator(effects.ItemAnimation[1], Controller(Clip("hammer", 0.6f, (0.3f, "HammerActive", 0), (0.6f, "HammerEnding", 0))));
		effects.ItemAnimation[2] = Obj("Rocket", layer);
		effects.ItemAnimation[2].AddComponent<Rocket>();
		effects.ItemAnimation[3] = Obj("ItemAnimation3", layer);
		effects.ItemAnimation[4] = Obj("LightUp", stage);
		Animator(effects.ItemAnimation[4], Controller(Clip("as", 0.5f)));
		// Only indexes 0 to 3 are hidden; LightUp at index 4 stays active.
		for (int i = 0; i < 4; i++)
		{
			effects.ItemAnimation[i].SetActive(false);
		}
	}

	/// <summary>
	/// Returns the same component so a builder can hide it inside an Add call.
	/// </summary>
	static T Inactive<T>(T c) where T : Component
	{
		c.gameObject.SetActive(false);
		return c;
	}

	/// <summary>
	/// Slot order must match Valuables.Item, since slot i is cast to that enum, and
	/// PlayCommands.ItemNames, whose index picks the slot an item command drags from.
	/// </summary>
	static readonly string[] itemNames = { "superbird", "hammer", "boom", "spiral", "rocket" };

	/// <summary>The item bar: each slot's collider (tagged Item), the item that follows the finger, and the counts.</summary>
	static void Items(GameController game, Transform layer)
	{
		GameObject bar = Obj("BottomBar", null, 0, -3.9f, 1);
		// Collider makes a 1 × 1 square; the bar is then widened to 5.6 × 1.2 and tagged block.
		Collider(bar, 1, "block").size = new Vector2(5.6f, 1.2f);
		game.BotCollider = bar;
		game.ItemColliders = new GameItem[5];
		game.Items = new ItemUpdate[5];
		game.UIItem = new GameObject[5];
		for (int i = 0; i < 5; i++)
		{
			// Slots run at x -2.2, -1.1, 0, 1.1 and 2.2 along y -3.9, the same height as the bar.
			GameObject slot = Obj("slot-" + itemNames[i], null, -2.2f + i * 1.1f, -3.9f);
			Collider(slot, 0.8f, Valuables.ITEMTAG);
			Renderer(slot, "item-" + itemNames[i]);
			game.ItemColliders[i] = slot.AddComponent<GameItem>();
			game.ItemColliders[i].Type = (Valuables.Item)i;
			// The picked copy on layer 1 starts hidden at (10, 10, -5.1).
			GameObject picked = Obj("using-" + itemNames[i], layer, 10, 10, -5.1f);
			Renderer(picked, "item-" + itemNames[i]);
			game.Items[i] = picked.AddComponent<ItemUpdate>();
			game.Items[i].Type = (Valuables.Item)i;
			picked.SetActive(false);
		}
		// The super bird slot holds one but starts hidden; the item command refuses a hidden slot
		// and the printout marks it ready only once it is shown.
		game.ItemColliders[0].Amount = 1;
		game.ItemColliders[0].gameObject.SetActive(false);
		for (int i = 0; i < 4; i++)
		{
			// UIItem 0 to 3 count items 1 to 4, hammer to rocket, so the index is shifted by one.
			game.UIItem[i] = Obj("count-" + itemNames[i + 1]);
			Text(Obj("Count", game.UIItem[i].transform));
		}
		// UIItem 4 marks the picked cell; the printout shows its cell while active.
		game.UIItem[4] = Obj("Picked");
		Renderer(game.UIItem[4], "picked");
		game.UIItem[4].SetActive(false);
		game.LifeFakeObj = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			// Each lost-heart overlay shares its heart's x and y and sits 0.1 in front.
			game.LifeFakeObj[i] = Obj("LostHeart" + (i + 1), null, -2.2f + i * 0.5f, 4.3f, -0.1f);
			Animation(game.LifeFakeObj[i], Clip("heart-1", 0.3f));
			game.LifeFakeObj[i].SetActive(false);
		}
	}

	/// <summary>A popup's box under its panel: an image with the ShowPopup and HidePopup states, and its buttons.</summary>
	static GameObject Box(GameObject panel, params (string name, UnityEngine.Events.UnityAction click)[] actions)
	{
		GameObject box = Obj(panel.name + "Box", panel.transform);
		// The sprite is the panel name in lower case: PauseUI gives box PauseUIBox with sprite
		// pauseui.
		Image(box, panel.name.ToLower());
		// ShowPopup is the first clip, so the box's controller enters it by default.
		Animator(box, Controller(Clip("ShowPopup", 0.5f), Clip("HidePopup", 0.5f)));
		foreach (var action in actions)
		{
			Button(action.name, box.transform, action.click);
		}
		return box;
	}

	static void Panels()
	{
		GPButtonController buttons = Obj("GPButtonController").AddComponent<GPButtonController>();
		GameObject pause = Button("Pause", null, buttons.Pause);
		buttons.pausebt = pause.GetComponent<Button>();
		// The pause button starts disabled; a click on it then only advances a frame without
		// calling Pause.
		buttons.pausebt.enabled = false;
		Button("WriteMap", null, buttons.WriteMaptoFile);
		buttons.PauseUI = Obj("PauseUI");
		Box(buttons.PauseUI, ("Resume", buttons.Resume), ("Restart", buttons.Restart), ("Home", buttons.Home));
		buttons.PauseUI.SetActive(false);
		buttons.GameOverUI = Obj("GameOverUI");
		Box(buttons.GameOverUI, ("Restart", buttons.Restart), ("Home", buttons.Home));
		buttons.GameOverUI.SetActive(false);
		buttons.WinTitle = Obj("WinTitle");
		Text(buttons.WinTitle, "Bonus time!");
		buttons.WinTitle.SetActive(false);

		buttons.WinUI = Obj("WinUI");
		GameObject stars = Obj("WinStars", buttons.WinUI.transform);
		stars.SetActive(false);
		GameObject box = Box(buttons.WinUI, ("Restart", buttons.Restart), ("Home", buttons.Home), ("NextLevel", buttons.NextLevel));
		WinUI win = buttons.WinUI.AddComponent<WinUI>();
		win.Star = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			win.Star[i] = Obj("WinStar" + (i + 1), stars.transform);
			Image(win.Star[i], "star");
			win.Star[i].SetActive(false);
		}
		win.UIText = new[] { Text(Obj("HighScore", box.transform)), Text(Obj("WinScore", box.transform)) };
		// These come from the shared cache, so item0 to item2 are the same sprites as the first
		// three of Res.ItemSprite.
		win.spriteItem = new[] { Sprite("item0"), Sprite("item1"), Sprite("item2") };
		win.imgItem = Image(Obj("Gift", box.transform), "gift");
		buttons.WinUI.SetActive(false);
	}
}
