/*
 * The runner tutorial's progress: it is completed once the first run has ended.
 */
using System;
using UnityEngine;

[Serializable]
public class Tutorial
{
    public bool Completed
    {
        get { return PlayerPrefs.GetInt("Tutorial", 0) == 1; }
    }
}
