/*
 * Reports its GameObject's deactivation to the pool that created it, which then requeues or
 * destroys the object.
 */
using UnityEngine;

namespace Com.MidaTo.ObjectPooling
{
    public class NotificationComponent : MonoBehaviour
    {
        Pooler _pool;
        public Pooler pool
        {
            get
            {
                return _pool;
            }
            set
            {
                _pool = value;
            }
        }

        private void OnDisable()
        {
            pool.DisableObject(this.gameObject);
        }
    }

}
