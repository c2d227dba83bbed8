/*
 * Loads the level, article and player tables from JSON text resources and serves lookups from
 * them. Init loads all three through Load, which parses a resource's "Property" array and passes
 * each new row object to a lambda that stores it. Init then seeds Global.CurRoleLv from the first
 * level row. Destroy clears every collection.
 */
using LitJson;
using System.Text;
using System.Collections.Generic;
using System;
using UnityEngine;

namespace JALMEDEX
{
    public sealed class PropertyManager : Singleton<PropertyManager>
    {
        /// <summary>
        /// Only the first entry is ever read here, by Init and GetLevelPro.
        /// </summary>
        private List<LevelProperty> m_levelProperty = new List<LevelProperty>();
        /// <summary>
        /// Keyed by row ID. A duplicate ID in the data makes Dictionary.Add throw, and so does
        /// calling Init again without Destroy.
        /// </summary>
        private Dictionary<int, ArticleProperty> m_articlePropertys = new Dictionary<int, ArticleProperty>();
        private Dictionary<string, PlayerProperty> m_playerPropertys = new Dictionary<string, PlayerProperty>();

        public void Init()
        {
            Load<LevelProperty>("GameData/LevelData", (lp) =>
            {
                m_levelProperty.Add(lp);
            });

            Load<ArticleProperty>("GameData/ArticleData", (ap) =>
            {
                m_articlePropertys.Add(ap.ID, ap);
            });

            Load<PlayerProperty>("GameData/PlayerData", (fp) =>
            {
                m_playerPropertys.Add(fp.att_id, fp);
            });

            // Runs after loading, so it depends on LevelData having at least one row; an empty
            // list makes the indexer throw.
            Global.CurRoleLv = m_levelProperty[0].PlayerInitialLv;
        }

        public void Destroy()
        {
            m_levelProperty.Clear();
            m_articlePropertys.Clear();
            m_playerPropertys.Clear();
        }

        /// <summary>
        /// Parses and stores rows in file order. A missing resource logs a warning and returns with
        /// nothing added, and the text asset is unloaded once every row is built.
        /// </summary>
        public void Load<T>(string name, System.Action<T> handler)
            where T : IProperty, new()
        {
            TextAsset textAsset = ResourceManager.Instance.LoadObject(name, typeof(TextAsset)) as TextAsset;
            if (textAsset == null)
            {
                StringBuilder stringBuilder = new StringBuilder();
                stringBuilder.AppendFormat("the {0} of resource is not exist!!!", name);
                LogManager.Instance.Log(stringBuilder.ToString(), LogManager.ELogType.ELT_Warning);
                return;
            }

            JsonData Jsondata = JsonMapper.ToObject(textAsset.ToString().Trim())["Property"];
            for (int i = 0; i < Jsondata.Count; i++)
            {
                T newProp = new T();
                newProp.Deserialize(Jsondata[i]);
                handler(newProp);
            }
            ResourceManager.Instance.UnloadAsset(textAsset);
        }

        public LevelProperty GetLevelPro()
        {
            if (m_levelProperty.Count > 0)
            {
                return m_levelProperty[0];
            }
            return null;
        }

        /// <summary>
        /// Unlike GetLevelPro, this and GetPlayerPro log an error on a miss before returning null,
        /// so callers must still check for null.
        /// </summary>
        public ArticleProperty GetArticlePro(int id)
        {
            ArticleProperty property = null;
            if (m_articlePropertys.TryGetValue(id, out property))
            {
                return property;
            }

            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.AppendFormat("the \"{0}\" of article is not exist!!!", id);
            LogManager.Instance.Log(stringBuilder.ToString(), LogManager.ELogType.ELT_Error);

            return null;
        }

        public PlayerProperty GetPlayerPro(string id)
        {
            PlayerProperty property = null;
            if (m_playerPropertys.TryGetValue(id, out property))
            {
                return property;
            }

            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.AppendFormat("the \"{0}\" of player is not exist!!!", id);
            LogManager.Instance.Log(stringBuilder.ToString(), LogManager.ELogType.ELT_Error);

            return null;
        }
    }
}
