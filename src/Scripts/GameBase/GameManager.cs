/*
 * Entry component for the game scene. On Awake it clears the per-run level, property and numerical
 * managers and then initialises the shared managers in order. Start creates a PlayState,
 * initialises it and enters it. Each Update passes the frame's delta time to the timers, then
 * dispatches posted messages, then updates the state. Instance points at the most recently
 * awakened GameManager.
 */
using UnityEngine;

namespace JALMEDEX
{
    /// <summary>
    /// 游戏场景的入口：启动各管理器，进入游戏状态，每帧驱动定时器、消息与状态
    /// </summary>
    public class GameManager : MonoBehaviour
    {
        public static GameManager Instance;

        private GameState m_state = null;

        void Awake()
        {
            Instance = this;

            // 清掉上一次游戏场景留下的数据
            Singleton<LevelManager>.Instance.Destroy();
            // PropertyManager and NumericalManager are destroyed here and initialised again
            // further down, so this order must be kept.
            Singleton<PropertyManager>.Instance.Destroy();
            Singleton<NumericalManager>.Instance.Destroy();

            // LogManager无需初始化
            Singleton<MsgManager>.Instance.Init();
            Singleton<TimerManager>.Instance.Init();
            Singleton<AudioManager>.Instance.Init();
            Singleton<UIManager>.Instance.Init();

            Singleton<PropertyManager>.Instance.Init();
            Singleton<NumericalManager>.Instance.Init();
            Singleton<PlayerDataManager>.Instance.Init();
        }

        void Start()
        {
            m_state = new PlayState();
            m_state.Init();
            m_state.Enter();
        }

        void Update()
        {
            float fTick = Time.deltaTime;
            // Timers run before messages, so a message that a timer callback posts this frame is
            // dispatched by the MsgManager.Update call in the same frame.
            Singleton<TimerManager>.Instance.Update(fTick);
            Singleton<MsgManager>.Instance.Update();
            // m_state stays null until Start has run.
            if (m_state != null)
            {
                m_state.Update(fTick);
            }
        }

        /// <summary>
        /// 手机震动
        /// </summary>
        /// <param name="times">震动次数</param>
        public void Vibrate(int times)
        {
            // Calls the platform vibration once per count; zero or a negative count does nothing.
            for (int i = 0; i < times; ++i)
            {
                Handheld.Vibrate();
            }
        }
    }
}
