/*
 * Holds hidden instances of one prefab loaded through ResourceManager. The constructor
 * pre-instantiates the requested number. Spawn reuses the most recently returned instance, or
 * makes a new one when none is left. Unspawn hides an object and keeps it for reuse.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JALMEDEX
{
    /// <summary>
    /// 对象池，一个预制体一个池
    /// </summary>
    public class ObjectPool
    {
        private GameObject m_prefab;
        private List<GameObject> m_free = new List<GameObject>();

        public ObjectPool(string path, int preload)
        {
            m_prefab = Singleton<ResourceManager>.Instance.LoadGameObject(path) as GameObject;
            for (int i = 0; i < preload; ++i)
            {
                GameObject obj = Object.Instantiate(m_prefab);
                obj.SetActive(false);
                m_free.Add(obj);
            }
        }

        /// <summary>
        /// 取出一个对象（复用回收的，没有则实例化），并激活
        /// </summary>
        public GameObject Spawn()
        {
            GameObject obj = null;
            // Entries that compare equal to null are dropped; this includes instances Unity
            // destroyed while they sat in the pool.
            while (obj == null && m_free.Count > 0)
            {
                obj = m_free[m_free.Count - 1];
                m_free.RemoveAt(m_free.Count - 1);
            }
            if (obj == null)
            {
                obj = Object.Instantiate(m_prefab);
            }
            obj.SetActive(true);
            return obj;
        }

        /// <summary>
        /// 回收对象（隐藏）
        /// </summary>
        public void Unspawn(GameObject obj)
        {
            obj.SetActive(false);
            // Returning the same object twice keeps a single entry, so Spawn cannot hand it to two
            // callers; Contains scans the whole list.
            if (!m_free.Contains(obj))
            {
                m_free.Add(obj);
            }
        }
    }
}
