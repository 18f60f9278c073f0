/*
 * Follows a corridor spline; result is where it stands on it.
 */
using Dreamteck.Splines;
using UnityEngine;

namespace Assets.Scripts
{
    public class Spliner : MonoBehaviour
    {
        public SplineResult result;
    }
}
