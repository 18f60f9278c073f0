/*
 * Represents one track piece. Its mainJoint is where the next tile attaches, and a Player-tagged
 * collider entering it asks TileManager for the next tile. It carries one obstacle set, placed at
 * the tile's position and deactivated along with the tile.
 */
using UnityEngine;

public class TileScriptDalletia : MonoBehaviour
{
    [HideInInspector]
    public Player m_playerController;
    public Transform mainJoint;
    public Tile nome; // nome del piano

    public GameObject ostacoli;
    /// <summary>
    /// Indices into TileManager's obstacle-variant pools; must be non-empty for GetRandomOstacleId.
    /// </summary>
    public int[] indiceOstacoli;
    private void Awake()
    {
        // Needs an active GameObject named exactly Player when the tile wakes.
        m_playerController = GameObject.Find("Player").GetComponent<Player>();
    }

    public void AggiungiOstacoli(GameObject g)
    {
        ostacoli = g;
        ostacoli.transform.position = transform.position;
        ostacoli.SetActive(true);
    }

    private void OnDisable()
    {
        if (ostacoli)
        {
            ostacoli.SetActive(false);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            TileManager.instance.AddTile();
        }
    }

    public int GetRandomOstacleId()
    {
        return indiceOstacoli[Random.Range(0, indiceOstacoli.Length)];
    }

}
