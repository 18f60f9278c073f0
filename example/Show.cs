/*
 * Prints what the screens show: the texts of the active panels, and saved preferences.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static class Show
    {
        /// <summary>
        /// Finds the Texts of active objects only, so hidden panels print nothing, and it skips
        /// empty texts.
        /// </summary>
        public static void Screen(string title)
        {
            Console.WriteLine("== " + title + " ==");
            foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>())
                if (t.text != string.Empty) Console.WriteLine("  " + Path(t.transform) + ": " + t.text);
        }

        public static void Prefs(params string[] keys)
        {
            Console.WriteLine("  saved:");
            foreach (string key in keys)
                Console.WriteLine("    " + key + " = " + (PlayerPrefs.GetString(key, null) != string.Empty ? PlayerPrefs.GetString(key) : PlayerPrefs.GetInt(key, 0).ToString()));
        }

        public static int Fail(string what)
        {
            Console.WriteLine("FAILED: " + what);
            return 1;
        }

        /// <summary>
        /// Builds the path from the root down: Message under Alert under AlertManager prints
        /// AlertManager/Alert/Message.
        /// </summary>
        static string Path(Transform t) { return t.parent == null ? t.name : Path(t.parent) + "/" + t.name; }
    }
}
