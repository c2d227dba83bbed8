/*
 * Sets the Text component on the same object to the localized string for key in the player's
 * current language at Start. It registers for MSG_ChangeLang so the text is refreshed on each
 * language change, and OnDestroy removes that registration.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALMEDEX
{
    public class TLLocalization : MonoBehaviour
    {
        private Text m_text;
        public string key;
        // Start is called before the first frame update
        void Start()
        {
            m_text = gameObject.GetComponent<Text>();
            if (m_text == null)
            {
                Debug.LogError("text is null");
            }
            else
            {
                var text = NumericalManager.Instance.GetLocalizationText(key, PlayerDataManager.Instance.att_cur_language);
                m_text.text = text;
            }

            MsgManager.Instance.Register("MSG_ChangeLang", OnMessage);
        }

        void OnDestroy()
        {
            MsgManager.Instance.Unregister("MSG_ChangeLang", OnMessage);
        }

        public void OnMessage(Message msg)
        {
            // The name check makes the handler ignore any other message passed to it.
            if (msg.Name == "MSG_ChangeLang")
            {
                var text = NumericalManager.Instance.GetLocalizationText(key, PlayerDataManager.Instance.att_cur_language);
                m_text.text = text;
            }
        }
    }
}
