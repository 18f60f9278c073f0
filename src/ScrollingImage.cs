/*
 * Animates one move icon from startPos to endPos and classifies its vertical position into scoring
 * bands. Scroll advances a parameter from 0 to 1 while the manager is not paused, driving position
 * by movementCurve and both scale and alpha by alphaCurve. It tells the manager when the icon
 * first enters a Good band or reaches the Missed band. The manager assigns move, sprite, interval
 * and goodSize before starting Scroll.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScrollingImage : MonoBehaviour
{
    /// <summary>
    /// Band limits in local y. maxInteractablePos is the lower limit and minInteractablePos the
    /// upper one; the Perfect band sits between them, inset by goodSize on each side.
    /// </summary>
    [SerializeField]
    private float minInteractablePos = -430.0f;

    [SerializeField]
    private float maxInteractablePos = -690.0f;

    //Curves to determine scaling and alpha
    public AnimationCurve alphaCurve;
    public AnimationCurve movementCurve;

    //Positions
    public Vector3 startPos;
    public Vector3 endPos;

    //Scales
    public Vector3 startScale;
    public Vector3 maxScale;

    //References to icon
    public Image direction;
    private Sprite _sprite;

    //Holds reference of the Manager
    [HideInInspector]
    public MovesManager manager;

    [HideInInspector]
    public DanceMove move;
    /// <summary>
    /// The last band reported to the manager, so each band change is acted on once.
    /// </summary>
    private GestureOutcome prevArea;

    [HideInInspector]
    public GestureOutcome outcome;

    [HideInInspector]
    public float interval;

    [HideInInspector]
    public Sprite Sprite
    {
        get
        {
            return _sprite;
        }

        set
        {
            _sprite = value;
            direction.sprite = _sprite;
        }
    }

    [HideInInspector]
    public Image image;

    [HideInInspector]
    public float goodSize;

    // Start is called before the first frame update
    void Start()
    {
        image = GetComponent<Image>();
        Reset();
    }

    public IEnumerator Scroll()
    {
        float t = 0.0f;
        Color baseColor = image.color;

        while (t < 1.0f)
        {
            if (!manager.paused)
            {
                image.rectTransform.localPosition   = Vector3.Lerp(startPos, endPos, movementCurve.Evaluate(t));
                image.rectTransform.localScale      = Vector3.Lerp(startScale, maxScale, alphaCurve.Evaluate(t));
                image.color                         = new Color(baseColor.r, baseColor.g, baseColor.b, alphaCurve.Evaluate(t));
                // Halving makes a full scroll last twice the interval, for example 4 s of unpaused
                // time for an interval of 2.
                t                                  += ((Time.deltaTime) / interval)/2; //For speeds

                GetPotentialOutcome();

                // Perfect is skipped so that moving Good → Perfect → Good does not enqueue the
                // image twice. Missed dequeues the manager's oldest hittable image.
                if (outcome != GestureOutcome.Perfect && prevArea != outcome)
                {
                    if(outcome == GestureOutcome.Good)
                    {
                        manager.AddAvailImage(this);
                    }
                    else if(outcome == GestureOutcome.Missed)
                    {
                        manager.RemoveAvailImage(true);
                    }
                    prevArea = outcome;
                }
            }
            // The loop still yields every frame while paused, leaving t unchanged.
            yield return new WaitForEndOfFrame();
        }

        Reset();
    }

    public void Reset()
    {
        image.rectTransform.localPosition = startPos;
        image.rectTransform.localScale  = startScale;
        // Alpha 0 hides the idle icon. StopAllCoroutines also ends Scroll when Reset is called
        // from Scroll itself or from the manager.
        image.color = new Color(image.color.r, image.color.g, image.color.b, 0f);

        //Stopping eventual not stopped coroutines
        StopAllCoroutines();
    }

    public void SetMove(DanceMove move, Sprite sprite)
    {
        this.move    = move;
        this.Sprite  = sprite;
    }

    /// <summary>
    /// With the default limits and goodSize 100, the bands are: above -430 TooSoon; -530 to -430
    /// Good; -590 to -530 Perfect; -690 to -590 Good; below -690 Missed. The result is also stored
    /// in outcome, which CheckRightMove reads.
    /// </summary>
    public GestureOutcome GetPotentialOutcome()
    {
        float y = image.rectTransform.localPosition.y;

        if (y < maxInteractablePos)
        {
            return outcome = GestureOutcome.Missed;
        }
        else if (y <= maxInteractablePos + goodSize) //> absoluteMaxPos, <= maxPos + goodSize
        {
            return outcome = GestureOutcome.Good;
        }
        else if (y > minInteractablePos)
        {
            return outcome = GestureOutcome.TooSoon;
        }
        else if (y >= minInteractablePos - goodSize)
        {
            return outcome = GestureOutcome.Good;
        }
        else //y < absoluteMinPos, >= minPos - goodSize
        {
            return outcome = GestureOutcome.Perfect;
        }
    }
}
