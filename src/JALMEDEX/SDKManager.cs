/*
 * Singleton that routes game requests for ads and purchase restoring. Init must run with a
 * GameObject that carries InAppPurchase before RecoveryPurchase can reach it. Ad requests go to
 * PRISABEXManager.Instance; when that is null they log a message and show nothing. The
 * rewarded-video call also opens the WndMask window around the ad request.
 */
using UnityEngine;
using JALMEDEX;
using UnityEngine.SceneManagement;

namespace JALMEDEX
{
    public sealed class SDKManager : Singleton<SDKManager>
    {
        /// <summary>
        /// Null until Init, and still null if the object given to Init has no InAppPurchase, since
        /// GetComponent returns null then.
        /// </summary>
        public InAppPurchase m_inAppPurchase = null;
        bool insertIsSuccess = false;
        bool infostreamIsSuccess = false;

        public void Init(GameObject obj)
        {
            m_inAppPurchase = obj.GetComponent<InAppPurchase>();
        }

        public void openRanks()
        {
           
        }

        public void setRanksScore(long num)
        {
        }

        public void BuyNoAds()
        {
        }

        public void BuyVip()
        {
         
        }

       

        public void RecoveryPurchase()
        {
            // Without a successful Init, restoring does nothing.
            if (m_inAppPurchase != null)
            {
                m_inAppPurchase.validate();
            }
        }

        public void showBannerAds()
        {
            // A missing ad manager is logged and the banner request is dropped.
            if(PRISABEXManager.Instance == null)
            {
                Debug.Log("PRISABEXManager.Instance == null");
                return;
            }

            PRISABEXManager.Instance.ShowBannerAds();
        }

        public void openVideoAds()
        {
            if (PRISABEXManager.Instance == null)
            {
                Debug.Log("PRISABEXManager.Instance == null");
                return;
            }
            PRISABEXManager.Instance.ShowOpenAds();
        }

        public void openIncentivizedVideoAds()
        {
            // The mask opens before the ad request and is closed once ShowVideoAds returns, or
            // right after the log when the manager is missing.
            Window<WndMask>.Instance.Open(true);
			if(PRISABEXManager.Instance == null)
            {
                Debug.Log("PRISABEXManager.Instance == null");
            }
            else
            {
				PRISABEXManager.Instance.ShowVideoAds();
			}

            // Close runs only while the window still exists.
            if (Window<WndMask>.Exist)
            {
                Window<WndMask>.Instance.Close();
            }
        }

        public void testIncentivizedVideoAds()
        {
        }

       
    }
}
