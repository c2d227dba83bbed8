/*
 * Drives the launch screen: asks ResourceManager to prepare its system, then loads the "game"
 * scene once the completion callback fires. The load starts after a wait of just over two seconds,
 * or sooner when ButtonIconOnClick is called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace JALMEDEX
{
    public class ResourceLauncher : MonoBehaviour
    {
        private bool m_finished;

        private float m_waitTime;

        // Start is called before the first frame update
        void Start()
        {
            m_finished = false;
            m_waitTime = 0;

            ResourceManager.Instance.PrepareSystem(OnLauncherFinished);
        }

        // Update is called once per frame
        void Update()
        {
            if (m_finished)
            {
                if(m_waitTime > 2.0f)
                {
                    ButtonIconOnClick();
                }
                else
                {
                    m_waitTime += Time.deltaTime;
                }
            }
        }

        private void OnLauncherFinished()
        {
            m_finished = true;
        }

        public void ButtonIconOnClick()
        {
            if (m_finished)
            {
                // Clearing the flag first keeps Update and repeated clicks from starting the scene
                // load more than once. A click before preparation finishes does nothing.
                m_finished = false;
                m_waitTime = 0.0f;

                SceneManager.LoadSceneAsync("game");
            }
        }
    }
}
