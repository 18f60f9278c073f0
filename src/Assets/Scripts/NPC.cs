/*
 * A crowd NPC on its corridor spline. OnfirstLine holds the distractors that have stepped onto the
 * first line, each with the speed or path value it was handed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts
{
    public class NPC : MonoBehaviour
    {
        public static List<NPC> OnfirstLine = new List<NPC>();

        public Spliner spliner;
        public int destratore;

        public void AddDestratore(Dictionary<NPC, int> destratori)
        {
            foreach (KeyValuePair<NPC, int> entry in destratori)
            {
                entry.Key.destratore = entry.Value;
                if (!OnfirstLine.Contains(entry.Key))
                    OnfirstLine.Add(entry.Key);
            }
        }

        /// <summary>
        /// Sends every distractor back to the crowd, so the first line is empty again.
        /// </summary>
        public void ResetCorridoio()
        {
            foreach (NPC npc in OnfirstLine)
                npc.destratore = 0;
            OnfirstLine.Clear();
        }
    }
}
