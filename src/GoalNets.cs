/*
 * Plays the net animation when something enters the trigger, using the Playing bool as a lock
 * until CompleteAnimation clears it.
 */
using UnityEngine;

public class GoalNets : MonoBehaviour
{
    [SerializeField]
    private Animator goalAnimator;
    [SerializeField]
    private string goalAnimation;

    private string animatorBool = "Playing";

    private void OnTriggerEnter(Collider other)
    {
        // Later entries are ignored until the lock clears.
        if (!goalAnimator.GetBool(animatorBool))
        {
            PlayGoalAnimation();
        }
    }


    private void PlayGoalAnimation()
    {
        goalAnimator.SetBool(animatorBool, true);
        goalAnimator.SetTrigger(goalAnimation);
    }

    public void CompleteAnimation()
    {
        goalAnimator.SetBool(animatorBool, false);
    }
}
