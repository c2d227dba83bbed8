/*
 * Pools diamond pickups. init must run before any list is created; createDiamondList parents new
 * diamonds under a pillar, and destroyDiamondList or eatUpDiamond hand them back after moving them
 * to the world origin.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JALMEDEX
{
    public sealed class Diamonds : Singleton<Diamonds>
    {
        private ObjectPool m_diamond_pool;

        public void init()
        {
            m_diamond_pool = Singleton<ObjectPoolManager>.Instance.GetPool("Fx/Diamond", 30);
        }

        public List<GameObject> createDiamondList(GameObject pa,List<Vector3> posList)
        {
            List<GameObject> tempList = new List<GameObject>();
            for (int i =0; i< posList.Count;++i)
            {
                // Each diamond is attached to the pillar before its local position is set, so the
                // listed positions are relative to the pillar.
                GameObject gTemp = m_diamond_pool.Spawn();
                Helper.AddChild(gTemp, pa);
                gTemp.transform.localPosition = posList[i];
                tempList.Add(gTemp);
            }

            return tempList;
        }

        public void destroyDiamondList(GameObject pa, List<GameObject> dList)
        {
            for (int i =0;i<dList.Count;++i)
            {
                // Only diamonds that are still active and still under this pillar are returned. A
                // diamond already handed back through eatUpDiamond is therefore not unspawned
                // again while it is inactive or sits under another parent.
                if(dList[i].gameObject.activeSelf && dList[i].transform.parent == pa.transform)
                {
                    dList[i].transform.position = Vector3.zero;
                    m_diamond_pool.Unspawn(dList[i]);
                }
                
            }
        }

        public void eatUpDiamond(GameObject go)
        {
            go.transform.position = Vector3.zero;
            m_diamond_pool.Unspawn(go);

            Helper.PlayAudio("EatDiamond");
        }
    }
}
