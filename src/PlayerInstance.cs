/*
 * A player's attack, defence and overall ratings and rarity.
 */
using System;

[Serializable]
public class PlayerInstance
{
    public int AttRating;
    public int DefRating;
    public int OvrRating;
    public PlayerRarity PlayerRarity;
}
