/*
 * Bridges the game to Android Java code for a privacy dialog, SDK start-up and ads. Awake
 * publishes the component as the static Instance, creates both Java objects and initializes them.
 * It then shows the privacy dialog and an opening ad and preloads the video ad. The Show methods
 * pass a fixed JSON message plus a new callback object to the Java side.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace JALMEDEX
{
    public class PRISABEXManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so the last instance to wake is the one callers reach.
        /// </summary>
        public static PRISABEXManager Instance;

        AndroidJavaObject m_java;
        AndroidJavaObject m_java_vivo;

        string insert_msg = "{\"AdId\":\"INSERT_AD_ID\", \"Ad_Type\":001, \"Ad_Location\":1}";
        string open_msg = "{\"AdId\":\"OPEN_AD_ID\", \"Ad_Type\":002, \"Ad_Location\":1}";
        string banner_msg = "{\"AdId\":\"BANNER_AD_ID\", \"Ad_Type\":003, \"Ad_Location\":1}";
        string video_msg = "{\"AdId\":\"VIDEO_AD_ID\", \"Ad_Type\":004, \"Ad_Location\":1}";

        void Awake()
        {
            Instance = this;

            Debug.Log("PRISABEXMng");
            m_java = new AndroidJavaObject("com.u3d.slingskiing.unityAndroid.Views.Unity1Android");
            m_java_vivo = new AndroidJavaObject("com.example.vivo.UnityAndroid");

            // Init must follow the creation of both Java objects, since it calls methods on each.
            Init();

            // 初始化时显示隐私策略
            PrivacyCallBack privacyCallBack = new PrivacyCallBack();
            m_java.Call("Privacy_Dialog", privacyCallBack);
            ShowOpenAds();

            m_java.Call("VideoPreLoad", video_msg);
        }

        void Init()
        {
            Debug.Log("prisabex-----init");
            m_java.Call("initPer");
            Debug.Log("prisabex-----initSDK");
            m_java_vivo.Call("initSdk");
        }

        void Exit()
        {
            Debug.Log("prisabex-----exit");
            m_java_vivo.Call("Exit");
        }

        /// <summary>
        /// Banner, opening and insert ads share the Java "init" method and differ only in the
        /// message passed. Each call makes a new ImgCallBack.
        /// </summary>
        public void ShowBannerAds()
        {
            Debug.Log("prisabex----->ShowBannerAds");

            ImgCallBack imgCallBack = new ImgCallBack();
            m_java.Call("init", banner_msg, imgCallBack);
        }

        public void ShowOpenAds()
        {
            Debug.Log("prisabex----->ShowOpenAds");

            ImgCallBack imgCallBack = new ImgCallBack();
            m_java.Call("init", open_msg, imgCallBack);
        }

        public void ShowInsertAds()
        {
            Debug.Log("prisabex----->ShowInsertAds");

            ImgCallBack imgCallBack = new ImgCallBack();
            m_java.Call("init", insert_msg, imgCallBack);
        }

        /// <summary>
        /// Video ads use "startPlayAdv" with the same message that Awake passed to "VideoPreLoad".
        /// </summary>
        public void ShowVideoAds()
        {
            Debug.Log("prisabex----->ShowVideoAds");
            VideoCallBack videoCallBack = new VideoCallBack();
            m_java.Call("startPlayAdv", video_msg, videoCallBack);
        }
    }
}
