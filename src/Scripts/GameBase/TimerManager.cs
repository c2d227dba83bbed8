/*
 * Keeps a list of countdown timers that GameManager advances each frame with the frame's delta
 * time. A timer fires once its remaining time reaches zero or below, then either rearms by its
 * delay or is removed. Each callback receives the argument array given to AddTimer.
 */
using System.Collections.Generic;

namespace JALMEDEX
{
    public delegate void TimerCallback(params object[] args);

    /// <summary>
    /// 定时器管理（每帧由GameManager驱动）
    /// </summary>
    public sealed class TimerManager : Singleton<TimerManager>
    {
        private sealed class Timer
        {
            public float m_delay;
            public float m_left;
            public bool m_loop;
            public int m_times;
            public TimerCallback m_callback;
            public object[] m_args;
        }

        private List<Timer> m_timers = new List<Timer>();

        public void Init()
        {
            m_timers.Clear();
        }

        /// <summary>
        /// 添加定时器
        /// </summary>
        /// <param name="delay">延时（秒）</param>
        /// <param name="loop">是否循环</param>
        /// <param name="times">循环次数，0为一直循环</param>
        /// <param name="callback">回调，参数为args</param>
        public void AddTimer(float delay, bool loop, int times, TimerCallback callback, params object[] args)
        {
            Timer timer = new Timer();
            timer.m_delay = delay;
            timer.m_left = delay;
            timer.m_loop = loop;
            timer.m_times = times;
            timer.m_callback = callback;
            timer.m_args = args;
            m_timers.Add(timer);
        }

        public void Update(float fTick)
        {
            // The loop works on a copy, so callbacks can add or remove timers safely; a timer
            // added in a callback starts counting down on the next Update.
            Timer[] timers = m_timers.ToArray();
            for (int i = 0; i < timers.Length; ++i)
            {
                Timer timer = timers[i];
                timer.m_left -= fTick;
                if (timer.m_left > 0.0f)
                {
                    continue;
                }

                // A looping timer with times 0 or below repeats forever. With times above 1, each
                // firing uses up one count, and the firing at 1 removes it. Example: times 3 fires
                // three times in total. A non-looping timer fires once.
                if (timer.m_loop && timer.m_times != 1)
                {
                    if (timer.m_times > 1)
                    {
                        timer.m_times -= 1;
                    }
                    // Adding the delay keeps the overshoot, so the schedule does not drift; a
                    // timer still fires at most once per frame. Example: delay 1 after a 1.2 s
                    // tick leaves -0.2, which becomes 0.8.
                    timer.m_left += timer.m_delay;
                }
                else
                {
                    // Removed before its callback runs, so a callback that adds a new timer does
                    // not have it taken out here.
                    m_timers.Remove(timer);
                }
                timer.m_callback(timer.m_args);
            }
        }
    }
}
