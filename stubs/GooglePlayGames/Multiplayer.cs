// Stand-in for the Play Games plugin's real-time multiplayer (GooglePlayGames.BasicApi.Multiplayer).
// The service can't be had here: a room is a TCP connection between two instances of the game on
// 127.0.0.1, at the port of the setting PLAYGAMES_PORT. The instance that finds no room waiting opens one
// and waits for one peer. Every listener and delegate call is queued and made on the game's main thread,
// during a frame, as the plugin does.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using GooglePlayGames.BasicApi;
using UnityEngine;

namespace GooglePlayGames.BasicApi.Multiplayer
{
	public interface RealTimeMultiplayerListener
	{
		void OnRoomSetupProgress(float percent);
		void OnRoomConnected(bool success);
		void OnLeftRoom();
		void OnPeersConnected(string[] participantIds);
		void OnPeersDisconnected(string[] participantIds);
		void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data);
	}

	public class Participant
	{
		public enum ParticipantStatus { Joined, Declined }

		public readonly string ParticipantId;
		public readonly string DisplayName;
		public readonly ParticipantStatus Status = ParticipantStatus.Joined;

		public Participant(string participantId, string displayName)
		{
			ParticipantId = participantId;
			DisplayName = displayName;
		}
	}

	public class Invitation
	{
		public readonly string InvitationId;
		public readonly Participant Inviter;

		public Invitation(string invitationId, Participant inviter)
		{
			InvitationId = invitationId;
			Inviter = inviter;
		}
	}

	public class RealTimeMultiplayerClient
	{
		private const string JOIN = "join";
		private const string LOOK = "look";

		private readonly Participant mSelf;
		private readonly int mPort;
		private readonly object mLock = new object();
		private readonly ConcurrentQueue<Action> mCalls = new ConcurrentQueue<Action>();
		private MainThread mMainThread;
		private RealTimeMultiplayerListener mListener;
		private TcpListener mWaiting;
		private bool mInviting;
		private string mRoomId;
		private TcpClient mConnection;
		private BinaryWriter mWriter;
		private Participant mPeer;
		private InvitationReceivedDelegate mInvitationDelegate;

		// Runs the queued calls in its Update.
		private class MainThread : MonoBehaviour
		{
			public RealTimeMultiplayerClient client;

			void Update()
			{
				Action call;
				while (client.mCalls.TryDequeue(out call)) call();
			}
		}

		public RealTimeMultiplayerClient()
		{
			string id = "p" + Environment.ProcessId;
			mSelf = new Participant(id, Environment.GetEnvironmentVariable("PLAYGAMES_NAME") ?? "Player " + id);
			string port = Environment.GetEnvironmentVariable("PLAYGAMES_PORT");
			mPort = string.IsNullOrEmpty(port) ? 47700 : int.Parse(port);
		}

		public void CreateQuickGame(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener listener)
		{
			// The opponent counts and variant are ignored here. This joins whatever room is open
			// on the port or opens one, where the plugin matches players by those values.
			JoinOrOpen(listener, false);
		}

		public void CreateWithInvitationScreen(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener listener)
		{
			JoinOrOpen(listener, true);
		}

		public void AcceptFromInbox(RealTimeMultiplayerListener listener)
		{
			Accept(listener);
		}

		public void AcceptInvitation(string invitationId, RealTimeMultiplayerListener listener)
		{
			// The invitationId is ignored: this joins any room open on the port, where the plugin
			// accepts that invitation only.
			Accept(listener);
		}

		public Participant GetSelf()
		{
			return mSelf;
		}

		// Both players, ordered by id.
		public List<Participant> GetConnectedParticipants()
		{
			List<Participant> participants = new List<Participant>();
			participants.Add(mSelf);
			lock (mLock)
			{
				if (mPeer != null) participants.Add(mPeer);
			}
			participants.Sort((a, b) => string.CompareOrdinal(a.ParticipantId, b.ParticipantId));
			return participants;
		}

		// Dropped when there is no peer.
		public void SendMessageToAll(bool reliable, byte[] data)
		{
			// The reliable flag is ignored here, and every message goes in order over the TCP
			// stream. The plugin, in contrast, may drop or reorder unreliable messages.
			lock (mLock)
			{
				if (mWriter == null) return;
				try
				{
					mWriter.Write(data.Length);
					mWriter.Write(data);
					mWriter.Flush();
				}
				catch (IOException)
				{
				}
			}
		}

		public void LeaveRoom()
		{
			RealTimeMultiplayerListener listener;
			lock (mLock)
			{
				listener = mListener;
				Close();
			}
			if (listener != null) Post(listener.OnLeftRoom);
		}

		// While in no room, looks about once a second for a room opened with CreateWithInvitationScreen
		// and hands each new one once to the delegate.
		internal void LookForInvitations(InvitationReceivedDelegate invitationDelegate)
		{
			EnsureMainThread();
			bool alreadyLooking = mInvitationDelegate != null;
			mInvitationDelegate = invitationDelegate;
			if (alreadyLooking) return;
			Thread looking = new Thread(() =>
			{
				HashSet<string> seen = new HashSet<string>();
				while (true)
				{
					Thread.Sleep(1000);
					lock (mLock)
					{
						if (mListener != null) continue;
					}
					try
					{
						using (TcpClient client = Connect())
						{
							BinaryWriter writer = new BinaryWriter(client.GetStream());
							BinaryReader reader = new BinaryReader(client.GetStream());
							writer.Write(LOOK);
							if (!reader.ReadBoolean()) continue;
							Invitation invitation = new Invitation(reader.ReadString(), new Participant(reader.ReadString(), reader.ReadString()));
							// shouldAutoAccept is always false here. The plugin passes true when
							// the player has already accepted the invitation from a notification.
							if (seen.Add(invitation.InvitationId)) Post(() => mInvitationDelegate(invitation, false));
						}
					}
					catch (IOException)
					{
					}
					catch (SocketException)
					{
					}
				}
			});
			looking.IsBackground = true;
			looking.Start();
		}

		private void Accept(RealTimeMultiplayerListener listener)
		{
			EnsureMainThread();
			if (!TryJoin(listener)) Post(() => listener.OnRoomConnected(false));
		}

		private void JoinOrOpen(RealTimeMultiplayerListener listener, bool inviting)
		{
			EnsureMainThread();
			// Two that open at once race for the port: the loser joins the winner's room.
			for (int attempt = 0; attempt < 5; attempt++)
			{
				if (TryJoin(listener)) return;
				try
				{
					TcpListener waiting = new TcpListener(IPAddress.Loopback, mPort);
					waiting.Start();
					lock (mLock)
					{
						mListener = listener;
						mWaiting = waiting;
						mInviting = inviting;
						mRoomId = mSelf.ParticipantId + "-" + DateTime.Now.Ticks;
					}
					Thread waitingThread = new Thread(() => Wait(waiting));
					waitingThread.IsBackground = true;
					waitingThread.Start();
					return;
				}
				catch (SocketException)
				{
					Thread.Sleep(100);
				}
			}
			Post(() => listener.OnRoomConnected(false));
		}

		private bool TryJoin(RealTimeMultiplayerListener listener)
		{
			try
			{
				TcpClient connection = Connect();
				connection.ReceiveTimeout = 2000;
				BinaryWriter writer = new BinaryWriter(connection.GetStream());
				BinaryReader reader = new BinaryReader(connection.GetStream());
				writer.Write(JOIN);
				writer.Write(mSelf.ParticipantId);
				writer.Write(mSelf.DisplayName);
				Participant host = new Participant(reader.ReadString(), reader.ReadString());
				connection.ReceiveTimeout = 0;
				Pair(listener, connection, host);
				return true;
			}
			catch (IOException)
			{
				return false;
			}
			catch (SocketException)
			{
				return false;
			}
		}

		// Answers those who look, and takes the first who joins as the peer.
		private void Wait(TcpListener waiting)
		{
			while (true)
			{
				TcpClient connection;
				try
				{
					connection = waiting.AcceptTcpClient();
				}
				catch (Exception)
				{
					return;
				}
				try
				{
					connection.ReceiveTimeout = 2000;
					BinaryWriter writer = new BinaryWriter(connection.GetStream());
					BinaryReader reader = new BinaryReader(connection.GetStream());
					if (reader.ReadString() == LOOK)
					{
						lock (mLock)
						{
							writer.Write(mInviting);
							writer.Write(mRoomId);
							writer.Write(mSelf.ParticipantId);
							writer.Write(mSelf.DisplayName);
						}
						connection.Close();
						continue;
					}
					Participant peer = new Participant(reader.ReadString(), reader.ReadString());
					writer.Write(mSelf.ParticipantId);
					writer.Write(mSelf.DisplayName);
					connection.ReceiveTimeout = 0;
					RealTimeMultiplayerListener listener;
					lock (mLock)
					{
						if (mWaiting != waiting)
						{
							connection.Close();
							return;
						}
						mWaiting = null;
						listener = mListener;
					}
					waiting.Stop();
					Pair(listener, connection, peer);
					return;
				}
				catch (IOException)
				{
					connection.Close();
				}
			}
		}

		private void Pair(RealTimeMultiplayerListener listener, TcpClient connection, Participant peer)
		{
			lock (mLock)
			{
				mListener = listener;
				mConnection = connection;
				mWriter = new BinaryWriter(connection.GetStream());
				mPeer = peer;
			}
			Post(() => listener.OnRoomSetupProgress(100f));
			Post(() => listener.OnRoomConnected(true));
			Thread reading = new Thread(() => Read(listener, connection, peer));
			reading.IsBackground = true;
			reading.Start();
		}

		// Hands each message of the peer on, in order, until the connection closes.
		private void Read(RealTimeMultiplayerListener listener, TcpClient connection, Participant peer)
		{
			BinaryReader reader = new BinaryReader(connection.GetStream());
			try
			{
				while (true)
				{
					byte[] data = reader.ReadBytes(reader.ReadInt32());
					// Every message is reported as reliable, whatever the sender passed.
					Post(() => listener.OnRealTimeMessageReceived(true, peer.ParticipantId, data));
				}
			}
			catch (Exception)
			{
			}
			// The room stays until this side leaves it too.
			lock (mLock)
			{
				if (mConnection != connection) return;
				connection.Close();
				mConnection = null;
				mWriter = null;
				mPeer = null;
			}
			Post(() => listener.OnPeersDisconnected(new string[] { peer.ParticipantId }));
		}

		private TcpClient Connect()
		{
			TcpClient client = new TcpClient();
			client.Connect(IPAddress.Loopback, mPort);
			return client;
		}

		private void Close()
		{
			if (mWaiting != null) mWaiting.Stop();
			if (mConnection != null) mConnection.Close();
			mWaiting = null;
			mConnection = null;
			mWriter = null;
			mPeer = null;
			mListener = null;
		}

		private void Post(Action call)
		{
			mCalls.Enqueue(call);
		}

		// The queue is run by an object of the current scene; a new scene gets a new one.
		private void EnsureMainThread()
		{
			if (mMainThread != null && !mMainThread.gameObject.destroyed) return;
			mMainThread = new GameObject("PlayGamesPlatform").AddComponent<MainThread>();
			mMainThread.client = this;
		}
	}
}
