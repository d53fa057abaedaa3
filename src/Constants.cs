/*
 * Defines the shared enums, integer message codes and global static state for a bird-and-pipes
 * game with single and multiplayer modes. ePacketType values reuse the eMessage codes, so a packet
 * type cast to int gives its message id. PlayerGameInfo turns one player's state into a
 * pipe-delimited string and parses such strings back into its fields. Constants holds static
 * fields that several managers read and write, including per-manager sub-state counters that
 * initSubState resets together. MakeMap builds a shuffled list of map ids plus a dot-separated
 * string of it, and setupMap rebuilds the same list from such a string.
 */
using UnityEngine;
using System.Collections.Generic;

public enum ePopupMenu
{
    POPUP_NONE,
    POPUP_BESTSCORE,
    POPUP_HOWTOPLAY,
    POPUP_WEBLINK,
    POPUP_NTF_INVITE_MSG,
    POPUP_NTF_INVITE_DECLINE_MSG,
    POPUP_NTF_ROOM_GAME,
    POPUP_NTF_LEAVEROOM,
}

public enum eMenuState
{
	MENU_NONE,
	MENU_MAIN,
	MENU_GAME,
	MENU_END,
}

public enum eGameState
{
	NONE,
	GAME_READY,
	GAME_PAUSE,
	GAME_PLAY,
	GAME_RESULT,
}

public enum eGameLevel
{
	NONE,
	GAME_EASY,
	GAME_NORMAL,
	GAME_HELL,
	GAME_INFERNO,
	GAME_MUTIPLAY,
}

public enum eGameType
{
	GAME_SINGLE,
	GAME_MULTIPLAY,
}

public enum ePipeLevel
{
	NONE,
	PIPE_LEVEL_NORMAL,
	PIPE_LEVEL_MOVE,
	PIPE_LEVEL_TWO_MOVE,
}

public enum eNetState
{
	NET_NONE,
	NET_WAITTING,
	NET_CONNECT,
	NET_JOIN_GAME,
	NET_ROOM,
	NET_READY,
	NET_START,
	NET_RESULT,
	NET_REGAME,
}

public enum eBirdState
{
	BIRD_IDLE,
	BIRD_JUMP_START,
	BIRD_JUMP,
	BIRD_JUMP_FINISH,
	BIRD_DIE,
}

public enum eSkySkin
{
	SKY_MORNING,
	SKY_AFTERNOON,
	SKY_NIGHT,
}

public enum ePipeSkin
{
	PIPE,
	PIPE_TWO,
	PIPE_THREE,
	WOOD_NORMAL,
	WOOD_TWO,
	WOOD_THREE,
}

public enum eGroundSkin
{
	GROUND_NORMAL,
	GROUND_HARD,
}

/// <summary>
/// Each member equals an eMessage constant, so (int)ePacketType.PIPE is 5, the same as
/// MSG_GAME_PIPE_INFO; MSG_NONE and MSG_CONNECTED have no packet type.
/// </summary>
public enum ePacketType
{
	PLAYER_JOIN		= eMessage.MSG_GAME_JOIN,
	PLAYER_READY	= eMessage.MSG_GAME_READY,
	GAMESTART		= eMessage.MSG_GAME_START,
	PLAYER_POSITION	= eMessage.MSG_GAME_INFO,
	PIPE			= eMessage.MSG_GAME_PIPE_INFO,
	GAMERESULT		= eMessage.MSG_GAME_RESULT,
	REGAME			= eMessage.MSG_GAME_REGAME,
	ROOM_START_GAME	= eMessage.MSG_GAME_ROOM,
}

/// <summary>
/// A class of int constants rather than an enum, so skin values 0 to 3 can be stored in int fields
/// such as multiBirdSkin without casting.
/// </summary>
public class eBirdSkin
{
	public const int BIRD_RED 		= 0;
	public const int BIRD_BLUE 		= 1;
	public const int BIRD_ORANGE 	= 2;
	public const int BIRD_PURPLE 	= 3;
}

