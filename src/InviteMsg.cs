/*
 * Registers with Google Play Games when it starts, so each incoming multiplayer invitation and its
 * auto-accept flag are passed on to RoomConnector.
 */
using UnityEngine;

public class InviteMsg : MonoBehaviour {

    public void Start()
    {
        GooglePlayGames.PlayGamesPlatform.Instance.RegisterInvitationDelegate(this.OnGotInvitation);
    }

    protected void OnGotInvitation(GooglePlayGames.BasicApi.Multiplayer.Invitation invitation,
        bool shouldAutoAccept)
    {
        RoomConnector.Instance.OnInvitationReceived(invitation, shouldAutoAccept);
    }
}
