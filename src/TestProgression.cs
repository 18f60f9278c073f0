/*
 * Builds progression tables for 20 levels from the inspector curve values: experience per level,
 * cumulative experience, prices, reward per challenge, and how much reward it takes to reach each
 * threshold. Setting reload in the inspector recomputes them on the next OnGUI call and clears the
 * flag.
 */
using UnityEngine;

public class TestProgression : MonoBehaviour
{
    string[] columns = new string[] { "Level", "NextExp", "DeltaExp", "NChallenges", "Price", "PriceToNext" };

    public float minLevel = 1;
    public float maxLevel = 20;

    public float expBase;
    public float expIncr;

    public float priceBase;
    public float priceIncr;

    public float minReward;
    public float maxReward;

    public bool reload;

    int totalExp = 0;

    int totalCost = 0;

    int[] levels;

    int[] nextExps;

    int[] deltas;

    int[] prices;

    int[] rewards;

    int[] costs;

    // Start is called before the first frame update
    void Start()
    {
        WriteValues();
    }

    void WriteValues()
    {
        totalCost = 0;

        totalExp = (int)expBase;

        levels = new int[20];
        for (int i = 0; i < 20; i++)
        {
            levels[i] = i + 1;
        }

        nextExps = new int[20];
        deltas = new int[20];

        deltas[0] = (int)expBase;
        nextExps[0] = (int)expBase;

        for (int i = 1; i < 20; i++)
        {
            // deltas[1] equals deltas[0] because the exponent starts at 0; e.g. expBase 100 and
            // expIncr 1.5 give deltas 100, 100, 150, 225 and nextExps 100, 200, 350, 575.
            int delta = Mathf.FloorToInt(expBase * Mathf.Pow(expIncr, i - 1));
            deltas[i] = delta;
            nextExps[i] = nextExps[i - 1] + delta;
            // totalExp starts at expBase, so it ends equal to nextExps[19].
            totalExp += delta;
        }


        prices = new int[21];
        prices[0] = (int)priceBase;
        for (int i = 1; i < 21; i++)
        {
            // Grows by a constant step; priceBase 50 and priceIncr 0.2 give 50, 60, 70 and so on.
            prices[i] = prices[i - 1] + (int)(priceBase * priceIncr);
        }


        rewards = new int[20];
        for (int i = 0; i < 20; i++)
        {
            // i / 20 never reaches 1, so the last reward is only 95% of the way to maxReward.
            rewards[i] = (int)Mathf.Lerp(minReward, maxReward, i / 20f);
        }


        costs = new int[20];
        // maxLevel must not exceed 20, the length of these arrays.
        for (int i = 0; i < maxLevel; i++)
        {
            int cost = 0;
            // Rounds nextExps[i] up to a whole number of rewards, e.g. reward 30 and 100 exp cost
            // 120; a reward of 0 or less leaves cost 0.
            while (rewards[i] > 0 && cost < nextExps[i])
            {
                cost += rewards[i];
            }
            costs[i] = cost;
            totalCost += cost;
        }
    }


    void OnGUI()
    {
        if (reload)
        {
            WriteValues();
            reload = false;
        }
    }
}
