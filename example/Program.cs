/*
 * Runs the game without a screen from a script of input lines. Main hands the two level builders
 * to Engine and queues level 0. For each line read from redirected standard input it sets the
 * axes, the mouse and an optional click, then steps 60 Hz frames for that many seconds. After
 * every frame, Show prints only what changed: the round card whenever its text or overlays differ,
 * each stuffed body the first time it appears, and once a second the food count and every
 * fighter's state. Level0 builds the camera that carries the round state and the colour palettes.
 * Level1 builds the prefabs and five fighters whose scripts are wired to one another. Once the
 * round counter passes 3, Show pulls the end time to two seconds ahead, and Run stops there.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static System.Console;

/// <summary>
/// The host's part: builds the two levels as the inspector would set them, runs the frames, feeds
/// the player's input and prints what a screen would show.
/// </summary>
public static class Program {
	/// <summary>
	/// Run does no frame at or after this clock time. It starts at 600 s and is only ever lowered,
	/// by Show.
	/// </summary>
	static double end = 600;
	/// <summary>
	/// The last card line printed. It is null at first, so the first Show always prints a card
	/// line.
	/// </summary>
	static string card;
	/// <summary>
	/// Stuffed bodies already reported. HashSet.Add returns false for one seen before, so the
	/// filter in Show lets each body through only once.
	/// </summary>
	static HashSet<GameObject> bodies = new HashSet<GameObject>();
	/// <summary>
	/// The array index is the level number given to Application.LoadLevel. The tests load the game
	/// through this same array.
	/// </summary>
	public static readonly System.Action[] levels = { Level0, Level1 };

	public static void Main () {
		// Makes float.Parse accept "0.5" and makes the printed F2 values use a dot on any machine
		// locale.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Engine.levels = levels;
		// This only queues the load; level 0 is built at the end of the first Engine.Step.
		Application.LoadLevel(0);
		string line;
		// Each line: <seconds> <horizontal> <vertical> <mouseX> <mouseY> [click]
		while (IsInputRedirected && (line = ReadLine()) != null) {
			// Each line must carry at least five numbers, or v[4] is out of range; a sixth token
			// is never parsed. Example: "1.5 1 0 400 300 click" holds the horizontal axis fully
			// right with the mouse at the screen centre, presses the button, then runs 1.5 s.
			float[] v = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries).Take(5).Select(float.Parse).ToArray();
			Input.SetAxis("Horizontal", v[1]);
			Input.SetAxis("Vertical", v[2]);
			Input.mousePosition = new Vector3(v[3], v[4], 0);
			// The word is matched anywhere in the line. The press lands on the next frame, which
			// is the first frame of the Run below.
			if (line.Contains("click"))
				Input.Click();
			Run(v[0]);
		}
		// Zeroing the axes after the script ends stops the player's movement for the final run.
		Input.SetAxis("Horizontal", 0);
		Input.SetAxis("Vertical", 0);
		// This runs up to 600 s more, but Run returns early once the end time is reached.
		Run(600);
	}

	static void Run (double seconds) {
		// Engine.time adds up 1/60f steps, so after 60 frames it can sit a hair under the target.
		// The 1e-6 margin keeps one second at 60 frames instead of 61. Once Engine.time reaches
		// end, later calls do no frames at all.
		for (double stop = Engine.time + seconds - 1e-6; Engine.time < stop && Engine.time < end; ) {
			Engine.Step(1 / 60f);
			Show();
		}
	}

	static void Show () {
		// The camera is looked up again on every frame.
		Rounds_Controller rounds = Camera.main.GetComponent<Rounds_Controller>();
		// The black screen and the particles are part of the compared string, so toggling either
		// one prints a new card line even when the text is unchanged.
		string now = !rounds.titleText.enabled ? "card hidden" : $"card: \"{rounds.titleText.text}\" / \"{rounds.roundText.text}\""
			+ (rounds.blackScreen.enabled ? " over the black screen" : "") + (rounds.meatPart.gameObject.activeSelf ? " with the meat particles" : "");
		if (now != card)
			WriteLine($"{Engine.time:F2}s {card = now}");
		// Math.Min fixes end at the first frame this holds instead of pushing it on every frame.
		// For example, first seen at 40.00 s gives end = 42.00.
		if (rounds.currentRound > 3)
			end = System.Math.Min(end, Engine.time + 2);
		// Where(bodies.Add) adds as it filters, so each body is printed only on the frame it first
		// shows up.
		foreach (GameObject body in GameObject.FindGameObjectsWithTag("Stuffed").Where(bodies.Add)) {
			SpriteRendererController c = body.GetComponent<SpriteRendererController>();
			WriteLine($"{Engine.time:F2}s stuffed body at {body.transform.position} skin {c.mySkin[0].color} clothes {c.myClothes[0].color} pants {c.myPants[0].color}");
		}
		// Engine.Step increments frame before this runs, so the summary prints at frames 60, 120
		// and so on, once per simulated second.
		if (Engine.frame % 60 != 0)
			return;
		WriteLine($"{Engine.time:F0}s food on the field: {GameObject.FindGameObjectsWithTag("Food").Length}");
		// Players are listed before the NPCs.
		foreach (GameObject g in GameObject.FindGameObjectsWithTag("Player").Concat(GameObject.FindGameObjectsWithTag("NPC"))) {
			Health h = g.GetComponent<Health>();
			ThrowFood t = g.GetComponent<ThrowFood>();
			NameTag n = g.GetComponent<NameTag>();
			// Fighter points Health.myColors at the body's colour controller, so these are the
			// colours the fighter shows.
			SpriteRendererController c = h.myColors;
			// A destroyed target converts to false through Object's bool operator, so it prints as
			// "none" rather than a stale name.
			WriteLine($"  {n.myName} at {g.transform.position} health {h.health} scale {g.transform.localScale.x:F2} ammo {t.ammo}"
				+ (t.isPlayer ? $" (text \"{t.ammoText.text}\")" : "") + $" skin {c.mySkin[0].color} clothes {c.myClothes[0].color} pants {c.myPants[0].color}"
				+ $" arm {t.arm.GetComponent<Rigidbody2D>().rotation:F0}° target {(t.target ? t.target.name : "none")} tag \"{n.myNameTag.text}\" at {n.myNameTag.transform.position}");
		}
	}

	/// <summary>The main camera with the round state, the colour roller and the round card.</summary>
	public static void Level0 () {
		// With orthographicSize 8 on the stub's 600-pixel-high screen there are 300 / 8 = 37.5
		// pixels per world unit. The tests' screen coordinates rest on this scale.
		GameObject cam = Child(null, "Main Camera", 0, 0);
		cam.tag = "MainCamera";
		cam.transform.localPosition = new Vector3(0, 0, -10);
		cam.AddComponent<Camera>().orthographicSize = 8;
		Rounds_Controller rounds = cam.AddComponent<Rounds_Controller>();
		rounds.waitToStart = 1;
		rounds.waitTime = 2;
		rounds.titleText = Child(cam, "Title Text", 0, 1).AddComponent<Text>();
		rounds.roundText = Child(cam, "Round Text", 0, -1).AddComponent<Text>();
		rounds.blackScreen = Child(cam, "Black Screen", 0, 0).AddComponent<SpriteRenderer>();
		rounds.blackScreen.color = new Color(0, 0, 0);
		rounds.meatPart = Child(cam, "Meat Particles", 0, 0).AddComponent<ParticleSystem>();
		CharacterCreator creator = cam.AddComponent<CharacterCreator>();
		// Three skin colours and four clothing colours. The tests expect every fighter's skin to
		// come from the first palette and its pants from the second.
		creator.skinColors = new[] { new Color(1, 0.85f, 0.7f), new Color(0.8f, 0.6f, 0.4f), new Color(0.45f, 0.3f, 0.2f) };
		creator.clothingColors = new[] { new Color(0.8f, 0.1f, 0.1f), new Color(0.1f, 0.3f, 0.8f), new Color(0.1f, 0.6f, 0.2f), new Color(0.9f, 0.8f, 0.1f) };
		cam.AddComponent<DontDestroy>();
	}

	/// <summary>Five fighters, the crosshair, cover points and the food, stuffed body and puke prefabs.</summary>
	public static void Level1 () {
		GameObject food = Child(null, "Food", 0, 0);
		food.tag = "Food";
		Food_Controller meal = food.AddComponent<Food_Controller>();
		meal.lifeTime = 1;
		meal.mSpeed = 8;
		meal.cTime = 0.1f;
		meal.damage = 1;
		food.AddComponent<Rigidbody2D>().drag = 2;
		food.AddComponent<BoxCollider2D>().size = new Vector2(0.3f, 0.3f);
		food.AddComponent<SpriteRenderer>().color = new Color(0.9f, 0.6f, 0.2f);
		// The stuffed prefab's renderers keep the default white. Only its clones get a fighter's
		// colours.
		GameObject stuffed = Body(null, "Stuffed");
		stuffed.tag = "Stuffed";
		GameObject puke = Child(null, "Puke", 0, 0);
		puke.tag = "Puke";
		puke.AddComponent<SpriteRenderer>().color = new Color(0.6f, 0.8f, 0.2f);
		// Every object built above was added as a scene root. Removing them keeps the originals
		// from updating and from being counted as food, stuffed bodies or puke on the field.
		foreach (GameObject prefab in new[] { food, stuffed, puke })
			Engine.Prefab(prefab);

		// The player starts at (0, 4), above the four NPCs.
		ThrowFood player = Fighter("Moon Pie", "Player", 0, 4, food, stuffed, puke);
		player.gameObject.AddComponent<Player_Movement>().mSpeed = 4;
		player.isPlayer = true;
		player.ammo = 5;
		player.ammoText = Child(null, "Ammo Text", 0, 0).AddComponent<Text>();
		GameObject crosshair = Child(null, "Crosshair", 0, 0);
		crosshair.AddComponent<Player_Target>();
		// The crosshair's transform becomes both the thrower's target and the arm's aim target, so
		// aiming and throwing follow the same point.
		player.target = player.arm.GetComponent<Player_Throw>().mTarget = crosshair.transform;

		string[] names = { "Steve", "Porkchop", "Muffin", "Kiwi" };
		// The NPC positions are mirrored about x = 0: (3.8, 1.2), (2.4, -3.2), (-2.4, -3.2),
		// (-3.8, 1.2).
		float[] x = { 3.8f, 2.4f, -2.4f, -3.8f }, y = { 1.2f, -3.2f, -3.2f, 1.2f };
		for (int i = 0; i < 4; i++) {
			ThrowFood npc = Fighter(names[i], "NPC", x[i], y[i], food, stuffed, puke);
			NPCMovement move = npc.gameObject.AddComponent<NPCMovement>();
			move.mSpeed = 1;
			move.mRange = 9;
			move.myThrow = npc;
			NPC_Target selector = npc.gameObject.AddComponent<NPC_Target>();
			selector.myMove = move;
			selector.myThrow = npc;
			selector.myPThrow = npc.arm.GetComponent<Player_Throw>();
			selector.myPThrow.myTargetSelector = selector;
		}
		// Two cover points sit at (-6, 0) and (6, 0).
		foreach (float coverX in new[] { -6f, 6f })
			Child(null, "Cover Point", coverX, 0).tag = "Cover Point";
	}

	/// <summary>
	/// Builds one fighter under a root tagged Player or NPC that carries the physics, health,
	/// thrower and name tag. A child body tagged "Food Fighter" holds the colours, an arm child
	/// holds the aim, and small marker children give the neck, hand, puke hole and name spot. The
	/// ThrowFood is returned so callers can reach the rest through its gameObject and arm.
	/// </summary>
	static ThrowFood Fighter (string name, string tag, float x, float y, GameObject food, GameObject stuffed, GameObject puke) {
		GameObject root = Child(null, name, x, y);
		root.tag = tag;
		root.AddComponent<Rigidbody2D>().drag = 1;
		root.AddComponent<BoxCollider2D>();
		GameObject body = Body(root, name);
		body.tag = "Food Fighter";
		// The neck sits 0.3 above the root and the arm starts at the root. The hand, 1.2 along the
		// arm's local y, is where thrown food appears.
		GameObject neck = Child(root, "Neck", 0, 0.3f);
		GameObject arm = Child(root, "Arm", 0, 0);
		arm.AddComponent<Rigidbody2D>();
		Player_Throw aim = arm.AddComponent<Player_Throw>();
		aim.mNeck = neck.transform;
		aim.rSpeed = 10;

		Health health = root.AddComponent<Health>();
		health.fullHealth = 3;
		health.growthRate = 0.1f;
		health.regenTime = 6;
		health.recoveryTime = 0.5f;
		health.pukeHole = Child(root, "Puke Hole", 0, -0.3f).transform;
		health.stuffed = stuffed;
		health.puke = puke;
		health.myColors = body.GetComponent<SpriteRendererController>();

		ThrowFood thrower = root.AddComponent<ThrowFood>();
		thrower.hand = Child(arm, "Hand", 0, 1.2f).transform;
		// The arm's renderer is what ThrowFood holds as arm, and its enabled flag is what the
		// tests read to see a throw.
		thrower.arm = arm.AddComponent<SpriteRenderer>();
		thrower.food = food;
		thrower.fireRate = 0.5f;
		thrower.tForce = 2.5f;

		NameTag nameTag = root.AddComponent<NameTag>();
		nameTag.myNameTag = Child(root, "Name Tag", 0, 0).AddComponent<Text>();
		nameTag.myName = name;
		nameTag.nameSpot = Child(root, "Name Spot", 0, 0.8f).transform;
		return thrower;
	}

	/// <summary>A body whose SpriteRendererController groups its own skin, clothes and pants renderers.</summary>
	static GameObject Body (GameObject parent, string name) {
		GameObject body = Child(parent, name, 0, 0);
		SpriteRendererController colors = body.AddComponent<SpriteRendererController>();
		colors.mySkin = new[] { Child(body, "Skin", 0, 0).AddComponent<SpriteRenderer>() };
		colors.myClothes = new[] { Child(body, "Clothes", 0, 0).AddComponent<SpriteRenderer>() };
		colors.myPants = new[] { Child(body, "Pants", 0, 0).AddComponent<SpriteRenderer>() };
		return body;
	}

	/// <summary>
	/// The GameObject constructor already makes the new object a scene root.
	/// </summary>
	static GameObject Child (GameObject parent, string name, float x, float y) {
		var g = new GameObject(name);
		// With a null parent the setter takes the object out of the roots and adds it back, so it
		// remains a root. The local position is then its world position.
		g.transform.parent = parent?.transform;
		g.transform.localPosition = new Vector3(x, y, 0);
		return g;
	}
}
