/*
 * Schedules and spawns the dance-move icons. StartScrolling builds a queue of random moves and a
 * list of intervals that shorten over the challenge's totalTime, and Update then feeds them one at
 * a time to a pool of five ScrollingImages. Images report when they enter the hittable band
 * (AddAvailImage) or leave it (RemoveAvailImage), and CheckRightMove judges a swipe against the
 * oldest hittable image. Once the schedule is empty and every scheduled image has been removed, it
 * starts the challenge's DelayedGameOver.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Com.MidaTo.Math;

public class MovesManager : MonoBehaviour
{
    //Object prefabs
    public GameObject     imagePrefab;

    //Origins
    public Transform      origin;

    //Reference to the panel
    public Transform      dancePanel;

    //Dance Moves sprites
    public Sprite[]       sprites;

    //Reference to the challenge
    public DanceChallenge challenge;

    //Schedule (Queue) and intervals
    private Queue<DanceMove> moves;
    /// <summary>
    /// moves and intervals are built together by BuildSchedule and are null until the first
    /// StartScrolling.
    /// </summary>
    private List<float>      intervals;

    //Available scrolling images
    private ScrollingImage[] images;
    /// <summary>
    /// A first-in, first-out queue of images currently in a scoring band, oldest first; the oldest
    /// is the one a swipe is judged against.
    /// </summary>
    private Queue<ScrollingImage> availImages;

    #region Circular buffer variables
    //Counter for the time-based update mode
    private float time;
    /// <summary>
    /// time and timeToNextImage advance only while not paused, so pausing delays the next spawn.
    /// </summary>
    private float timeToNextImage;
    private int imageIndex;
    #endregion

    //Controls if the game has been started
    private bool started;

    /// <summary>
    /// Scheduled images not yet removed from the hittable queue. Reaching zero with an empty
    /// schedule ends the game.
    /// </summary>
    private int remaining;

    //Flow control
    [HideInInspector]
    public bool paused;
    /// <summary>
    /// When true, each spawn takes a random remaining interval instead of the next one in order.
    /// </summary>
    public bool random;

    //Intervals from Challenge
    private float maxInterval;
    private float minInterval;

    //From challenge
    private float totalTime;

    void Start()
    {
        availImages = new Queue<ScrollingImage>();
        // A fixed pool of five images is created once under the dance panel and reused in
        // rotation.
        images = new ScrollingImage[5];

        for (int i = 0; i < 5; i++)
        {
            GameObject prefabClone = Instantiate(imagePrefab, origin.transform.position, origin.transform.rotation);
            ScrollingImage script  = prefabClone.GetComponent<ScrollingImage>();
            script.gameObject.SetActive(true);
            script.transform.SetParent(dancePanel);

            script.manager = this;

            images[i]      = script;
        }
    }

    void Update()
    {
        if(!paused)
        {
            if (started && moves.Count > 0)
            {
                //Time-based update rate
                time += Time.deltaTime;
                // Spawns when the clock passes the target; the next target is set to this interval
                // minus half a second. Example: an interval of 2.0 schedules the next icon 1.5 s
                // later, while this icon scrolls for 4 s, so several icons are on screen at once.
                if(time > timeToNextImage)
                {
                    ScrollingImage image = GetNextImage();
                    DanceMove move       = moves.Dequeue();

                    image.SetMove(move, GetSprite(move));

                    int index;
                    if (random)
                    {
                        index        = Random.Range(0, intervals.Count);
                    }
                    else
                    {
                        index        = 0;
                    }

                    image.interval   = intervals[index];
                    intervals.RemoveAt(index);

                    image.StartCoroutine(image.Scroll());

                    timeToNextImage += image.interval - 0.5f;
                }
            }
            else
            {
                if (started && remaining < 1)
                {
                    // started is cleared first so DelayedGameOver is started only once.
                    started = false;
                    challenge.StartCoroutine(challenge.DelayedGameOver());
                }
            }
        }
    }

    public void AddAvailImage(ScrollingImage image)
    {
        availImages.Enqueue(image);
    }

    /// <summary>
    /// A matching oldest image returns its current band, Good or Perfect; a mismatch is Wrong. With
    /// nothing hittable, the swipe is TooSoon while moves remain queued and Missed otherwise.
    /// </summary>
    public GestureOutcome CheckRightMove(DanceMove move)
    {
        if (availImages.Count > 0)
        {
            ScrollingImage current = availImages.Peek();

            if (current.move == move)
            {
                return availImages.Peek().outcome;
            }
            else
            {
                return GestureOutcome.Wrong;
            }
        }
        else
        {
            if (moves.Count > 0)
            {
                return GestureOutcome.TooSoon;
            }
            else
            {
                return GestureOutcome.Missed;
            }
        }
    }

    /// <summary>
    /// Removes the oldest hittable image. missed set to true comes from an image leaving the band
    /// and counts a miss. false comes from a judged swipe, and the image is then stopped and
    /// returned to its start.
    /// </summary>
    public void RemoveAvailImage(bool missed)
    {
        if (availImages.Count > 0)
        {
            ScrollingImage current = availImages.Dequeue();

            if (missed)
            {
                challenge.AddMissed();
            }
            else
            {
                current.StopAllCoroutines();
                current.Reset();
            }
            remaining--;
        }
    }

    public void StartScrolling()
    {
        foreach (ScrollingImage image in images)
        {
            image.Reset();
        }

        // Copies settings from the challenge, so DanceChallenge.RetrieveSettings must have run
        // first.
        minInterval = challenge.minInterval;
        maxInterval = challenge.maxInterval;
        totalTime   = challenge.totalTime;

        BuildSchedule();

        started = true;
        paused = false;
    }

    public void StopScrolling()
    {
        started = false;
    }

    public void ResetScrolling()
    {
        foreach (ScrollingImage image in images)
        {
            image.Reset();
        }

        // The null checks cover a reset before any schedule was built.
        if (intervals != null)
        {
            intervals.Clear();
        }

        if (moves != null)
        {
            moves.Clear();
        }

        started = false;
        paused = false;
        remaining = 0;
        availImages.Clear();
    }

    public void SetGoodSize(float value)
    {
        foreach (ScrollingImage image in images)
        {
            image.goodSize = value;
        }
    }

    private void BuildSchedule()
    {
        float elapsed = 0.0f;
        float time;

        // Integer Random.Range excludes its upper bound, so moves are drawn from 0 to dirs - 2 and
        // dirs - 1 is never scheduled.
        int dirs = System.Enum.GetValues(typeof(DanceMove)).Length;

        moves = new Queue<DanceMove>();
        intervals = new List<float>();

        do
        {
            // Each interval is interpolated from maxInterval at the start toward minInterval as
            // elapsed approaches totalTime. The do-while adds at least one move and keeps adding
            // until the summed intervals exceed totalTime.
            time = MathBang.Lerp(maxInterval, minInterval, elapsed / totalTime);
            intervals.Add(time);
            moves.Enqueue((DanceMove)Random.Range(0, dirs - 1));
            elapsed += time;
            remaining++;
        } while (elapsed <= totalTime);
    }

    private ScrollingImage GetNextImage()
    {
        // The pre-increment means the first call returns images[1]; the index then cycles 2, 3, 4,
        // 0, 1.
        return images[imageIndex = ++imageIndex % images.Length];
    }

    private Sprite GetSprite(DanceMove move)
    {
        // Sprites must be ordered like the DanceMove values.
        return sprites[(int)move];
    }
}
