/*
 * Shuffles any IList in place, drawing from UnityEngine.Random.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts
{
    public static class ShuffleUtil
    {
        /// <summary>
        /// Fisher-Yates shuffle in place, drawn from UnityEngine.Random.
        /// </summary>
        public static void Shuffle<T>(IList<T> list)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                // The int Range excludes its max, so i + 1 lets j equal i; with 3 items i runs 2,
                // then 1.
                int j = Random.Range(0, i + 1);
                T tmp = list[i];
                list[i] = list[j];
                list[j] = tmp;
            }
        }
    }
}
