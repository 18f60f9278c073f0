/*
 * Picks random NPCs from npcList as distractors, each with a speed or path value, and hands that
 * set to the first NPC a given number of times. prenderpercorso turns an NPC's spline position
 * into one of three steps.
 */
using Assets.Scripts;
using Dreamteck.Splines;
using System.Collections.Generic;
using UnityEngine;

public class CrowdManager : ManagerSingletone<CrowdManager>
{
    public List<NPC> npcList;
    public List<NPC> desatorNpcList;
    Dictionary<NPC, int> casualDesatorDictionary;
    Spliner spliner;

    public void CrowdChaosDesator(int numDestratori, int distance, List<NPC> ignoreList, bool useIndexSpeed = false )
    {
        casualDesatorDictionary = new Dictionary<NPC, int>();
        List<NPC> shuffledList = new List<NPC>(npcList);
        ShuffleUtil.Shuffle(shuffledList);

        // Caps the count at the number of lines, so 5 requested with 3 lines gives 3.
        numDestratori = numDestratori > PlayerManager.Instance.playerState.linesManager.numLines
            ? PlayerManager.Instance.playerState.linesManager.numLines : numDestratori;

        for (int i = 0; i < Mathf.Min(npcList.Count, numDestratori); i++)
        {
            // Ignored NPCs still use up a slot, so fewer than numDestratori can be picked.
            if (!ignoreList.Contains(shuffledList[i]))
            {
                NPC newObject = shuffledList[i];
                casualDesatorDictionary.Add(newObject, useIndexSpeed ? Singleton<Settings>.Instance.settingsData.leaderboard.difficultIndex : prenderpercorso(20, newObject.spliner));
                Debug.Log(newObject.name + "" + !useIndexSpeed ?? casualDesatorDictionary[newObject].ToString());
            }
        }


        for (int s = 0; s < distance; s++)
        {
            Debug.Log("" + s);
            // Each pass sends the same dictionary and runs only while NPC.OnfirstLine holds fewer
            // entries than desatorNpcList.
            if (NPC.OnfirstLine.Count < desatorNpcList.Count)
            {
                if (npcList.Count > 0)
                    npcList[0].AddDestratore(casualDesatorDictionary);


            }
        }
        Debug.Log("");

    }

    public void CorridaCrowdManager(int distance)
    {
        for (int s = 0; s < distance; s++)
        {
            Debug.Log("" + s);
            if (NPC.OnfirstLine.Count < desatorNpcList.Count)
            {
                if (npcList.Count > 0)
                    npcList[0].ResetCorridoio();

            }
        }
        Debug.Log("fine");
    }

    public int prenderpercorso(int distance, Spliner splinerest)
    {
        // Integer division means distance 20 gives a factor of 5, so a percent of 5 gives 25 and
        // returns 30. Exactly 20 falls through to 20.
        double prenderpercorso = (100 / distance) * splinerest.result.percent;
        Debug.Log("prenderpercorso " + prenderpercorso);
        if (prenderpercorso > 20 & prenderpercorso < 40)
        {

            return 30;

        }
        if (prenderpercorso >= 40)
        {
            return 40;
        }
        return 20;

    }
}
