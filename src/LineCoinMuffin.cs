/*
 * Records the local positions of its Coin-tagged children. Each time the object is enabled, it
 * moves them back and reactivates them, so a coin line can be reused after its coins were
 * collected.
 */
using System;
using UnityEngine;

public class LineCoinMuffin : MonoBehaviour
{

    private GameObject[] coin;

    private Vector3[] positions;


    private void Start()
    {
        Transform[] children = GetComponentsInChildren<Transform>();
        coin = new GameObject[children.Length];
        positions = new Vector3[children.Length];

        int i = 0;

        foreach (var child in children)
        {
            if (child.CompareTag("Coin"))
            {
                coin[i] = child.gameObject;
                positions[i] = child.transform.localPosition;
                i++;

            }
        }

        Array.Resize(ref coin, i);
        Array.Resize(ref positions, i);
        // If the object starts active, OnEnable runs before Start while coin is still null, which
        // is why OnEnable checks for null. This line leaves the object hidden until it is enabled
        // again.
        gameObject.SetActive(false);
    }

    void OnEnable()
    {
        if (coin != null)
        {
            for (int i = 0; i < coin.Length; i++)
            {
                coin[i].transform.localPosition = positions[i];

                if (!coin[i].activeSelf)
                {
                    coin[i].SetActive(true);
                }


            }
        }

    }
}
