/*
 * Drives the game's scene frame by frame through Engine.Frame and checks what it shows and saves.
 * Scene builds a new scene and keeps its GUIMgr in gui, so it must come before Fly, which starts a
 * round and steers the bird by tapping, and Crash, which stops tapping until the result state. The
 * digit, medal, pipe, map, packet and board tests call the game's managers directly instead of
 * flying. State also sits in static Constants fields and PlayerPrefs files, and xunit runs these
 * tests one at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The game as the example joins it: each test starts from a fresh scene and its own PlayerPrefs file.
public class GameTests
{
	/// <summary>
	/// Set by Scene and read by Fly and the tests, so a test must build a scene before it flies.
	/// </summary>
	private GUIMgr gui;

	private GUIMgr Scene(string prefs = null)
	{
		// PlayerPrefs looks this variable up at every read and write, so naming the file first
		// sends this scene's saves there; with no argument Path.GetTempFileName makes a new empty
		// file.
		Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", prefs ?? Path.GetTempFileName());
		gui = Program.BuildScene();
		Engine.Frame(false);
		return gui;
	}

	/// <summary>
	/// Order 0 is the ones digit: for 42 it shows Count_2 and order 1 shows Count_4. An inactive
	/// digit reads as "-", so unused high orders show as dashes.
	/// </summary>
	private static string Digit(GameObject manager, int order)
	{
		ScoreMgr score = manager.GetComponent<ScoreMgr>();
		GameObject digit = new GameObject[] { score.order_0, score.order_1, score.order_2, score.order_3 }[order];
		return digit.activeInHierarchy ? digit.GetComponent<UISprite>().spriteName : "-";
	}

	// Starts a round at a level and flies it until the score is reached, tapping whenever the bird
	// falls below the middle of the next opening.
	private void Fly(eGameLevel level, int score)
	{
		// An untapped frame and then a tapped one must leave the round in GAME_PLAY, which the
		// loop asserts on each frame it runs.
		gui.OnPlay((int)level);
		Engine.Frame(false);
		Engine.Frame(true);
		Transform bird = gui.gameManager.myBird.transform;
		// At most 6000 frames, 100 seconds at the stub's fixed deltaTime of 1/60. With a score of
		// 0 the condition fails at once, so Fly(level, 0) only starts the round.
		for (int frame = 0; frame < 6000 && gui.gameManager.GetScore() < score; frame++)
		{
			// With no pipe ahead the target stays at 10.
			float target = 10f;
			float nearest = float.MaxValue;
			foreach (Pipe pipe in UnityEngine.Object.FindObjectsOfType<Pipe>())
			{
				float x = pipe.transform.localPosition.x;
				// Pipes at x of -4.5 or less count as passed; of the rest the smallest x is next.
				// Its opening's middle is the pipe's y plus its coin's local y: a pipe at 1 with
				// its coin at 0.5 gives 1.5.
				if (x > -4.5f && x < nearest)
				{
					nearest = x;
					target = pipe.transform.localPosition.y + pipe.coin.transform.localPosition.y;
				}
			}
			Assert.Equal(eGameState.GAME_PLAY, Constants.gameState);
			// Taps only while the bird is more than 1.6 below the target and not rising: for a
			// target of 1.5, below -0.1.
			Engine.Frame(bird.localPosition.y < target - 1.6f && bird.GetComponent<Rigidbody>().velocity.y <= 0f);
		}
	}

	// No more taps: the bird falls, and the result shows.
	private static void Crash()
	{
		// Up to 600 untapped frames, ten seconds, for the state to reach GAME_RESULT; the 120
		// frames after give the result screen two more seconds before anything is read.
		for (int frame = 0; frame < 600 && Constants.gameState != eGameState.GAME_RESULT; frame++) Engine.Frame(false);
		Assert.Equal(eGameState.GAME_RESULT, Constants.gameState);
		for (int frame = 0; frame < 120; frame++) Engine.Frame(false);
	}

	[Fact]
	public void SingleRoundShowsTheResultAndKeepsTheBest()
	{
		Scene();
		Fly(eGameLevel.GAME_NORMAL, 3);
		Assert.Equal("Count_3", Digit(gui.gameManager.scoreManager, 0));
		Crash();
		GameObject best = gui.gameManager.bestScoreManager;
		Assert.Equal("Count_3", Digit(gui.gameManager.resultScoreManager, 0));
		Assert.Equal("Count_3", Digit(best, 0));
		// A best of 3 shows the new-best sprite but no medal, since a medal needs 10.
		Assert.True(best.GetComponent<NewImage>().sprite.gameObject.activeInHierarchy);
		Assert.False(gui.gameManager.medalManager.GetComponent<MedalMgr>().medal.activeInHierarchy);
		Assert.Equal(3, PlayerPrefs.GetInt(Constants.USER_LOCAL_DATA_BESTSCORE_KEY, 0));

		// A round scoring 0 keeps the shown and saved best at 3 and hides the new-best sprite.
		Fly(eGameLevel.GAME_NORMAL, 0);
		Crash();
		Assert.Equal("Count_0", Digit(gui.gameManager.resultScoreManager, 0));
		Assert.Equal("Count_3", Digit(best, 0));
		Assert.False(best.GetComponent<NewImage>().sprite.gameObject.activeInHierarchy);
		Assert.Equal(3, PlayerPrefs.GetInt(Constants.USER_LOCAL_DATA_BESTSCORE_KEY, 0));
	}

	[Fact]
	public void ALevelKeepsItsBestUnderItsOwnKey()
	{
		Scene();
		Fly(eGameLevel.GAME_HELL, 1);
		Crash();
		// The default -1 tells a missing key from a saved 0, so these asserts show that only the
		// hell key was written.
		Assert.Equal(1, PlayerPrefs.GetInt(Constants.USER_LOCAL_DATA_HELL_BESTSCORE_KEY, -1));
		Assert.Equal(-1, PlayerPrefs.GetInt(Constants.USER_LOCAL_DATA_BESTSCORE_KEY, -1));
		Assert.Equal(-1, PlayerPrefs.GetInt(Constants.USER_LOCAL_DATA_EASY_BESTSCORE_KEY, -1));
		Assert.Equal(-1, PlayerPrefs.GetInt(Constants.USER_LOCAL_DATA_INFERNO_BESTSCORE_KEY, -1));
	}

	[Fact]
	public void CoinsAreCountedSavedAndReadBack()
	{
		string prefs = Path.GetTempFileName();
		// coinCount is static and outlives a scene, so it is zeroed before each scene that must
		// count or read it back.
		Constants.coinCount = 0;
		Scene(prefs);
		// At normal the first pipe of eight carries the coin.
		Fly(eGameLevel.GAME_NORMAL, 1);
		Assert.Equal(1, Constants.coinCount);
		Assert.Equal("Count_1", Digit(gui.gameManager.coinScoreManager, 0));
		// The collected coin is gone, so flying back into it counts nothing.
		float birdX = gui.gameManager.myBird.transform.localPosition.x;
		Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<Pipe>(), pipe => pipe.transform.localPosition.x < birdX && pipe.coin.activeInHierarchy);
		Crash();
		Assert.Equal(1, PlayerPrefs.GetInt(Constants.USER_LOCAL_DATA_COIN_KEY, 0));

		// A round without a new best keeps its coins too.
		Fly(eGameLevel.GAME_NORMAL, 1);
		Crash();
		int saved = PlayerPrefs.GetInt(Constants.USER_LOCAL_DATA_COIN_KEY, 0);
		Assert.Equal(2, saved);

		Constants.coinCount = 0;
		// Same prefs file, count zeroed: coinCount and the coin digit must come back from
		// PlayerPrefs.
		Scene(prefs);
		Assert.Equal(saved, Constants.coinCount);
		Assert.Equal("Count_" + saved, Digit(gui.gameManager.coinScoreManager, 0));
	}

	[Fact]
	public void BackgroundLoopsAndStandsStillOnTheResult()
	{
		Scene();
		Transform ground = gui.gameManager.ground_1.transform;
		Transform menuBird = UnityEngine.Object.FindObjectsOfType<UIBird>()[0].transform;
		Quaternion turned = menuBird.localRotation;
		float before = ground.localPosition.x;
		bool looped = false;
		for (int frame = 0; frame < 400; frame++)
		{
			Engine.Frame(false);
			// A rise in x between two frames is taken as the strip wrapping back.
			looped |= ground.localPosition.x > before;
			before = ground.localPosition.x;
		}
		Assert.True(looped);
		Assert.NotEqual(turned.z, menuBird.localRotation.z);

		// Back on the menu the bird is skin 0 again, and shows it; a ground skin shows too.
		FlappyBird bird = gui.gameManager.myBird;
		// After one frame in GAME_READY the texture must read Sprite/Bird_1 though skin 2 was set;
		// Resources.Load names each texture by its path, which is what is compared.
		bird.ChangeSkin(2);
		gui.gameManager.SetGameState(eGameState.GAME_READY);
		Engine.Frame(false);
		Assert.Equal("Sprite/Bird_1", bird.birdBody.renderer.material.mainTexture.name);
		gui.gameManager.ground_1.ChangeSkin(eGroundSkin.GROUND_HARD);
		Assert.Equal("Sprite/ground_2", ground.renderer.material.mainTexture.name);

		Fly(eGameLevel.GAME_EASY, 0);
		Crash();
		Transform[] strips = { ground, gui.gameManager.sky_1.transform, gui.gameManager.weed_1.transform, gui.gameManager.mountain_1.transform };
		List<float> stopped = new List<float>();
		// Positions taken after the crash must be exactly equal 60 frames later, so any scrolling
		// in GAME_RESULT fails.
		foreach (Transform strip in strips) stopped.Add(strip.localPosition.x);
		for (int frame = 0; frame < 60; frame++) Engine.Frame(false);
		for (int i = 0; i < strips.Length; i++) Assert.Equal(stopped[i], strips[i].localPosition.x);
	}

	[Fact]
	public void ScoreDigitsShowEachOrderAndCapAt9999()
	{
		GameObject manager = Scene().gameManager.scoreManager;
		ScoreMgr score = manager.GetComponent<ScoreMgr>();
		// 7 shows as 7---, 4721 ones first as 1274, and the test expects 9999 both for 10000 and
		// for -1.
		int[] values = { 7, 42, 4721, 10000, -1 };
		string[] shown = { "7---", "24--", "1274", "9999", "9999" };
		for (int i = 0; i < values.Length; i++)
		{
			score.OnScoreUpdate(values[i]);
			string digits = string.Empty;
			for (int order = 0; order < 4; order++) digits += Digit(manager, order).Replace("Count_", string.Empty);
			Assert.Equal(shown[i], digits);
		}
	}

	[Fact]
	public void MedalsStartAt10_50And100()
	{
		MedalMgr medals = Scene().gameManager.medalManager.GetComponent<MedalMgr>();
		// 9 leaves the medal hidden; 10 and 49 give bronze, 50 silver, 100 gold.
		medals.OnMedal(9);
		Assert.False(medals.medal.activeInHierarchy);
		int[] scores = { 10, 49, 50, 100 };
		string[] shown = { "MedalBronze", "MedalBronze", "MedalSilver", "MedalGold" };
		for (int i = 0; i < scores.Length; i++)
		{
			medals.OnMedal(scores[i]);
			Assert.True(medals.medal.activeInHierarchy);
			Assert.Equal(shown[i], medals.medal.GetComponent<UISprite>().spriteName);
		}
	}

	[Fact]
	public void CreatePipeMakesGroupsAndMovingPipesAtTheirCounts()
	{
		GameManager game = Scene().gameManager;
		gui.OnPlay((int)eGameLevel.GAME_NORMAL);
		// At 25 one Pipes group appears; at 48 the next pipe is still normal and the one after
		// moves.
		game.createPipeCount = 25;
		game.CreatePipe();
		Assert.Single(UnityEngine.Object.FindObjectsOfType<Pipes>());
		game.createPipeCount = 48;
		game.CreatePipe();
		Assert.Equal(ePipeLevel.PIPE_LEVEL_NORMAL, Constants.isPipeMoving);
		game.CreatePipe();
		Assert.Equal(ePipeLevel.PIPE_LEVEL_MOVE, Constants.isPipeMoving);

		// In a match no group is made, and pipes move from the 25th, both ways.
		Constants.gameType = eGameType.GAME_MULTIPLAY;
		game.InitGame();
		game.createPipeCount = 23;
		game.CreatePipe();
		Assert.Equal(ePipeLevel.PIPE_LEVEL_NORMAL, Constants.isPipeMoving);
		game.CreatePipe();
		Assert.Equal(ePipeLevel.PIPE_LEVEL_TWO_MOVE, Constants.isPipeMoving);
		// After the 25th they move only now and then, as from the 51st alone.
		bool still = false;
		// Over the 24 calls that follow at least one pipe must stay still.
		for (int count = 26; count < 50; count++)
		{
			game.CreatePipe();
			still |= Constants.isPipeMoving == ePipeLevel.PIPE_LEVEL_NORMAL;
		}
		Assert.True(still);
		Assert.Single(UnityEngine.Object.FindObjectsOfType<Pipes>());
	}

	[Fact]
	public void MapTextGivesBackTheSameShuffledIds()
	{
		// setupMap parses multiPlayMap back with isHost set; it must clear isHost and give the
		// same 35 ids, five each of 0 to 6.
		Constants.MakeMap();
		List<int> made = new List<int>(Constants.mapList);
		Constants.isHost = true;
		Constants.setupMap(Constants.multiPlayMap);
		Assert.False(Constants.isHost);
		Assert.Equal(made, Constants.mapList);
		Assert.Equal(35, made.Count);
		for (int id = 0; id <= 6; id++) Assert.Equal(5, made.FindAll(n => n == id).Count);
	}

	[Fact]
	public void PositionPacketFillsThePlayerInfo()
	{
		PlayerGameInfo info = new PlayerGameInfo();
		// After the leading 4 come id, name, point, live, touch time and height; False sets live
		// to false.
		info.ToInfoClass("4|p2|Bob|12|False|3.5|7.25");
		Assert.Equal("p2", info.Id);
		Assert.Equal("Bob", info.name);
		Assert.Equal(12, info.point);
		Assert.False(info.live);
		Assert.Equal(3.5f, info.touchGameTime);
		Assert.Equal(7.25f, info.currentY);
	}

	[Fact]
	public void JoinPacketElectsTheHigherMapIdAsHost()
	{
		RoomConnector room = RoomConnector.Instance;
		Constants.MakeMap();
		// Local 500 against the peer's 400 makes this side host; the peer's 600 then takes the
		// host role, and its map list 6.5.4 and bird skin 3 are adopted.
		Constants.randMapId = 500;
		room.OnRealTimeMessageReceived(true, "peer", Encoding.UTF8.GetBytes("1|2|400|0.1.2"));
		Assert.True(Constants.isHost);

		room.OnRealTimeMessageReceived(true, "peer", Encoding.UTF8.GetBytes("1|3|600|6.5.4"));
		Assert.False(Constants.isHost);
		Assert.Equal(new List<int> { 6, 5, 4 }, Constants.mapList);
		Assert.Equal(3, Constants.multiOtherBirdSkin);

		// A join of fewer than four parts is ignored.
		room.OnRealTimeMessageReceived(true, "peer", Encoding.UTF8.GetBytes("1|1|700"));
		// Skin 3 from the last accepted join stays, not the 1 in the dropped packet.
		Assert.Equal(3, Constants.multiOtherBirdSkin);

		// Equal ids elect nobody: the room is left.
		Constants.currentNetState = eNetState.NET_JOIN_GAME;
		Constants.randMapId = 600;
		// The state is set to joining first, so the drop to NET_NONE shows the room was left.
		room.OnRealTimeMessageReceived(true, "peer", Encoding.UTF8.GetBytes("1|2|600|0.1"));
		Assert.Equal(eNetState.NET_NONE, Constants.currentNetState);
	}

	[Fact]
	public void BoardsOrderPlayersByScoreWithMe()
	{
		Scene();
		PlayerGameInfo me = new PlayerGameInfo();
		me.isMe = true;
		me.point = 2;
		PlayerGameInfo other = new PlayerGameInfo();
		other.name = "Bob";
		other.point = 5;
		List<PlayerGameInfo> players = new List<PlayerGameInfo> { me, other };
		MultiResultMgr board = gui.resultMultiMenu;
		// setTitle(false) sets lose; with 2 against 5 Bob heads the board and this player is
		// listed as ME.
		board.setTitle(false);
		board.setupPlayer(players);
		Assert.Equal(new string[] { "Bob", "ME", "5", "2", "lose" }, new string[] { board.Name_1.text, board.Name_2.text, board.Score_1.text, board.Score_2.text, board.Title.spriteName });
		gui.roomPopup.setupPlayer(new List<PlayerGameInfo> { me, other });
		Assert.Equal(new string[] { "Bob", "ME" }, new string[] { gui.roomPopup.Name_1.text, gui.roomPopup.Name_2.text });

		me.point = 9;
		// At 9 against 5 the order flips and the title becomes win, though setTitle(false) was the
		// last title set.
		board.setupPlayer(players);
		Assert.Equal(new string[] { "ME", "Bob", "9", "5", "win" }, new string[] { board.Name_1.text, board.Name_2.text, board.Score_1.text, board.Score_2.text, board.Title.spriteName });

		// A tie keeps the title the race gave.
		board.setTitle(false);
		me.point = 5;
		// At 5 all Bob still comes first and the title stays lose.
		board.setupPlayer(players);
		Assert.Equal(new string[] { "Bob", "ME", "lose" }, new string[] { board.Name_1.text, board.Name_2.text, board.Title.spriteName });
	}
}
