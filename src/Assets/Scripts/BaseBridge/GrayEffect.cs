using UnityEngine;

public class GrayEffect : MonoBehaviour {
    public Material m_grayMat;

    public void setGrayVal(float val) {
    }

    void Start() {
    }

    // Update is called once per frame
    void Update() {

    }
}
