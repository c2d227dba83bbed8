/*
 * Counts down m_time seconds after Play and, when the count reaches zero, calls hidePerfact on
 * WndHud if that window exists. Calling Play again restarts the count, and an m_time of zero or
 * less never triggers the call.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALMEDEX
{
    public class PerfactTime : MonoBehaviour
    {
        public float m_time;

        // Start is called before the first frame update
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            if(m_t > 0.0f)
            {
                m_t -= Time.deltaTime;
                if(m_t <= 0.0f)
                {
                    m_t = 0.0f;
                    if (Window<WndHud>.Exist)
                    {
                        Window<WndHud>.Instance.hidePerfact();
                    }
                }
            }
        }

        public void Play()
        {
            m_t = m_time;
        }

        private float m_t;
    }
}
