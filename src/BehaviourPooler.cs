/*
 * Keeps a pool of prefab instances typed by a MonoBehaviour component T, and hands out the
 * component instead of the GameObject. It runs the same cycle as Pooler: instances are built
 * inactive, taken from a queue by GetNext, and returned through DisableObject when the
 * NotificationComponent attached in IncreasePool sees the object deactivate. Its own typed lists
 * replace the base lists, which stay unset because the parameterless base constructor runs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BehaviourPooler<T> : Pooler where T : MonoBehaviour
{
	protected Queue<T> disabledList;
	protected List<T> enabledList;

	public BehaviourPooler(int minPool, int maxPool, GameObject prefab, Initializer initializer)
	{
		enabledList = new List<T>();
		disabledList = new Queue<T>();

		this.minPool = minPool;
		this.maxPool = maxPool;

		this.prefab = prefab;

		_releaseMemory = false;

		this.initializer = initializer;

		for(int i = 0;i < minPool;i++)
		{
			T t = IncreasePool();

			disabledList.Enqueue(t);
		}
	}

	public T GetNext()
	{
		T e = null;

		if(disabledList.Count > 0)
		{
			e = disabledList.Dequeue();
		}

		if(e == null && CanIncrease())
		{
			e = IncreasePool();
		}

		if(e == null)
		{
			Debug.Log("Count: " + disabledList.Count);
		}
		else
		{
			enabledList.Add(e);
		}

		return e;
	}

	/// <summary>
	/// Returns the T found on the new instance, so the prefab must carry a T.
	/// </summary>
	protected T IncreasePool()
	{
		GameObject go = GameObject.Instantiate(prefab, Vector3.zero, Quaternion.identity);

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

		return go.GetComponent<T>();
	}

	/// <summary>
	/// Overridden so the growth check counts this class's typed list rather than the unset base
	/// list.
	/// </summary>
	protected override bool CanIncrease()
	{
        Debug.Log("a " + this);
		return enabledList.Count < maxPool;
	}

	protected override bool AboveLimit()
	{
		return minPool < disabledList.Count + enabledList.Count;
	}

	public override bool DisableObject(GameObject gObj)
	{
		T t = gObj.GetComponent<T>();

		enabledList.Remove(t);

		if(_releaseMemory && AboveLimit())
		{
			GameObject.Destroy(gObj);
		}
		else
		{
			gObj.gameObject.SetActive(false);

			disabledList.Enqueue(t);
		}

		return true;
	}
}
