// Stand-in for Unity IAP's UnityEngine.Purchasing types (only named by the empty purchase code).
namespace UnityEngine.Purchasing
{
    public interface IStoreController
    {
    }

    public interface IExtensionProvider
    {
    }

    public enum InitializationFailureReason
    {
    }

    public class Product
    {
    }

    public enum PurchaseFailureReason
    {
    }
}
