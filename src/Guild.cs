/*
 * Holds a club's name, size cap, pennant index and members.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// A club: its members and pennant.
/// </summary>
[Serializable]
public class Guild
{
    public string name;
    public int maxSize;
    public int pennantIndex;
    public List<GuildMember> members = new List<GuildMember>();

    public int memberCount
    {
        get { return members.Count; }
    }

    /// <summary>
    /// Matches the signed-in User's Key; null when absent.
    /// </summary>
    public GuildMember GetLocalMember()
    {
        return members.Find(m => m.key == MonoSingleton<User>.Instance.Key);
    }
}
