/*
 * Drives one touch-steered runner over a track of sprite road pieces and keeps its per-run stats
 * and visual effects. Role spawns a pooled object and, while alive, each update first advances the
 * fever color fade and perfect timer, then raycasts four check points against the Road layer to
 * detect leaving the road, then reads the touch, classifies the road under its centre, moves
 * through RoleMotion and adds distance and score. RoleAttribute holds the run's counters and
 * computes score, and RoleEffect owns the tether line, foot effect and trail objects. The call
 * order is constructor, initRole, activate, then update each frame; death stops updates, revive
 * resumes after a delay, and reast settles the run and resets for a new one. Trigger callbacks set
 * the current node and the curve-exit flag that onRoadCheck and the touch release read.
 */
using UnityEngine;

namespace JALMEDEX
{
    public class Role : XObject
    {
        private string m_prefab;
        private PlayerProperty m_pro_data;
        private PlayerLvNumerical m_numpro_data;
        private ObjectPool m_pool;

        private GameObject m_roleObj;

        public GameObject att_roleObj
        {
            get { return m_roleObj; }
        }

        /// <summary>
        /// Length in seconds of one fever fade; runFeverEffect lerps the fever value across this
        /// span.
        /// </summary>
        private readonly float m_fever_change_time = 0.5f; //color gradry change time

        /// <summary>
        /// Filled in initRole from children named prefix plus 0 to 3; boundaryCheck kills the role
        /// as soon as any one of them is off opaque road.
        /// </summary>
        Transform[] m_checkPoints = new Transform[4];

        private bool m_isDead;

        /// <summary>
        /// Road type seen by the previous onRoadCheck; comparing it with the new type makes entry
        /// actions fire once on entering a piece instead of every frame.
        /// </summary>
        private EnumRoadType m_curRoadType;

        private ArticleAttribute m_curArticleAttribute;

        private Vector3 m_curRoadDir;

        private RoleAttribute m_attribute;

        public RoleAttribute att_attribute
        {
            get { return m_attribute; }
        }

        private RoleMotion m_roleMotion;

        public RoleMotion att_roleMotion
        {
            get { return m_roleMotion; }
        }

        private RoleEffect m_roleEffect;

        private GameObject m_trackObj;

        /// <summary>
        /// Node collider last entered; it anchors the roll force and the tether line, and both need
        /// it non-null.
        /// </summary>
        private GameObject m_curNode;

        private bool m_is_touchDown = false;
        /// <summary>
        /// True after leaving a Curve trigger; cleared on entering one, on any road that is not
        /// curve or flyover, and on death. On release it picks the piece's fixed direction over a
        /// free release.
        /// </summary>
        private bool m_is_fixed = false;

        /// <summary>
        /// The perfect timer runs from entering a curve or flyover until release with an active
        /// roll.
        /// </summary>
        private bool m_start_perfact=false;
        private float m_cur_perfact_time=0f;

        /// <summary>
        /// m_on_fever is the logical fever state; m_on_fever_time only says a fade between
        /// m_fever_left and m_fever_right is still running.
        /// </summary>
        private bool m_on_fever=false;
        private bool m_on_fever_time = false;
        private float m_fever_time = 0;
        private float m_fever_left = 0;
        private float m_fever_right = 0;

        private int m_die_num;

        public int att_die_num
        {
            get { return m_die_num; }
        }

        public MeshRenderer att_meshRanderer
        {
            get { return m_roleMotion.att_meshRenderer; }
        }

        public PlayerProperty att_pro_data
        {
            get { return m_pro_data; }
        }

        /// <summary>
        /// Only stores data; initRole must run before any other member is used, since it creates
        /// the object, motion and effect.
        /// </summary>
        public Role(string prefab, PlayerProperty pp, PlayerLvNumerical ppn)
        {
            m_prefab = prefab;
            m_pro_data = pp;
            m_numpro_data = ppn;
        }

