/*
 * Loads assets from Resources and caches them under a key made of the type name and the path, so
 * one path requested as different types is cached separately. PrepareSystem empties the cache and
 * calls its callback synchronously. UnloadAsset removes a cached asset from the cache, or destroys
 * a GameObject that is not cached.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace JALMEDEX
{
    /// <summary>
    /// 资源管理，从Resources加载并缓存
    /// </summary>
    public sealed class ResourceManager : Singleton<ResourceManager>
    {
        private Dictionary<string, Object> m_assets = new Dictionary<string, Object>();

        /// <summary>
        /// 启动时准备资源系统，完成后回调
        /// </summary>
        public void PrepareSystem(Action onFinished)
        {
            m_assets.Clear();
            if (onFinished != null)
            {
                onFinished();
            }
        }

        public Object LoadObject(string path, Type type)
        {
            // Example: typeof(AudioClip) with path "Audio/x" gives the key "AudioClip:Audio/x".
            string key = type.Name + ":" + path;
            Object asset;
            // The null check also catches cached assets that Unity has since destroyed, so those
            // are loaded again.
            if (m_assets.TryGetValue(key, out asset) && asset != null)
            {
                return asset;
            }
            asset = Resources.Load(path, type);
            // Failed loads are not cached, so a missing path is retried on every call and returns
            // null each time.
            if (asset != null)
            {
                m_assets[key] = asset;
            }
            return asset;
        }

        public Object LoadGameObject(string path)
        {
            return LoadObject(path, typeof(GameObject));
        }

        /// <summary>
        /// 释放资源：缓存中的资源从缓存移除；场景中的实例销毁
        /// </summary>
        public void UnloadAsset(Object asset)
        {
            string key = null;
            // Linear scan of the cache by value; only the first matching key is removed.
            foreach (KeyValuePair<string, Object> item in m_assets)
            {
                if (item.Value == asset)
                {
                    key = item.Key;
                    break;
                }
            }

            if (key != null)
            {
                m_assets.Remove(key);
            }
            else if (asset is GameObject)
            {
                Object.Destroy(asset);
            }
        }
    }
}
