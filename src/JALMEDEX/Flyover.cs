/*
 * Switches a flyover between two layouts by showing one pair of its child objects and hiding the
 * other. The constructor finds children Q1 to Q4 under the parent and reads the starting state
 * from the ArticleAttribute on the "Flyover" child. A negative dir flips that state, and setState
 * then applies it. changeState toggles the state and applies it again.
 */
using UnityEngine;

namespace JALMEDEX
{
    /// <summary>
    /// 立交
    /// </summary>
    public class Flyover
    {
        /// <summary>
        /// Q1 and Q4 are shown together for upward, and Q2 and Q3 for downward.
        /// </summary>
        private GameObject m_q1;
        private GameObject m_q2;
        private GameObject m_q3;
        private GameObject m_q4;

       /// <summary>
       /// Only e_Fs_Upward and e_Fs_Downward have an effect; any other value is neither toggled nor
       /// applied.
       /// </summary>
       private  EnumFlyoverState m_curState;

        public Flyover(GameObject parent,int dir)
        {
            m_q1 = Helper.Find(parent.transform, "Q1",true).gameObject;
            m_q2 = Helper.Find(parent.transform, "Q2",true).gameObject;
            m_q3 = Helper.Find(parent.transform, "Q3",true).gameObject;
            m_q4 = Helper.Find(parent.transform, "Q4",true).gameObject;
            m_curState = Helper.Find(parent.transform, "Flyover", true).GetComponent<ArticleAttribute>().m_flyoverState;

            // A negative dir mirrors the authored state, so an authored Upward becomes Downward;
            // zero or positive dir keeps it.
            if(dir<0)
            {
                switch(m_curState)
                {
                    case EnumFlyoverState.e_Fs_Upward:
                        m_curState = EnumFlyoverState.e_Fs_Downward;
                        break;

                    case EnumFlyoverState.e_Fs_Downward:
                        m_curState = EnumFlyoverState.e_Fs_Upward;
                        break;
                }
            }

            // Runs after the flip so the visible objects match the final state.
            setState();

        }

        private void setState()
        {
            // For any other state all four active flags stay as they were.
            if(m_curState == EnumFlyoverState.e_Fs_Upward)
            {
                m_q1.SetActive(true);
                m_q2.SetActive(false);
                m_q3.SetActive(false);
                m_q4.SetActive(true);
            }
            else if(m_curState == EnumFlyoverState.e_Fs_Downward)
            {
                m_q1.SetActive(false);
                m_q2.SetActive(true);
                m_q3.SetActive(true);
                m_q4.SetActive(false);
            }
        }

        public void changeState()
        {
            switch(m_curState)
            {
                case EnumFlyoverState.e_Fs_Upward:
                     m_curState = EnumFlyoverState.e_Fs_Downward;
                    break;

                case EnumFlyoverState.e_Fs_Downward:
                    m_curState = EnumFlyoverState.e_Fs_Upward;
                    break;
            }

            // Reapplies so the objects follow the toggled state.
            setState();
        }

    }
}
