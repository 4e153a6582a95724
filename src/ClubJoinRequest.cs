using Playground.Extension;
using UnityEngine;
using UnityEngine.UI;

public class ClubJoinRequest : MonoBehaviour
{
    public string Key { get; set; }

    /// <summary>
    /// Only the most recently clicked request is kept for the options panel.
    /// </summary>
    public static ClubJoinRequest CurrenyClubJoinRequest { get; set; }

    public void OnItemClicked()
    {
        Guild guild = GuildManager.Instance.GetGuild();
        if (guild != null)
        {
            // Only members allowed to invite can open the options; other clicks do nothing.
            if (guild.GetLocalMember().CanInvite()) //Member is an Admin
            {
                CurrenyClubJoinRequest = this;
                MainMenuController.Instance.ClubsPanel.ClubChatOptions.gameObject.SetActive(true);
            }
        }
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
