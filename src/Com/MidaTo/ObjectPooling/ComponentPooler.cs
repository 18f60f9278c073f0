/*
 * Pools inactive instances of a prefab and hands them out by their component of type T, tracking
 * them in its own typed queue and list instead of the base class's GameObject collections. Objects
 * come back when they are deactivated: the attached NotificationComponent calls DisableObject,
 * which either requeues them or destroys them when ReleaseMemory is on and the pool holds more
 * than minPool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Com.MidaTo.ObjectPooling
{
    public class ComponentPooler<T> : Pooler where T : Component
    {
        protected Queue<T> disabledList;
        protected List<T> enabledList;

        /// <summary>
        /// Calls the parameterless base constructor, so the base GameObject collections stay
        /// unassigned and the minPool instances are created through this class's IncreasePool.
        /// </summary>
        public ComponentPooler(int minPool, int maxPool, GameObject prefab, Initializer initializer) : base()
        {
            enabledList = new List<T>();
            disabledList = new Queue<T>();

            this.minPool = minPool;
            this.maxPool = maxPool;
            this.prefab = prefab;
            _releaseMemory = false;
            this.initializer = initializer;

            for (int i = 0; i < minPool; i++)
            {
                T newComp = IncreasePool();
                disabledList.Enqueue(newComp);
            }
        }

        /// <summary>
        /// Hides rather than overrides the base GetNext, so a caller holding this object as a
        /// Pooler reaches the base version. The returned component's object is still inactive; the
        /// caller activates it.
        /// </summary>
        public new T GetNext()
        {
            T next = null;
            if (disabledList.Count > 0)
            {
                next = disabledList.Dequeue();
            }
            if (next == null && CanIncrease())
            {
                next = IncreasePool();
            }

            if (next == null)
            {
                Debug.Log("Count: " + disabledList.Count);
            }
            else
            {
                enabledList.Add(next);
            }

            return next;
        }

        protected T IncreasePool()
        {
            // The new object is created active, passed to the initializer, then deactivated before
            // the NotificationComponent is attached and given this pool.
            GameObject prefabObject = Object.Instantiate(base.prefab, Vector3.zero, Quaternion.identity);

            if (initializer != null)
            {
                initializer(prefabObject);
            }

            prefabObject.SetActive(false);

            NotificationComponent component = prefabObject.GetComponent<NotificationComponent>();

            if (component == null)
            {
                component = prefabObject.AddComponent<NotificationComponent>();
            }
            component.pool = this;

            return prefabObject.GetComponent<T>();
        }

        /// <summary>
        /// Only handed-out objects count against maxPool, so idle ones do not use up the limit;
        /// with maxPool 3, three objects out and none idle, GetNext returns null.
        /// </summary>
        protected override bool CanIncrease()
        {
            Debug.Log("a " + this);
            return enabledList.Count < maxPool;
        }

        protected override bool AboveLimit()
        {
            return base.minPool < disabledList.Count + enabledList.Count;
        }

        public override bool DisableObject(GameObject gObj)
        {
            T comp = gObj.GetComponent<T>();

            enabledList.Remove(comp);
            // Runs after the object has left enabledList: with minPool 3, no idle objects and two
            // still out, 2 is not above 3, so the object is deactivated and requeued.
            if (base._releaseMemory && AboveLimit())
            {
                Object.Destroy(gObj);
            }
            else
            {
                gObj.gameObject.SetActive(false);
                disabledList.Enqueue(comp);
            }


            return true;
        }

    }
}
