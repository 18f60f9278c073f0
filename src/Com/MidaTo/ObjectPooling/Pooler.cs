/*
 * Keeps a pool of instances of one prefab: the constructor pre-creates minPool inactive copies,
 * GetNext hands out an idle copy or creates one while fewer than maxPool are out, and
 * DisableObject takes copies back. Each copy carries a NotificationComponent pointing at its pool,
 * so deactivating it returns it automatically. ComponentPooler derives from this class and
 * overrides the limit checks and DisableObject.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Com.MidaTo.ObjectPooling
{
    public class Pooler
    {
        /// <summary>
        /// Runs once on each newly created instance while it is still active, before it is
        /// deactivated and handed to the pool.
        /// </summary>
        public delegate void Initializer(GameObject gobj);

        protected Queue<GameObject> _disabledList;
        protected List<GameObject> _enabledList;
        protected GameObject prefab;
        protected int minPool;
        protected int maxPool;
        protected bool _releaseMemory;
        protected Initializer initializer;
        /// <summary>
        /// Leaves every field unset; ComponentPooler uses it and assigns its own state.
        /// </summary>
        public Pooler() { }
        public Pooler(int minPool, int maxPool, GameObject prefab, Initializer initializer)
        {
            _enabledList = new List<GameObject>();
            _disabledList = new Queue<GameObject>();

            this.minPool = minPool;
            this.maxPool = maxPool;
            this.prefab = prefab;
            _releaseMemory = false;
            this.initializer = initializer;

            // Each pre-created copy goes straight into the idle queue, so the first minPool calls
            // to GetNext reuse them without instantiating.
            for (int i = 0; i < minPool; i++)
            {
                GameObject newObj = IncreasePool();
                _disabledList.Enqueue(newObj);
            }
        }


        public bool ReleaseMemory
        {
            get
            {
                return _releaseMemory;
            }
            set
            {
                _releaseMemory = value;
            }
        }

        /// <summary>
        /// Idle copies are reused first, in the order they were returned; a new one is created only
        /// when the queue is empty and CanIncrease allows it, otherwise null is returned. The copy
        /// stays inactive until the caller activates it.
        /// </summary>
        public GameObject GetNext()
        {
            GameObject next = null;
            if (_disabledList.Count > 0)
            {
                next = _disabledList.Dequeue();
            }
            if (next == null && CanIncrease())
            {
                next = IncreasePool();
            }

            if (next == null)
            {
                Debug.Log("Count: " + _disabledList.Count);
            }
            else
            {
                _enabledList.Add(next); 
            }

            return next;
        }

        protected virtual bool CanIncrease()
        {
            if (_enabledList.Count > 0)
            {
                Debug.Log("Incr" + _enabledList[0].name);
            }
            return _enabledList.Count < maxPool;
        }

        protected virtual bool AboveLimit()
        {
            return minPool < _disabledList.Count + _enabledList.Count;
        }

        protected virtual GameObject IncreasePool()
        {
            GameObject prefabObject = Object.Instantiate(prefab, Vector3.zero, Quaternion.identity);

            if(initializer != null)
            {
                initializer(prefabObject);
            }

            prefabObject.SetActive(false);

            NotificationComponent component = prefabObject.GetComponent<NotificationComponent>();

            if (component == null)
            {
                // A NotificationComponent added here joins an already inactive object, so its
                // OnDisable does not run during creation.
                component = prefabObject.AddComponent<NotificationComponent>();
            }
            component.pool = this;

            return prefabObject;
        }

        public virtual bool DisableObject(GameObject gObj)
        {
            _enabledList.Remove(gObj);
            // With ReleaseMemory set, copies beyond minPool are destroyed instead of kept: minPool
            // 2 with one idle and two still out after removal gives 3, above 2, so this copy is
            // destroyed.
            if (_releaseMemory && AboveLimit())
            {
                Object.Destroy(gObj);
            }
            else
            {
                gObj.SetActive(false);
                _disabledList.Enqueue(gObj);
            }
              return true;
        }
    }
}
