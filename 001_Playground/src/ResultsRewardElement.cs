using UnityEngine;
using MsgPack;

public class Reward
{
	public int fp;
	public int coins;
	public int xp;
}

public class BagAward
{
	public string bagId;
	public string response;
}
