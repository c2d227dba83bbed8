/*
 * Runs the play screen state. Enter registers the four game messages, opens the play windows,
 * readies the diamond pool and builds the level; Exit unregisters the same handlers and closes
 * those windows. Update forwards each tick to LevelManager and adds the tick to m_time while a run
 * is being timed. OnMessage turns start, retry, revive and death messages into level calls, HUD
 * changes and ad requests.
 */
using UnityEngine;

namespace JALMEDEX
{
    //界面状态
    public sealed class PlayState : GameState
    {
        /// <summary>
        /// Elapsed run time. It is reset to 0 at game start and grown by Update only while
        /// m_openTime is set.
        /// </summary>
        private float m_time = 0.0f;
        private bool m_openTime = false; 
        public EGameStateType StateType { get { return EGameStateType.EGST_Play; } }

        public void Init()
        {

        }

        /// <summary>
        /// Each window is closed only if it exists, so this works whether or not Enter opened them.
        /// Exit closes most of them without that check.
        /// </summary>
        public void Destroy()
        {
            if (Window<WndHud>.Exist)
            {
                Window<WndHud>.Instance.Close();
            }

            if (Window<WndTask>.Exist)
            {
                Window<WndTask>.Instance.Close();
            }

            if (Window<WndShop>.Exist)
            {
                Window<WndShop>.Instance.Close();
            }

            if (Window<WndVIP>.Exist)
            {
                Window<WndVIP>.Instance.Close();
            }

            if(Window<WndSignIn>.Exist)
            {
                Window<WndSignIn>.Instance.Close();
            }

            if (Window<WndTips>.Exist)
            {
                Window<WndTips>.Instance.Close();
            }

            if (Window<WndMsg>.Exist)
            {
                Window<WndMsg>.Instance.Close();
            }
        }

        public void Enter()
        {
            Singleton<MsgManager>.Instance.Register("MSG_GameStart", OnMessage);
            Singleton<MsgManager>.Instance.Register("MSG_GameAgain", OnMessage);
            Singleton<MsgManager>.Instance.Register("MSG_GameRevive", OnMessage);
            Singleton<MsgManager>.Instance.Register("MSG_PlayerDie", OnMessage);

            Window<WndHud>.Instance.Open(true);
            Window<WndTask>.Instance.Open(false);
            Window<WndShop>.Instance.Open(false);
            Window<WndVIP>.Instance.Open(false);
            // The sign-in window opens only when Global.OpenSignIn is set, which is why Exit
            // checks that it exists before closing it.
            if(Global.OpenSignIn)
            {
                Window<WndSignIn>.Instance.Open(true);
            }
            Window<WndTips>.Instance.Open(false);
            Window<WndMsg>.Instance.Open(false);

            // The diamond pool must exist before BuildLevel, because each ArticleUnit it creates
            // spawns its diamonds from that pool.
            Singleton<Diamonds>.Instance.init();
            Singleton<LevelManager>.Instance.BuildLevel();

            GameColorSys.Instance.setFeverVal(0);
            Helper.PlayBgm("BGM");

            Singleton<SDKManager>.Instance.openVideoAds();
        }

        public void Exit()
        {
            Singleton<MsgManager>.Instance.Unregister("MSG_GameStart", OnMessage);
            Singleton<MsgManager>.Instance.Unregister("MSG_GameAgain", OnMessage);
            Singleton<MsgManager>.Instance.Unregister("MSG_GameRevive", OnMessage);
            Singleton<MsgManager>.Instance.Unregister("MSG_PlayerDie", OnMessage);
            Window<WndHud>.Instance.Close();
            Window<WndTask>.Instance.Close();
            Window<WndShop>.Instance.Close();
            Window<WndVIP>.Instance.Close();
            if(Window<WndSignIn>.Exist)
            {
                Window<WndSignIn>.Instance.Close();
            }
            Window<WndTips>.Instance.Close();
            Window<WndMsg>.Instance.Close();

        }

        public void Update(float fTick)
        {
            Singleton<LevelManager>.Instance.updateLevel(fTick);
            if (m_openTime)
            {
                m_time += fTick;
            }
        }

        public void FixedUpdate(float fTick)
        {
           
        }

        public void LateUpdate(float fTick)
        {
        }

        public void OnMessage(Message msg)
        {
            switch (msg.Name)
            {
                case "MSG_GameStart":
                    Singleton<LevelManager>.Instance.startLevel();
                    // Timing starts from zero when the role is activated.
                    m_openTime = true;
                    m_time = 0;

                    break;
                case "MSG_GameAgain":
                    {
                        // A retry rebuilds the pieces and stops the timer, which restarts on the
                        // next MSG_GameStart.
                        Singleton<LevelManager>.Instance.reastLevel();
                        Global.AgainNum ++;
                        m_openTime = false;

                        // The tip image is re-evaluated only when the HUD exists and the tip is
                        // hidden. haveFinishTask then decides whether to show it, and the task
                        // index it outputs is not used here.
                        if (Window<WndHud>.Exist && !(Window<WndHud>.Instance.att_image_tishi.gameObject.activeSelf))
                        {
                            int taskIndex = 0;
                            if (Singleton<PlayerDataManager>.Instance.haveFinishTask(out taskIndex))
                            {
                                Window<WndHud>.Instance.att_image_tishi.gameObject.SetActive(true);
                            }
                            else
                            {
                                Window<WndHud>.Instance.att_image_tishi.gameObject.SetActive(false);
                            }
                        }
                    }
                    break;
                case "MSG_GameRevive":
                    // The settlement view is closed before the role is revived.
                    Window<WndHud>.Instance.hideSettlement();
                    Singleton<LevelManager>.Instance.reviveLevel();
                    break;
                case "MSG_PlayerDie":
                    // Death shows the settlement view and requests a rewarded video ad. m_openTime
                    // stays set, so the timer keeps running until a retry stops it.
                    Window<WndHud>.Instance.showSettlement();
                    Singleton<SDKManager>.Instance.openIncentivizedVideoAds();
                    break;
            }
        }
    }
}