        /// <summary>
        /// Spawns the object from the pool named by the prefab, finds the check points, hooks
        /// trigger callbacks and faces it by a z rotation, e.g. e_EadRight gives -90 degrees. It
        /// leaves the role dead, so update does nothing until activate.
        /// </summary>
        public void initRole(string prefix, Vector3 pos, EnumApDirection dirType)
        {
            m_pool = ObjectPoolManager.Instance.GetPool(m_prefab);
            m_roleObj = m_pool.Spawn();
            for (int i = 0; i < m_checkPoints.Length; i++)
            {
                m_checkPoints[i] = Helper.Find(m_roleObj.transform, prefix + i);
            }
            UPhysicsAction action = m_roleObj.GetComponent<UPhysicsAction>();
            if (action == null)
            {
                action = m_roleObj.AddComponent<UPhysicsAction>();
            }
            // Assignment rather than += replaces handlers left on a reused pooled object, so a
            // respawned object never calls an old Role.
            action.OnTriggerEnterAction = OnTriggerEnter;
            action.OnTriggerExitAction = OnTriggerExit;

            m_roleObj.transform.rotation = Quaternion.identity;
            float angle = 0;
            switch (dirType)
            {
                case EnumApDirection.e_EadUp:
                    angle = 0;
                    break;
                case EnumApDirection.e_EadRight:
                    angle = -90;
                    break;
                case EnumApDirection.e_EadDown:
                    angle = 180;
                    break;
                case EnumApDirection.e_EadLeft:
                    angle = 90;
                    break;
            }
            m_roleObj.transform.position = pos;
            m_roleObj.transform.Rotate(0, 0, angle);

            Camera mainCamera = GameObject.FindWithTag("MainCamera").GetComponent<Camera>();
            m_roleMotion = new RoleMotion(m_roleObj.transform, m_pro_data, m_numpro_data, mainCamera);
            m_roleEffect = new RoleEffect(m_roleObj, m_pro_data.att_track_name);
            m_roleEffect.activateFootEffect(false);
            m_attribute = new RoleAttribute();
            // Dead until activate, so a freshly built role neither moves nor dies from boundary
            // checks.
            m_isDead = true;
        }

        /// <summary>
        /// Puts the role back at a start position and direction, drops road and node state, sets
        /// the shared level back to 0 and reloads its motion values, then settles and clears the
        /// run's stats.
        /// </summary>
        public void reast(Vector3 pos, EnumApDirection dirType)
        {
            m_roleObj.transform.position = pos;
            m_roleObj.transform.rotation = Quaternion.identity;
            float angle = 0;
            switch (dirType)
            {
                case EnumApDirection.e_EadUp:
                    angle = 0;
                    break;
                case EnumApDirection.e_EadRight:
                    angle = -90;
                    break;
                case EnumApDirection.e_EadDown:
                    angle = 180;
                    break;
                case EnumApDirection.e_EadLeft:
                    angle = 90;
                    break;
            }
            m_roleMotion.resetMotion(angle);
            m_roleObj.transform.rotation = Quaternion.identity;
            m_roleObj.transform.Rotate(0, 0, angle);
            m_curNode = null;
            m_curRoadType = EnumRoadType.e_ErtType_Null;
            m_curArticleAttribute = null;
            // Global.CurRoleLv is shared state; levelUp raises it during the run, so it is zeroed
            // here before reloading level data.
            Global.CurRoleLv = 0;
            m_numpro_data = NumericalManager.Instance.GetPlayerLvData(Global.CurRoleLv);
            m_roleMotion.levelChange(m_numpro_data);

            // Settlement must read the attribute before clear zeroes it, otherwise the finished
            // run would be recorded as empty.
            PlayerDataManager.Instance.SettlementOneGame(m_attribute);

            m_attribute.clear();

            // Fever color is forced off at once rather than faded.
            GameColorSys.Instance.setFeverVal(0);
            m_on_fever = false;
        }

        /// <summary>
        /// Releases the loaded trail prefab and returns the role object to its pool, nulling it so
        /// a second dispose skips the unspawn.
        /// </summary>
        protected override void OnDispose()
        {
            if (m_roleEffect != null)
            {
                m_roleEffect.DestroyTrack();
            }
            if (m_roleObj != null)
            {
                m_pool.Unspawn(m_roleObj);
                m_roleObj = null;
            }
        }

