/*
 * Moves a role in the XY plane each frame as a small state machine. The constructor finds the node
 * and Spine children, and activateMotion starts forward motion. After that, update advances
 * velocity, position, facing and the node's tilt for the current state, until freezeMotion makes
 * it return false. addRollForce switches to swerving around a pointer point, and clearRollForce
 * releases it, optionally with a timed turn toward a direction and a fading shake. setSprint runs
 * a timed speed-up and slow-down toward a road end. After each move the camera is placed 10 units
 * behind the role on Z.
 */
using MathFunc;
using Spine.Unity;
using UnityEngine;

namespace JALMEDEX
{
    public sealed class RoleMotion
    {
        public Transform att_node_obj
        {
            get
            {
                return m_node_obj;
            }
        }

        public Transform att_spine_obj
        {
            get
            {
                return m_spine_obj;
            }
        }

        public float att_rollA_acc_len
        {
            get
            {
                return m_rollA_acc_len;
            }
        }

        /// <summary>
        /// Current speed, the length of the velocity vector.
        /// </summary>
        public float att_mv_len
        {
            get
            {
                return m_v.magnitude;
            }
        }

        public MeshRenderer att_meshRenderer
        {
            get
            {
                return m_meshRenderer;
            }
        }

        /// <summary>
        /// Child transforms are found by the names in pro, and the Spine child is expected to carry
        /// SkeletonAnimation and MeshRenderer. Speed cap and acceleration stay unset until
        /// activateMotion or levelChange copies them from npro.
        /// </summary>
        public RoleMotion(Transform owner, PlayerProperty pro, PlayerLvNumerical npro, Camera camera)
        {
            m_camera = camera;
            m_pro_data = pro;
            m_numpro_data = npro;
            m_role_obj = owner;
            m_node_obj = Helper.Find(m_role_obj, m_pro_data.att_node_name, false);
            m_spine_obj = Helper.Find(m_role_obj, m_pro_data.att_spine_name, false);
            m_skeletonAnimation = m_spine_obj.GetComponent<SkeletonAnimation>();
            m_meshRenderer = m_spine_obj.GetComponent<MeshRenderer>();
            m_camera.transform.position = m_role_obj.position + Vector3.back * 10.0f;
        }

        public void cameraFollow()
        {
            m_camera.transform.position = m_role_obj.position + Vector3.back * 10.0f;
        }

        public Transform getSpineTran()
        {
            return m_spine_obj;
        }

        /// <summary>
        /// Takes effect at once; a running sprint keeps recomputing its own speed cap each tick but
        /// now accelerates with the level value.
        /// </summary>
        public void levelChange(PlayerLvNumerical ppn)
        {
            m_numpro_data = ppn;
            m_max_speed = m_numpro_data.att_max_speed;
            m_a_forward_len = m_numpro_data.att_acceleration;
        }

        public void activateMotion()
        {
            m_motion_state = EnumMotionState.e_Rms_Goforward;
            m_a_forward_len = m_numpro_data.att_acceleration;
            m_max_speed = m_numpro_data.att_max_speed;
        }

        /// <summary>
        /// Clears the drift tilt and the sprint scale and snaps the camera; state and velocity are
        /// left unchanged.
        /// </summary>
        public void resetMotion(float angle)
        {
            m_node_obj.localRotation = Quaternion.identity;
            m_node_angle = 0.0f;
            m_spine_obj.localScale = new Vector3(1.0f, 1.0f, 1.0f);

            m_camera.transform.position = m_role_obj.position + Vector3.back * 10.0f;

            playAnimation("daiji");
        }

        /// <summary>
        /// The static state makes update return false, and zeroing every timer stops any turn,
        /// drift, shake or sprint in progress. m_max_speed is kept.
        /// </summary>
        public void freezeMotion()
        {
            m_motion_state = EnumMotionState.e_Rms_Static;
            m_a_forward_len = 0.0f;
            m_rollA_acc_len = 0.0f;
            m_v = Vector3.zero;
            m_drift_t = 0.0f;
            m_turn_t = 0.0f;
            m_shake_t = 0.0f;
            m_role_sprint_t = 0.0f;
        }

        /// <summary>
        /// Sets velocity to the full cap along the role's current facing.
        /// </summary>
        public void maxSpeed()
        {
            m_v = m_role_obj.up * m_max_speed;
        }

