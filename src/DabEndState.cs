/*
 * When the animator enters this state, broadcasts the in-game dab-end event to listeners.
 */
using UnityEngine;


public class DabEndState : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        PMEventHandlerManager.Broadcast(eEventChannel.eInGame, eInGameChannelEvents.eDabEnd);
    }
}
