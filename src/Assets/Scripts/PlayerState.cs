/*
 * The player's state component, linked to the lines manager.
 */
using UnityEngine;

namespace Assets.Scripts
{
    public class PlayerState : MonoBehaviour
    {
        public LinesManager linesManager;
    }
}
