/*
 * Receives the Android side's privacy-notice acknowledgement in Unity and only logs it.
 */
using UnityEngine;

public class PrivacyCallBack : AndroidJavaProxy
{
    /// <summary>
    /// Java calls on this interface reach same-named methods here, so iKnow must keep its name.
    /// </summary>
    public PrivacyCallBack() : base("com.u3d.slingskiing.unityAndroid.AdListener.PrivacyCallBack")
	{
		
	}
	/**
	* 我知道了回调
	*/
	 public void iKnow(){
        Debug.Log("LZ---隐私声明我知道了回调 callback onSuccess----------: ");
     }
	
}
