/*
 * Flies a set of diamond UI elements to a target object over m_time seconds, each starting from
 * rest with constant acceleration, then calls GetSign on WndSignIn. Play computes the direction
 * and acceleration for each diamond, and Update applies them each frame until the time runs out.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace JALMEDEX
{
    public class SignInZsMotion : MonoBehaviour
    {
        public float m_time = 0.5f;
        public List<RectTransform> m_diamonds = new List<RectTransform>();
        private List<Vector2> m_dirs = new List<Vector2>();
        private List<float> m_acceleration = new List<float>();
        public GameObject m_target;
        bool m_play;
        float m_t;
        Vector2 tPos;

        // Start is called before the first frame update
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            if (m_play)
            {
                m_t += Time.deltaTime;
                if (m_t >= m_time)
                {
                    // Stepping by frames only approximates the path, so at the end every diamond
                    // is placed exactly on the target.
                    m_t = m_time;
                    m_play = false;
                    for (int i = 0; i < m_diamonds.Count; ++i)
                    {
                        m_diamonds[i].anchoredPosition = tPos;
                    }

                    if (Window<WndSignIn>.Exist)
                    {
                        Window<WndSignIn>.Instance.GetSign();
                    }
                }
                else
                {
                    for (int i = 0; i < m_diamonds.Count; ++i)
                    {
                        Vector2 vec = m_dirs[i] * (0.0f + m_acceleration[i] * m_t);
                        m_diamonds[i].anchoredPosition += vec * Time.deltaTime;
                    }
                }
            }
        }

        public void Play()
        {
            m_dirs.Clear();
            m_acceleration.Clear();

            // The target's world position converted into this object's local space; its x and y
            // serve as the goal anchored position.
            var v3 = gameObject.transform.InverseTransformPoint(m_target.transform.position);
            tPos = new Vector2(v3.x, v3.y);

            for(int i = 0; i < m_diamonds.Count; ++i)
            {
                var vTemp = tPos - m_diamonds[i].anchoredPosition;
                float dis = vTemp.magnitude;
                // Follows from distance = a·t²/2 for a start at rest: covering 100 units in 0.5 s
                // needs a = 2·100/0.25 = 800.
                float a = 2 * dis / (m_time * m_time);
                m_dirs.Add(vTemp.normalized);
                m_acceleration.Add(a);
            }

            m_play = true;
            m_t = 0;
        }
    }
}
