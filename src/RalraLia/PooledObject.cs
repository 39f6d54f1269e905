using UnityEngine;

namespace RalraLia
{
    /// <summary>
    /// A component whose GameObject is reused through ObjectPool instead of being destroyed.
    /// </summary>
    public class PooledObject : MonoBehaviour
    {
        public ObjectPool Pool { get; set; }

        /// <summary>
        /// Deactivates the object and makes it available to its pool's next GetObject.
        /// </summary>
        public void ReturnToPool()
        {
            gameObject.SetActive(false);
            if (Pool != null)
                Pool.Return(this);
        }
    }
}
