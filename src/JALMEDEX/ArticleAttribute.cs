/*
 * Gives a road piece's forward direction, the matching character angle and, for curves and
 * flyovers, the straight pieces around it. Every result flips with m_dirRatio. That value stays at
 * the default 1 until SetDirRatio sets -1 for travel that starts from the second link point.
 */
using System;
using UnityEngine;

namespace JALMEDEX
{
    /// <summary>
    /// 路面属性，挂在柱子中Road层的路面上。
    /// 路面本地+y为从第一个连接点走向第二个连接点的方向；从第二个连接点开始走时方向反过来（SetDirRatio(-1)）
    /// </summary>
    public class ArticleAttribute : MonoBehaviour
    {
        public EnumRoadType m_roadType = EnumRoadType.e_ErtType_Null;
        public EnumFlyoverState m_flyoverState = EnumFlyoverState.e_Fs_Upward; //立交按第一到第二连接点走时的初始状态
        public float m_curve_angle = 90.0f;  //弯道转过的角度
        public Sprite m_sprite;              //路面图，透明处为路外

        public GameObject m_frontObj;        //弯道（立交）之后的直路（按第一到第二连接点的走向）
        public GameObject m_backObj;         //弯道（立交）之前的直路（按第一到第二连接点的走向）

        /// <summary>
        /// Expected to be 1 or -1. It multiplies transform.up, so any other value changes the
        /// length of the direction as well.
        /// </summary>
        private int m_dirRatio = 1;

        /// <summary>
        /// 设置走向：1 从第一个连接点走，-1 从第二个连接点走
        /// </summary>
        public void SetDirRatio(int ratio)
        {
            m_dirRatio = ratio;
        }

        /// <summary>
        /// 在该路面上的前进方向
        /// </summary>
        public Vector3 GetDir()
        {
            return transform.up * m_dirRatio;
        }

        /// <summary>
        /// 角色沿前进方向时绕z轴的角度（度），即 Rotate(0,0,angle) 后角色的up为前进方向
        /// </summary>
        public float GetAngle()
        {
            Vector3 dir = GetDir();
            // Worked values: up (0,1) gives 0, right (1,0) gives -90, left (-1,0) gives 90, and
            // down gives 180 or -180.
            return (float)(Math.Atan2(-dir.x, dir.y) * 180.0 / Math.PI);
        }

        /// <summary>
        /// 弯道（立交）前方的直路：在弯道上复活时放到这里
        /// </summary>
        public GameObject GetCurveFrontObj()
        {
            // With a ratio of -1 the roles swap: m_backObj is then the piece ahead.
            return m_dirRatio > 0 ? m_frontObj : m_backObj;
        }

        /// <summary>
        /// 出弯后松手时校正到的方向：前方直路的前进方向
        /// </summary>
        public Vector3 GetFiexdDir()
        {
            // Uses that straight piece's own ratio, so it must already be set for the same travel
            // direction. The piece must also carry an ArticleAttribute.
            return GetCurveFrontObj().GetComponent<ArticleAttribute>().GetDir();
        }
    }
}
