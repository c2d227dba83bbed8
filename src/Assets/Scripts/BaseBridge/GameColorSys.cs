/*
 * Drives the camera background colour and the fever tint of road materials and tagged landscape
 * sprites through one scene-wide instance. setSurfaceColorWithChnage arms a 0.6 s blend toward a
 * palette entry, and Update advances it each frame. setFeverVal applies a 0..1 amount at once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using JALMEDEX;

public class GameColorSys : MonoBehaviour {
    private const float cm_surfaceColorChangeTime = 0.6f;
    private float m_leftChangeTime;

    #region SingleTon
    public static GameColorSys Instance { get; private set; }

    #endregion

    public Color m_roadFeverMaskColor = Color.black;
    public float m_roadFeverMaskOpacity = 0.4f;
    public List<Material> m_roadMaterialList = new List<Material>();

    public Color m_landscapeFeverMaskColor = Color.black;
    public float m_landscapeMaskOpacity = 0.52f;

    public Camera m_cam;
    public List<Color> m_surfaceColorArray = new List<Color>();
    private Color m_srcColor = Color.white;
    private Color m_destColor = Color.white;

    public void setSurfaceColorWithChnage(int id) {
        // If a blend is still running, restart from the colour now on screen so the background
        // does not jump.
        if (m_leftChangeTime > 0.0f) {
            m_srcColor = m_cam.backgroundColor;
        }
        m_leftChangeTime = cm_surfaceColorChangeTime;
        m_destColor = m_surfaceColorArray[id];
    }

    public void setFeverVal(float val) {
        val = Mathf.Clamp(val, 0.0f, 1.0f);

        foreach (Material mat in m_roadMaterialList) {
            Color mask = Color.Lerp(Color.white, m_roadFeverMaskColor, val);
            mat.SetColor("_FeverBlendColor", mask);
        }
        
        // The role texture switches only at the exact ends; values between 0 and 1 keep the last
        // one set.
        if (val == 0.0f) {
            Singleton<LevelManager>.Instance.setRoleTexture(false);
        } else if (val == 1.0f) {
            Singleton<LevelManager>.Instance.setRoleTexture(true);
        }
        
        GameObject[] landscapeGoArray = GameObject.FindGameObjectsWithTag("LandscapeTag");
        foreach (GameObject go in landscapeGoArray) {
            SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
            if (sr != null) {
                Color mask = new Color(m_landscapeMaskOpacity, m_landscapeMaskOpacity, m_landscapeMaskOpacity, 1.0f);
                // Lerp keeps alpha at 1; at val 1 the sprite is tinted (0.52, 0.52, 0.52).
                sr.color = Color.Lerp(Color.white, mask, val);
            }
        }
    }

    void Awake() {
        // A second instance logs an error and leaves Instance on the first.
        if (Instance != null) {
            Debug.LogError("Instance != null");
            return;
        }
        Instance = this;
    }

    // Use this for initialization
    void Start () {
        // Needs at least one palette entry, or the index throws.
        m_srcColor = m_surfaceColorArray[0];
    }
	
	// Update is called once per frame
	void Update () {
	    if (m_leftChangeTime > 0.0f) {
            // Progress is read before the frame time is subtracted: with 0.45 s of 0.6 left, t is
            // 0.75, which becomes 0.25 below, a quarter of the way to the destination.
            float t = m_leftChangeTime / cm_surfaceColorChangeTime;

            m_leftChangeTime -= Time.deltaTime;
            if (m_leftChangeTime <= 0.0f) {
                m_leftChangeTime = 0.0f;
                // On the last frame source equals destination, so the lerp lands exactly on the
                // target.
                m_srcColor = m_destColor;
            }

            t = 1.0f - t;
            m_cam.backgroundColor = Color.Lerp(m_srcColor, m_destColor, t);
        }
	}
}
