/*
 * The runner's coins and pickups. A coin counts one, two while the x2 multiplier lasts, and the
 * magnet (the backpack, zaino) pulls the coins near the player in. Pickups come from pools, at
 * most one power-up and one debuff on the track at a time: a power-up (magnet, x2, muffin,
 * sandwitch; no muffin in the bathroom, where the player can't fly) or a debuff (the nota, which
 * swaps left and right). The muffin lets the player fly over the muffin coin lines of the tiles on
 * the track, which show while it lasts; the sandwitch brings the speed back to the start. Timed
 * power-ups count in usingPowerUp while they last. Its transform follows the player, so pickups
 * left behind it hide themselves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CoinManager : MonoBehaviour
{
    public static CoinManager instance;

    public Player player;
    public GameObject zaino;
    public Material playerMaterial;
    public Text coin_Txt;
    public AudioClip coinAudio;

    public GameObject[] powerUpPrefabs;
    public GameObject[] debuffPrefabs;

    public float powerUpTime = 10f;
    public float magnetRadius = 8f;
    public float magnetSpeed = 30f;
    public float flyHeight = 3f;

    public int coinCollected;
    public bool muffinIsActiveOrEnable;
    public int usingPowerUp;
    public int activePowerUp;
    public int activeDebuff;

    private bool magnet;
    private bool multiplier;
    private Pooler[] powerUpPools;
    private Pooler[] debuffPools;

    void Awake()
    {
        instance = this;

        powerUpPools = new Pooler[powerUpPrefabs.Length];
        for (int i = 0; i < powerUpPools.Length; i++)
            powerUpPools[i] = new Pooler(1, 1, powerUpPrefabs[i], null);

        debuffPools = new Pooler[debuffPrefabs.Length];
        for (int i = 0; i < debuffPools.Length; i++)
            debuffPools[i] = new Pooler(1, 1, debuffPrefabs[i], null);

        // Building the pools woke and hid each pickup once: nothing is on the track yet.
        activePowerUp = 0;
        activeDebuff = 0;
        muffinIsActiveOrEnable = false;
    }

    void Update()
    {
        if (!magnet)
            return;

        foreach (GameObject coin in GameObject.FindGameObjectsWithTag("Coin"))
        {
            Vector3 target = player.transform.position + Vector3.up;
            if (Vector3.Distance(coin.transform.position, target) > magnetRadius)
                continue;
            coin.transform.position = Vector3.MoveTowards(coin.transform.position, target, magnetSpeed * Time.deltaTime);
            if (Vector3.Distance(coin.transform.position, target) < 0.5f)
                CollectCoin(coin);
        }
    }

    void LateUpdate()
    {
        transform.position = player.transform.position;
    }

    public void CollectCoin(GameObject coin)
    {
        coinCollected += multiplier ? 2 : 1;
        coin_Txt.text = coinCollected.ToString();
        coin.SetActive(false);
        AudioManager.instance.PlaySoundCoin(coinAudio);
    }

    public GameObject GetPowerUp(bool isBathroom)
    {
        if (activePowerUp > 0)
            return null;

        List<Pooler> allowed = new List<Pooler>();
        for (int i = 0; i < powerUpPrefabs.Length; i++)
        {
            if (!(isBathroom && powerUpPrefabs[i].GetComponent<PowerUpController>().type == PowerUp.Muffin))
                allowed.Add(powerUpPools[i]);
        }

        GameObject go = allowed[Random.Range(0, allowed.Count)].GetNext();
        if (go)
            activePowerUp++;
        return go;
    }

    public GameObject GetDebuff()
    {
        if (activeDebuff > 0)
            return null;

        GameObject go = debuffPools[Random.Range(0, debuffPools.Length)].GetNext();
        if (go)
            activeDebuff++;
        return go;
    }

    public void EnableMagnet()
    {
        StartCoroutine(Magnet());
    }

    public void EnableMultiplier()
    {
        StartCoroutine(Multiplier());
    }

    public void EnableMuffin()
    {
        StartCoroutine(Muffin());
    }

    public void EnableNota()
    {
        StopCoroutine("Nota");
        StartCoroutine("Nota");
    }

    public void EnableSandwitch()
    {
        player.speed = player.initialSpeed;
    }

    IEnumerator Magnet()
    {
        usingPowerUp++;
        magnet = true;
        zaino.SetActive(true);
        yield return new WaitForSeconds(powerUpTime);
        zaino.SetActive(false);
        magnet = false;
        usingPowerUp--;
    }

    IEnumerator Multiplier()
    {
        usingPowerUp++;
        multiplier = true;
        yield return new WaitForSeconds(powerUpTime);
        multiplier = false;
        usingPowerUp--;
    }

    IEnumerator Muffin()
    {
        usingPowerUp++;
        muffinIsActiveOrEnable = true;
        player.flying = true;
        player._rigidbody.useGravity = false;
        player._rigidbody.velocity = new Vector3(player._rigidbody.velocity.x, 0f, player._rigidbody.velocity.z);
        player.transform.position = new Vector3(player.transform.position.x, flyHeight, player.transform.position.z);
        for (float left = powerUpTime; left > 0f; left -= Time.deltaTime)
        {
            ShowMuffinCoins(true);
            yield return null;
        }
        ShowMuffinCoins(false);
        player.flying = false;
        player._rigidbody.useGravity = true;
        muffinIsActiveOrEnable = false;
        usingPowerUp--;
    }

    void ShowMuffinCoins(bool show)
    {
        foreach (TileScriptDalletia tile in TileManager.instance.activeTile)
            foreach (LineCoinMuffin line in tile.GetComponentsInChildren<LineCoinMuffin>(true))
                line.gameObject.SetActive(show);
    }

    IEnumerator Nota()
    {
        player.invertedControl = true;
        yield return new WaitForSeconds(powerUpTime);
        player.invertedControl = false;
    }
}
