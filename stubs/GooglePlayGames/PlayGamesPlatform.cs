// Stand-in for the Play Games plugin's entry point (GooglePlayGames.PlayGamesPlatform): the real-time
// client and the invitation delegate, nothing else. The service can't be had here; RealTime pairs two
// instances of the game on this machine instead.
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		private static readonly PlayGamesPlatform sInstance = new PlayGamesPlatform();
		private readonly RealTimeMultiplayerClient mRealTime = new RealTimeMultiplayerClient();

		public static PlayGamesPlatform Instance
		{
			get { return sInstance; }
		}

		public RealTimeMultiplayerClient RealTime
		{
			get { return mRealTime; }
		}

		public void RegisterInvitationDelegate(InvitationReceivedDelegate invitationDelegate)
		{
			mRealTime.LookForInvitations(invitationDelegate);
		}
	}
}

namespace GooglePlayGames.BasicApi
{
	public delegate void InvitationReceivedDelegate(Multiplayer.Invitation invitation, bool shouldAutoAccept);
}
