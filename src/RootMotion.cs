/*
 * Added to the runner's character model: it takes the animator's root motion, so the clips never
 * move the model away from its place under the player, which moves on its own.
 */
using UnityEngine;

public class RootMotion : MonoBehaviour
{
    void OnAnimatorMove()
    {
        transform.localPosition = Vector3.zero;
    }
}
