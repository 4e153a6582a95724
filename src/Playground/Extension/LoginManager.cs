/*
 * Single access point for logging in. It holds the history, the currently running LoginAction, the
 * create and native-auth flags, and the offline-message URL. Each static Launch overload sets the
 * flags first and then builds and launches an action. The flags must be set first because
 * LoginAction.Create and the record and action Launch methods read DefaultToNativeAuth and
 * DefaultToCreate from this instance.
 */
using Playground.App.Account;
using System;
using UnityEngine;

using Playground.App;
using Playground.Extension;


namespace Playground.Extension
{
    public class LoginManager
    {
        // Singleton Methods
        private static LoginManager sInstance = null;

        private LoginManager()
        {
            // The history is loaded from PlayerPrefs as soon as the singleton is first touched.
            this.History = new LoginHistory();
        }

        public static LoginManager Instance
        {
            get
            {
                // Created lazily on first access; every later access returns the same instance.
                if (sInstance == null)
                {
                    sInstance = new LoginManager();
                }
                return sInstance;
            }
        }

        // Static Launch
        public static void Launch(ILoginHandler handler, bool native=true, bool create=true)
        {
            Instance.DefaultToNativeAuth = native;
            Instance.DefaultToCreate = create;

            // Create runs after the flags are set because it calls DefaultAuthType, which reads
            // DefaultToNativeAuth.
            Instance.Action = LoginAction.Create();
            Instance.Action.Launch(handler);
        }

        public static void Launch(ILoginHandler handler, string userName, string password, bool create=true)
        {
            Instance.DefaultToNativeAuth = false;
            Instance.DefaultToCreate = create;

            LoginRecordSDE rec = new LoginRecordSDE(userName, password);
            // Checks the credentials locally before any request, so malformed names or passwords
            // fail at once with INVALID_AUTH_FORMAT.
            if (rec.LocalValidate())
            {
                Instance.Action = new LoginActionManualSDE(rec);
                Instance.Action.State = LoginState.MANUAL_LOGIN;
                Instance.Action.Launch(handler);
            }
            else
            {
                handler.OnLoginAuthFailed(LoginState.MANUAL_LOGIN, AccountType.PLAYGROUND, Error.INVALID_AUTH_FORMAT);
            }
        }

        public static void Launch(ILoginHandler handler, LoginRecord rec, bool create=true)
        {
            Instance.DefaultToNativeAuth = false;
            Instance.DefaultToCreate = create;

            // Launches a record chosen by the caller, for example one picked from History.Log,
            // with native auth turned off.
            Instance.Action = new LoginActionRecord(rec);
            Instance.Action.State = LoginState.RECORD_LOGIN;
            Instance.Action.Launch(handler);
        }


        // Methods/Members
        public LoginAction Action { get; set; }

        public bool DefaultToNativeAuth { get; private set; }
        public bool DefaultToCreate { get; private set; }
        public LoginHistory History { get; private set; }

        //Handling Offline
        public string OfflineMessageURL { get; set; } //Put the URL link in HERE to redirect folks to the site for the downtime message

        // Default Values
        public static AccountType DefaultAuthType()
        {
            // Native auth means Google Play here; Game Center is started only through a
            // LoginActionNew3rdParty built with GAME_CENTER.
            if (Instance.DefaultToNativeAuth)
            {
                return AccountType.GOOGLE;
            }
            return AccountType.PLAYGROUND;
        }
    }
}
