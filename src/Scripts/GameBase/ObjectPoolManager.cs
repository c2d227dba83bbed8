/*
 * Keeps one ObjectPool per resource path and creates it on first request. The preload count only
 * applies when the pool is created; later calls with a different count get the existing pool
 * unchanged.
 */
using System.Collections.Generic;

namespace JALMEDEX
{
    /// <summary>
    /// 对象池管理，按资源路径取池
    /// </summary>
    public sealed class ObjectPoolManager : Singleton<ObjectPoolManager>
    {
        private Dictionary<string, ObjectPool> m_pools = new Dictionary<string, ObjectPool>();

        /// <param name="preload">新建池时预先实例化的数量</param>
        public ObjectPool GetPool(string path, int preload = 0)
        {
            ObjectPool pool;
            if (!m_pools.TryGetValue(path, out pool))
            {
                pool = new ObjectPool(path, preload);
                m_pools.Add(path, pool);
            }
            return pool;
        }
    }
}
