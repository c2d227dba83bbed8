using UnityEngine;
using UnityEngine.UI;

public class FeverTestSlider : MonoBehaviour {
    private Slider m_slider;

    private void changeVal() {
        GameColorSys.Instance.setFeverVal(m_slider.value);
    }

	// Use this for initialization
	void Start () {
        m_slider = gameObject.GetComponent<Slider>();
        m_slider.onValueChanged.AddListener((a)=> {
            changeVal();
        });
    }

    // Update is called once per frame
    void Update () {
		
	}
}
