// Stand-in for the Unity IAP package: the types only named by the bank listener; there is no store, so nothing is ever bought.
namespace UnityEngine.Purchasing
{
  public class Product
  {
  }

  public enum PurchaseFailureReason
  {
  }

  public enum InitializationFailureReason
  {
  }
}

namespace Stores
{
  // Named only by a using directive; the IAP store modules are not used.
  public static class StoreModules
  {
  }
}
