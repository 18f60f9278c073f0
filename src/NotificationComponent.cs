/*
 * Hands its GameObject back to the pool that created it each time the object is deactivated.
 */
using UnityEngine;

public class NotificationComponent : MonoBehaviour
{
	Pooler _pool;

	public Pooler pool
	{
		get{ return _pool;}
		set{ _pool = value;}
	}

	void OnDisable()
	{
		pool.DisableObject(this.gameObject);
	}
}
