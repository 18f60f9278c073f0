/*
 * A GameObject pool: prefab copies are created inactive, handed out by GetNext and taken back by
 * DisableObject. Every copy gets a NotificationComponent that points here, so deactivating it
 * anywhere returns it. The pool grows only when the free queue is empty and fewer than maxPool
 * copies are in use. ReleaseMemory lets returned copies above minPool be destroyed instead of
 * queued.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Pooler
{
	public delegate void Initializer(GameObject gobj);

	protected Queue<GameObject> disabledList;
	protected List<GameObject> enabledList;

	protected GameObject prefab;

	protected int minPool;
	protected int maxPool;
	
	protected bool _releaseMemory;

	protected Initializer initializer;

	/// <summary>
	/// Leaves the lists and settings unset; subclasses that keep their own lists use it.
	/// </summary>
	public Pooler()
	{}

	public Pooler(int minPool, int maxPool, GameObject prefab, Initializer initializer)
	{
		enabledList = new List<GameObject>();
		disabledList = new Queue<GameObject>();

		this.minPool = minPool;
		this.maxPool = maxPool;

		this.prefab = prefab;

		_releaseMemory = false;

		this.initializer = initializer;

		for(int i = 0;i < minPool;i++)
		{
			GameObject go = IncreasePool();

			disabledList.Enqueue(go);
		}
	}

	public bool ReleaseMemory
	{
		get{ return _releaseMemory;}
		set{ _releaseMemory = value;}
	}

	public GameObject GetNext()
	{
		GameObject go = null;

		if(disabledList.Count > 0)
		{
			go = disabledList.Dequeue();
		}

		// Example with minPool 2 and maxPool 3: the third GetNext creates a copy, and a fourth
		// while three are out returns null.
		if(go == null && CanIncrease())
		{
			go = IncreasePool();
		}

		if(go == null)
		{
			Debug.Log("Count: " + disabledList.Count);
		}
		else
		{
			enabledList.Add(go);
		}

		return go;
	}
	
	protected virtual bool CanIncrease()
	{
        if (enabledList.Count > 0)
            Debug.Log("Incr" + enabledList[0].name);
		return enabledList.Count < maxPool;
	}

	protected virtual bool AboveLimit()
	{
		return minPool < disabledList.Count + enabledList.Count;
	}

	protected virtual GameObject IncreasePool()
	{
		GameObject go = GameObject.Instantiate(prefab, Vector3.zero, Quaternion.identity);

		// The initializer runs while the new copy is still active, before it is deactivated.
		if(initializer != null)
		{
			initializer(go);
		}
		
		go.SetActive(false);


		NotificationComponent n = go.GetComponent<NotificationComponent>();

		if(n == null)
		{
			n = go.AddComponent<NotificationComponent>();
		}
		n.pool = this;

		return go;
	}

	public virtual bool DisableObject(GameObject gObj)
	{
		enabledList.Remove(gObj);

		// The returned copy is no longer counted here. With minPool 2, returning one of three
		// copies counts two and keeps it, while returning one of four counts three and destroys
		// it.
		if(_releaseMemory && AboveLimit())
		{
			GameObject.Destroy(gObj);
		}
		else
		{
			gObj.SetActive(false);

			disabledList.Enqueue(gObj);
		}

		return true;
	}
}
