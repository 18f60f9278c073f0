/*
 * Animates a character that repeatedly peeks out from a waypoint and, after a random number of
 * peeks, slides out of sight and reappears at another waypoint. StartMoving begins the Movement
 * coroutine, which loops while started is set and waits out any pause. PauseMoving and
 * ResumeMoving toggle the pause flag and freeze or restart the animator. StopMoving lets the loop
 * end once its current step is done, whereas ResetPrincipal stops it at once and returns the
 * character to the first waypoint.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Animator))]
public class Principal : MonoBehaviour {
     
    [System.Serializable]
    private static class AnimHashIDs {
        [SerializeField]
        public static int waypointFloat = Animator.StringToHash("Waypoint");
        [SerializeField]
        public static int peekTrigger = Animator.StringToHash("Peek");
        public static int peekSpeedFloat = Animator.StringToHash("PeekSpeed");
    }

    public Transform[] waypoints;
    public Transform headBone;

    private Animator animator;
    private int currentWP;
    private int peekCount;
    private bool paused;
    private bool started;

    public int minPeekCount = 1;
    public int maxPeekCount = 3;
    private float timeHidden = 1.5f;
    public float peekSpeed = 1;

    // Use this for initialization
    void Awake() {
        animator = GetComponent<Animator>();
        currentWP = 0;
    }

    public void SetPeekSpeed(float speed) {
        peekSpeed = speed;
        // Speed 1 gives a hidden time of 1.5 s, speed 2 gives 1.0 s and speed 3 gives 0.5 s.
        timeHidden = 1.5f - ((peekSpeed - 1) * 0.5f);
    }

    IEnumerator Movement() {
        
        // Integer Random.Range excludes the maximum, so with the default 1 and 3 the count is 1 or
        // 2.
        int peeks = Random.Range(minPeekCount, maxPeekCount);
        currentWP = 0;
        peekCount = 0;
        
        while (started) {

            if (paused)
                yield return new WaitWhile(() => paused);

            if (peekCount == peeks) {
                peeks = Random.Range(minPeekCount, maxPeekCount);
                
                Vector3 target;
                // Each waypoint has its own exit direction: down from waypoint 0, right from
                // waypoint 1 and left from any other.
                if (currentWP == 0)
                    target = Vector3.down * 3;
                else if (currentWP == 1)
                    target = Vector3.right * 3;
                else
                    target = Vector3.left * 3;
                
                Vector3 hiddenPos = transform.position + target;

                float t = 0.0f;
                while (t < 1) {
                    // Lerping from the current position each frame eases the move out; t grows by
                    // frame time, so the move lasts about a second.
                    transform.position = Vector3.Lerp(transform.position, hiddenPos, t);
                    t += Time.deltaTime;
                    yield return new WaitForEndOfFrame();
                }


                // NextWaypoint updates currentWP, so the rotation and the animator value below use
                // the new waypoint.
                Vector3 wp = waypoints[NextWaypoint()].position;

                transform.rotation = waypoints[currentWP].rotation;


                animator.SetFloat(AnimHashIDs.waypointFloat, currentWP);

                if (currentWP == 0)
                    target = Vector3.down * 3;
                else if (currentWP == 1)
                    target = Vector3.right * 3;
                else
                    target = Vector3.left * 3;

                // The character starts offset along the new waypoint's exit direction and slides
                // back in over half a second.
                transform.position = wp + target;


                t = 0.0f;
                while (t < 1) {
                    transform.position = Vector3.Lerp(transform.position, wp, t);
                    t += Time.deltaTime / 0.5f;
                    yield return new WaitForEndOfFrame();
                }
                peekCount = 0;
                // The half second spent sliding in counts toward the hidden time.
                yield return new WaitForSeconds(timeHidden - 0.5f);
            } else
                yield return new WaitForSeconds(timeHidden);

            if (paused)
                yield return new WaitWhile(() => paused);
            else
            {
                animator.SetTrigger(AnimHashIDs.peekTrigger);
                animator.SetFloat(AnimHashIDs.peekSpeedFloat, peekSpeed);
                // Waits for the current state's length divided by peekSpeed before counting the
                // peek.
                yield return new WaitForSeconds((animator.GetCurrentAnimatorStateInfo(0).length / peekSpeed));
                peekCount++;
            }
        }
    }

    int NextWaypoint() {
        if (currentWP == 0)
            currentWP += Random.Range(1, 3);
        else
            currentWP = 0;
        return currentWP;
    }
    
    public void ResetPrincipal() {
        started = false;
        paused = false;
        transform.position = waypoints[0].position;
        animator.Rebind();
        animator.SetFloat(AnimHashIDs.waypointFloat, 0f);
        // Ends Movement immediately, whereas StopMoving only clears the flag.
        StopAllCoroutines();
    }

    public void StartMoving() {
        started = true;
        paused = false;
        animator.Rebind();
        animator.speed = 1;
        animator.SetFloat(AnimHashIDs.waypointFloat, 0f);
        StartCoroutine(Movement());
    }
    
    public void StopMoving() {
        started = false;
    }

    public void PauseMoving() {
        paused = true;
        animator.speed = 0;
    }

    public void ResumeMoving() {
        paused = false;
        animator.speed = 1;
    }
}