        /// <summary>
        /// Adds acceleration times fTick to velocity, then moves by the new velocity. For example,
        /// acceleration 10 at fTick 0.02 adds 0.2 per tick along the facing.
        /// </summary>
        private void updateGoForwardMotion(float fTick)
        {
            Vector3 rollA = Vector3.zero;
            // The sideways pull acts only while swerving; m_tangent_sdir flips the role's right
            // axis so the pull points at the pointer.
            if (m_rollA_acc_len > 0) rollA = m_tangent_sdir * m_role_obj.right * m_rollA_acc_len;
            var rolf = m_role_obj.up * (m_a_forward_len) + rollA;
            m_v += rolf * fTick;

            // 达到最大速度
            if (m_v.sqrMagnitude > m_max_speed * m_max_speed)
            {
                // Squared lengths are compared to avoid a square root. Rescaling keeps the
                // direction, so (3,4.5) with cap 5 becomes about (2.77,4.16).
                m_v = m_v.normalized * m_max_speed;
            }

            // 设置位置
            m_role_obj.position += m_v * fTick;
            m_camera.transform.position = m_role_obj.position + Vector3.back * 10.0f;
        }

        //向前运动方向平滑处理
        private void updateDirectionMotion(float fTick)
        {
            // Turns the role so its up axis follows velocity. For v=(0,1,0), Cross(back, v) gives
            // right=(1,0,0), which is the identity rotation.
            Vector3 v_dir = m_v.normalized;
            Vector3 r_dir = Vector3.Cross(Vector3.back, v_dir);
            r_dir.Normalize();
            Matrix4x4 m = MathBase.BuildMatrix4x4(r_dir, v_dir, Vector3.forward, Vector3.zero);
            Quaternion q = MathBase.MatrixToQuaternion(m);
            m_role_obj.rotation = q;
        }

        /// <summary>
        /// Rotates the stored start direction by a growing share of m_target_angle over
        /// att_fixed_time, keeping speed. With fixed time 0.5 and 0.25 left, t=0.5 applies 30 of a
        /// 60 degree turn.
        /// </summary>
        private void updateFixedDirMotion(float fTick)
        {
            //校正方向处理
            if (m_turn_t != 0.0f)
            {
                // On the tick the timer passes zero it is clamped, so this pass applies the full
                // angle and the state returns to forward motion.
                if (m_turn_t < 0.0f)
                {
                    m_turn_t = 0.0f;
                    if((m_motion_state != EnumMotionState.e_Rms_Swerve) && (m_motion_state != EnumMotionState.e_Rms_Sprint))
                        m_motion_state = EnumMotionState.e_Rms_Goforward;
                }
                float t = 1.0f - m_turn_t / m_pro_data.att_fixed_time;
                var temp = Quaternion.AngleAxis(Mathf.Lerp(0.0f, m_target_angle, t), Vector3.forward) * m_temp_dir;
                temp.Normalize();
                m_v = m_v.magnitude * temp;

                m_turn_t -= fTick;
            }
        }

        /// <summary>
        /// A sprint has two halves of m_role_sprint_ht each. The cap rises from vMin to vMax while
        /// the Spine scale grows 1 to 2, then both fall back. With ht 0.4, both t=0.2 and t=0.6
        /// give scale 1.5.
        /// </summary>
        private void updateSprint(float fTick)
        {
            m_role_sprint_t += fTick;
            // At the end, level speed and acceleration come back, and velocity turns along the
            // road direction at unchanged speed.
            if (m_role_sprint_t >= m_role_sprint_at)
            {
                m_role_sprint_t = 0.0f;
                m_motion_state = EnumMotionState.e_Rms_Goforward;
                m_max_speed = m_numpro_data.att_max_speed;
                m_a_forward_len = m_numpro_data.att_acceleration;
                m_v = m_sprint_end_dir * m_v.magnitude;
                m_spine_obj.localScale = new Vector3(1.0f, 1.0f, 1.0f);

                return;
            }
            if (m_role_sprint_t <= m_role_sprint_ht)
            {
                float t = m_role_sprint_t / m_role_sprint_ht;
                float speed = Mathf.Lerp(m_role_sprint_vMin, m_role_sprint_vMax, t);
                m_max_speed = speed;
                float scale = Mathf.Lerp(1.0f, 2.0f, t);
                m_spine_obj.localScale = new Vector3(scale, scale, 1.0f);
            }
            else
            {
                float t = (m_role_sprint_t - m_role_sprint_ht) / m_role_sprint_ht;
                float speed = Mathf.Lerp(m_role_sprint_vMax, m_role_sprint_vMin, t);
                m_max_speed = speed;
                float scale = Mathf.Lerp(2.0f, 1.0f, t);
                m_spine_obj.localScale = new Vector3(scale, scale, 1.0f);
            }
        }

        /// <summary>
        /// Tilts the node from m_drift_a to m_drift_angle over att_drift_time. Once time is up, the
        /// clamp makes each later tick hold the final angle.
        /// </summary>
        private void updateInDriftNodeMotion(float fTick)
        {
            if (m_drift_t != 0.0f)
            {
                if (m_drift_t < 0.0f)
                {
                    m_drift_t = 0.0f;
                }

                float t = 1.0f - m_drift_t / m_pro_data.att_drift_time;
                m_node_angle = Mathf.Lerp(m_drift_a, m_drift_angle, t);
                m_node_obj.localRotation = Quaternion.AngleAxis(m_node_angle, Vector3.forward);

                m_drift_t -= fTick;
            }
        }