public class eMessage
{
	public const int MSG_NONE 		= -1;
	public const int MSG_CONNECTED 		= 0;
	public const int MSG_GAME_JOIN 		= 1;
	public const int MSG_GAME_READY 	= 2;
	public const int MSG_GAME_START 	= 3;
	public const int MSG_GAME_INFO 		= 4;
	public const int MSG_GAME_PIPE_INFO	= 5;
	public const int MSG_GAME_RESULT 	= 6;
	public const int MSG_GAME_REGAME 	= 7;
	public const int MSG_GAME_ROOM		= 8;
}

public class PlayerGameInfo
{
	public string Id = string.Empty;
	public string name = "Bird";
	public float touchGameTime = 0.0f;
	public float currentY = 0.0f;
	public int point = 0;
	public bool isMe = false;
	public bool live = true;
	
	public PlayerGameInfo () {
	}
	
	/// <summary>
	/// Splits on '|' and reads indices 1 to 6, so index 0 is skipped and the message must have at
	/// least seven fields or indexing throws IndexOutOfRangeException; the order is Id, name,
	/// point, live, touchGameTime, currentY, and a bad number or bool throws from Parse.
	/// </summary>
	public void ToInfoClass(string message)
	{
		string[] temp = message.Split('|');
		
		if(temp[1] != null) Id = temp[1];
		if(temp[2] != null) name = temp[2];
		if(temp[3] != null) point = int.Parse(temp[3]);
		if(temp[4] != null)	live = bool.Parse(temp[4]);
		if(temp[5] != null) touchGameTime = float.Parse(temp[5]);
		if(temp[6] != null) currentY = float.Parse(temp[6]);
	}
	
	/// <summary>
	/// Writes six fields starting at Id with nothing in front, while ToInfoClass reads from index
	/// 1, so one extra leading field must be prepended before the string parses back. Example: Id
	/// "a", name "Bird", point 3, live true, time 1.5, y 2 gives "a|Bird|3|True|1.5|2"; bool.Parse
	/// accepts "True".
	/// </summary>
	public string ToInfoString()
	{
		return string.Format("{0}|{1}|{2}|{3}|{4}|{5}",Id, name, point, live, touchGameTime, currentY);
	}
}

public static class Constants
{
	public const string HOME_PAGE_URL = "http://www.game-home.example/";
	public const string GOOGLE_STORE_URL = "market://details?id=APP_PACKAGE_ID";

	// admob
	public const string ADMOB_BANNER_ID = "ADMOB_BANNER_ID_PLACEHOLDER";
	public const string ADMOB_NEW_BANNER_ID = "ADMOB_NEW_BANNER_ID_PLACEHOLDER";
	public const string ADMOB_CPC_ID = "ADMOB_CPC_ID_PLACEHOLDER";
	public const bool useGameMgrTimer = false;

	public static int				coinCount			= 0;

	public static int   			isSound        = 1; 		// User Local 
	public static int   			isLockBird     = 0; 		// User Local
	
	/// <summary>
	/// Keys for values saved on the device; best scores are kept under a separate key for each
	/// level.
	/// </summary>
	public const string				USER_LOCAL_DATA_BESTSCORE_KEY 		= "bestScore";
	public const string				USER_LOCAL_DATA_EASY_BESTSCORE_KEY 	= "easyBestScore";
	public const string				USER_LOCAL_DATA_HELL_BESTSCORE_KEY 	= "hellBestScore";
	public const string				USER_LOCAL_DATA_INFERNO_BESTSCORE_KEY = "infernoBestScore";
	
