/*
 * Copies npcList and, for each requested destabilizer, draws a random index into the copy and logs
 * it with a path fraction. The copy is never shrunk, so indices can repeat.
 */
using Assets.Scripts;
using System.Collections.Generic;
using UnityEngine;

public class DestabilizatorCrowdManager : ManagerSingletone<DestabilizatorCrowdManager>
{
    public List<NPC> npcList;
    List<NPC> tmplist;

    public void DestabilizatorCrowd(int numDestratori, float distance)
    {
        tmplist = new List<NPC>(npcList);
        for (int i = 0; i < numDestratori; i++)
        {

            int index = tmplist.Count > 0 ? Random.Range(0, tmplist.Count) : 0;
            Debug.Log(" " + i + "path" + (1.0f / npcList.Count) * i + index);
        }
    }
}
