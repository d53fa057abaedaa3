// The start: does the engine's part only. It builds the scene from the game's components, runs the
// engine stand-in's frames, turns typed lines into taps and button clicks, and prints what a player
// would see and hear.
//   tap               a tap in the next frame
//   wait SECONDS      run frames for that long, paced to real time
//   click HANDLER [N] a button: that public method of GUIMgr, with the number when given
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Threading;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Keeps the values printed by the last Report, keyed as Report keys them, so each Report
	/// prints only what changed since then; BuildScene empties it with the scene.
	/// </summary>
	private static readonly Dictionary<string, string> shown = new Dictionary<string, string>();

	public static void Main()
	{
		GUIMgr gui = BuildScene();
		// This is set before the first frame, so sounds played from Start are printed too.
		AudioSource.output = source => Console.WriteLine("sound " + source.clip.name);
		// The scene starts before any input, as a loaded scene does.
		Engine.Frame(false);
		// Since shown is still empty, this first Report prints every value of the new scene.
		Report();
		// The tap flag outlives the line that set it: several tap lines before a wait still give
		// one tap, in the first frame of that wait, and a tap with no wait after it is never
		// delivered.
		bool tap = false;
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			if (words[0] == "tap")
			{
				tap = true;
			}
			else if (words[0] == "wait" && words.Length > 1)
			{
				// Frames run at 60 a second: "wait 1.5" gives 90 frames and "wait 0.01" rounds to
				// 1. The invariant culture lets "1.5" parse whatever the machine's locale.
				int frames = (int)Math.Round(double.Parse(words[1], CultureInfo.InvariantCulture) * 60);
				Stopwatch clock = Stopwatch.StartNew();
				for (int i = 0; i < frames; i++)
				{
					// This is the target time of frame i in milliseconds, less the time already
					// spent. For example, i = 7 gives 7000 / 60 = 116 ms. It sleeps only when
					// running early; a late frame runs at once, and no frames are skipped to catch
					// up.
					int ahead = (int)(i * 1000 / 60 - clock.ElapsedMilliseconds);
					if (ahead > 0) Thread.Sleep(ahead);
					Engine.Frame(tap);
					// Only the first frame of the wait sees the tap.
					tap = false;
					// Reporting after each frame prints every change in the order the frames made
					// it.
					Report();
				}
			}
			else if (words[0] == "click" && words.Length > 1 && Handler(words) != null)
			{
				// "click OnPlay 1" has three words, so Handler wants one parameter and this passes
				// new object[] { 1 }. A bare "click OnCreateRoom" passes null, which Invoke takes
				// as no arguments.
				object[] number = words.Length > 2 ? new object[] { int.Parse(words[2]) } : null;
				// The handler runs between frames, not inside one; anything it leaves for Start,
				// Update or a coroutine shows only at the next wait.
				Handler(words).Invoke(gui, number);
				Report();
			}
			else
			{
				// An unknown word, a click with no name, or a name whose parameter count doesn't
				// match is echoed back with "?".
				Console.WriteLine("? " + line);
			}
		}
	}

	// The public method of GUIMgr that a click names, when it takes the numbers given.
	private static MethodInfo Handler(string[] words)
	{
		MethodInfo handler = typeof(GUIMgr).GetMethod(words[1]);
		// Every word after the name counts as one argument. "click OnPlay" has two words, so it
		// needs a method with no parameters; OnPlay takes one, so it gives null.
		return handler != null && handler.GetParameters().Length == words.Length - 2 ? handler : null;
	}

	// A line for each change: game, net and popup state, then each active sprite, label and texture.
	private static void Report()
	{
		// Each key is prefixed with its kind, so a sprite and a label with the same name don't
		// collide. Objects of one kind that share a name share a key, and the last one found wins.
		Dictionary<string, string> now = new Dictionary<string, string>();
		now["state"] = Constants.gameState.ToString();
		now["net"] = Constants.currentNetState.ToString();
		now["popup"] = Constants.currentPopup.ToString();
		foreach (UISprite sprite in UnityEngine.Object.FindObjectsOfType<UISprite>()) now["sprite " + sprite.name] = sprite.spriteName;
		foreach (UILabel label in UnityEngine.Object.FindObjectsOfType<UILabel>()) now["label " + label.name] = label.text;
		foreach (Renderer renderer in UnityEngine.Object.FindObjectsOfType<Renderer>())
		{
			// Only renderers that have a texture are listed. Reading material makes an empty
			// Material on first use.
			if (renderer.material.mainTexture != null) now["texture " + renderer.name] = renderer.material.mainTexture.name;
		}
		foreach (KeyValuePair<string, string> pair in now)
		{
			string before;
			// A key is printed with its value when it is new or its value differs from the last
			// Report.
			if (!shown.TryGetValue(pair.Key, out before) || before != pair.Value) Console.WriteLine(pair.Key + " " + pair.Value);
		}
		foreach (string key in shown.Keys)
		{
			// A key missing now, such as an object destroyed or made inactive, is printed once
			// with "-".
			if (!now.ContainsKey(key)) Console.WriteLine(key + " -");
		}
		shown.Clear();
		// The new values replace the old ones whole, so a key that came back after a "-" prints
		// again.
		foreach (KeyValuePair<string, string> pair in now) shown[pair.Key] = pair.Value;
	}

	// The scene: names, tags and clip names are the ones the scripts look up.
	public static GUIMgr BuildScene()
	{
		Engine.NewScene();
		// Clearing this makes the next Report print the whole rebuilt scene.
		shown.Clear();

		GameObject cameraObject = Make("Main Camera", null);
		cameraObject.tag = "MainCamera";
		cameraObject.AddComponent<Camera>();
		GameManager game = cameraObject.AddComponent<GameManager>();
		cameraObject.AddComponent<CameraShake>();
		// Each clip gets its own child object of the camera, named after the clip.
		foreach (string clip in new string[] { "Result", "New", "start", "win", "lose" }) Sound(clip, cameraObject.transform);

		game.myBird = Bird("MyBird", true);
		game.atherBird = Bird("AtherBird", false);
		game.playCountLabel = Sprite("PlayCount", null, "Ready");

		game.ground_1 = Strip<Ground>("Ground_1");
		game.ground_2 = Strip<Ground>("Ground_2");
		// Box overwrites each strip's tag with "Ground". The two boxes are 17.1 wide, the same as
		// the offset between the strips below, so the strips meet end to end.
		foreach (Ground ground in new Ground[] { game.ground_1, game.ground_2 }) Box(ground.gameObject, "Ground", Vector3.zero, new Vector3(17.1f, 3f, 1f));
		game.ground_1.transform.localPosition = new Vector3(0f, 0.1f, 0f);
		game.ground_2.transform.localPosition = new Vector3(17.1f, 0.1f, 0f);
		game.sky_1 = Strip<Sky>("Sky_1");
		game.sky_2 = Strip<Sky>("Sky_2");
		game.weed_1 = Strip<Weed>("Weed_1");
		game.weed_2 = Strip<Weed>("Weed_2");
		game.mountain_1 = Strip<Mountain>("Mountain_1");
		game.mountain_2 = Strip<Mountain>("Mountain_2");

		Pipe[] pipes = new Pipe[6];
		Pipes[] groups = new Pipes[6];
		for (int n = 1; n <= 6; n++)
		{
			// A pipe's opening is its gap less 14; the coin sits in the middle of it.
			GameObject pipe = Make("pipeObject_" + n, null);
			pipes[n - 1] = pipe.AddComponent<Pipe>();
			// A box's center is an offset from its own object's position, so each wall's box moves
			// with its child.
			Box(Make("Pipe_1", pipe.transform), "Wall", new Vector3(0f, -7f, 0f), new Vector3(2f, 28f, 1f));
			Box(Make("Pipe_2", pipe.transform), "Wall", new Vector3(0f, 7f, 0f), new Vector3(2f, 28f, 1f));
			GameObject coin = Make("coin", pipe.transform);
			// As a trigger, the coin gives OnTriggerEnter to whatever enters it rather than
			// OnCollisionEnter, since the engine sends trigger messages when either collider is a
			// trigger.
			Box(coin, "Coin", Vector3.zero, Vector3.one).isTrigger = true;
			coin.AddComponent<RotateObject>();
			pipes[n - 1].coin = coin;
			Sound("Level_1", pipe.transform);
			// From here on, this pipe is a template that gets no messages; only copies made with
			// Instantiate take part in the scene.
			Engine.MakePrefab(pipe);

			// A group is a wide block; its opening is about its gap less 4.
			GameObject group = Make("pipesObject_" + n, null);
			group.transform.localPosition = new Vector3(0f, 4f, 0f);
			groups[n - 1] = group.AddComponent<Pipes>();
			groups[n - 1].isPipe = n <= 3;
			// pipeNumber runs 1, 2, 3 for each kind: n = 4 gives 3 % 3 + 1 = 1 and n = 6 gives 3.
			// The objects are therefore Pipes_Top_1..3 and Woods_Top_1..3.
			groups[n - 1].pipeNumber = (n - 1) % 3 + 1;
			string body = (n <= 3 ? "Pipes_" : "Woods_");
			GameObject top = Make(body + "Top_" + groups[n - 1].pipeNumber, group.transform);
			// The Renderer lets Report list this block's texture once one is set.
			top.AddComponent<Renderer>();
			Box(top, "Wall", new Vector3(0f, 10f, 0f), new Vector3(6f, 24f, 1f));
			GameObject bottom = Make(body + "Bottom_" + groups[n - 1].pipeNumber, group.transform);
			bottom.AddComponent<Renderer>();
			Box(bottom, "Wall", new Vector3(0f, -10f, 0f), new Vector3(6f, 24f, 1f));
			Sound("Level_1", group.transform);
			Engine.MakePrefab(group);
		}
		game.pipeObject_1 = pipes[0];
		game.pipeObject_2 = pipes[1];
		game.pipeObject_3 = pipes[2];
		game.pipeObject_4 = pipes[3];
		game.pipeObject_5 = pipes[4];
		game.pipeObject_6 = pipes[5];
		game.pipesObject_1 = groups[0];
		game.pipesObject_2 = groups[1];
		game.pipesObject_3 = groups[2];
		game.pipesObject_4 = groups[3];
		game.pipesObject_5 = groups[4];
		game.pipesObject_6 = groups[5];

		game.scoreManager = Digits("Score");
		game.resultScoreManager = Digits("ResultScore");
		game.bestScoreManager = Digits("BestScore");
		game.bestScoreManager.AddComponent<NewImage>().sprite = Sprite("New", game.bestScoreManager.transform, "new");
		game.coinScoreManager = Digits("CoinScore");
		game.medalManager = Make("Medal", null);
		// The medal sprite starts with no sprite name.
		game.medalManager.AddComponent<MedalMgr>().medal = Sprite("MedalSprite", game.medalManager.transform, string.Empty).gameObject;

		GUIMgr gui = Make("GUI", null).AddComponent<GUIMgr>();
		gui.gameManager = game;
		gui.pauseReadyIcon = Sprite("ReadyIcon", gui.transform, "textbuble_wait");
		gui.pauseOtherReadyIcon = Sprite("OtherReadyIcon", gui.transform, "textbuble_wait");

		GameObject board = Make("Result", gui.transform);
		// Both boards start inactive, so their components get no Awake or Start until something
		// activates them.
		board.SetActive(false);
		MultiResultMgr result = board.AddComponent<MultiResultMgr>();
		result.Title = Sprite("Result.Title", board.transform, "win");
		result.Back = Sprite("Result.Back", board.transform, "back");
		result.Stroke = Sprite("Result.Stroke", board.transform, "stroke");
		result.Name_1 = Label("Result.Name_1", board.transform);
		result.Name_2 = Label("Result.Name_2", board.transform);
		result.Score_1 = Label("Result.Score_1", board.transform);
		result.Score_2 = Label("Result.Score_2", board.transform);
		result.Win_1 = Label("Result.Win_1", board.transform);
		result.Win_2 = Label("Result.Win_2", board.transform);
		result.Icon_1 = Sprite("Result.Icon_1", board.transform, "red");
		result.Icon_2 = Sprite("Result.Icon_2", board.transform, "red");
		result.Icon_3 = Sprite("Result.Icon_3", board.transform, "red");
		result.Icon_4 = Sprite("Result.Icon_4", board.transform, "red");
		result.lobbyButton = Make("Result.Lobby", board.transform).AddComponent<UIButton>();
		result.reGameButton = Make("Result.ReGame", board.transform).AddComponent<UIButton>();
		result.menuButton = Make("Result.Menu", board.transform).AddComponent<UIButton>();
		result.exitButton = Make("Result.Exit", board.transform).AddComponent<UIButton>();
		gui.resultMultiMenu = result;

		GameObject room = Make("Room", gui.transform);
		room.SetActive(false);
		RoomPopup popup = room.AddComponent<RoomPopup>();
		popup.Name_1 = Label("Room.Name_1", room.transform);
		popup.Name_2 = Label("Room.Name_2", room.transform);
		popup.Icon_1 = Sprite("Room.Icon_1", room.transform, "red");
		popup.Icon_2 = Sprite("Room.Icon_2", room.transform, "red");
		popup.shopButton = Make("Room.Shop", room.transform).AddComponent<UIButton>();
		gui.roomPopup = popup;

		Make("InviteMsg", null).AddComponent<InviteMsg>();
		Make("UIBird", null).AddComponent<UIBird>().gameObject.AddComponent<Renderer>();
		// Main invokes the click handlers on this GUIMgr.
		return gui;
	}

	private static GameObject Make(string name, Transform parent)
	{
		GameObject made = new GameObject(name);
		// A null parent leaves the object at the root of the scene.
		made.transform.parent = parent;
		return made;
	}

	private static AudioSource Sound(string clipName, Transform parent)
	{
		AudioSource source = Make(clipName, parent).AddComponent<AudioSource>();
		// The clip is a blank placeholder known only by its name, which the sound lines print.
		source.clip = new AudioClip();
		source.clip.name = clipName;
		return source;
	}

	private static Collider Box(GameObject owner, string tag, Vector3 center, Vector3 size)
	{
		// This sets the owner's tag, replacing any tag it had, so a collider object is always
		// tagged by what it is.
		owner.tag = tag;
		Collider box = owner.AddComponent<Collider>();
		box.center = center;
		box.size = size;
		return box;
	}

	private static UISprite Sprite(string name, Transform parent, string spriteName)
	{
		UISprite sprite = Make(name, parent).AddComponent<UISprite>();
		sprite.spriteName = spriteName;
		return sprite;
	}

	private static UILabel Label(string name, Transform parent)
	{
		return Make(name, parent).AddComponent<UILabel>();
	}

	private static T Strip<T>(string name) where T : MonoBehaviour, new()
	{
		GameObject strip = Make(name, null);
		strip.AddComponent<Renderer>();
		// Each strip is a root object with a Renderer and the given script.
		return strip.AddComponent<T>();
	}

	// Four digit sprites, ones first.
	private static GameObject Digits(string name)
	{
		GameObject digits = Make(name, null);
		ScoreMgr score = digits.AddComponent<ScoreMgr>();
		// All four digits start at "Count_0".
		score.order_0 = Sprite(name + ".0", digits.transform, "Count_0").gameObject;
		score.order_1 = Sprite(name + ".1", digits.transform, "Count_0").gameObject;
		score.order_2 = Sprite(name + ".2", digits.transform, "Count_0").gameObject;
		score.order_3 = Sprite(name + ".3", digits.transform, "Count_0").gameObject;
		return digits;
	}

	private static FlappyBird Bird(string name, bool mine)
	{
		GameObject bird = Make(name, null);
		FlappyBird flappy = bird.AddComponent<FlappyBird>();
		flappy.MY_BIRD = mine;
		// The Rigidbody gives the bird gravity and makes it the side that starts contact checks,
		// so its collider can report touching walls, ground and coins.
		bird.AddComponent<Rigidbody>();
		bird.AddComponent<Collider>();
		// The birdBody child carries the Animator and the Renderer, apart from the body that
		// moves.
		flappy.birdBody = Make(name + ".birdBody", bird.transform);
		flappy.birdBody.AddComponent<Animator>();
		flappy.birdBody.AddComponent<Renderer>();
		foreach (string clip in new string[] { "Jump_1", "Dead_1", "Coin" }) Sound(clip, bird.transform);
		return flappy;
	}
}
