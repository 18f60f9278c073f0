/*
 * Spawns a tile's obstacles and coins from shared pools each time the tile is re-enabled, placing
 * them at the pose of placeholder children. It sometimes also drops a power-up or debuff at one of
 * the listed positions. Awake maps each placeholder's name to a pool index once. OnEnable ignores
 * the first activation and afterwards starts the spawning coroutine, which places one item per
 * frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ObjectController : MonoBehaviour
{
    public List<GameObject> childs;
    public List<Transform> powerUpPosition;
    private GameObject tempGO;

    /// <summary>
    /// Runs parallel to childs. The values 0 to 9 index TileManager's obstacle pools and -1 means
    /// the coin pool; a name matched by no case keeps the default 0.
    /// </summary>
    private int[] indexPoolChild;
    bool isBathroom;
    private bool firstStart = true;


    private void Awake()
    {
        if (childs != null)
        {
            indexPoolChild = new int[childs.Count];
            for (int i = 0; i < childs.Count; i ++)
            {
                switch (childs[i].name)
                {
                    case "ArmadiettoApertoDestra_Prefab(Clone)":
                        indexPoolChild[i] = 6;
                        break;
                    case "ArmadiettoApertoSinistra_Prefab(Clone)":
                        indexPoolChild[i] = 5;
                        break;
                    case "banco(Clone)":
                        indexPoolChild[i] = 0;
                        break;
                    case "cattedra(Clone)":
                        indexPoolChild[i] = 1;
                        break;
                    case "Sedia(Clone)":
                        indexPoolChild[i] = 2;
                        break;
                    case "sedie impilate(Clone)":
                        indexPoolChild[i] = 3;
                        break;
                    case "carrello pulizie(Clone)":
                        indexPoolChild[i] = 4;
                        break;
                    case "MasterMind(Clone)":
                        indexPoolChild[i] = 7;
                        break;
                    case "OstacoloPorteBagno(Clone)":
                        indexPoolChild[i] = 8;
                        break;
                    case "Seflie_Debuff(Clone)":
                        indexPoolChild[i] = 9;
                        break;
                    case "puntoMG_Prefab(Clone)":
                        indexPoolChild[i] = -1;
                        break;
                }
            } 
        }
        // Tiles whose name contains "Bagno" pass true to GetPowerUp.
        isBathroom = name.Contains("Bagno");
    }

    void OnEnable()
    {
        // The first OnEnable, which follows Awake, is skipped, so nothing spawns then.
        if(firstStart)
        {
            firstStart = false;
            return;
        }

        if(childs != null)
            StartCoroutine("EnableObject");            

        // Random.Range with ints excludes the maximum, so this is a 1-in-3 chance. Inside it, when
        // no power-up is in use a 1-in-2 draw picks a power-up or a debuff; otherwise a 1-in-5
        // draw gives a debuff.
        if(powerUpPosition.Count > 0 && UnityEngine.Random.Range(0, 3) == 0)
        {
            GameObject go = null;
            if(CoinManager.instance.usingPowerUp == 0)
            {
                go = UnityEngine.Random.Range(0, 2) == 0 ? CoinManager.instance.GetPowerUp(isBathroom) :  CoinManager.instance.GetDebuff();
            }
            else if(UnityEngine.Random.Range(0, 5) == 0)
            {
                go = CoinManager.instance.GetDebuff();
            }

            // The getters can return null, in which case nothing is placed.
            if (go)
            {
                go.transform.position = powerUpPosition[UnityEngine.Random.Range(0, powerUpPosition.Count)].position;
                go.SetActive(true);
            }
                
        }
    }

    IEnumerator EnableObject()
    {
        // Drawn once per run, so either every selfie placeholder in the tile spawns or none does.
        bool showSelfie = UnityEngine.Random.Range(0, 2) == 0;
        for (int i = 0; i < indexPoolChild.Length; i ++)
        {

			if (indexPoolChild[i] < 0)
			{
				tempGO = TileManager.instance.coinPool.GetNext();
			}
			else if (indexPoolChild[i] == 9)
            {
                if (showSelfie)
                {
                    tempGO = TileManager.instance.obstaclePool[indexPoolChild[i]].GetNext();
                }
            }
			else
			{
				tempGO = TileManager.instance.obstaclePool[indexPoolChild[i]].GetNext();
			}

            if (tempGO != null)
            {
                tempGO.SetActive(true);
                tempGO.transform.position = childs[i].transform.position;
                tempGO.transform.rotation = childs[i].transform.rotation;
            }
            // Cleared on each pass so that a skipped selfie slot does not reposition the previous
            // item.
            tempGO = null;
            // Waiting for the end of the frame spreads the spawns out, one placeholder per frame.
            yield return new WaitForEndOfFrame();
        }

    }
}
