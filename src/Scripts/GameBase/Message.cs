/*
 * A message identified only by its name, which is fixed when it is constructed; MsgManager finds
 * handlers by this name.
 */
namespace JALMEDEX
{
    /// <summary>
    /// 消息
    /// </summary>
    public class Message
    {
        private string m_name;

        public string Name
        {
            get { return m_name; }
        }

        public Message(string name)
        {
            m_name = name;
        }
    }
}
