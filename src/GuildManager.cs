using UnityEngine;

/// <summary>
/// The user's club; null while the user is in none.
/// </summary>
public class GuildManager : MonoSingleton<GuildManager>
{
    [SerializeField] private Guild m_guild;

    public Guild GetGuild()
    {
        return m_guild;
    }

    public void InviteAccept(long requestKey)
    {
        GuildMember member = new GuildMember();
        member.key = requestKey;
        m_guild.members.Add(member);
    }
}
