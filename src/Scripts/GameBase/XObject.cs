/*
 * Base class whose Dispose simply calls the subclass's OnDispose; no disposed flag is kept, so
 * each Dispose call runs OnDispose again.
 */
namespace JALMEDEX
{
    /// <summary>
    /// 游戏对象基类
    /// </summary>
    public abstract class XObject
    {
        public void Dispose()
        {
            OnDispose();
        }

        protected abstract void OnDispose();
    }
}
