/*
 * Creates one instance per type argument on the first Instance access and returns it after that. T
 * must have a public parameterless constructor, so other code can still create separate instances
 * with new.
 */
namespace JALMEDEX
{
    /// <summary>
    /// 单例基类，首次访问时创建
    /// </summary>
    public class Singleton<T> where T : class, new()
    {
        private static T ms_instance = null;

        public static T Instance
        {
            get
            {
                if (ms_instance == null)
                {
                    ms_instance = new T();
                }
                return ms_instance;
            }
        }
    }
}
