/*
 * Spawns one pillar piece from a pool, picks which of its two link points is the entry and which
 * the exit, and records a travel direction of 1 or -1 from the entry choice. That direction is
 * pushed into every ArticleAttribute under the piece, and each flyover-type attribute also gets a
 * Flyover keyed by its parent object's name. LinkTo places a following piece so that its entry
 * meets this piece's exit. Destroy hands back the piece's diamonds and then the pooled object.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JALMEDEX
{
    /// <summary>
    /// 柱子
    /// </summary>
    public class ArticleUnit : XObject
    {
        private ArticleProperty m_articlePro;
        private ObjectPool m_pool;
        private GameObject m_artObj = null;
        private Transform m_startPoint = null;
        private Transform m_endPoint = null;
        /// <summary>
        /// Keyed by the flyover parent object's name. Dictionary.Add throws if two flyover
        /// attributes sit under parents with the same name, including the same parent, so those
        /// names must be unique within one piece.
        /// </summary>
        private Dictionary<string, Flyover> m_flyoverMap = new Dictionary<string, Flyover>();

        private List<GameObject> m_diamonds;


        public ArticleProperty ArticlePro { get { return m_articlePro; } }

        public GameObject ArtObj { get { return m_artObj; } }

        public Transform StartPoint { get { return m_startPoint; } }

        public Transform EndPoint { get { return m_endPoint; } }

        public Dictionary<string,Flyover> FlyoverMap { get { return m_flyoverMap; } }


        public ArticleUnit(ArticleProperty pro, EnumLinkPointTy startPointTy, EnumLinkPointTy endPointTy, bool isFirst = true)
        {
            this.m_articlePro = pro;
            this.m_pool = Singleton<ObjectPoolManager>.Instance.GetPool(ArticleProperty.PrefabPath + this.m_articlePro.Prefab);
            this.m_artObj = this.m_pool.Spawn();
            string startPointName = string.Empty;
            string endPointName = string.Empty;
            // Entering at point 1 gives 1 and entering at point 2 gives -1, so the sign flips when
            // the piece is entered from its second point.
            int roadDir = 1;
            switch (startPointTy)
            {
                case EnumLinkPointTy.e_Point_1:
                    roadDir = 1;
                    startPointName = m_articlePro.PointFirstName;
                    break;
                case EnumLinkPointTy.e_Point_2:
                    roadDir = -1;
                    startPointName = m_articlePro.PointSecondName;
                    break;
            }

            switch (endPointTy)
            {
                case EnumLinkPointTy.e_Point_1:
                    endPointName = m_articlePro.PointFirstName;
                    break;
                case EnumLinkPointTy.e_Point_2:
                    endPointName = m_articlePro.PointSecondName;
                    break;
            }
            this.m_startPoint = Helper.Find(m_artObj.transform,startPointName);
            this.m_endPoint = Helper.Find(m_artObj.transform,endPointName);


           

            // The true argument includes inactive children, so attributes on hidden parts still
            // receive the direction.
            ArticleAttribute[] ats = m_artObj.GetComponentsInChildren<ArticleAttribute>(true);
            for(int i=0;i<ats.Length;i++)
            {
                ats[i].SetDirRatio(roadDir);
                if (ats[i].m_roadType == EnumRoadType.e_ErtType_Flyover)
                {
                    Flyover flyTemp = new Flyover(ats[i].transform.parent.gameObject, roadDir);
                    m_flyoverMap.Add(ats[i].transform.parent.gameObject.name, flyTemp);
                }
            }

          

            // Only the first piece is placed at the level root. Later pieces are positioned by
            // LinkTo after construction.
            if (isFirst)
            {
                LevelProperty levelPro = Singleton<PropertyManager>.Instance.GetLevelPro();
                this.m_artObj.transform.position = levelPro.RootPos;
                
            }

            // Diamonds are parented under the pillar object at the local positions listed in the
            // property, so they move with it.
            m_diamonds = Singleton<Diamonds>.Instance.createDiamondList(m_artObj, m_articlePro.DiamondsPosList);
        }


        public void Destroy()
        {
            // Diamonds go back before the pillar is unspawned and m_artObj is nulled, because the
            // diamond check compares each diamond's parent with this object's transform.
            Singleton<Diamonds>.Instance.destroyDiamondList(this.m_artObj, m_diamonds);

            if (this.m_artObj != null)
            {
                this.m_pool.Unspawn(this.m_artObj);
                // Nulling the reference makes a second Destroy or Dispose skip the unspawn.
                this.m_artObj = null;
            }
            m_flyoverMap.Clear();
        }

        protected override void OnDispose()
        {
            // Unlike Destroy, this path does not hand the diamonds back to the diamond pool.
            if (this.m_artObj != null)
            {
                this.m_pool.Unspawn(this.m_artObj);
                this.m_artObj = null;
            }
            m_flyoverMap.Clear();
        }

        public void LinkTo(ArticleUnit artunit)
        {
            // Moves the other piece so its start point lands on this piece's end point, by taking
            // the world end position minus the start point's local offset. For example, an end
            // point at (0,0,10) and a start offset of (0,0,-2) put the root at (0,0,12). The
            // subtraction matches world space only when the start point is a direct child of an
            // unrotated, unscaled root.
            Vector3 endPointPos = this.m_endPoint.position;
            Vector3 artunitStartPointPos = artunit.m_startPoint.localPosition;
            artunit.m_artObj.transform.position = endPointPos - artunitStartPointPos;
        }


       
    }
}
