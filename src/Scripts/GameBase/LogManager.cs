/*
 * Sends a message to Unity's console at warning or error level, depending on the given type. A
 * type value outside the two listed ones writes nothing. The manager needs no setup before use.
 */
using UnityEngine;

namespace JALMEDEX
{
    /// <summary>
    /// 日志
    /// </summary>
    public sealed class LogManager : Singleton<LogManager>
    {
        public enum ELogType
        {
            ELT_Warning,
            ELT_Error,
        }

        public void Log(string msg, ELogType type)
        {
            switch (type)
            {
                case ELogType.ELT_Warning:
                    Debug.LogWarning(msg);
                    break;
                case ELogType.ELT_Error:
                    Debug.LogError(msg);
                    break;
            }
        }
    }
}
