/*
 * A pool for one prefab that creates a fixed number of inactive children under a parent and hands
 * out the first inactive one, growing when all are in use if willGrow is set.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
 
 
[Serializable]
    public class ObjectPoolerItem
{
    public GameObject prefab; 
    public int size; 
    public bool willGrow;

    int index;
    Transform parent;
 
    Queue<GameObject> objQueue = new Queue<GameObject>();
 
	public ObjectPoolerItem(GameObject _prefab, int _size, bool _willGrow, Transform _parent) {
		prefab = _prefab; 
		size = _size; 
		willGrow = _willGrow;
		parent = _parent;

		CreateItem();
	}
	
	void CreateItem() {
		for(int i=0; i < size ; i++) {
			GameObject go = GameObject.Instantiate(prefab);
			go.transform.SetParent(parent);
            go.SetActive(false);
            objQueue.Enqueue(go);
        }
    }
 
    /// <summary>
    /// Each object checked is moved to the back of the queue, so at most one full pass is made and
    /// the next search starts after the object just returned.
    /// </summary>
    public GameObject GetObject()
    {
        index = 0;

        while (index < objQueue.Count)
        {
           GameObject go = objQueue.Dequeue();
           objQueue.Enqueue(go);

           if (!go.activeInHierarchy)
           {
               return go;
           }
           
           index++;
        }
       
        if (willGrow)
        {
            GameObject newGo = GameObject.Instantiate(prefab);
			newGo.transform.SetParent(parent);
            newGo.SetActive(false);
            objQueue.Enqueue(newGo);
            // The new object is returned inactive, like the pooled ones, and the caller activates
            // it.
            return newGo;
        }
        return null;
    }
}
