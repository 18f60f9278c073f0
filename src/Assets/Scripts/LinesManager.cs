/*
 * Component holding the number of lines, reached through the player state.
 */
using UnityEngine;

namespace Assets.Scripts
{
    public class LinesManager : MonoBehaviour
    {
        public int numLines;
    }
}
