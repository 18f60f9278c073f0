/*
 * XML-serializable level layout: the root holds prefab names, one obstacle list per entry and the
 * power-up positions. Each list is filled by AddObstacle, which copies the local position,
 * rotation and scale of every direct child of a parent into Ostacolo entries.
 */
using UnityEngine;

[System.Xml.Serialization.XmlRoot]
public class ObstaclesManager {

	[System.Xml.Serialization.XmlArray]	
	public string[] prefabsName;
	public ListOstacolo[] listOstacoli;
	public Vector3[] powerUpPosition;
}

[System.Serializable]
public class Ostacolo {
	public Vector3 position;
	public Quaternion rotation;
	public Vector3 scale;
	public void SetObstacle(Transform t) {
		position = t.localPosition;
		rotation = t.localRotation;
		scale = t.localScale;
	}
}

[System.Serializable]
public class ListOstacolo {
	public Ostacolo[] ostacolo;
	public void AddObstacle(Transform parent) {
		// GetComponentsInChildren also returns the parent itself and deeper descendants, so only
		// transforms whose parent is exactly the given one are kept. For example, two children
		// with one child each give 5 transforms and a count of 2.
		Transform[] ostacoli = parent.GetComponentsInChildren<Transform>();
		Transform[] ostacoliDaSalvare = new Transform[ostacoli.Length];
		int count = 0;
		for (int i = 0; i < ostacoli.Length; i++) {
			if(ostacoli[i].parent == parent) {
				ostacoliDaSalvare[count] = ostacoli[i];
				count++;
			}
		}
		System.Array.Resize(ref ostacoliDaSalvare, count);

		ostacolo = new Ostacolo[count];
		int j = 0;
		foreach (var item in ostacoliDaSalvare) {
			ostacolo[j] = new Ostacolo();
			ostacolo[j].SetObstacle(item); 
			j++;
		}
	}
}
