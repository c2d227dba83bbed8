/*
 * Unity component that offers purchase entry points and Unity IAP callback signatures. Every
 * method returns without acting, and IsInitialized returns false.
 */
using UnityEngine;
using UnityEngine.Purchasing;
namespace JALMEDEX
{
    /// <summary>
    /// SDKManager gets this component with GetComponent in Init and calls validate from
    /// RecoveryPurchase.
    /// </summary>
    public class InAppPurchase : MonoBehaviour
    {
        public void init(){
        }
         private bool IsInitialized() { 
            return false;
        }
        private void initializePurchasing()
        {
           
        }
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {

        }

        private void validateNoAds()
        {

        }

        private void validateVip()
        {

        }

        private void OnTransactionsRestored(bool success)
        {
   
        }

        private void _validate()
        {
       
        }

        public void validate()
        {  
        }

        /// <summary>
        /// Receives the product identifier of the item to buy.
        /// </summary>
        public void BuyProductID(string productId)
        {
           
        }

        public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
        {

        }
    }
}