        /// <summary>
        /// Swings the node with a cosine of the start tilt whose amplitude falls linearly to zero
        /// over att_shake_time. A 20 degree start gives 10 degrees halfway at phase 0.
        /// att_shake_speed advances the phase per second.
        /// </summary>
        private void updateOutDriftNodeMotion(float fTick)
        {
            if (m_shake_t != 0.0f)
            {
                if (m_shake_t < 0.0f)
                {
                    m_shake_t = 0.0f;
                }

                float t = 1.0f - m_shake_t / m_pro_data.att_shake_time;
                float k = Mathf.Lerp(1.0f, 0.0f, t);
                m_node_angle = Mathf.Cos(m_shake_add) * k * m_shake_s_angle;
                m_node_obj.localRotation = Quaternion.AngleAxis(m_node_angle, Vector3.forward);
                m_shake_add += fTick * m_pro_data.att_shake_speed;

                m_shake_t -= fTick;
            }
        }

        //true 继续游戏；false 死亡
        public bool update(float fTick)
        {
            bool playing = true;
            // In every moving state, position is updated before facing. Direction correction
            // adjusts velocity between the two, and a sprint sets this tick's cap first.
            switch (m_motion_state)
            {
                case EnumMotionState.e_Rms_Static:
                    {
                        playing = false;
                        return playing;
                    }
                case EnumMotionState.e_Rms_Goforward:
                    {
                        updateGoForwardMotion(fTick);
                        updateDirectionMotion(fTick);
                        updateOutDriftNodeMotion(fTick);
                    }
                    break;
                case EnumMotionState.e_Rms_Swerve:
                    {
                        updateGoForwardMotion(fTick);
                        updateDirectionMotion(fTick);
                        updateInDriftNodeMotion(fTick);
                    }
                    break;
                case EnumMotionState.e_Rms_DirCorrect:
                    {
                        updateGoForwardMotion(fTick);
                        updateFixedDirMotion(fTick);
                        updateDirectionMotion(fTick);
                        updateOutDriftNodeMotion(fTick);
                    }
                    break;
                case EnumMotionState.e_Rms_Sprint:
                    {
                        updateSprint(fTick);
                        updateGoForwardMotion(fTick);
                        updateDirectionMotion(fTick);
                        updateOutDriftNodeMotion(fTick);
                    }
                    break;
            }

            return playing;
        }

        //添加横向拉力方向
        public void addRollForce(Vector3 rollPointer)
        {
            //横向拉力相关系数
            var _role_dirZ = new Vector3(m_role_obj.up.x, m_role_obj.up.y, m_role_obj.position.z);
            // The role's facing, used only for the side test below.
            _role_dirZ.Normalize();

            var _dirPointer = rollPointer - m_role_obj.position;
            _dirPointer.z = 0;
            var _dirPointersf = _dirPointer.normalized;
            var _lenPointer = _dirPointer.magnitude;
            var _lenRole = m_v.sqrMagnitude;
            float _invLenPointer = 1.0f / _lenPointer;
            // Pull strength is speed squared over distance, the v²/r needed to circle the pointer.
            // Speed 4 at distance 2 gives 8.
            m_rollA_acc_len = _lenRole * _invLenPointer;
            //计算切线方向
            if (Vector3.Cross(_role_dirZ, _dirPointersf).z < 0)
            {
                // A negative Z cross means the pointer is clockwise from the facing. Facing (0,1)
                // with pointer (1,0) gives -1 and plays "youzhuan".
                m_tangent_sdir = 1.0f;

                playAnimation("youzhuan");
            }
            else
            {
                m_tangent_sdir = -1.0f;

                playAnimation("zuozhuan");
            }
            Vector3 _tangent_dir = (m_tangent_sdir) * _dirPointer.normalized;

            //方向求解
            var up = Vector3.Cross(_tangent_dir, Vector3.back).normalized;
            var fwd = Vector3.forward;
            Matrix4x4 m = MathBase.BuildMatrix4x4(_tangent_dir, up, fwd, Vector3.zero);
            Quaternion q = MathBase.MatrixToQuaternion(m);
            m_role_obj.rotation = q;

            //过渡方向调整
            m_v = m_v.magnitude * up;
            m_motion_state = EnumMotionState.e_Rms_Swerve;

            // The node tilts to the side opposite the turn. A new tilt starts from the current
            // angle only if it isn't there already.
            m_drift_angle = -m_tangent_sdir * m_pro_data.att_drift_angle;
            if (m_node_angle != m_drift_angle)
            {
                m_drift_t = m_pro_data.att_drift_time;
                m_drift_a = m_node_angle;
            }

            //飘移音效
            Helper.PlayAudio("Drift", 3);
        }

