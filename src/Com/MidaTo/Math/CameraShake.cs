/*
 * Rotates the attached camera's transform by noise-driven pitch, yaw and roll offsets around the
 * rotation it had when Shake began, then eases it back to that rotation. Shake is a coroutine, so
 * it runs through StartCoroutine and yields once per frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace Com.MidaTo.Math
{
    [RequireComponent(typeof(Camera))]
    public class CameraShake : MonoBehaviour
    {
        public float maxPitch;
        public float maxYaw;
        public float maxRoll;

        float seed;

        public IEnumerator Shake(float trauma, float duration)
        {
            float t = 0f;
            // Seeding from the rendered frame count makes each shake read a different noise row;
            // the +1 and +2 offsets below give each axis its own row.
            seed = Time.renderedFrameCount;

            Vector3 center = this.transform.eulerAngles;
            float tr = trauma;

            do
            {
                // Squaring makes strength fall faster than trauma: trauma 0.5 gives 0.25, so with
                // maxPitch 10 the pitch is 2.5 times the noise sample.
                float shake = tr * tr;
                float pitch = maxPitch * (shake) * CalcNoise(seed, t);
                float yaw = maxYaw * (shake) * CalcNoise(seed + 1, t);
                float roll = maxRoll * (shake) * CalcNoise(seed + 2, t);
                this.transform.eulerAngles = center + new Vector3(pitch, yaw, roll);

                // t covers 0 to 1 over duration seconds; with duration 2 at 60 frames per second
                // it gains about 0.0083 per frame, ending after roughly 120 frames.
                t = t + Time.deltaTime / duration;
                tr = MathBang.Lerp(trauma, 0f, t);

                yield return new WaitForEndOfFrame();
            } while (t < 1);
            
            t = 0f;

            do
            {
                Quaternion centerRot = Quaternion.Euler(center);
                // Lerping from the current rotation with a growing t brings the camera back to its
                // starting rotation over about 0.2 seconds.
                this.transform.rotation = Quaternion.Lerp(this.transform.rotation, centerRot, t);
                t = t + Time.deltaTime / (0.2f);

                yield return new WaitForEndOfFrame();
            } while (t < 1);
        }


        public IEnumerator RotationalShake(float trauma, float duration )
        {
            yield return new WaitForEndOfFrame();
        }

        float CalcNoise(float x, float y)
        {
            float a = Mathf.PerlinNoise(x, y);
            return MathBang.RelativeClamp(a, 0, 1, -1, 1);
        }
    }
}
