/*
 * Java-side proxy whose ExtGame callback quits the Unity application; Exit builds a Java object
 * and calls its Exit method.
 */
using UnityEngine;

public class ExtGameCallBack : AndroidJavaProxy
{
    public ExtGameCallBack() : base("com.example.vivo.vivoListener.ExtGameCallBack") { }

    public void ExtGame()
    {
        Debug.Log("lz----退出  onSuccess----------: ");
        //在ExitGameCallBack退出回调中调用Unity自身的退出游戏接口，游戏上线时调用Exit则不会调用ExitGameCallBack
        Application.Quit();
    }


    /// <summary>
    /// 游戏退出
    /// 调用该接口退出游戏时，会发送相应game_exit的服务端埋点，建议实现该接口时先实现相关服务端埋点的功能
    /// </summary>
    private void Exit()
    {
        // A fresh Java object is created on every call and kept in m_java_vivo.
        m_java_vivo = new AndroidJavaObject("com.example.vivo.UnityAndroid");
        Debug.Log("prisabex-----exit");
        m_java_vivo.Call("Exit");
    }

    private AndroidJavaObject m_java_vivo;
}
