/*
 * Receives an animation event named OnAniCompleted on its GameObject and passes the clip string to
 * m_onAniCompleted; nothing happens while that delegate is unset.
 */
using System;
using UnityEngine;

namespace JALMEDEX
{
    /// <summary>
    /// 挂在界面根节点上，把动画事件OnAniCompleted转给界面
    /// </summary>
    public sealed class WindowAniRelay : MonoBehaviour
    {
        public Action<string> m_onAniCompleted;

        void OnAniCompleted(string clip)
        {
            if (m_onAniCompleted != null)
            {
                m_onAniCompleted(clip);
            }
        }
    }
}
