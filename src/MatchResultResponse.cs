/*
 * A match result: its goals and the reward.
 */
using System.Collections.Generic;

public class MatchResultResponse
{
	public List<GoalEvent> goals = new List<GoalEvent>();
	public Reward reward = new Reward();
}