	public const string				USER_LOCAL_DATA_LOCK_BIRD_KEY 		= "lockBird";
	public const string				USER_LOCAL_DATA_LEVEL_KEY 			= "gameLevelType";
	public const string				USER_LOCAL_DATA_ADMOB_KEY 			= "admobCount";
	public const string				USER_LOCAL_DATA_SOUND_KEY			= "soundOnOff";
	public const string				USER_LOCAL_DATA_COIN_KEY			= "coinCount";
	public const string				USER_LOCAL_DATA_WIN_KEY				= "winCount";

	/// <summary>
	/// Static, so these values live for the whole run and are shared by every script that reads
	/// them rather than belonging to any one object.
	/// </summary>
	public static eMenuState		currentMenu			= eMenuState.MENU_NONE;
	public static ePopupMenu		currentPopup		= ePopupMenu.POPUP_NONE;
	public static eGameLevel		gameLevel			= eGameLevel.NONE;
	public static eGameState		gameState			= eGameState.NONE;
	public static eGameType			gameType			= eGameType.GAME_MULTIPLAY;
	/// <summary>
	/// Despite its name this holds an ePipeLevel, not a bool; NONE until a level sets it.
	/// </summary>
	public static ePipeLevel		isPipeMoving		= ePipeLevel.NONE;
	
	/// <summary>
	/// Per-manager step counters; initSubState puts all six back to 0, so call it before a new game
	/// starts.
	/// </summary>
	public static int				gameMgrSubState		= 0;
	public static int				guiMgrSubState		= 0;
	public static int				birdMgrSubState		= 0;
	public static int				autoBirdMgrSubState	= 0;
	public static int				birdMgrFixedSubState= 0;
	public static int				groundSubState		= 0;
	
	public static int				admobInterstitialCount	= 0;
	
	public static int				winCount		= 0;

	public static bool				isHost			= false;

	public const string 			GROUND_1_IMAGE_PATH 		= "Sprite/ground_2";
	public const string 			GROUND_2_IMAGE_PATH 		= "Sprite/ground_2";
	
	public const string 			SKY_1_IMAGE_PATH 			= "Sprite/sky_1";
	public const string 			SKY_2_IMAGE_PATH 			= "Sprite/sky_2";
	public const string 			SKY_3_IMAGE_PATH 			= "Sprite/sky_3";

	public const string 			WEED_1_IMAGE_PATH 			= "Sprite/weed_1";
	public const string 			WEED_2_IMAGE_PATH 			= "Sprite/weed_2";
	public const string 			WEED_3_IMAGE_PATH 			= "Sprite/weed_3";
	
	public const string 			MOUNTAIN_1_IMAGE_PATH 		= "Sprite/mountain_1";
	public const string 			MOUNTAIN_2_IMAGE_PATH 		= "Sprite/mountain_2";
	public const string 			MOUNTAIN_3_IMAGE_PATH 		= "Sprite/mountain_3";
	
	public const string 			BIRD_1_IMAGE_PATH 			= "Sprite/Bird_1";
	public const string 			BIRD_2_IMAGE_PATH 			= "Sprite/Bird_2";
	public const string 			BIRD_3_IMAGE_PATH 			= "Sprite/Bird_3";
	public const string 			BIRD_4_IMAGE_PATH 			= "Sprite/Bird_4";

	public const string 			LEVEL_EASY_IMAGE_PATH 		= "Level_Easy";
	public const string 			LEVEL_NORMAL_IMAGE_PATH 	= "Level_Normal";
	public const string 			LEVEL_HELL_IMAGE_PATH 		= "Level_Hell";
	public const string 			LEVEL_INFERNO_IMAGE_PATH 	= "Level_Inferno";

    // Achievements
    public const string ACHIEVEMENT_1_ID = "ACHIEVEMENT_1_ID_PLACEHOLDER";
    public const string ACHIEVEMENT_2_ID = "ACHIEVEMENT_2_ID_PLACEHOLDER";
    public const string ACHIEVEMENT_3_ID = "ACHIEVEMENT_3_ID_PLACEHOLDER";
    public const string ACHIEVEMENT_4_ID = "ACHIEVEMENT_4_ID_PLACEHOLDER";
    public const string ACHIEVEMENT_5_ID = "ACHIEVEMENT_5_ID_PLACEHOLDER";