        //取消横向拉力
        public void clearRollForce(bool isFix, Vector3 fixDir)
        {
            // Dropping the pull ends sideways acceleration in every state.
            m_rollA_acc_len = 0.0f;

            if (isFix)
            {
                m_motion_state = EnumMotionState.e_Rms_DirCorrect;
                {
                    // A signed angle about Z from the facing to fixDir. The timed turn is
                    // scheduled only when it is nonzero, but the shake always starts from the
                    // current tilt.
                    float temp = Vector3.SignedAngle(m_role_obj.up, fixDir, Vector3.forward);
                    if(temp != 0.0f)
                    {
                        m_target_angle = temp;
                        m_temp_dir = m_role_obj.up;
                        m_turn_t = m_pro_data.att_fixed_time;
                    }

                    m_shake_t = m_pro_data.att_shake_time;
                    m_shake_s_angle = m_node_angle;
                    m_shake_add = 0.0f;
                }
            }
            else
            {
                m_motion_state = EnumMotionState.e_Rms_Goforward;
            }

            playAnimation("daiji");

            //飘移音效
            Helper.StopAudio("Drift", false);
        }

        public void setSprint(ArticleAttribute curRoad)
        {
            m_a_forward_len = m_pro_data.att_sprint_speed;
            float z = 0.0f;
            // The target is the road's centre plus half its Y scale along its direction, taken
            // relative to the role in XY. dis is half that distance.
            var dirDis = curRoad.GetDir() * (curRoad.gameObject.transform.localScale.y * 0.5f);
            var targetV3 = new Vector3(curRoad.gameObject.transform.position.x, curRoad.gameObject.transform.position.y, z) + new Vector3(dirDis.x, dirDis.y, z) - new Vector3(m_role_obj.transform.position.x, m_role_obj.transform.position.y, z);
            var dis = targetV3.magnitude * 0.5f;
            var ivs = m_v.magnitude;
            var a = m_a_forward_len;
            // Solves dis = ivs·ht + ½a·ht² for ht. With ivs 2, a 4 and dis 6, ht = (-2+√52)/4 ≈
            // 1.30 and fvs ≈ 7.21, so the sprint lasts 2·ht.
            float ht = (-ivs + Mathf.Sqrt(ivs * ivs + 2 * a * dis)) / a;
            var fvs = ivs + a * ht;

            m_role_sprint_t = 0.0f;
            m_role_sprint_ht = ht;
            m_role_sprint_at = ht * 2;
            m_role_sprint_vMin = ivs;
            m_role_sprint_vMax = fvs;
            m_sprint_end_dir = curRoad.GetDir();

            // Velocity aims straight at the target at unchanged speed.
            m_v = targetV3.normalized * m_v.magnitude;

            m_motion_state = EnumMotionState.e_Rms_Sprint;

            //弹射音效
            Helper.PlayAudio("Jump", 1);
        }

        public void playAnimation(string name)
        {
            // Resetting the pose and clearing tracks stops the new looping animation on track 0
            // from blending with the previous one.
            m_skeletonAnimation.skeleton.SetToSetupPose();
            m_skeletonAnimation.state.ClearTracks();
            m_skeletonAnimation.state.SetAnimation(0, name, true);
        }

        private Camera m_camera;
        private PlayerProperty m_pro_data;
        private PlayerLvNumerical m_numpro_data;
        private Transform m_role_obj;
        private Transform m_node_obj;
        private Transform m_spine_obj;
        EnumMotionState m_motion_state;
        float m_max_speed;
        float m_a_forward_len;
        /// <summary>
        /// Sideways pull strength; positive only between addRollForce and clearRollForce.
        /// </summary>
        float m_rollA_acc_len;
        float m_tangent_sdir;
        Vector3 m_v;
        /// <summary>
        /// Current node tilt in degrees, read as the start point for drift and shake.
        /// </summary>
        float m_node_angle;
        float m_drift_angle;
        float m_drift_t;
        float m_drift_a;
        float m_target_angle;
        /// <summary>
        /// Countdown for the direction correction turn; nonzero only while it runs or just after.
        /// </summary>
        float m_turn_t;
        Vector3 m_temp_dir;
        float m_shake_t;
        float m_shake_s_angle;
        float m_shake_add;
        /// <summary>
        /// Sprint elapsed time, total length, half length and cap range, all set by setSprint.
        /// </summary>
        float m_role_sprint_t;
        float m_role_sprint_at;
        float m_role_sprint_ht;
        float m_role_sprint_vMin;
        float m_role_sprint_vMax;
        Vector3 m_sprint_end_dir;
        SkeletonAnimation m_skeletonAnimation = null;
        MeshRenderer m_meshRenderer = null;
    }
}
