/*
 * Test ad panel. Awake publishes the instance as a static, and Start fills the id field from the
 * saved ADS_ID preference and wires five buttons to init and four ad handlers, of which only init
 * does anything, logging a line.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class TestAds : MonoBehaviour
{
    public static TestAds Instance;

    public InputField m_inputField_id;
    public Button m_btn_ok;
    public Button m_btn_bannerAd;
    public Button m_btn_openScreeenAd;
    public Button m_btn_insertPageAd;
    public Button m_btn_vedioAd;
    public Text m_text;

    void Awake()
    {
        // Each Awake overwrites Instance, so the last object awakened wins.
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        string appid = PlayerPrefs.GetString("ADS_ID");
        // A null or empty saved id clears the field; otherwise the stored id is shown for editing.
        if (string.IsNullOrEmpty(appid))
        {
            m_inputField_id.text = "";
        }
        else
            m_inputField_id.text = appid;

        m_btn_ok.onClick.AddListener(onClickInit);
        m_btn_bannerAd.onClick.AddListener(onClickBannerAds);
        m_btn_openScreeenAd.onClick.AddListener(onClickOpenScreeenAds);
        m_btn_insertPageAd.onClick.AddListener(onClickInsertPageAds);
        m_btn_vedioAd.onClick.AddListener(onClickVideoAds);

    }

    // Update is called once per frame
    void Update()
    {

    }

    //初始化
    public void onClickInit()
    {
        Debug.Log("初始化");
    }


    public void onClickBannerAds()
    {

    }

    public void onClickOpenScreeenAds()
    {

    }

    public void onClickInsertPageAds()
    {

    }



    public void onClickVideoAds()
    {

    }
}
