/*
 * Builds and runs a chain of pillar pieces for the role to move along, with m_curArticleUnit
 * marking the piece in use. BuildLevel must run first, because it loads the perfect sprites and
 * creates the role, the go sign pool and the fever texture object. reastLevel, startLevel,
 * changeRole and setRoleTexture all use those later. CreateArticleUnit chooses each new piece from
 * the previous piece's link table by a weighted random roll and attaches it to that piece's exit.
 * AddArticleUnit advances the current piece; past the third piece it drops the oldest, shifts the
 * rest back to the level root and appends a fresh piece.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace JALMEDEX
{
    public sealed class LevelManager : Singleton<LevelManager>
    {
        /// <summary>
        /// Number of pieces built at the start. The hard-coded 2 in AddArticleUnit is the last
        /// index of a list of this size.
        /// </summary>
        private const int m_maxNum = 3;
        private List<ArticleUnit> m_articleUnitList = new List<ArticleUnit>();
        private ArticleUnit m_curArticleUnit = null;
        private int m_curIndex = 0;

        private ObjectPool m_gosign_pool = null;
        private GameObject m_gosign_obj = null;

        /// <summary>
        /// Filled by BuildLevel from UI/Texture/P0 to P9 and unloaded by Destroy.
        /// </summary>
        private Sprite[] m_perfect_sprites = new Sprite[10];
        private string m_curFlyoverName;
        private int m_c_num = 0;
         
        private Role m_role = null;
        private int m_bg_corN = 0;
        private GameObject m_feverTextureObj = null;
        private FeverTexture m_feverTexture = null;

        public ArticleUnit CurArticleUnit
        {
            get { return m_curArticleUnit; }
        }

        public string CurFlyoverName
        {
            set { m_curFlyoverName = value; }
            get { return m_curFlyoverName; }
        }

        public Role att_role { get{ return m_role;} }

        public Sprite[] att_perfect_sprite { get{ return m_perfect_sprites;} }

        public int att_num { get { return m_c_num; } set { m_c_num = value; } }

        public int att_bg_corN { get{ return m_bg_corN; } set { m_bg_corN = value; } }

        public void Destroy()
        {
            if (m_role != null)
            {
                m_role.Dispose();
                m_role = null;
            }

            m_gosign_obj = null;

            // Dispose, not Destroy, is called on each unit, so the pillar objects go back to their
            // pool but the diamond lists are not returned here.
            for (int i = m_articleUnitList.Count - 1; i >= 0; i--)
            {
                m_articleUnitList[i].Dispose();
            }
            m_articleUnitList.Clear();

            // Slots that are still null are skipped, so running this before BuildLevel unloads
            // nothing.
            for (int i = 0; i < m_perfect_sprites.Length; i++)
            {
                if (m_perfect_sprites[i] != null)
                {
                    Singleton<ResourceManager>.Instance.UnloadAsset(m_perfect_sprites[i]);
                }
            }

            if (m_feverTextureObj != null)
            {
                UnityEngine.Object.Destroy(m_feverTextureObj);
                m_feverTextureObj = null;
                m_feverTexture = null;
            }
        }

        public void BuildLevel()
        {
           
            for (int i = 0; i < m_perfect_sprites.Length; i++)
            {
                m_perfect_sprites[i] = Singleton<ResourceManager>.Instance.LoadObject("UI/Texture/P"+ i, typeof(Sprite)) as Sprite;
            }

            m_c_num = 1;

            // Read once here so every piece in this build uses the same level for its link table.
            int lv = Global.CurRoleLv;

            LevelProperty levelPro = Singleton<PropertyManager>.Instance.GetLevelPro();
            // With int arguments, Unity's Random.Range excludes the upper bound, so any index of
            // the list can come out.
            int randomInt = UnityEngine.Random.Range(0, levelPro.InitArticleIdList.Count);
            int articleID = Convert.ToInt32(levelPro.InitArticleIdList[randomInt]);
            ArticleProperty artPro = Singleton<PropertyManager>.Instance.GetArticlePro(articleID);
            // The first piece is entered at point 1 and left at point 2, and the true flag puts it
            // at the level root.
            ArticleUnit artUnit = new ArticleUnit(artPro, EnumLinkPointTy.e_Point_1, EnumLinkPointTy.e_Point_2, true);
            m_articleUnitList.Add(artUnit);

            

            // Each pass links a new piece to the last one added. With m_maxNum at 3 this runs for
            // i = 1 and 2, linking to pieces 0 and 1.
            for (int i = 1; i < m_maxNum; i++)
            {
                ArticleUnit curArticleUnit = m_articleUnitList[i - 1];
                CreateArticleUnit(curArticleUnit, lv);
            }

           

            m_curArticleUnit = m_articleUnitList[0];
            m_curIndex = 0;

            m_gosign_pool = Singleton<ObjectPoolManager>.Instance.GetPool("Fx/Go", 0);
            m_gosign_obj = m_gosign_pool.Spawn();
            // The go sign is placed one unit below the first piece's player start point.
            m_gosign_obj.transform.position = new Vector3(artPro.PlayerOrigin.x, artPro.PlayerOrigin.y - 1, artPro.PlayerOrigin.z);

            // 难度比率
            Global.DisRatio = levelPro.DisRatio;
            Global.PerfactRatio = levelPro.PerfactRatio;
            Global.PerfactAddRatio = levelPro.PerfactAddRatio;

             // flyover
             m_curFlyoverName = string.Empty;

            // The shop index plus one, as a string, is the key for the player property, so index 0
            // looks up "1".
            string modelIndex =  (Singleton<PlayerDataManager>.Instance.att_curshop_index + 1).ToString();
            PlayerProperty playerPro = Singleton<PropertyManager>.Instance.GetPlayerPro(modelIndex);
            PlayerLvNumerical playerLvNum = Singleton<NumericalManager>.Instance.GetPlayerLvData(Global.CurRoleLv);
            CreateRole(Global.RolePrefabPrefix + playerPro.att_role_name, playerPro, playerLvNum, artPro.PlayerOrigin, artPro.PlayerDir);

            // 地面颜色
            m_bg_corN = 0;
            GameColorSys.Instance.setSurfaceColorWithChnage(m_bg_corN);

            //fever材质
            GameObject fTx = Singleton<ResourceManager>.Instance.LoadGameObject("Player/FeverTx") as GameObject;
            // This scene copy of the prefab supplies the normal and fever texture arrays that
            // setRoleTexture reads.
            m_feverTextureObj = GameObject.Instantiate(fTx);
            m_feverTexture = m_feverTextureObj.GetComponent<FeverTexture>();


        }

        /// <summary>
        /// Rebuilds the pieces for a new try without reloading assets. It reuses m_gosign_pool and
        /// m_role, so BuildLevel must have run before it.
        /// </summary>
        public void reastLevel()
        {
            int lv = Global.CurRoleLv;

            m_c_num = 1;

            for (int i = 0; i < m_articleUnitList.Count; ++i)
            {
                // Destroy, unlike Dispose, also hands each piece's diamonds back before the list
                // is cleared.
                m_articleUnitList[i].Destroy();
            }
            m_articleUnitList.Clear();
           
            LevelProperty levelPro = Singleton<PropertyManager>.Instance.GetLevelPro();
            int randomInt = UnityEngine.Random.Range(0, levelPro.InitArticleIdList.Count);
            int articleID = Convert.ToInt32(levelPro.InitArticleIdList[randomInt]);
            ArticleProperty artPro = Singleton<PropertyManager>.Instance.GetArticlePro(articleID);
            ArticleUnit artUnit = new ArticleUnit(artPro, EnumLinkPointTy.e_Point_1, EnumLinkPointTy.e_Point_2, true);
            m_articleUnitList.Add(artUnit);

          

            for (int i = 1; i < m_maxNum; i++)
            {
                ArticleUnit curArticleUnit = m_articleUnitList[i - 1];
                CreateArticleUnit(curArticleUnit, lv);
            }

            

            m_curArticleUnit = m_articleUnitList[0];
            m_curIndex = 0;

            m_gosign_obj = m_gosign_pool.Spawn();
            m_gosign_obj.transform.position = new Vector3(artPro.PlayerOrigin.x, artPro.PlayerOrigin.y - 1, artPro.PlayerOrigin.z);

            // flyover
            m_curFlyoverName = string.Empty;

            // role
            m_role.reast(artPro.PlayerOrigin,artPro.PlayerDir);

        }

        public void startLevel()
        {
            m_role.activate();
            // The go sign is returned to its pool 2.5 seconds after the start, through a timer
            // callback.
            Singleton<TimerManager>.Instance.AddTimer(2.5f, false, 0, (object[] param) =>
            {
                m_gosign_pool.Unspawn(m_gosign_obj);
            });
        }

        // update
        public void updateLevel(float fTick)
        {
            m_role.update(fTick);
        }


        public void reviveLevel()
        {
            m_role.revive();
        }

        // 创建桩block
        private void CreateArticleUnit(ArticleUnit curArticleUnit, int lv)
        {
            List<ArticleLinkProperty> artLinkPro = null;
            // Which link table applies depends on which named point is this piece's exit. It is
            // found by comparing the end point's object name with the property's two point names.
            if (curArticleUnit.EndPoint.name == curArticleUnit.ArticlePro.PointFirstName)
            {
                // A level beyond the table clamps to its last entry. With 4 entries, lv 7 uses
                // entry 3.
                if (lv > curArticleUnit.ArticlePro.ArticlLinkPointFirstMap.Count-1 )
                {
                    lv = curArticleUnit.ArticlePro.ArticlLinkPointFirstMap.Count-1;
                }
                artLinkPro = curArticleUnit.ArticlePro.ArticlLinkPointFirstMap[lv];
            }
            else if (curArticleUnit.EndPoint.name == curArticleUnit.ArticlePro.PointSecondName)
            {
                if (lv > curArticleUnit.ArticlePro.ArticlLinkPointSecondMap.Count-1)
                {
                    lv = curArticleUnit.ArticlePro.ArticlLinkPointSecondMap.Count-1;
                }
                artLinkPro = curArticleUnit.ArticlePro.ArticlLinkPointSecondMap[lv];
            }

            // If the exit name matches neither point name, artLinkPro stays null and no piece is
            // added.
            if (artLinkPro != null)
            {
                int ID = 0;
                EnumLinkPointTy linkpointTy = EnumLinkPointTy.e_Point_1;
                // Unity's int overload returns 0 to 99, so the link weights are measured against a
                // roll in that range.
                float randomValue = UnityEngine.Random.Range(0, 100);
                float start = 0;
                float[] probability = new float[artLinkPro.Count];
                for (int i = 0; i < artLinkPro.Count; ++i)
                {
                    probability[i] = artLinkPro[i].Probability;
                }

                // The loop turns the weights into running totals while it tests. With weights 30,
                // 50 and 20 and a roll of 60, the test on [0,30) fails. start then becomes 30 and
                // the second bound becomes 80, so [30,80) picks the second link.
                for (int i = 0; i < probability.Length; ++i)
                {
                    if (randomValue >= start && randomValue < probability[i])
                    {
                        ID = artLinkPro[i].ID;
                        linkpointTy = artLinkPro[i].LinkPointTy;
                        break;
                    }
                    else
                    {
                        start = start + artLinkPro[i].Probability;
                        if (i + 1 < probability.Length)
                        {
                            probability[i + 1] = probability[i + 1] + start;
                        }
                    }
                }

                // ID stays 0 when the roll falls past the last running total, for example when the
                // weights add up to less than 100; in that case no piece is created.
                if (ID > 0)
                {
                    ArticleProperty artPro = Singleton<PropertyManager>.Instance.GetArticlePro(ID);
                    EnumLinkPointTy sPointTy = EnumLinkPointTy.e_Point_1;
                    EnumLinkPointTy ePointTy = EnumLinkPointTy.e_Point_2;
                    // Linking at point 2 means the new piece is entered at point 2 and left at
                    // point 1, which also gives it a road direction of -1.
                    switch (linkpointTy)
                    {
                        case EnumLinkPointTy.e_Point_1:
                            sPointTy = EnumLinkPointTy.e_Point_1;
                            ePointTy = EnumLinkPointTy.e_Point_2;
                            break;
                        case EnumLinkPointTy.e_Point_2:
                            sPointTy = EnumLinkPointTy.e_Point_2;
                            ePointTy = EnumLinkPointTy.e_Point_1;
                            break;
                    }
                    ArticleUnit newArticleUnit = new ArticleUnit(artPro, sPointTy, ePointTy, false);
                    // The new piece is positioned against the current piece's exit before it is
                    // added, so the next call can chain off it.
                    curArticleUnit.LinkTo(newArticleUnit);
                    m_articleUnitList.Add(newArticleUnit);
                }
            }
        }

        public void AddArticleUnit()
        {
            
             // Within the first three pieces, only the current index moves forward.
             if (m_curIndex < 2)
             {
                 m_curIndex++;
                 m_curArticleUnit = m_articleUnitList[m_curIndex];
             }
             else
             {
                int lv = Global.CurRoleLv;
                // Suppose the pieces are A, B and C with C current. A is destroyed and removed, C
                // is moved to the root, D is appended after C, and D becomes current.
                m_articleUnitList[0].Destroy();
                m_articleUnitList.RemoveAt(0);
                LevelProperty proTemp = Singleton<PropertyManager>.Instance.GetLevelPro();
                 // The offset moves the piece that was current, now at index 1, to the level root.
                 // The other remaining piece and the role move by the same amount, so their layout
                 // is kept while coordinates stay near the root; the camera is then re-aimed.
                 Vector3 offset = proTemp.RootPos - m_articleUnitList[1].ArtObj.transform.position;
                 m_articleUnitList[0].ArtObj.transform.position += offset;
                 m_articleUnitList[1].ArtObj.transform.position += offset;
                 m_role.att_roleObj.transform.position += offset;
                 m_role.att_roleMotion.cameraFollow();
                 ArticleUnit curArticleUnit = m_articleUnitList[1];
                 // The new piece is linked after the shift, so it attaches at the moved exit
                 // point. Index 2 is then the piece just appended.
                 CreateArticleUnit(curArticleUnit,lv);
                m_curArticleUnit = m_articleUnitList[2];
                m_curIndex = 2;
             }

        }

        // 创建主角
        private void CreateRole(string prefab, PlayerProperty pp, PlayerLvNumerical npro, Vector3 initPos, EnumApDirection dirType)
        {
            // The new role replaces m_role without disposing an earlier one, so a caller that
            // already has a role disposes it first, as changeRole does.
            m_role = new Role(prefab, pp, npro);
            m_role.initRole("Point", initPos, dirType);
        }

        // 替换角色
        public void changeRole()
        {
            // The position is read before disposal so the new role starts where the old one stood,
            // facing e_EadDown.
            Vector3 curPos = m_role.att_roleObj.transform.position;
            if (m_role != null)
            {
                m_role.Dispose();
                m_role = null;
            }

            string modelIndex = (Singleton<PlayerDataManager>.Instance.att_curshop_index + 1).ToString();
            PlayerProperty playerPro = Singleton<PropertyManager>.Instance.GetPlayerPro(modelIndex);
            PlayerLvNumerical playerLvNum = Singleton<NumericalManager>.Instance.GetPlayerLvData(Global.CurRoleLv);
            CreateRole(Global.RolePrefabPrefix + playerPro.att_role_name, playerPro, playerLvNum, curPos, EnumApDirection.e_EadDown);
            setRoleTexture(false);
        }

        //改变主角贴图
        public void setRoleTexture(bool isFever)
        {
            if (!isFever)
            {
                Material texMaterial = m_role.att_meshRanderer.material;
                // The role id is one-based against the texture arrays, so id "3" selects element
                // 2.
                int numTemp = Convert.ToInt32(m_role.att_pro_data.att_id) - 1;
                texMaterial.mainTexture = m_feverTexture.m_NoFeverTextures[numTemp];
            }
            else
            {
                Material texMaterial = m_role.att_meshRanderer.material;
                int numTemp = Convert.ToInt32(m_role.att_pro_data.att_id) - 1;
                texMaterial.mainTexture = m_feverTexture.m_FeverTextures[numTemp];
            }
        }
    }
}
