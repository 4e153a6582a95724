/*
 * Handles the accept and decline buttons for the join request held in
 * ClubJoinRequest.CurrenyClubJoinRequest, and acts only when the local player has a guild. Accept
 * turns away a full club, passes the numeric key to GuildManager, then posts to the guild's chat
 * room. Decline posts the key without parsing it. Both paths hide this panel.
 */
using Playground.Extension;
using UnityEngine;

public class ClubChatOptions : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    public void OnAcceptClicked()
    {
        Guild Guild = GuildManager.Instance.GetGuild();
        ClubJoinRequest request = ClubJoinRequest.CurrenyClubJoinRequest;
        if (Guild != null && request != null )
        {
            // Only an exact match of member count to capacity counts as full; the localised text
            // gets the club name filled in.
            if (Guild.memberCount == Guild.maxSize)
            {
                //User cannot join guild becuase it is fuull
                string message = string.Format(MeltaLorLocalisation.Instance.GetLocalisedString("ID_CLUB_MAX_PLAYERS"), Guild.name);
                UIManager.Instance.ShowMessagePopup(MeltaLorLocalisation.Instance.GetLocalisedString("ID_INFO"), message);
                return;
            }
            long requestKey;
            // A key that is not a whole number does nothing, and the panel stays open.
            if (long.TryParse(request.Key, out requestKey))
            {
                GuildManager.Instance.InviteAccept(requestKey);
                ChatManager.Instance.SendRoomMessage("DECLINE_GUILD:" + requestKey.ToString(), Guild.name);
                gameObject.SetActive(false);
            }
        }
    }
    public void OnDeclineClicked()
    {
        Guild Guild = GuildManager.Instance.GetGuild();
        ClubJoinRequest request = ClubJoinRequest.CurrenyClubJoinRequest;
        if (Guild != null && request != null)
        {
            string key = request.Key;
            ChatManager.Instance.SendRoomMessage("DECLINE_GUILD:" + key.ToString(), Guild.name);
            gameObject.SetActive(false);
        }
    }


    // Update is called once per frame
    void Update()
    {

    }
}
