/*
 * Drives a two-player Google Play Games real-time match. It opens a room by quick match,
 * invitation screen, inbox or a stored invitation, serves as the platform's room listener, and
 * trades pipe-delimited UTF-8 text packets with the opponent. Match progress is a state machine
 * held in Constants.currentNetState, which ConnectorUpdate advances each time it is polled. Each
 * handshake step waits until a counter reaches two: one count comes from the local send in
 * SendMessageToAll and one from the peer's packet in OnRealTimeMessageReceived. The GameManager
 * and GUIMgr passed to setDelegate receive the outcomes, and initData or reGameInitData reset the
 * counters between rooms or rounds.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;
using System;
using System.Collections.Generic;
using System.Text;

public class RoomConnector : RealTimeMultiplayerListener
{
	/// <summary>
	/// Number of players each handshake waits for. A counter reaching it means the local side and
	/// the single opponent have both reported that step.
	/// </summary>
	private const int PLAYER_NUMBER_1ON1 = 2;
	public Participant mySelf = null;
	/// <summary>
	/// One entry per participant, with the local one flagged isMe. Entries are looked up by
	/// participant id and overwritten by position packets.
	/// </summary>
	public List<PlayerGameInfo> gameInfoList = new List<PlayerGameInfo>();
	/// <summary>
	/// Room setup progress copied from OnRoomSetupProgress. ConnectorUpdate leaves NET_CONNECT only
	/// once this reaches 100.
	/// </summary>
	public float percent = 0f;
	public bool myStartSign = false;
	public bool atherStartSign = false;
	public string debugMessage = "Debug";
	
	private float pingTime = 0f;
	/// <summary>
	/// Seconds the host has accumulated in NET_RESULT toward the next pipe packet.
	/// </summary>
	private float pipeCreateTime = 0f;
	private int playerNumber = 0;
	private int playerConnectNumber = 0;
	/// <summary>
	/// Per-step handshake counters. Each is raised once by the local send and once per received
	/// packet of its type.
	/// </summary>
	private int playerJoinNumber = 0;
	private int playerReadyNumber = 0;
	private int playerStartNumber = 0;
	private int playerResultNumber = 0;
	private int playerReGameNumber = 0;
	private int playerSyncNumber = 0;
	private GameManager myGameMgr = null;
	private GUIMgr myGui = null;
	
	public Invitation mIncomingInvitation = null;
	
	/// <summary>
	/// One-shot guards so that each On* sender transmits its packet once per round. A repeat call
	/// is ignored until initData or reGameInitData sets the flag back to true.
	/// </summary>
	bool joingameMsg = true;
	bool gamereadyMsg = true;
	bool gameresultMsg = true;
	bool regameMsg = true;
	bool syncMsg = true;
	
	/// <summary>
	/// Single shared instance, created when the type loads. The room requests below pass it to the
	/// platform as the listener.
	/// </summary>
	private static RoomConnector sInstance = new RoomConnector();
	
	public static RoomConnector Instance
	{
		get
		{
			return sInstance;
		}
	}
	
	/// <summary>
	/// Starts an automatch with exactly one opponent (minimum and maximum both 1, variant 0). It is
	/// ignored unless no session is active, and the same guard and setup come before OnInvitation,
	/// OnInBox and OnInvitationOk, so only one room request can start from NET_NONE.
	/// </summary>
	public void OnCreateRoom()
	{		
		if ( Constants.currentNetState == eNetState.NET_NONE )
		{
			Constants.MakeMap();
			Constants.currentNetState = eNetState.NET_WAITTING;
			Constants.gameType = eGameType.GAME_MULTIPLAY;
			
			PlayGamesPlatform.Instance.RealTime.CreateQuickGame(1,1, 0, this);
		}
	}
	
	/// <summary>
	/// Same start-up as OnCreateRoom, but the player picks the one opponent from the platform's
	/// invitation screen.
	/// </summary>
	public void OnInvitation()
	{
		if ( Constants.currentNetState == eNetState.NET_NONE )
		{
			Constants.MakeMap();
			Constants.currentNetState = eNetState.NET_WAITTING;
			Constants.gameType = eGameType.GAME_MULTIPLAY;
			PlayGamesPlatform.Instance.RealTime.CreateWithInvitationScreen(1,1, 0, this);
		}
	}
	
	/// <summary>
	/// Opens the platform inbox of pending invitations. The room callbacks then arrive at this
	/// listener in the same way.
	/// </summary>
	public void OnInBox()
	{
		if ( Constants.currentNetState == eNetState.NET_NONE )
		{
			Constants.MakeMap();
			Constants.currentNetState = eNetState.NET_WAITTING;
			Constants.gameType = eGameType.GAME_MULTIPLAY;
			PlayGamesPlatform.Instance.RealTime.AcceptFromInbox(this);
		}
	}
	
	/// <summary>
	/// Stores the latest invitation for OnInvitationOk whatever its status. A declined inviter
	/// raises a popup only while a room request is pending, and a new invitation only while idle.
	/// shouldAutoAccept is not consulted.
	/// </summary>
	public void OnInvitationReceived(Invitation invitation, bool shouldAutoAccept) 
	{
		mIncomingInvitation = invitation;
		
		if ( mIncomingInvitation.Inviter.Status == Participant.ParticipantStatus.Declined )
		{
			if ( myGui != null && Constants.currentNetState == eNetState.NET_WAITTING )
			{
				myGui.onPopupSetting(ePopupMenu.POPUP_NTF_INVITE_DECLINE_MSG);
			}
		}
		else
		{
			if ( myGui != null && Constants.currentNetState == eNetState.NET_NONE )
			{
				myGui.onPopupSetting(ePopupMenu.POPUP_NTF_INVITE_MSG);
			}
		}
	}
	
	/// <summary>
	/// Accepts the stored invitation by its id. Does nothing when no invitation has been received
	/// or a session is already under way.
	/// </summary>
	public void OnInvitationOk()
	{
		if ( mIncomingInvitation != null && Constants.currentNetState == eNetState.NET_NONE )
		{
			Constants.MakeMap();
			Constants.currentNetState = eNetState.NET_WAITTING;
			Constants.gameType = eGameType.GAME_MULTIPLAY;
			PlayGamesPlatform.Instance.RealTime.AcceptInvitation(mIncomingInvitation.InvitationId, this);
		}
	}
	
	/// <summary>
	/// Leaves the platform room and resets all local state at once, without waiting for OnLeftRoom.
	/// </summary>
	public void OnLeaveRoom()
	{
		PlayGamesPlatform.Instance.RealTime.LeaveRoom();
		initData();
	}

	/// <summary>
	/// Full reset back to NET_NONE: counters, one-shot flags, participant list, self, progress,
	/// timers and the host role.
	/// </summary>
	public void initData()
	{
		playerNumber = 0;
		playerConnectNumber = 0;
		playerJoinNumber = 0;
		playerReadyNumber = 0;
		playerStartNumber = 0;
		playerResultNumber = 0;
		playerReGameNumber = 0;
		playerSyncNumber = 0;
		joingameMsg = true;
		gamereadyMsg = true;
		gameresultMsg = true;
		regameMsg = true;
		syncMsg = true;

		Constants.currentNetState = eNetState.NET_NONE;
		gameInfoList.Clear();
		mySelf = null;
		percent = 0f;
		pingTime = 0f;
		pipeCreateTime = 0f;
		Constants.isHost = false;
	}
	
	/// <summary>
	/// Per-round reset for a rematch in the same room. Step counters, one-shot flags and timers are
	/// cleared, but the participant list, self, host role and net state are kept, so the caller
	/// must set the next state.
	/// </summary>
	public void reGameInitData()
	{
		playerJoinNumber = 0;
		playerReadyNumber = 0;
		playerStartNumber = 0;
		playerResultNumber = 0;
		playerReGameNumber = 0;
		playerSyncNumber = 0;
		joingameMsg = true;
		gamereadyMsg = true;
		gameresultMsg = true;
		regameMsg = true;
		syncMsg = true;
		pingTime = 0f;
		pipeCreateTime = 0f;
	}
	
	/// <summary>
	/// Until this is called, ConnectorUpdate holds in any state whose step needs the GUI or game
	/// manager.
	/// </summary>
	public void setDelegate(GameManager mgr, GUIMgr gui)
	{
		myGameMgr = mgr;
		myGui = gui;
	}
	
	/// <summary>
	/// Linear search by participant id. Returns null when no entry matches.
	/// </summary>
	public PlayerGameInfo getGameInfo(string Id)
	{
		int i;
		for ( i=0; i<gameInfoList.Count; i++ )
		{
			if ( gameInfoList[i].Id.CompareTo(Id) == 0 )
			{
				return gameInfoList[i];
			}
		}
		return null;
	}
	
	/// <summary>
	/// Sends the join packet once per round. The increment inside SendMessageToAll counts the local
	/// player toward the two joins.
	/// </summary>
	public void OnJoinGame()
	{
		if ( joingameMsg == true )
		{
			joingameMsg = false;
			Instance.SendMessageToAll( (int)ePacketType.PLAYER_JOIN );// Join
		}
	}
	
	/// <summary>
	/// Sends the sync packet that ConnectorUpdate waits for in NET_ROOM.
	/// </summary>
	public void OnRoomStartGame()
	{
		if ( syncMsg == true )
		{
			Instance.SendMessageToAll( (int)ePacketType.ROOM_START_GAME );// Sync
			syncMsg = false;
		}
	}
	
	public void OnGameReady()
	{
		if ( gamereadyMsg == true )
		{
			gamereadyMsg = false;
			Instance.SendMessageToAll( (int)ePacketType.PLAYER_READY );// Ready
		}
	}
	
	public void OnResultGame()
	{
		if ( gameresultMsg == true )
		{
			gameresultMsg = false;
			Instance.SendMessageToAll( (int)ePacketType.GAMERESULT );// Result
		}
	}
	
	public void OnRequestReGame()
	{
		if ( regameMsg == true )
		{
			regameMsg = false;
			Instance.SendMessageToAll( (int)ePacketType.REGAME );// ReGame
		}
	}
	
	/// <summary>
	/// Moves the match forward when the current state's counter reaches two. CONNECT sends join;
	/// JOIN_GAME shows the room popup; ROOM builds a paused game; READY broadcasts GAMESTART and
	/// runs the start coroutine; START waits for both start packets; RESULT shows results; REGAME
	/// restarts at READY. A state whose condition is not met is checked again on the next call.
	/// </summary>
	public void ConnectorUpdate()
	{
		if ( Constants.currentNetState == eNetState.NET_CONNECT )
		{
			// Needs myGui as well as full setup progress, so the join packet is not sent before
			// setDelegate.
			if ( percent >= 100f && myGui != null )
			{
				debugMessage = "Update: NET_CONNECT: 100 " + percent.ToString();
				OnJoinGame();	
				Constants.currentNetState = eNetState.NET_JOIN_GAME;
			}
		}
		else if ( Constants.currentNetState == eNetState.NET_JOIN_GAME )
		{
			if ( playerJoinNumber >= PLAYER_NUMBER_1ON1 )
			{
				if ( myGui != null )
				{
					myGui.waitPopupLocal = "RoomUpdate";
					myGui.onPopupSetting(ePopupMenu.POPUP_NTF_ROOM_GAME);
					Constants.currentNetState = eNetState.NET_ROOM;
				}
			}
		}
		else if ( Constants.currentNetState == eNetState.NET_ROOM )
		{
			// Both sides must have sent ROOM_START_GAME through OnRoomStartGame before the game is
			// built.
			if ( playerSyncNumber >= PLAYER_NUMBER_1ON1)
			{
				if ( myGui != null )
				{
					myGui.onPopupSetting(ePopupMenu.POPUP_NONE);
				}
				
				if ( myGameMgr != null )
				{
					Constants.gameType = eGameType.GAME_MULTIPLAY;
					myGameMgr.SetGameState(eGameState.GAME_PAUSE);
					myGameMgr.InitGame();
					Constants.currentNetState = eNetState.NET_READY;
				} 
			}

		}
		else if ( Constants.currentNetState == eNetState.NET_READY )
		{
			if ( playerReadyNumber >= PLAYER_NUMBER_1ON1 )
			{
				// The local send also counts toward playerStartNumber, which NET_START waits on.
				SendMessageToAll( (int)ePacketType.GAMESTART );// GameStart
				
				if ( myGameMgr != null )
				{
					myGameMgr.StartCoroutine("OnGameStart_coroutine");
					Constants.currentNetState = eNetState.NET_START;
				}
			}
		}
		else if ( Constants.currentNetState == eNetState.NET_START )
		{
			if ( playerStartNumber >= PLAYER_NUMBER_1ON1 )
			{
				Constants.currentNetState = eNetState.NET_RESULT;
			}
		}
		else if ( Constants.currentNetState == eNetState.NET_RESULT )
		{
			// Once both result packets are in, the result screen is shown once and the state waits
			// for the rematch requests.
			if ( playerResultNumber >= PLAYER_NUMBER_1ON1 )
			{
				if ( myGameMgr != null )
				{
					if ( Constants.gameState != eGameState.GAME_RESULT ) 
					{
						myGameMgr.SetGameState(eGameState.GAME_RESULT);	
					}
					Constants.currentNetState = eNetState.NET_REGAME;
				}
			}
			else if ( Constants.isHost )
			{
				// Until both results are in, only the host times pipe creation. Every 1.4 s it
				// spawns a pipe locally and broadcasts PIPE so the peer spawns one as well. The
				// timer restarts at 0, so any overshoot (for example 0.01 s at 1.41 s) is dropped.
				pipeCreateTime += Time.deltaTime;
				if ( pipeCreateTime >= 1.4f && myGameMgr != null )
				{	
					myGameMgr.OnRecvGameMessage( (int)ePacketType.PIPE );
					SendMessageToAll( (int)ePacketType.PIPE );// pipe create
					pipeCreateTime = 0f;
				}
			}
		}
		else if ( Constants.currentNetState == eNetState.NET_REGAME )
		{
			if ( playerReGameNumber >= PLAYER_NUMBER_1ON1)
			{
				if ( myGui != null )
				{
					myGui.onPopupSetting(ePopupMenu.POPUP_NONE);
				}
				
				if ( myGameMgr != null )
				{
					Constants.gameType = eGameType.GAME_MULTIPLAY;
					myGameMgr.SetGameState(eGameState.GAME_PAUSE);
					myGameMgr.InitGame();
					// Clears the round's counters before returning to READY so the ready handshake
					// can run again.
					reGameInitData();
					Constants.currentNetState = eNetState.NET_READY;
				} 
			}
		}
	}

	/// <summary>
	/// Adds the local player, flagged isMe, with a zero point value. It uses the same seven-field
	/// layout as a position packet, with type 0, and is skipped when mySelf is null.
	/// </summary>
	public void ParticipantList_myInfo()
	{
		if ( mySelf != null )
		{
			PlayerGameInfo info = new PlayerGameInfo();
			
			info.ToInfoClass(
				string.Format("{0}|{1}|{2}|{3}|{4}|{5}|{6}",
				0,
				mySelf.ParticipantId,
				mySelf.DisplayName,
				0,
				true,
				0,
				10.4f));
			
			info.isMe = true;
			
			gameInfoList.Add(info);
		}
	}

	/// <summary>
	/// Adds each connected participant whose id is not yet listed. A repeat call, or an id already
	/// added by ParticipantList_myInfo, therefore creates no duplicate, and the local entry keeps
	/// its isMe flag.
	/// </summary>
	public void CreateParticipantList()
	{
		List<Participant> participantList = PlayGamesPlatform.Instance.RealTime.GetConnectedParticipants();
		playerNumber = participantList.Count;

		int n = 0;
		for ( n=0; n<participantList.Count; n++ )
		{
			bool bExist = false;
			int j;
			for ( j=0; j<gameInfoList.Count; j++ )
			{
				if ( gameInfoList[j].Id.CompareTo(participantList[n].ParticipantId) == 0 )
				{
					bExist = true;
					break;
				}
			}

			if ( bExist == false )
			{
				PlayerGameInfo info = new PlayerGameInfo();
				info.ToInfoClass(
					string.Format("{0}|{1}|{2}|{3}|{4}|{5}|{6}",
					0,
					participantList[n].ParticipantId,
					participantList[n].DisplayName,
					0,
					true,
					0,
					10.4f));
				
				gameInfoList.Add(info);
			}
		}
	}
	
	/// <summary>
	/// Sends the message to all. // all send, my self check
	/// </summary>
	/// <param name="messageType">Message type.</param>
	/// <param name="point">Point.</param>
	/// <param name="isLive">true - live, false - dead</param>
	public void SendMessageToAll(int messageType, int point = 0, bool isLive = true, float touchTime = 0, float y=10.4f)
	{
		// Builds the packet text for messageType and sends it to every other participant; unknown
		// types return without sending. Position packets carry type|id|name|point|live|touchTime|y
		// and first update the local entry. Each handshake type also raises its local counter, so
		// the sender counts as one of the two players.
		string msg = string.Empty;

			switch ( (ePacketType)messageType ) 
			{
				case ePacketType.PLAYER_POSITION:// position
				{
					// mySelf must already be set, which happens only after OnRoomConnected
					// succeeds.
					PlayerGameInfo info = getGameInfo(mySelf.ParticipantId);
					if ( info != null )
					{
						info.point = point;
						info.live = isLive;
					}
					msg = string.Format(
						"{0}|{1}|{2}|{3}|{4}|{5}|{6}",
						((int)ePacketType.PLAYER_POSITION),
						mySelf.ParticipantId,
						mySelf.DisplayName,
						point,
						isLive,
						touchTime,
						y);
				}break;
					
				case ePacketType.PIPE:// pipe
				{	
					msg = string.Format("{0}", ((int)ePacketType.PIPE) );
				}break;
					
				case ePacketType.PLAYER_JOIN: // join
				{
					msg = string.Format("{0}|{1}|{2}|{3}", 
						((int)ePacketType.PLAYER_JOIN), 
						Constants.multiBirdSkin,
						Constants.randMapId,
						Constants.multiPlayMap );
					playerJoinNumber++;
				}break;
					
				case ePacketType.ROOM_START_GAME: // sync
				{
					msg = string.Format("{0}", ((int)ePacketType.ROOM_START_GAME));
					playerSyncNumber++;
				}break;

				case ePacketType.PLAYER_READY: // ready
				{
					msg = string.Format("{0}", ((int)ePacketType.PLAYER_READY));
					
					if ( myGui != null )
					{
						myGui.pauseReadyIcon.spriteName = "textbuble_go";
					}
					playerReadyNumber++;
				}break;
					
				case ePacketType.GAMESTART: // game start
				{
					msg = string.Format("{0}", ((int)ePacketType.GAMESTART));
					playerStartNumber++;
				}break;
					
				case ePacketType.GAMERESULT: // result
				{	
					msg = string.Format("{0}", ((int)ePacketType.GAMERESULT));
					playerResultNumber++;
				}break;
					
				case ePacketType.REGAME: // regame
				{	
					msg = string.Format("{0}", ((int)ePacketType.REGAME));
					playerReGameNumber++;
				}break;
					
				default:
					return;
			}
		
		
		// Sent with the reliable flag, so every packet type, position updates included, uses
		// reliable delivery.
		byte[] byteMsg = Encoding.UTF8.GetBytes(msg);
		PlayGamesPlatform.Instance.RealTime.SendMessageToAll(true, byteMsg);
	}

	/// <summary>
	/// Raises the room setup progress event.
	/// </summary>
	/// <param name="progress">Progress.</param>
	public void OnRoomSetupProgress(float progress) 
	{
        percent = progress;
		debugMessage = "Percent: " + percent.ToString();
    }

	/// <summary>
	/// Raises the room connected event.
	/// </summary>
	/// <param name="success">If set to <c>true</c> success.</param>
	public void OnRoomConnected(bool success) 
	{
        // Self must be read first because ParticipantList_myInfo needs it, and the self entry is
        // added before the others so it keeps isMe. On failure only mySelf is cleared and the net
        // state is left as it was.
        if (success) 
		{
			// get my info
			mySelf = PlayGamesPlatform.Instance.RealTime.GetSelf();

			// player base info
			ParticipantList_myInfo();

			// player base info
			CreateParticipantList();

			debugMessage = "OnRoomConnected: true"; 
			Constants.currentNetState = eNetState.NET_CONNECT;
        } 
		else 
		{
			mySelf = null;
		}
    }

	/// <summary>
	/// Raises the real time message received event.
	/// </summary>
	/// <param name="isReliable">If set to <c>true</c> is reliable.</param>
	/// <param name="senderId">Sender identifier.</param>
	/// <param name="data">Data.</param>
	public void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data) 
	{
		// Packets are UTF-8 text split on '|'. A header that is not an integer leaves headerType
		// at -1.
		string msg = Encoding.UTF8.GetString(data);
		string[] packet = msg.Split('|');
		int headerType = -1;
		
		if ( packet.Length > 0 && packet[0] != null )
		{
			if ( !int.TryParse(packet[0], out headerType) )
			{
				headerType = -1;
			}
		}
		
		// 처리 된 정보 반영
		if ( headerType == (int)ePacketType.PLAYER_POSITION )
		{	
			// Stays 0 when the sender is not in gameInfoList, so the game manager then gets index
			// 0.
			int senderIndex = 0;
			int i;
			for ( i=0; i<gameInfoList.Count; i++ )
			{
				if ( gameInfoList[i].Id.CompareTo(senderId) == 0 )
				{
					gameInfoList[i].ToInfoClass(msg);
					senderIndex = i;	
					break;
				}
			}
			
			// 위치 Send 처리.
			if ( myGameMgr != null )
			{
				myGameMgr.OnRecvGameMessage(headerType, senderIndex);
			}
		}
		else if ( headerType == (int)ePacketType.PIPE )
		{
			if ( myGameMgr != null )
			{
				myGameMgr.OnRecvGameMessage((int)ePacketType.PIPE);
			}
		}
		else if ( headerType == (int)ePacketType.PLAYER_JOIN )// join packet
		{
			// A join packet needs four fields: type, skin, map id and map text. Shorter packets
			// are dropped without being counted.
			if ( packet.Length < 4 )
			{
				return;
			}
			
			if ( packet[1] != null )
			{
				int otherSkin;
				if ( int.TryParse(packet[1], out otherSkin) )
				{
					Constants.multiOtherBirdSkin = otherSkin;
				}
			}
			
			// A map id that cannot be parsed counts as 0.
			int otherMapId = 0;
			if ( packet[2] != null )
			{
				if ( !int.TryParse(packet[2], out otherMapId) )
				{
					otherMapId = 0;
				}
			}
			
			// The side with the larger random map id becomes host, and the other adopts the host's
			// map. For example, with local 3 and remote 7 the local side is not host and loads
			// packet[3]. Equal ids cannot pick a host, so the room is left.
			if ( Constants.randMapId < otherMapId )// other play
			{
				Constants.isHost = false;
				Constants.setupMap(packet[3]);
			}
			else if ( Constants.randMapId == otherMapId )// same id -> leave room
			{
				OnLeaveRoom();
			}
			else
			{
				Constants.isHost = true;
			}
			
			debugMessage = Constants.multiPlayMap;
			
			playerJoinNumber++;
		}
		else if ( headerType == (int)ePacketType.PLAYER_READY )// ready packet
		{
			if ( myGui != null )
			{
				myGui.pauseOtherReadyIcon.spriteName = "textbuble_go";
			}
			
			playerReadyNumber++;
		}
		else if ( headerType == (int)ePacketType.ROOM_START_GAME )// sync packet
		{
			playerSyncNumber++;
		}
		else if ( headerType == (int)ePacketType.GAMESTART )// start packet
		{
			playerStartNumber++;
		}
		else if ( headerType == (int)ePacketType.GAMERESULT )// result packet
		{
			// The peer's result is passed to the game manager before it is counted.
			if ( myGameMgr != null )
			{
				myGameMgr.OnRecvGameMessage(headerType);
			}
				
			playerResultNumber++;
		}
		else if ( headerType == (int)ePacketType.REGAME )// regame packet
		{
			playerReGameNumber++;
		}
	}

	/// <summary>
	/// Platform callback after the room is left: resets all state, then tells the player with a
	/// popup.
	/// </summary>
	public void OnLeftRoom()
	{
		initData();
		
		if ( myGui != null )
		{
			myGui.onPopupSetting(ePopupMenu.POPUP_NTF_LEAVEROOM);
		}
	}

    /// <summary>
    /// Peer connect and disconnect notices are ignored.
    /// </summary>
    public void OnPeersConnected(string[] participantIds) { }
	public void OnPeersDisconnected(string[] participantIds) { }

}
