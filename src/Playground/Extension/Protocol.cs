using Playground;
using Playground.Auth;
using Playground.Extension;
using Thrift.Protocol;
using Thrift.Transport;
using UnityEngine.Purchasing;

namespace Playground.Extension {
   /// <summary>
   /// This listener passes through the Unity IAP product and the failure reasons unchanged.
   /// </summary>
   public interface IBankListener {
      void OnBankInitialized();
      void OnBankInitializeFailed(InitializationFailureReason reason);
      void OnBankPurchase(Product purchasedProduct);
      void OnBankPurchaseFailed(Product purchasedProduct, PurchaseFailureReason failureReason);
      void OnBankPurchaseDeferred(Product deferedProduct);
      void OnBankTransactionsRestored(bool success);
   }

  public interface ILoginHandler {
    void OnLoginSuccess();
    /// <summary>
    /// cached and history are the two records in conflict. The handler picks one to log in with.
    /// </summary>
    void OnLoginSelectAccount(LoginRecord cached, LoginRecord history);
    void OnLoginAuthFailed(LoginState state, AccountType type, Error err);
    void OnLoginNetworkError(LoginState state, Error err);
    void OnLoginServerError(LoginState state, Error err);
    void OnLoginServerDown(LoginState state, string msg, Error err);
    void OnLoginClientOutOfDate(LoginState state, Error err);
    void OnLoginManualInvalidCredentials(Error err);
    void OnLoginManualAccountTaken(Error err);
    void OnLoginManualBadCredentials(Error err);
  }

   /// <summary>
   /// The NO_HISTORY, HISTORY and CACHE states together cover all four combinations of whether a
   /// server history record and a device cache record exist, and whether they match.
   /// </summary>
   public enum LoginState {
      /// <summary>
      ///   <para>No state is where a user has not tried to login.</para>
      /// </summary>
      NONE,
      /// <summary>
      ///  <para>Login with a new device id state is where this is a initial login on new install of a game.</para> 
      /// </summary>
      NEW,
      /// <summary>
      ///  <para>Login with no history but cached records on the same device.</para> 
      /// </summary>
      NO_HISTORY_WITH_CACHE,
      /// <summary>
      ///   <para>Login with no cached records but history on a different device.</para>
      /// </summary>
      HISTORY_WITH_NO_CACHE,
      /// <summary>
      ///   <para>Login with a history and cached that match. This is the most likely login path as we try to retain the cache records to limit state resets.</para>
      /// </summary>
      HISTORY_WITH_CACHE_MATCH,
      /// <summary>
      ///   <para>Login with a history and cached that don't match. This is a conflict where the user must switch to one changing state resets.</para>
      /// </summary>
      HISTORY_WITH_CACHE_MISMATCH,
      /// <summary>
      ///   <para>User tried to manually login with a username/password.</para>
      /// </summary>
      MANUAL_LOGIN,
      /// <summary>
      ///   <para>User tried to login by selecting a previous record.</para>
      /// </summary>
      RECORD_LOGIN
   }
}