        /// <summary>
        /// Starts movement and the foot effect; until this runs update returns at once.
        /// </summary>
        public void activate()
        {
            m_isDead = false;
            m_roleMotion.activateMotion();
            m_roleEffect.activateFootEffect(true);
        }

        /// <summary>
        /// Places the role back on the piece it last stood on at z -2, or for a curve or flyover on
        /// the piece GetCurveFrontObj returns, facing that piece's angle. It needs onRoadCheck to
        /// have seen a road, since m_curArticleAttribute is read without a null check. Fever is
        /// cleared at once and movement resumes only when the timer fires.
        /// </summary>
        public void revive()
        {
            GameColorSys.Instance.setFeverVal(0);
            m_on_fever = false;
            float angle = 0;
            if (m_curRoadType == EnumRoadType.e_ErtType_Curve ||
                m_curRoadType == EnumRoadType.e_ErtType_Flyover)
            {
                ArticleAttribute frontObj = m_curArticleAttribute.GetCurveFrontObj().GetComponent<ArticleAttribute>();
                angle = frontObj.GetAngle();
                Vector3 frontObjPos = frontObj.transform.position;
                m_roleObj.transform.position = new Vector3(frontObjPos.x, frontObjPos.y, -2f);
            }
            else
            {
                angle = m_curArticleAttribute.GetAngle();
                Vector3 curObjPos = m_curArticleAttribute.transform.position;
                m_roleObj.transform.position = new Vector3(curObjPos.x, curObjPos.y, -2f);
            }
            // Marks the run as revived; only RoleAttribute.clear resets it.
            m_attribute.att_revive = true;
            m_roleMotion.resetMotion(angle);
            m_roleObj.transform.rotation = Quaternion.identity;
            m_roleObj.transform.Rotate(0, 0, angle);
            Window<WndHud>.Instance.playTime();

            // After 2.0 seconds the role becomes alive again, restarts motion at max speed and
            // shows the foot effect; until then update keeps returning early.
            Singleton<TimerManager>.Instance.AddTimer(2.0f, false, 0, (object[] param) =>
            {
                m_isDead = false;
                m_roleMotion.activateMotion();
                m_roleMotion.maxSpeed();
                m_roleEffect.activateFootEffect(true);
            });
        }

        /// <summary>
        /// Stops the role: update returns from the next frame, motion freezes, the perfect streak
        /// ends and the tether and trail are removed before the death is settled and announced.
        /// </summary>
        void death()
        {
            m_isDead = true;
            m_is_touchDown = false;

            Helper.PlayAudio("Die", 1);
            PlayerDataManager.Instance.Shock();

            m_roleMotion.freezeMotion();

            m_start_perfact = false;
            m_cur_perfact_time = 0;
            m_attribute.clearPerfact(this);

            // This runs after clearPerfact, whose endFeverEffect has just started a fade-out, so
            // that fade does not run; the fever value stays where it was until revive or reast set
            // it to 0.
            m_on_fever_time = false;
            m_fever_time = 0.0f;
            m_is_fixed = false;
            m_roleEffect.clearLine();
            m_roleEffect.activateFootEffect(false);
            if (m_trackObj != null)
            {
                m_roleEffect.unloadTrack(m_trackObj);
            }

            PlayerDataManager.Instance.SettlementDeath(m_attribute);

            Message msg = new Message("MSG_PlayerDie");
            MsgManager.Instance.SendMessage(msg);
        }

        /// <summary>
        /// Timers advance even on the frame the role dies; a failed boundary check returns before
        /// input and motion, and distance and score grow only on frames where RoleMotion.update
        /// returns true.
        /// </summary>
        public void update(float fTick)
        {
            if (m_isDead) { return; }
            runFeverEffect(fTick);
            runPerfactTiming(fTick);

            if (boundaryCheck())
            {
                death();
                return;
            }
            inputControl(fTick);
            onRoadCheck();
            if (m_roleMotion.update(fTick))
            {
                m_attribute.addDisAndScore(m_roleMotion);
            }
            drawLine();
        }

