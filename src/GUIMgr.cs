using UnityEngine;

/// <summary>
/// Joins the menus to the game: keeps the current popup, shows the room and result boards, and hands
/// each button on to GameManager or RoomConnector.
/// </summary>
public class GUIMgr : MonoBehaviour
{
	public GameManager gameManager;
	public MultiResultMgr resultMultiMenu;
	public RoomPopup roomPopup;
	public UISprite pauseReadyIcon;
	public UISprite pauseOtherReadyIcon;
	public string waitPopupLocal = string.Empty;

	void Start()
	{
		gameManager.setDelegate(this);
		RoomConnector.Instance.setDelegate(gameManager, this);
		// GameManager.SaveScore keeps the coins after each round.
		Constants.coinCount = PlayerPrefs.GetInt(Constants.USER_LOCAL_DATA_COIN_KEY, 0);
	}

	void Update()
	{
		RoomConnector.Instance.ConnectorUpdate();
	}

	public void onPopupSetting(ePopupMenu popup)
	{
		Constants.currentPopup = popup;
		if ( popup == ePopupMenu.POPUP_NTF_ROOM_GAME )
		{
			roomPopup.setupPlayer(RoomConnector.Instance.gameInfoList);
			roomPopup.showAll();
		}
		else
		{
			roomPopup.hideAll();
		}
	}

	// Play at a level (eGameLevel), also the retry after a result.
	public void OnPlay(int level)
	{
		Constants.gameType = eGameType.GAME_SINGLE;
		Constants.gameLevel = (eGameLevel)level;
		gameManager.InitGame();
		gameManager.SetGameState(eGameState.GAME_PAUSE);
	}

	public void OnCreateRoom()
	{
		RoomConnector.Instance.OnCreateRoom();
	}

	public void OnInvitation()
	{
		RoomConnector.Instance.OnInvitation();
	}

	public void OnInBox()
	{
		RoomConnector.Instance.OnInBox();
	}

	public void OnInvitationOk()
	{
		RoomConnector.Instance.OnInvitationOk();
	}

	public void OnRoomStartGame()
	{
		RoomConnector.Instance.OnRoomStartGame();
	}

	public void OnRequestReGame()
	{
		resultMultiMenu.hideAll();
		RoomConnector.Instance.OnRequestReGame();
	}

	public void OnLeaveRoom()
	{
		resultMultiMenu.hideAll();
		RoomConnector.Instance.OnLeaveRoom();
		gameManager.SetGameState(eGameState.GAME_READY);
	}
}