    // leaderBoards
    public const string SCORE_LEADERBOARD_ID = "SCORE_LEADERBOARD_ID_PLACEHOLDER";
    public const string EASYSCORE_LEADERBOARD_ID = "EASYSCORE_LEADERBOARD_ID_PLACEHOLDER";
    public const string HELLSCORE_LEADERBOARD_ID = "HELLSCORE_LEADERBOARD_ID_PLACEHOLDER";
    public const string INFERNOSCORE_LEADERBOARD_ID = "INFERNOSCORE_LEADERBOARD_ID_PLACEHOLDER";
    
    public const float resultOpenSecond = 1.5f;
    /// <summary>
    /// Map ids for a multiplayer round; currentMapFocus indexes into it and is reset to 0 by both
    /// MakeMap and setupMap.
    /// </summary>
    public static List<int> mapList = new List<int>();
    public static int currentMapFocus = 0;

    public static string multiPlayMap = string.Empty;
    public static int randMapId = 0;

    public static int multiBirdSkin = 0;
    public static int multiOtherBirdSkin = 0;
    
    public static eNetState currentNetState = eNetState.NET_NONE;
    
    public static void initSubState()
	{
		gameMgrSubState		= 0;
		guiMgrSubState		= 0;
		birdMgrSubState		= 0;
		autoBirdMgrSubState	= 0;
		birdMgrFixedSubState= 0;
		groundSubState		= 0;
	}

    /// <summary>
    /// Clears the previous map, then fills, shuffles and serializes mapList; the resulting
    /// multiPlayMap string is what setupMap expects as input.
    /// </summary>
    public static void MakeMap()
    {
        currentMapFocus = 0;
        multiPlayMap = string.Empty;
        mapList.Clear();

        // The int overload of Random.Range excludes its maximum, so this is 0 to 9999; nothing
        // else in this method uses it.
        randMapId = Random.Range(0, 10000);
        // Five passes of the seven ids 0 to 6 give 35 entries, each id exactly five times.
        for(int i = 0; i < 5; i++)
        {
            mapList.Add(0);
            mapList.Add(1);

            mapList.Add(2);
            mapList.Add(3);

            mapList.Add(4);
            mapList.Add(5);

            mapList.Add(6);
        }
        
        // Fisher–Yates shuffle: position i swaps with a random index from i to Count-1, so every
        // ordering is equally likely; for example, at i = 0 any of the 35 entries can move to the
        // front.
        for(int i = 0; i < mapList.Count; i++)
        {
            int temp = mapList[i];
            int rnd = Random.Range(i, mapList.Count);
            mapList[i] = mapList[rnd];
            mapList[rnd] = temp;
        }
        
        // Joins with '.' between entries and none after the last; a list [3, 0, 6] becomes
        // "3.0.6".
        for(int i = 0; i < mapList.Count; i++)
        {
            if(i == mapList.Count-1)
            {
                multiPlayMap += mapList[i].ToString();
            }
            else
            {
                multiPlayMap += mapList[i].ToString()+".";
            }
        }
    }
    
    /// <summary>
    /// Inverse of MakeMap's string: splits on '.' and parses each piece, so "3.0.6" yields [3, 0,
    /// 6]; an empty string or stray dot leaves an empty piece and int.Parse throws FormatException.
    /// It also clears isHost.
    /// </summary>
    public static void setupMap(string mapInfo)
    {
        isHost = false;
        currentMapFocus = 0;
        multiPlayMap = mapInfo;
        // Cleared before parsing so ids from an earlier map are not kept ahead of the new ones.
        mapList.Clear();
        string[] temp = mapInfo.Split('.');
        for(int i = 0; i < temp.Length; i++)
        {
            mapList.Add(int.Parse(temp[i]));
        }
    }
}
