/*
 * A club member's key and admin flag; only admins can invite.
 */
using System;

[Serializable]
public class GuildMember
{
    public long key;
    public bool admin;

    public bool CanInvite()
    {
        return admin;
    }
}
