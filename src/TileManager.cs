/*
 * Streams an endless track of pooled tiles ahead of the player and removes old ones behind. Start
 * builds pools for tiles, obstacle variants, obstacles and coins, then places the first new tile
 * after lastTile. Each new tile is attached at the previous tile's mainJoint and gets an obstacle
 * set from a variant pool. A tile's trigger calls AddTile again, and Update drops the oldest tile
 * once the player is more than 110 units from it.
 */
using System.Collections.Generic;
using UnityEngine;

public class TileManager : MonoBehaviour
{
    public static TileManager instance;
    public TileScriptDalletia lastTile;
    /// <summary>
    /// Kept in placement order, oldest first; Update and RemoveTile act on index 0.
    /// </summary>
    public List<TileScriptDalletia> activeTile;
    private Player player;

    public GameObject[] TilePrefab;
    private BehaviourPooler<TileScriptDalletia>[] poolTile;

    public GameObject[] obstacleVar;
    private Pooler[] obstaclesVarPool;

    public GameObject[] obstaclePrefabs;
    public Pooler[] obstaclePool;

    public GameObject coinPrefabs;
    public Pooler coinPool;


    private int nRand = 1;
    private int lastRandomTile = -1;
    private int lastRoom = -1;


    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
        player = FindObjectOfType<Player>();
    }
    // Start is called before the first frame update
    void Start()
    {

        poolTile = new BehaviourPooler<TileScriptDalletia>[TilePrefab.Length];
        for (int i = 0; i < poolTile.Length; i++)
        {
            // Indices 0-2 are the room tiles that AddTile picks on every third call; they get
            // smaller pools than the other tiles.
            if (i < 3)
                poolTile[i] = new BehaviourPooler<TileScriptDalletia>(1, 5, TilePrefab[i], null);
            else
            {
                poolTile[i] = new BehaviourPooler<TileScriptDalletia>(3, 5, TilePrefab[i], null);
            }
        }

        obstaclesVarPool = new Pooler[obstacleVar.Length];
        for (int i = 0; i < obstaclesVarPool.Length; i++)
        {
            obstaclesVarPool[i] = new Pooler(1, 5, obstacleVar[i], null);

        }

        coinPool = new Pooler(150, 250, coinPrefabs, null);

        obstaclePool = new Pooler[obstaclePrefabs.Length];
        for (int i = 0; i < obstaclePool.Length; i++)
        {
            switch (i)
            {
                // Obstacle prefabs 7, 8 and 9 get smaller pool sizes than the rest.
                case 7:
                case 8:
                    obstaclePool[i] = new Pooler(1, 3, obstaclePrefabs[i], null);
                    break;
                case 9:
                    obstaclePool[i] = new Pooler(3, 5, obstaclePrefabs[i], null);
                    break;
                default:
                    obstaclePool[i] = new Pooler(15, 40, obstaclePrefabs[i], null);
                    break;
            }
        }
        // The first tile is attached to lastTile, so lastTile must already point at a tile with a
        // mainJoint.
        AddTile();
    }

    // Update is called once per frame
    void Update()
    {
        if (player.isDead)
        {
            return;
        }

        // At most one tile is removed per frame.
        if (Vector3.Distance(player.transform.position, activeTile[0].transform.position) > 110)
        {
            RemoveTile();
        }
    }

    public void RemoveTile()
    {
        // Disabling the tile also disables its obstacle set through the tile's OnDisable.
        activeTile[0].gameObject.SetActive(false);
        activeTile.RemoveAt(0);
    }
    public void AddTile()
    {
        TileScriptDalletia tile;
        // nRand starts at 1, so the 3rd, 6th, 9th and later multiples pick a room tile and all
        // other calls pick from tiles 3-6.
        if (nRand % 3 == 0)
        {
            int room;
            if (CoinManager.instance.muffinIsActiveOrEnable)
            {
                // While muffinIsActiveOrEnable is true, room 0 is excluded; Random.Range's upper
                // bound is exclusive, giving 1 or 2.
                room = Random.Range(1, 3);
                if (room == lastRoom)
                {
                    // A repeated room is swapped: 1 becomes 2 and 2 becomes 1.
                    room = 1 + (room % 2);
                }

                tile = poolTile[room].GetNext();
            }
            else
            {
                room = Random.Range(0, 3);
                if (room == lastRoom)
                {
                    // A repeated room moves to the next one, wrapping 2 to 0.
                    room = (room + 1) % 3;
                }

                tile = poolTile[room].GetNext();
            }
            lastRoom = room;
        }
        else
        {
            int room = Random.Range(3, 7);
            if (room == lastRandomTile)
            {
                // A repeated tile moves on by one, wrapping 3 to 4, 4 to 5, 5 to 6 and 6 to 3;
                // TilePrefab needs at least 7 entries.
                room = 3 + ((room - 2) % 4);
            }

            lastRandomTile = room;
            tile = poolTile[room].GetNext();
        }

        nRand++;

        tile.gameObject.SetActive(true);
        tile.transform.position = lastTile.mainJoint.position;
        tile.transform.rotation = lastTile.mainJoint.rotation;
        // The tile's indiceOstacoli decides which obstacle-variant pool supplies its obstacle set.
        tile.AggiungiOstacoli(obstaclesVarPool[tile.GetRandomOstacleId()].GetNext());
        activeTile.Add(tile);
        // The new tile becomes the anchor for the next AddTile.
        lastTile = activeTile[activeTile.Count - 1];
    }

}
