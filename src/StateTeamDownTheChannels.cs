/*
 * Team state that routes attacking play through one winger, chosen by GetHighestWinger when the
 * state is entered. On a receive or dribble event, that winger dribbles toward a point short of
 * the nearest attacking corner. If its dribble finishes inside the cross zone, it passes or shoots
 * toward a random other striker. Any other player tries to pass to that winger, and any case that
 * yields no action falls back to the base team state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class StateTeamDownTheChannels : StateTeamCore
{
	/// <summary>
	/// Set only in Enter and compared by reference, so it stays the target until the state is
	/// entered again.
	/// </summary>
	PlayerEntity m_targetWinger;

	#region Inherited

	public StateTeamDownTheChannels()
	{
	}

	public override void Enter( TeamEntity entity, object param = null )
	{
		m_targetWinger = entity.GetHighestWinger();
	}

	public override void OnEvent( TeamEntity entity, object param )
	{
		base.OnEvent( entity, param );
	}
	
	public override Dictionary<string, object> QueryNextAction( PlayerEntity entity, ePlayerEvent ev )
	{
		// Only these three events get the channel logic; every other event goes straight to the
		// base behaviour.
		if ( ev != ePlayerEvent.eDribbleFinished && ev != ePlayerEvent.eDribbleProgress && ev != ePlayerEvent.eReceiveBall )
		{
			return base.QueryNextAction(entity,ev);
		}

		Dictionary<string, object> nextAction = null;


		// A pending impact-shot action takes priority over all winger logic.
		nextAction = QueryImpactShotEvent( entity );
		if ( nextAction != null )
		{
			return nextAction;
		}

		bool isTargetPlayer = entity == m_targetWinger;
		if ( isTargetPlayer )
		{
			if ( ev == ePlayerEvent.eDribbleProgress )
				return base.QueryNextAction( entity, ev );

			bool isInCrossZone = entity.IsInCrossZone;
			bool notDribbling = entity.FSM.CurrentState.GetType( ) != typeof( StateDribble );

			if ( isInCrossZone && ev == ePlayerEvent.eDribbleFinished )
			{
                List<PlayerEntity> strikers = entity.Team.GetStrikers().Where(p => p != entity).ToList();
				// The passer is filtered out, so a winger who is the only striker gets a null
				// target.
				PlayerEntity strikerToPass = strikers.Count > 0 ? strikers[Random.Range( 0, strikers.Count )] : null;
				bool isImpactShot = !MonoSingleton<Simulation>.Instance.IsImpactShotInProgress( ) && MonoSingleton<Simulation>.Instance.IsWaitingForGoalToBeScored( entity.Team.Id );
				nextAction = PlayerPassSys.QuerySpecialShootPassEvent( entity, strikerToPass, entity.Pitch.MediumPassYards, isImpactShot, 0.0f, false );
				if ( nextAction != null )
				{
					nextAction.Add( "noRotation", true );
				}
			}
			else if ( notDribbling && (ev == ePlayerEvent.eReceiveBall) )
			{
				Vector3 cornerPosition = entity.Pitch.GetNearestAttackingCorner( entity.transform.position, entity.Team );
				// This scales toward the world origin, not toward the player; for example, a
				// corner at (50,0,30) becomes (42.5,0,25.5).
				cornerPosition *= 0.85f;
				float deltaDistance = Vector3.Distance( cornerPosition, entity.transform.position );
				nextAction = PlayerDribbleSys.ComputeDribbleTime( entity, entity.Pitch.Bounds, deltaDistance, entity.MaxSpeed );

				if ( nextAction != null )
				{
					nextAction.Add( "dribbleDestination", cornerPosition );
					nextAction.Add( "action", ePlayerAction.eDribble );
				}
			}
		}
		else
		{
			nextAction = PlayerPassSys.QueryPassEvent( null, entity, m_targetWinger, true, entity.Pitch.MinimumPassDistanceYards );
		}

		if ( nextAction == null )
		{
			// Also covers a winger receiving while already dribbling, or finishing a dribble
			// outside the cross zone.
			return base.QueryNextAction( entity, ev );
		}

		return nextAction;
	}

	public override void Execute( TeamEntity entity ) { base.Execute(entity); }

	public override void Exit( TeamEntity entity, FSMState<TeamEntity> nextState ) { }
	
	#endregion
}
