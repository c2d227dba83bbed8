/*
 * Test driver that steps a surface color index from 0 to 4 with two buttons, wrapping at both
 * ends, and applies each index through GameColorSys.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameColorChangeSystemTest : MonoBehaviour {
    public Button m_preBtn;
    public Button m_nextBtn;
    private int m_index = 0;

    private void preBtn() {
        // Going back from 0 gives -1, which wraps to 4; going forward from 4 wraps to 0.
        m_index -= 1;
        if (m_index < 0)
        {
            m_index = 4;
        }
        GameColorSys.Instance.setSurfaceColorWithChnage(m_index);
    }

    private void nextBtn() {
        m_index += 1;
        if (m_index > 4)
        {
            m_index = 0;
        }
        GameColorSys.Instance.setSurfaceColorWithChnage(m_index);
    }

    // Use this for initialization
    void Start () {
        GameColorSys.Instance.setSurfaceColorWithChnage(0);
        m_preBtn.onClick.AddListener(preBtn);
        m_nextBtn.onClick.AddListener(nextBtn);
    }
	
	// Update is called once per frame
	void Update () {
		
	}

}