        /// <summary>
        /// For each check point, casts a ray along +z up to 1000 units through the Road layer. A
        /// point is off the road when nothing is hit, or when every hit lands on a sprite pixel
        /// with zero alpha, e.g. the transparent corner around a curve sprite; one such point is
        /// enough to return true.
        /// </summary>
        bool boundaryCheck()
        {
            for (int i = 0; i < m_checkPoints.Length; i++)
            {
                Vector3 origin = m_checkPoints[i].position;
                Vector3 det = Vector3.forward;
                int layer1 = 1 << LayerMask.NameToLayer("Road");
                RaycastHit[] infos = Physics.RaycastAll(origin, det, 1000f, layer1);
                if (infos.Length != 0)
                {
                    bool isT = true;
                    for (int j = 0; j < infos.Length; j++)
                    {
                        // Every Road-layer collider needs an ArticleAttribute with a readable
                        // sprite texture, since both are used without checks.
                        ArticleAttribute aa = infos[j].transform.GetComponent<ArticleAttribute>();
                        // Unity fills textureCoord only for hits on a MeshCollider, so road
                        // colliders must be mesh colliders for this pixel test to sample the right
                        // spot.
                        Color temp = aa.m_sprite.texture.GetPixelBilinear(infos[j].textureCoord.x, infos[j].textureCoord.y);
                        if (temp.a > 0)
                        {
                            isT = false;
                            break;
                        }
                    }
                    if (isT)
                    {
                        return true;
                    }
                }
                else
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Casts one ray along +z from the role's centre to find the road piece under it, runs that
        /// piece type's action, and records type, direction and piece. With no hit, or a hit
        /// without ArticleAttribute, the previous values stay.
        /// </summary>
        void onRoadCheck()
        {
            Vector3 origin = m_roleObj.transform.position;
            Vector3 det = Vector3.forward;
            int layer1 = 1 << LayerMask.NameToLayer("Road");
            RaycastHit info;
            if (Physics.Raycast(origin, det, out info, 1000, layer1))
            {
                ArticleAttribute aa = info.transform.GetComponent<ArticleAttribute>();
                if (aa != null)
                {
                    Vector3 roadDir = aa.GetDir();
                    EnumRoadType roadType = aa.m_roadType;
                    if (m_is_fixed)
                    {
                        if (roadType != EnumRoadType.e_ErtType_Curve && roadType != EnumRoadType.e_ErtType_Flyover)
                        {
                            m_is_fixed = false;
                        }
                    }
                    switch (roadType)
                    {
                        case EnumRoadType.e_ErtType_Curve:
                            // While the finger is down, a node is entered and no roll acceleration
                            // is active, the role is pulled around the node and a trail is
                            // attached to the spine object.
                            if (m_is_touchDown && m_roleMotion.att_rollA_acc_len <= 0 && m_curNode != null)
                            {
                                m_roleMotion.addRollForce(m_curNode.transform.position);

                                m_trackObj = m_roleEffect.loadTrack(m_roleMotion.att_spine_obj.gameObject, m_pro_data.att_track_pos);
                            }
                            // Perfect timing starts only on entering a curve from another type,
                            // and openPerfactTiming ignores it if a timer already runs.
                            if (m_curRoadType != EnumRoadType.e_ErtType_Curve)
                            {
                                openPerfactTiming();
                            }
                            break;
                        case EnumRoadType.e_ErtType_Flyover:
                            if (m_is_touchDown && m_roleMotion.att_rollA_acc_len <= 0 && m_curNode != null)
                            {
                                m_roleMotion.addRollForce(m_curNode.transform.position);
                                m_trackObj = m_roleEffect.loadTrack(m_roleMotion.att_spine_obj.gameObject, m_pro_data.att_track_pos);
                            }
                            if (m_curRoadType != EnumRoadType.e_ErtType_Flyover)
                            {
                                // Remembers the flyover group by its parent's name; the MaskTr
                                // trigger later looks it up in the current article unit.
                                LevelManager.Instance.CurFlyoverName = info.transform.parent.name;
                                openPerfactTiming();
                            }
                            break;
                        case EnumRoadType.e_ErtType_LoadMap:
                            // A new article unit is added once per entering a LoadMap piece, not
                            // every frame spent on it.
                            if (m_curRoadType != EnumRoadType.e_ErtType_LoadMap)
                            {
                                LevelManager.Instance.AddArticleUnit();
                            }
                            break;
                        case EnumRoadType.e_ErtType_Sprint:
                            if (m_curRoadType != EnumRoadType.e_ErtType_Sprint)
                            {
                                // Entering a sprint piece raises the level before setSprint, so
                                // the sprint uses the new level's motion values.
                                levelUp();
                                m_roleMotion.setSprint(aa);
                            }
                            break;
                        case EnumRoadType.e_ErtType_LoadMap_Sprint:
                            if (m_curRoadType != EnumRoadType.e_ErtType_LoadMap_Sprint)
                            {
                                LevelManager.Instance.AddArticleUnit();
                                levelUp();
                                m_roleMotion.setSprint(aa);
                            }
                            break;

                    }
                    m_curRoadType = roadType;
                    m_curRoadDir = roadDir;
                    m_curArticleAttribute = aa;
                }
            }
        }

        void drawLine()
        {
            // The tether is drawn only while a node is held and the finger is down, both ends at z
            // -6.
            if (m_curNode != null && m_is_touchDown)
            {
                m_roleEffect.drawLine(new Vector3(m_curNode.transform.position.x, m_curNode.transform.position.y, -6f),
                    new Vector3(m_roleObj.transform.position.x, m_roleObj.transform.position.y, -6f));
            }
        }

        /// <summary>
        /// Reads only the first touch; Began marks the finger down and returns, Moved and
        /// Stationary do nothing, and Ended releases. On release with an active roll, the exit
        /// direction is the piece's fixed direction on a curve or flyover after a curve exit, no
        /// direction before that exit, and the road's own direction on any other piece; the perfect
        /// timer is then judged.
        /// </summary>
        void inputControl(float fTick)
        {
            if (Input.touchCount >= 1)
            {
                Touch touch = Input.GetTouch(0);
                if (touch.phase == TouchPhase.Began)
                {
                    m_is_touchDown = true;
                    return;
                }
                if (touch.phase == TouchPhase.Ended)
                {
                    m_is_touchDown = false;
                    m_roleEffect.clearLine();
                    if (m_trackObj != null)
                    {
                        m_roleEffect.unloadTrack(m_trackObj);
                    }
                    if (m_roleMotion.att_rollA_acc_len > 0)
                    {
                        if (m_curRoadType == EnumRoadType.e_ErtType_Curve || m_curRoadType == EnumRoadType.e_ErtType_Flyover)
                        {
                            if (m_is_fixed)
                            {
                                m_roleMotion.clearRollForce(true, m_curArticleAttribute.GetFiexdDir().normalized);
                            }
                            else
                            {
                                m_roleMotion.clearRollForce(false, Vector3.zero);
                            }
                        }
                        else
                        {
                            m_roleMotion.clearRollForce(true, m_curRoadDir.normalized);
                        }
                        closePerfactTiming();
                    }
                }
            }
        }

        /// <summary>
        /// Dispatches on the collider's layer name. Node makes the latest entered node current;
        /// MaskTr toggles the flyover remembered by onRoadCheck and clears the name so one entry
        /// toggles once; Curve clears the fixed flag; Diamond consumes the gem and counts it.
        /// </summary>
        void OnTriggerEnter(Collider collider, Transform transform)
        {
            switch (LayerMask.LayerToName(collider.gameObject.layer))
            {
                case "Node":
                    {
                        m_curNode = collider.gameObject;
                        break;
                    }
                case "MaskTr":
                    {
                        ArticleUnit au = LevelManager.Instance.CurArticleUnit;
                        Flyover fo;
                        if (au.FlyoverMap.TryGetValue(LevelManager.Instance.CurFlyoverName, out fo))
                        {
                            fo.changeState();
                        }
                        LevelManager.Instance.CurFlyoverName = string.Empty;
                        break;
                    }
                case "Curve":
                    {
                        m_is_fixed = false;
                        break;
                    }
                case "Diamond":
                    {
                        Diamonds.Instance.eatUpDiamond(collider.gameObject);
                        m_attribute.addDiamond();
                        break;
                    }
            }
        }

        /// <summary>
        /// A Node exit clears the current node only when it is the same object, so leaving an older
        /// node after entering a newer one keeps the newer one. A Curve exit sets the fixed flag
        /// and counts one curve, updating the HUD only if it exists.
        /// </summary>
        void OnTriggerExit(Collider collider, Transform transform)
        {
            switch (LayerMask.LayerToName(collider.gameObject.layer))
            {
                case "Node":
                    {
                        if (m_curNode != null && m_curNode == collider.gameObject)
                        {
                            m_curNode = null;
                            m_roleEffect.clearLine();
                        }
                        break;
                    }
                case "Curve":
                    {
                        m_is_fixed = true;
                        m_attribute.att_curve_num += 1;
                        if (Window<WndHud>.Exist)
                        {
                            Window<WndHud>.Instance.hudSetCurve(m_attribute.att_curve_num);
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Raises the shared level by one up to the maximum, reloading motion values only when it
        /// actually rises; the HUD level-up is shown either way. The background color index cycles
        /// 0 to 5, e.g. 5 becomes 6, which is over 5, so it wraps to 0.
        /// </summary>
        void levelUp()
        {
            int max_lv = NumericalManager.Instance.GetMaxLv();
            if (Global.CurRoleLv >= max_lv)
            {
                Global.CurRoleLv = max_lv;
                Window<WndHud>.Instance.setLvUp();
            }
            else
            {
                Global.CurRoleLv += 1;
                m_numpro_data = NumericalManager.Instance.GetPlayerLvData(Global.CurRoleLv);
                m_roleMotion.levelChange(m_numpro_data);
                Window<WndHud>.Instance.setLvUp();
            }
            LevelManager.Instance.att_bg_corN += 1;
            if (LevelManager.Instance.att_bg_corN > 5)
            {
                LevelManager.Instance.att_bg_corN = 0;
            }
            GameColorSys.Instance.setSurfaceColorWithChnage(LevelManager.Instance.att_bg_corN);
        }

        /// <summary>
        /// A timer already running is not restarted, so re-entering a curve keeps the time counted
        /// from the first entry.
        /// </summary>
        void openPerfactTiming()
        {
            if (!m_start_perfact)
            {
                m_start_perfact = true;
                m_cur_perfact_time = 0;
            }
        }

        public void runPerfactTiming(float fTick)
        {
            if (m_start_perfact)
            {
                m_cur_perfact_time += fTick;
            }
        }

        /// <summary>
        /// Perfect when the hold time falls within the offset of an ideal time scaled by the
        /// piece's curve angle over 90. Example: angle 90, base time 1.0, offset 0.1 gives an ideal
        /// of 1.0, so holds from 0.9 to 1.1 seconds count. The angle comes from the piece under the
        /// role at release.
        /// </summary>
        public void closePerfactTiming()
        {
            if (m_start_perfact)
            {
                float right_value = m_curArticleAttribute.m_curve_angle / 90f * m_numpro_data.att_base_angle_time;
                float f_value = m_numpro_data.att_prefact_offset_time;
                if (m_cur_perfact_time >= right_value - f_value && m_cur_perfact_time <= right_value + f_value)
                {
                    m_attribute.addPerfact(this);
                }
                else
                {
                    m_attribute.clearPerfact(this);
                }
                m_start_perfact = false;
                m_cur_perfact_time = 0;
            }
        }

        /// <summary>
        /// Starts a 0 to 1 fade and counts one fever; the m_on_fever guard means further perfects
        /// in the same streak do not restart it or count again.
        /// </summary>
        public void beginFeverEffect()
        {
            if (!m_on_fever)
            {
                m_on_fever_time = true;
                m_fever_time = 0.0f;
                m_fever_left = 0.0f;
                m_fever_right = 1.0f;
                m_on_fever = true;
                m_attribute.att_fever_num += 1;
            }
        }

        /// <summary>
        /// Sets the fever value before advancing time and clamps once time passes the span, so the
        /// last value is exactly the end. With fTick 0.2: values at t 0, 0.4, 0.8, then time 0.6
        /// clamps to 0.5 and t becomes 1.
        /// </summary>
        public void runFeverEffect(float fTick)
        {
            if (m_on_fever_time)
            {
                if (m_fever_time > m_fever_change_time)
                {
                    m_fever_time = m_fever_change_time;
                    m_on_fever_time = false;
                }
                float t = m_fever_time / m_fever_change_time;
                float val = Mathf.Lerp(m_fever_left, m_fever_right, t);
                GameColorSys.Instance.setFeverVal(val);
                m_fever_time += fTick;
            }
        }

        /// <summary>
        /// Fades from 1 to 0 even if the fade-in had not finished, so the value can jump up to 1
        /// first.
        /// </summary>
        public void endFeverEffect()
        {
            if (m_on_fever)
            {
                m_on_fever_time = true;
                m_fever_time = 0.0f;
                m_fever_left = 1.0f;
                m_fever_right = 0.0f;
                m_on_fever = false;
            }
        }

    }
    /// <summary>
    /// 角色属性类，游戏角色属性数据的增、删、改、查
    /// </summary>
    public sealed class RoleAttribute
    {
        private int m_dis; //当前局游戏实时距离
        private int m_score; //当前局游戏的分数
        private int m_diamond; //当前局获取的钻石
        /// <summary>
        /// Length of the current perfect streak, reset by clearPerfact and capped at 999; unlike
        /// m_perfact_num it drives the fever start and the score bonus.
        /// </summary>
        private int m_perfact_count;
        private int m_perfact_num; //当前局Perfact次数
        private int m_fever_num; //当前局Fever次数
        private int m_curve_num; // 出弯次數
        private int m_comb_num; //连击数
        private bool m_revive; //角色某局是否复活

        public int att_dis
        {
            get { return m_dis; }
            set { m_dis = value; }
        }
        public int att_score
        {
            get { return m_score; }
            set { m_score = value; }
        }
        public int att_diamond
        {
            get { return m_diamond; }
            set { m_diamond = value; }
        }
        public int att_perfact_num
        {
            get { return m_perfact_num; }
            set { m_perfact_num = value; }
        }
        public int att_fever_num
        {
            get { return m_fever_num; }
            set { m_fever_num = value; }
        }
        public int att_curve_num
        {
            get { return m_curve_num; }
            set { m_curve_num = value; }
        }
        public int att_comb_num
        {
            get { return m_comb_num; }
            set { m_comb_num = value; }
        }
        public bool att_revive
        {
            get { return m_revive; }
            set { m_revive = value; }
        }

        /// <summary>
        /// Zeroes every counter for a new run and resets the HUD's curve and score only if the HUD
        /// window exists.
        /// </summary>
        public void clear()
        {
            m_diamond = 0;
            m_score = 0;
            m_dis = 0;
            m_perfact_count = 0;
            m_perfact_num = 0;
            m_fever_num = 0;
            m_curve_num = 0;
            m_comb_num = 0;
            m_revive = false;
            if (Window<WndHud>.Exist)
            {
                Window<WndHud>.Instance.hudSetCurve(0);
                Window<WndHud>.Instance.hudSetScore(0);
            }
        }

        /// <summary>
        /// A VIP player gets 2 per diamond, others 1, and the HUD is told the same amount.
        /// </summary>
        public void addDiamond()
        {
            bool is_vip = PlayerDataManager.Instance.att_player_is_vip;
            if (is_vip)
            {
                m_diamond += 2;
                Window<WndHud>.Instance.hudAddDiamond(2);

            }
            else
            {
                m_diamond += 1;
                Window<WndHud>.Instance.hudAddDiamond(1);
            }
        }

        /// <summary>
        /// Distance grows by the motion length truncated to an int each call, so fractions under 1
        /// per frame are lost. Score is rebuilt from scratch as distance times DisRatio plus streak
        /// times PerfactRatio plus streak times streak-minus-one times half of PerfactAddRatio,
        /// e.g. a streak of 3 with PerfactAddRatio 10 adds 3*2*5 = 30. Only the current streak
        /// counts, and a streak of 0 adds 0.
        /// </summary>
        public void addDisAndScore(RoleMotion rm)
        {
            m_dis += (int)rm.att_mv_len;
            int pc = m_perfact_count - 1;
            m_score = (int)(m_dis * Global.DisRatio + m_perfact_count * Global.PerfactRatio + pc * m_perfact_count * (Global.PerfactAddRatio * 0.5f));
            Window<WndHud>.Instance.hudSetScore(m_score);
        }

        /// <summary>
        /// From the third perfect in a row on, each perfect calls beginFeverEffect, which only
        /// starts a fever once per streak.
        /// </summary>
        public void addPerfact(Role role)
        {
            m_perfact_num += 1;
            m_perfact_count += 1;
            Window<WndHud>.Instance.setPerfactNum(m_perfact_count);
            if (m_perfact_count >= 3)
            {
                if (m_perfact_count > 999)
                {
                    m_perfact_count = 999;
                }
                role.beginFeverEffect();
            }
        }

        /// <summary>
        /// Adds the ending streak's length to the combo total before zeroing it and ends any fever,
        /// so a miss or death both close the streak.
        /// </summary>
        public void clearPerfact(Role role)
        {
            if (m_perfact_count > 0)
            {
                m_comb_num += m_perfact_count;
            }
            m_perfact_count = 0;
            role.endFeverEffect();
        }
    }
    public sealed class RoleEffect
    {
        private LineRenderer m_lr;
        private GameObject m_e_foot;
        private GameObject m_track;

        /// <summary>
        /// The owner must carry a LineRenderer and a FootEffect child; the line starts empty,
        /// white, 0.1 wide and in world space.
        /// </summary>
        public RoleEffect(GameObject owner, string name)
        {
            m_lr = owner.GetComponent<LineRenderer>();
            m_lr.positionCount = 0;
            m_lr.startWidth = 0.1f;
            m_lr.endWidth = 0.1f;
            m_lr.startColor = Color.white;
            m_lr.endColor = Color.white;
            m_lr.useWorldSpace = true;

            m_e_foot = Helper.Find(owner.transform, "FootEffect", true).gameObject;

            // Kept as a template; loadTrack instantiates a fresh copy each time and DestroyTrack
            // releases this template.
            m_track = ResourceManager.Instance.LoadGameObject("Fx/" + name) as GameObject;
        }

        public void DestroyTrack()
        {
            if (m_track != null)
            {
                ResourceManager.Instance.UnloadAsset(m_track);
            }
        }

        public void clearLine()
        {
            m_lr.positionCount = 0;
        }

        /// <summary>
        /// The "Line" sound plays only when the line was empty, i.e. on the first frame of a new
        /// tether, not every frame it is redrawn.
        /// </summary>
        public void drawLine(Vector3 sp, Vector3 ep)
        {
            if (m_lr.positionCount == 0)
            {
                Helper.PlayAudio("Line", 3);
            }
            m_lr.positionCount = 2;
            m_lr.SetPosition(0, sp);
            m_lr.SetPosition(1, ep);
        }

        public void activateFootEffect(bool val)
        {
            m_e_foot.SetActive(val);
        }

        /// <summary>
        /// Attaches a fresh trail copy under the parent at the given local offset; clearing the
        /// TrailRenderers drops any streak drawn while the copy was being placed.
        /// </summary>
        public GameObject loadTrack(GameObject parent, Vector3 pos)
        {
            GameObject obj = GameObject.Instantiate<GameObject>(m_track);
            Helper.AddChild(obj, parent);
            obj.transform.localPosition = pos;
            obj.transform.localRotation = Quaternion.identity;
            TrailRenderer[] trs = obj.GetComponentsInChildren<TrailRenderer>();
            for (int i = 0; i < trs.Length; i++)
            {
                trs[i].Clear();
            }
            return obj;
        }

        /// <summary>
        /// Detaching leaves the trail fading in the world where it was, and the copy is destroyed 2
        /// seconds later by recovery with the object passed as the timer parameter.
        /// </summary>
        public void unloadTrack(GameObject go)
        {
            go.transform.parent = null;
            Singleton<TimerManager>.Instance.AddTimer(2.0f, false, 0, recovery, go);
        }

        /// <summary>
        /// The object arrives as the first timer parameter and is destroyed only if it is still a
        /// GameObject.
        /// </summary>
        void recovery(params object[] param)
        {
            GameObject obj = param[0] as GameObject;
            if (obj != null)
            {
                GameObject.Destroy(obj);
            }
        }
    }
}
