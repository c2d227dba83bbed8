/*
 * Shows a number as up to three digit sprites, one SpriteRenderer per digit, taking the digit
 * images from LevelManager's att_perfect_sprite.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALMEDEX
{
    public class NodeNumber : MonoBehaviour
    {
        // Start is called before the first frame update
        void Start()
        {
            m_spRenderers[0].gameObject.SetActive(false);
            m_spRenderers[1].gameObject.SetActive(false);
            m_spRenderers[2].gameObject.SetActive(false);
        }

        /// <summary>
        /// Hides all digits first, so a shorter number leaves no stale digits, and zero or less
        /// shows nothing. For 45, renderer 0 gets sprite 4, renderer 1 gets sprite 5 and renderer 2
        /// stays hidden.
        /// </summary>
        public void setNum(int num)
        {
            m_spRenderers[0].gameObject.SetActive(false);
            m_spRenderers[1].gameObject.SetActive(false);
            m_spRenderers[2].gameObject.SetActive(false);
            if (num > 0)
            {
                // Keeps the string to at most three characters to match the three renderers, so
                // 1234 shows as 999.
                if(num > 999)
                {
                    num = 999;
                }

                char[] temp = num.ToString().ToCharArray();
                for(int i = 0; i < temp.Length; ++i)
                {
                    int index = System.Convert.ToInt32(temp[i].ToString());
                    m_spRenderers[i].gameObject.SetActive(true);
                    m_spRenderers[i].sprite = LevelManager.Instance.att_perfect_sprite[index];
                }
            }
        }

        public SpriteRenderer[] m_spRenderers = new SpriteRenderer[3];
    }
}
