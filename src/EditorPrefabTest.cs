/*
 * Chains instances of one tile prefab ahead of the player, each snapped to the previous tile's
 * mainJoint, and deactivates the oldest tile once the player is more than 110 units from it.
 */
using System.Collections.Generic;
using UnityEngine;

public class EditorPrefabTest : MonoBehaviour
{
	public GameObject prefabGenerator;
	public Player player;

	public GameObject prefabTile;
	public TileScriptDalletia lastTile;
	public List<TileScriptDalletia> activeTile;
	// Use this for initialization
	void Start()
	{
		prefabGenerator.SetActive(false);
		player.transform.position = lastTile.transform.position;
		AddTile();
		AddTile();
		AddTile();
	}

	// Update is called once per frame
	void Update()
	{
		if (player.isDead) return;
		
		// At most one tile is removed per frame, and activeTile must hold at least one tile when
		// this runs.
		if (Vector3.Distance(player.transform.position, activeTile[0].transform.position) > 110)
		{
			RemoveTile();
		}
	}

	public void RemoveTile()
	{
		activeTile[0].gameObject.SetActive(false);
		activeTile.RemoveAt(0);
	}

	public void AddTile()
	{
		TileScriptDalletia newTile = Instantiate(prefabTile).GetComponent<TileScriptDalletia>();
		newTile.gameObject.SetActive(true);
		newTile.transform.position = lastTile.mainJoint.position;
		newTile.transform.rotation = lastTile.mainJoint.rotation;
		activeTile.Add(newTile);
		lastTile = activeTile[activeTile.Count - 1];
	}
}
