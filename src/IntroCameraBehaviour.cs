/*
 * On entering its animator state, tweens preside to the player and the player to the world origin
 * over 5 seconds.
 */
using UnityEngine;

public class IntroCameraBehaviour : StateMachineBehaviour
{
    public PresideController preside;
    public Player player;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        LeanTween.move(preside.gameObject, player.transform, 5);
        LeanTween.move(player.gameObject, Vector3.zero, 5);
    }

}
