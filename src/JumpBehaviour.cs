/*
 * Calls the player's JumpEvent each time its animator state is entered.
 */
using UnityEngine;

public class JumpBehaviour : StateMachineBehaviour
{
    public Player player;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        player.JumpEvent();
    }
}
