/*
 * Poses a spoon through two bones. Bend interpolates both bones between their start and end
 * rotations by an amount from 0 to 1, and Launch springs them from end back to start with an
 * elastic ease. EaseToIdleRotation swings the spoon's yaw back to zero, and ResetSpoon zeroes the
 * yaw and straightens the bones at once.
 */
using UnityEngine;

public class Spoon : MonoBehaviour {
    public Transform baseBone;
    public Transform spintaBone;

    public Vector3 baseStartRot;
    public Vector3 spintaStartRot;

    public Vector3 baseEndRot;
    public Vector3 spintaEndRot;

    public float launchTime = 0.5f;

    public System.Collections.IEnumerator Launch()
    {
        float t = 0;

        while(t < launchTime)
        {
            // Eases from the end angle toward the start angle over launchTime seconds; only x is
            // written, so each bone's y and z are set to zero.
            var baseX = EasingFunction.EaseOutElastic(baseEndRot.x, baseStartRot.x, t / launchTime);
            var spintaX = EasingFunction.EaseOutElastic(spintaEndRot.x, spintaStartRot.x, t / launchTime);

            baseBone.localEulerAngles = new Vector3(baseX, 0, 0);
            spintaBone.localEulerAngles = new Vector3(spintaX, 0, 0);

            t += Time.deltaTime;

            yield return new WaitForEndOfFrame();
        }
    }

    public void Bend(float b)
    {
        baseBone.localEulerAngles = Vector3.Lerp(baseStartRot, baseEndRot, b);
        spintaBone.localEulerAngles = Vector3.Lerp(spintaStartRot, spintaEndRot, b);
    }

    public System.Collections.IEnumerator EaseToIdleRotation()
    {
        float t = 0;

        float start = transform.eulerAngles.y;

        // Maps a yaw above 180 to its negative equivalent, so 350 eases through -10 to 0 instead
        // of sweeping back through 180.
        if (start > 180)
            start -= 360;

        while (t < 1)
        {
            float y = EasingFunction.EaseOutElastic(start, 0, t);
            transform.rotation = Quaternion.Euler(transform.eulerAngles.x, y, transform.eulerAngles.z);
            t += Time.deltaTime / 0.3f;

            yield return new WaitForEndOfFrame();
        }
    }

    public void ResetSpoon()
    {
        transform.rotation = Quaternion.Euler(transform.eulerAngles.x, 0, transform.eulerAngles.z);
        Bend(0);
    }

}
