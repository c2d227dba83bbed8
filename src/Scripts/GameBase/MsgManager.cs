/*
 * Name-keyed event bus. The handlers for one name are combined into a single multicast delegate.
 * SendMessage calls them immediately. PostMessage queues a message until the next
 * MsgManager.Update, which GameManager calls each frame after the timers.
 */
using System;
using System.Collections.Generic;

namespace JALMEDEX
{
    /// <summary>
    /// 消息管理：SendMessage立即派发，PostMessage下一帧派发
    /// </summary>
    public sealed class MsgManager : Singleton<MsgManager>
    {
        private Dictionary<string, Action<Message>> m_handlers = new Dictionary<string, Action<Message>>();
        private List<Message> m_posted = new List<Message>();

        public void Init()
        {
            m_handlers.Clear();
            m_posted.Clear();
        }

        public void Register(string name, Action<Message> handler)
        {
            Action<Message> handlers;
            m_handlers.TryGetValue(name, out handlers);
            // With no entry, handlers is null, and null + handler gives just handler, so a first
            // registration needs no special case. Registering the same handler twice makes it run
            // twice per message.
            m_handlers[name] = handlers + handler;
        }

        public void Unregister(string name, Action<Message> handler)
        {
            Action<Message> handlers;
            if (m_handlers.TryGetValue(name, out handlers))
            {
                // Removes the last matching instance. When no handlers remain, the entry stays
                // with a null value, which SendMessage checks for.
                m_handlers[name] = handlers - handler;
            }
        }

        public void SendMessage(Message msg)
        {
            Action<Message> handlers;
            if (m_handlers.TryGetValue(msg.Name, out handlers) && handlers != null)
            {
                handlers(msg);
            }
        }

        public void PostMessage(Message msg)
        {
            m_posted.Add(msg);
        }

        /// <summary>
        /// 派发之前投递的消息（每帧由GameManager调用）
        /// </summary>
        public void Update()
        {
            if (m_posted.Count == 0)
            {
                return;
            }
            // A fresh list is swapped in before dispatching, so messages that handlers post during
            // this loop wait for the next Update instead of extending this one.
            List<Message> posted = m_posted;
            m_posted = new List<Message>();
            for (int i = 0; i < posted.Count; ++i)
            {
                SendMessage(posted[i]);
            }
        }
    }
}
