/*
 * Loads the numerical tables (player levels, tasks, shop, sign-in and localization text) from JSON
 * text resources into lists and a keyed dictionary, then answers lookups from them. Init must run
 * before any getter. Each table goes through Load, which parses one resource and hands each row to
 * a lambda that stores it. Destroy empties every collection.
 */
using LitJson;
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using System;

namespace JALMEDEX
{
    public sealed class NumericalManager : Singleton<NumericalManager>
    {
        private List<PlayerLvNumerical> m_playerLvLists = new List<PlayerLvNumerical>();
        private List<PlayerTaskNumerical> m_taskLists = new List<PlayerTaskNumerical>();
        private List<ShopNumerical> m_shopLists = new List<ShopNumerical>();
        private List<SignNumerical> m_signLists = new List<SignNumerical>();
        /// <summary>
        /// Keyed by att_key. Dictionary.Add throws on a duplicate key, so keys in the LOCALIZATION
        /// table must be unique, and calling Init twice without Destroy throws here.
        /// </summary>
        private Dictionary<string, LocalizationNumerical> m_localizations = new Dictionary<string, LocalizationNumerical>();

        public void Init()
        {
            Load<PlayerLvNumerical>("GameData/Numerical/PLAYERLV", (pln) =>
            {
                m_playerLvLists.Add(pln);
            });

            Load<PlayerTaskNumerical>("GameData/Numerical/PLAYERTASK", (ptn) =>
            {
                m_taskLists.Add(ptn);
            });

            Load<ShopNumerical>("GameData/Numerical/SHOP", (sn) =>
            {
                m_shopLists.Add(sn);
            });

            Load<SignNumerical>("GameData/Numerical/SIGN", (sn) =>
            {
                m_signLists.Add(sn);
            });

            Load<LocalizationNumerical>("GameData/Numerical/LOCALIZATION", (ln) =>
            {
                m_localizations.Add(ln.att_key, ln);
            });
        }

        public void Destroy()
        {
            m_playerLvLists.Clear();
            m_taskLists.Clear();
            m_shopLists.Clear();
            m_signLists.Clear();
            m_localizations.Clear();
        }

        /// <summary>
        /// Reads the named TextAsset and takes its "Property" JSON array. For each element in file
        /// order it builds a fresh T, lets it deserialize itself and passes it to handler, so list
        /// positions follow the file's row order. A missing resource only logs a warning and adds
        /// nothing.
        /// </summary>
        public void Load<T>(string name, Action<T> handler)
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
            // The rows are already copied into T objects, so the raw text asset is released.
            ResourceManager.Instance.UnloadAsset(textAsset);
        }

        public PlayerLvNumerical GetPlayerLvData(int index)
        {
            return m_playerLvLists[index];
        }

        /// <summary>
        /// Levels are indexed from 0, so the last valid index is Count - 1: ten level rows give 9,
        /// and an empty table gives -1.
        /// </summary>
        public int GetMaxLv()
        {
            return m_playerLvLists.Count - 1;
        }

        /// <summary>
        /// Returns the stored list itself, so changes made by the caller alter the manager's data.
        /// </summary>
        public List<PlayerTaskNumerical> GetTaskList()
        {
            return m_taskLists;
        }

        public List<ShopNumerical> GetShopList()
        {
            return m_shopLists;
        }

        public List<SignNumerical> GetSignList()
        {
            return m_signLists;
        }

        public string GetLocalizationText(string key, string LangKey)
        {
            string str = string.Empty;
            LocalizationNumerical localizationNumerical = null;
            // An unknown key, or a language code other than Lang_EN and Lang_CN, yields an empty
            // string.
            if (m_localizations.TryGetValue(key, out localizationNumerical))
            {
                switch(LangKey)
                {
                    case "Lang_EN":
                        str = localizationNumerical.att_En;
                        break;
                    case "Lang_CN":
                        str = localizationNumerical.att_Cn;
                        break;
                    default:
                        break;
                }
            }

            return str;
        }
    }
}
