/*
 * The cleaning cart: when the player runs into it, Hit pushes it forward along its track.
 */
using UnityEngine;

public class CarrelloMove : MonoBehaviour
{
    public Vector3 push = new Vector3(0f, 0f, 4f);
    public float pushTime = 0.6f;

    public void Hit()
    {
        LeanTween.moveLocal(gameObject, transform.localPosition + push, pushTime).setEase(LeanTweenType.easeOutQuad);
    }
}
