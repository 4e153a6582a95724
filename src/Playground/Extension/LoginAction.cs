/*
 * Chooses and runs one login attempt, picking a strategy from whether a cached account and a
 * stored login history exist, and maps each result onto ILoginHandler callbacks.
 * LoginAction.Create looks at those two flags and builds one subclass. LoginManager keeps that
 * subclass as its Action and calls Launch on it. Each Launch starts an asynchronous sign-in,
 * either through a LoginRecord or directly through App.Manager. On success it writes the record to
 * LoginManager.Instance.History.Last, which persists it. Some failure paths replace
 * LoginManager.Instance.Action with a new LoginActionNewSDE that carries over the current State
 * and launch it, so the manager's Action can change while a login is in progress.
 */
using System;
using UnityEngine;

using Playground;
using Playground.App;
using Playground.Extension;


namespace Playground.Extension
{
    /// <summary>
    /// Base login strategy: holds the LoginState that is passed to every handler callback, and
    /// supplies the shared error-to-callback mapping used by subclasses.
    /// </summary>
    public class LoginAction
    {
        // Factory method
        public static LoginAction Create()
        {
            // Each branch both creates the action and sets its State, so the caller gets an action
            // already tagged with the situation it was chosen for.
            LoginAction action = null;

            // These two flags decide the branch. The cached account is checked through
            // App.Manager, and the history is checked only by whether its PlayerPrefs key exists.
            bool hasCache = App.Manager.HasCachedAccount();
            bool hasHistory = LoginHistory.HasCachedHistory();

            // No cache and no history (must be new)
            if ((!hasCache) && (!hasHistory))
            {
                // DefaultAuthType returns GOOGLE when LoginManager.DefaultToNativeAuth is set and
                // PLAYGROUND otherwise. This branch therefore ends up with either
                // LoginActionNewSDE or LoginActionNew3rdParty(GOOGLE).
                AccountType authType = LoginManager.DefaultAuthType();
                if (authType == AccountType.PLAYGROUND)
                {
                    action = new LoginActionNewSDE();
                }
                else
                {
                    action = new LoginActionNew3rdParty(authType);
                }
                // State is set after construction, because the constructors take no state and
                // subclasses read State only later, when they report through the handler.
                action.State = LoginState.NEW;
            }
            // No history (but has cached account)
            else if ((hasCache) && (!hasHistory))
            {
                // LoginActionFromCache builds its record from App.Manager.CachedAccountType() in
                // its constructor.
                action = new LoginActionFromCache();
                action.State = LoginState.NO_HISTORY_WITH_CACHE;
            }
            // Has history, but no cached account.
            else if ((!hasCache) && (hasHistory))
            {
                // The parameterless constructor takes LoginManager.Instance.History.Last, which
                // needs a non-empty history; here the history key is at least known to exist.
                action = new LoginActionRecord();
                action.State = LoginState.HISTORY_WITH_NO_CACHE;
            }
            // Has both history and a cached account.
            else if ((hasCache) && (hasHistory))
            {
                // Reads the int stored under this PlayerPrefs key and casts it to AccountType;
                // PlayerPrefs.GetInt returns 0 when the key is absent.
                AccountType loadedType = (AccountType)PlayerPrefs.GetInt("playground_1");
                LoginRecord last = LoginManager.Instance.History.Last;
                // LoginRecord.Create builds a record from the cached account of that type, and
                // returns null for any type other than GAME_CENTER, GOOGLE or PLAYGROUND.
                LoginRecord cache = LoginRecord.Create(loadedType);
                // Each record subclass defines its own equality. For example, two SDE records
                // match only when both Name and Pass are equal, and two Google Play records match
                // when their ID strings are equal.
                if (last.CheckEqual(cache))
                {
                    action = new LoginActionRecord(last);
                    action.State = LoginState.HISTORY_WITH_CACHE_MATCH;
                }
                else
                {
                    // On a mismatch nothing is launched automatically; Launch hands both records
                    // to the handler so the choice is made there.
                    action = new LoginActionMismatch(last, cache);
                    action.State = LoginState.HISTORY_WITH_CACHE_MISMATCH;
                }
            }

            // The four branches cover every combination of hasCache and hasHistory, so action is
            // assigned on every path.
            return action;
        }


        // Instance methods and members
        public LoginState State { get; set; }


        /// <summary>
        /// The base Launch starts nothing and reports an INVALID_IMPL auth failure, so a plain
        /// LoginAction always fails straight away.
        /// </summary>
        public virtual void Launch(ILoginHandler handler)
        {
            handler.OnLoginAuthFailed(State, AccountType.PLAYGROUND, Error.INVALID_IMPL);
        }


        /// <summary>
        /// Maps a failed Error onto one handler callback: out-of-date client, auth failure, network
        /// error, server down, or a server error for everything not listed. Subclasses call it for
        /// errors they do not handle themselves.
        /// </summary>
        protected void StandardErrorHandler(ILoginHandler handler, Error err)
        {
            switch (err)
            {
                // CLIENT OUT OF DATE
                case Error.CLIENT_OUT_OF_DATE:
                // Both version errors go to the same callback, with the exact Error passed through
                // so the handler can tell them apart.
                case Error.SDK_PROTOCOL_OUT_OF_DATE:
                    {
                        if (handler != null)
                        {
                            handler.OnLoginClientOutOfDate(State, err);
                        }
                    } break;

                // AUTH FAILURES
                case Error.INVALID_ACCOUNT_TYPE:
                case Error.INVALID_DATA:
                case Error.INVALID_AUTH_FORMAT:
                case Error.PROVIDER_MISMATCH:
                case Error.INVALID_AUTH_TYPE:
                case Error.INVALID_AUTH_DATA:
                case Error.INVALID_JSON:
                case Error.INVALID_STATE:
                    {
                        if (handler != null)
                        {
                            // Auth failures are always reported against AccountType.PLAYGROUND
                            // here, whatever record type was used.
                            handler.OnLoginAuthFailed(State, AccountType.PLAYGROUND, err);
                        }
                    } break;

                // NETWORK FAILURES
                case Error.NET_CONN_EXCEPTION:
                case Error.NET_NO_CONN:
                case Error.NET_FILE_INVALID:
                case Error.NET_DOWNLOAD_FAILED:
                    {
                        if (handler != null)
                        {
                            handler.OnLoginNetworkError(State, err);
                        }
                    } break;

                // SERVER FAILURES
                case Error.GAME_SERVER_UNAVAILABLE:
                    {
                        // Reports server down with a fixed message text instead of fetching one.
                        handler.OnLoginServerDown(State, "Game Server is Down", err);
                    } break;

                case Error.NET_CONN_FAILED:
                    {
                        if (handler != null)
                        {
                            // When OfflineMessageURL is set, the downtime text is fetched from
                            // that path on s3.amazonaws.com over port 443. The callback fires only
                            // after that fetch completes.
                            string url = LoginManager.Instance.OfflineMessageURL;
                            if (!(string.IsNullOrEmpty(url)))
                            {
                                Transport.Http.Get("s3.amazonaws.com", 443, url, (byte[] bytes, Error err2) => 
                                {
                                    if (err2 == Error.NONE)
                                    {
                                        string responseText = System.Text.Encoding.UTF8.GetString(bytes);
                                        // The downloaded bytes are decoded as UTF-8 and passed as
                                        // the message, while the original NET_CONN_FAILED is still
                                        // passed as the error.
                                        handler.OnLoginServerDown(State, responseText, err);
                                    }
                                    else
                                    {
                                        // If the message fetch itself fails, this is reported as a
                                        // network error, still with the original err and not err2.
                                        handler.OnLoginNetworkError(State, err);
                                    }
                                });
                            }
                            else
                            {
                                // With no offline URL configured, a lost connection is reported as
                                // a server error.
                                handler.OnLoginServerError(State, err);
                            }
                        }
                    } break;

                case Error.FORCE_RELOGIN:
                case Error.INTERNAL_SERVER:
                case Error.STORAGE_FAILURE:
                case Error.PLAYER_LOGIN_FAILED:
                case Error.PLAYER_LOGOUT_FAILED:
                case Error.PLAYER_SCRIPT_REJECTED:
                case Error.PLAYER_LOGIN_EXCEPTION:
                case Error.PLAYER_CREATE_EXCEPTION:
                case Error.EXCEPTION:
                case Error.SCRIPT_EXCEPTION:
                case Error.NET_GENERIC:
                // The default label shares this block, so any Error value not listed above,
                // including ones added later, ends up as a server error.
                default:
                    {
                        handler.OnLoginServerError(State, err);
                    } break;
            }
        }
    }



    /// <summary>
    /// Logs in again with the account cached by App.Manager, using the LoginRecord subclass that
    /// matches the cached account type.
    /// </summary>
    public class LoginActionFromCache : LoginAction
    {
        public LoginActionFromCache()
        {
            // Any cached type not covered by the switch leaves Record null, and Launch then
            // dereferences it.
            AccountType type = App.Manager.CachedAccountType();
            switch (type)
            {
                case AccountType.FACEBOOK:
                    {
                        this.Record = new LoginRecordFacebook();
                    } break;

                case AccountType.GOOGLE:
                    {
                        this.Record = LoginRecordGooglePlay.CreateFromCache();
                    } break;

                case AccountType.PLAYGROUND:
                    {
                        this.Record = LoginRecordSDE.CreateFromCache();
                    } break;

                case AccountType.GAME_CENTER:
                    {
                        this.Record = LoginRecordGameCenter.CreateFromCache();
                    } break;
            }
        }

        /// <summary>
        /// The record passed to the login request; on success it is stored as the latest history
        /// entry.
        /// </summary>
        public LoginRecord Record { get; private set; }
        
        public override void Launch(ILoginHandler handler)
        {
            Record.Launch((Error err) => 
            {
                // With no handler the callback does nothing at all, so even a successful login is
                // not written to history.
                if (handler != null)
                {
                    if (err == Error.NONE)
                    {
                        // Setting Last moves this record to the end of the history and saves the
                        // history to PlayerPrefs.
                        LoginManager.Instance.History.Last = this.Record;
                        handler.OnLoginSuccess();
                    }
                    else
                    {
                        // Only named SDE accounts get credential-specific callbacks. Guest SDE
                        // accounts, whose Name contains "GuestUser-", and all other types use the
                        // standard mapping.
                        if (this.Record.Type == AccountType.PLAYGROUND)
                        {
                            // The cast is guarded by the Type check above, since LoginRecordSDE is
                            // the record class shown reporting PLAYGROUND.
                            LoginRecordSDE rec = (LoginRecordSDE) this.Record;
                            if (rec.IsGuest())
                            {
                                this.StandardErrorHandler(handler, err);
                            }
                            else
                            {
                                if (err == Error.INVALID_AUTH_FORMAT)
                                {
                                    // INVALID_AUTH_FORMAT goes to bad credentials and
                                    // INVALID_AUTH_DATA to invalid credentials; every other error
                                    // falls through to StandardErrorHandler.
                                    handler.OnLoginManualBadCredentials(err);
                                }
                                else if (err == Error.INVALID_AUTH_DATA)
                                {
                                    handler.OnLoginManualInvalidCredentials(err);
                                }
                                else
                                {
                                    this.StandardErrorHandler(handler, err);
                                }
                            }
                        }
                        else
                        {
                            this.StandardErrorHandler(handler, err);
                        }
                    }
                }
            });
        }
    }



    /// <summary>
    /// Logs in with a user name and password typed in manually; LoginManager creates it only after
    /// LoginRecordSDE.LocalValidate has passed.
    /// </summary>
    public class LoginActionManualSDE : LoginAction
    {
        public LoginActionManualSDE(LoginRecordSDE record)
        {
            this.Record = record;
        }

        /// <summary>
        /// Private, unlike the Record property of the other record-based actions.
        /// </summary>
        private LoginRecordSDE Record { get; set; }

        public override void Launch(ILoginHandler handler)
        {
            Record.Launch((Error err) => 
            {
                if (handler != null)
                {
                    if (err == Error.NONE)
                    {
                        LoginManager.Instance.History.Last = this.Record;
                        handler.OnLoginSuccess();
                    }
                    else
                    {
                        if (err == Error.INVALID_AUTH_FORMAT)
                        {
                            handler.OnLoginManualBadCredentials(err);
                        }
                        else if (err == Error.INVALID_AUTH_DATA)
                        {
                            // The same INVALID_AUTH_DATA is reported differently depending on the
                            // create flag. With DefaultToCreate set it goes to
                            // OnLoginManualAccountTaken, otherwise to
                            // OnLoginManualInvalidCredentials.
                            if (LoginManager.Instance.DefaultToCreate)
                            {
                                handler.OnLoginManualAccountTaken(err);
                            }
                            else
                            {
                                handler.OnLoginManualInvalidCredentials(err);
                            }
                        }
                        else
                        {
                            this.StandardErrorHandler(handler, err);
                        }
                    }
                }
            });
        }
    }



    /// <summary>
    /// Does not log in; it only passes the history record and the cached-account record to the
    /// handler so one of them can be chosen.
    /// </summary>
    public class LoginActionMismatch : LoginAction
    {
        public LoginActionMismatch(LoginRecord history, LoginRecord cache)
        {
            this.History = history;
            this.Cached = cache;
        }

        // Properties
        public LoginRecord Cached { get; private set; }
        public LoginRecord History { get; private set; }

        public override void Launch(ILoginHandler handler)
        {
            if (handler != null)
            {
                // The argument order is Cached first and History second, the reverse of the
                // constructor's parameters.
                handler.OnLoginSelectAccount(this.Cached, this.History);
            }
        }
    }



    /// <summary>
    /// Starts a first-time login through a native provider, Game Center or Google Play. Any other
    /// AuthType, and provider-side auth failures, fall back to a new SDE login.
    /// </summary>
    public class LoginActionNew3rdParty : LoginAction
    {
        public LoginActionNew3rdParty(AccountType type)
        {
            this.AuthType = type;
        }

        public AccountType AuthType { get; private set; }

        public override void Launch(ILoginHandler handler)
        {
            // self is captured by the callbacks that route failures to Process.
            LoginActionNew3rdParty self = this;
            if (this.AuthType == AccountType.GAME_CENTER)
            {
                // DefaultToCreate is read when Launch runs, so LoginManager must set it before
                // launching.
                App.Manager.StartGameCenter(LoginManager.Instance.DefaultToCreate, (Error err) =>
                {
                    if (err == Error.NONE)
                    {
                        App.Account.GameCenter acc = (App.Account.GameCenter)App.Manager.Instance.Account;
                        // After the provider succeeds, the current App.Manager account is cast to
                        // the provider's account class, and its key becomes the ID of a new
                        // history record. Unlike the SDE paths, Key is left at its default.
                        LoginManager.Instance.History.Last = new LoginRecordGameCenter(acc.GetAccountKey());

                        if (handler != null)
                        {
                            handler.OnLoginSuccess();
                        }
                    }
                    else
                    {
                        // Every non-NONE result goes to Process, which may start an SDE login
                        // instead of reporting an error.
                        self.Process(handler, err);
                    }
                });
            }
            else if (this.AuthType == AccountType.GOOGLE)
            {
                App.Manager.StartGooglePlay(LoginManager.Instance.DefaultToCreate, (Error err) =>
                {
                    if (err == Error.NONE)
                    {
                        App.Account.GooglePlay acc = (App.Account.GooglePlay)App.Manager.Instance.Account;
                        LoginManager.Instance.History.Last = new LoginRecordGooglePlay(acc.GetAccountKey());

                        if (handler != null)
                        {
                            handler.OnLoginSuccess();
                        }
                    }
                    else
                    {
                        self.Process(handler, err);
                    }
                });
            }
            else
            {
                // For an AuthType other than GAME_CENTER or GOOGLE, the manager's Action is
                // replaced by an SDE action with the same State, and that action is launched with
                // this handler.
                LoginManager.Instance.Action = new LoginActionNewSDE();
                LoginManager.Instance.Action.State = this.State;
                LoginManager.Instance.Action.Launch(handler);
            }
        }

        /// <summary>
        /// The error mapping for native-provider logins. Compared with StandardErrorHandler, it
        /// treats local provider auth failures and INVALID_AUTH_DATA as a reason to fall back to a
        /// new SDE login. Auth failures are reported with this.AuthType instead of PLAYGROUND.
        /// </summary>
        private void Process(ILoginHandler handler, Error err)
        {
            switch (err)
            {
                case Error.LOCAL_GAMECENTER_AUTH_FAILED:
                case Error.LOCAL_GAMECENTER_AUTH_TOKEN_FAILED:
                case Error.LOCAL_GOOGLE_PLAY_AUTH_FAILED:
                // INVALID_AUTH_DATA is in the fallback group here, which is why it is missing from
                // the auth-failure list below.
                case Error.INVALID_AUTH_DATA:
                    {
                        // The fallback replaces LoginManager.Instance.Action before launching, so
                        // the manager then holds the SDE action and not this one.
                        LoginManager.Instance.Action = new LoginActionNewSDE();
                        LoginManager.Instance.Action.State = this.State;
                        LoginManager.Instance.Action.Launch(handler);
                    } break;

                case Error.CLIENT_OUT_OF_DATE:
                case Error.SDK_PROTOCOL_OUT_OF_DATE:
                    {
                        if (handler != null)
                        {
                            handler.OnLoginClientOutOfDate(State, err);
                        }
                    } break;

                case Error.INVALID_ACCOUNT_TYPE:
                case Error.INVALID_DATA:
                case Error.INVALID_AUTH_FORMAT:
                case Error.PROVIDER_MISMATCH:
                case Error.INVALID_AUTH_TYPE:
                case Error.INVALID_JSON:
                case Error.INVALID_STATE:
                    {
                        if (handler != null)
                        {
                            handler.OnLoginAuthFailed(State, this.AuthType, err);
                        }
                    } break;

                case Error.NET_CONN_EXCEPTION:
                case Error.NET_NO_CONN:
                case Error.NET_FILE_INVALID:
                case Error.NET_DOWNLOAD_FAILED:
                    {
                        if (handler != null)
                        {
                            handler.OnLoginNetworkError(State, err);
                        }
                    } break;

                case Error.GAME_SERVER_UNAVAILABLE:
                    {
                        // No null check guards this call, unlike most of the other cases.
                        handler.OnLoginServerDown(State, "Game Server is Down", err);
                    } break;

                case Error.NET_CONN_FAILED:
                    {
                        if (handler != null)
                        {
                            string url = LoginManager.Instance.OfflineMessageURL;
                            if (!(string.IsNullOrEmpty(url)))
                            {
                                Transport.Http.Get("s3.amazonaws.com", 443, url, (byte[] bytes, Error err2) => 
                                {
                                    if (err2 == Error.NONE)
                                    {
                                        string responseText = System.Text.Encoding.UTF8.GetString(bytes);
                                        handler.OnLoginServerDown(State, responseText, err);
                                    }
                                    else
                                    {
                                        handler.OnLoginNetworkError(State, err);
                                    }
                                });
                            }
                            else
                            {
                                // Without an offline URL this reports a network error, whereas
                                // StandardErrorHandler and LoginActionNewSDE report a server error
                                // in the same case.
                                handler.OnLoginNetworkError(State, err);
                            }
                        }
                    } break;

                case Error.FORCE_RELOGIN:
                case Error.INTERNAL_SERVER:
                case Error.STORAGE_FAILURE:
                case Error.PLAYER_LOGIN_FAILED:
                case Error.PLAYER_LOGOUT_FAILED:
                case Error.PLAYER_SCRIPT_REJECTED:
                case Error.PLAYER_LOGIN_EXCEPTION:
                case Error.PLAYER_CREATE_EXCEPTION:
                case Error.EXCEPTION:
                case Error.SCRIPT_EXCEPTION:
                case Error.NET_GENERIC:
                default:
                    {
                        handler.OnLoginServerError(State, err);
                    } break;
            }
        }
    }



    /// <summary>
    /// Starts an SDE login with no stored credentials. On success it records the name, password and
    /// player key that App.Manager then holds, as the newest history entry.
    /// </summary>
    public class LoginActionNewSDE : LoginAction
    {
        public LoginActionNewSDE()
        {
            
        }

        public override void Launch(ILoginHandler handler)
        {
            // Name and password are passed as null; the credentials are read back from
            // App.Manager.Instance.Account once the call succeeds.
            Playground.App.Manager.StartPlayground(null, null, LoginManager.Instance.DefaultToCreate, (Error err) =>
            {
                switch (err)
                {
                    case Error.NONE:
                        {
                            App.Account.Playground acc = (App.Account.Playground)App.Manager.Instance.Account;
                            LoginRecordSDE rec = new LoginRecordSDE(acc.Name, acc.Pass);
                            // The key comes from App.Manager.LocalPlayer and not from the account
                            // object.
                            rec.Key = App.Manager.LocalPlayer.Key;
                            LoginManager.Instance.History.Last = rec;

                            if (handler != null)
                            {
                                handler.OnLoginSuccess();
                            }
                        } break;

                    case Error.CLIENT_OUT_OF_DATE:
                    case Error.SDK_PROTOCOL_OUT_OF_DATE:
                        {
                            if (handler != null)
                            {
                                handler.OnLoginClientOutOfDate(State, err);
                            }
                        } break;

                    case Error.INVALID_ACCOUNT_TYPE:
                    case Error.INVALID_DATA:
                    case Error.INVALID_AUTH_FORMAT:
                    case Error.PROVIDER_MISMATCH:
                    case Error.INVALID_AUTH_TYPE:
                    case Error.INVALID_JSON:
                    case Error.INVALID_STATE:
                        {
                            if (handler != null)
                            {
                                handler.OnLoginAuthFailed(State, AccountType.PLAYGROUND, err);
                            }
                        } break;

                    case Error.INVALID_AUTH_DATA:
                        {
                            // With DefaultToCreate set, INVALID_AUTH_DATA does not reach the
                            // handler. A fresh LoginActionNewSDE with the same State becomes the
                            // manager's Action and repeats the request; without the flag it is
                            // reported as an auth failure.
                            if (LoginManager.Instance.DefaultToCreate)
                            {
                                LoginManager.Instance.Action = new LoginActionNewSDE();
                                LoginManager.Instance.Action.State = this.State;
                                LoginManager.Instance.Action.Launch(handler);
                            }
                            else
                            {
                                if (handler != null)
                                {
                                    handler.OnLoginAuthFailed(State, AccountType.PLAYGROUND, err);
                                }
                            }
                        } break;

                    case Error.NET_CONN_EXCEPTION:
                    case Error.NET_NO_CONN:
                    case Error.NET_FILE_INVALID:
                    case Error.NET_DOWNLOAD_FAILED:
                        {
                            if (handler != null)
                            {
                                handler.OnLoginNetworkError(State, err);
                            }
                        } break;

                    case Error.GAME_SERVER_UNAVAILABLE:
                        {
                            handler.OnLoginServerDown(State, "Game Server is Down", err);
                        } break;

                    case Error.NET_CONN_FAILED:
                        {
                            if (handler != null)
                            {
                                string url = LoginManager.Instance.OfflineMessageURL;
                                if (!(string.IsNullOrEmpty(url)))
                                {
                                    Transport.Http.Get("s3.amazonaws.com", 443, url, (byte[] bytes, Error err2) => 
                                    {
                                        if (err2 == Error.NONE)
                                        {
                                            string responseText = System.Text.Encoding.UTF8.GetString(bytes);
                                            handler.OnLoginServerDown(State, responseText, err);
                                        }
                                        else
                                        {
                                            handler.OnLoginNetworkError(State, err);
                                        }
                                    });
                                }
                                else
                                {
                                    // With no offline URL this reports a server error, matching
                                    // StandardErrorHandler.
                                    handler.OnLoginServerError(State, err);
                                }
                            }
                        } break;

                    case Error.FORCE_RELOGIN:
                    case Error.INTERNAL_SERVER:
                    case Error.STORAGE_FAILURE:
                    case Error.PLAYER_LOGIN_FAILED:
                    case Error.PLAYER_LOGOUT_FAILED:
                    case Error.PLAYER_SCRIPT_REJECTED:
                    case Error.PLAYER_LOGIN_EXCEPTION:
                    case Error.PLAYER_CREATE_EXCEPTION:
                    case Error.EXCEPTION:
                    case Error.SCRIPT_EXCEPTION:
                    case Error.NET_GENERIC:
                    default:
                        {
                            handler.OnLoginServerError(State, err);
                        } break;
                }
            });
        }
    }



    /// <summary>
    /// Logs in again with a given LoginRecord, or with the newest history entry, and applies the
    /// same success and error handling as LoginActionFromCache.
    /// </summary>
    public class LoginActionRecord : LoginAction
    {
        /// <summary>
        /// Reads History.Last, which throws on an empty history list, so use this constructor only
        /// when history entries exist.
        /// </summary>
        public LoginActionRecord()
        {
            this.Record = LoginManager.Instance.History.Last;
        }

        public LoginActionRecord(LoginRecord record)
        {
            this.Record = record;
        }

        public LoginRecord Record { get; private set; }

        public override void Launch(ILoginHandler handler)
        {
            // Record must not be null; the record subclass decides which sign-in App.Manager runs.
            Record.Launch((Error err) => 
            {
                if (handler != null)
                {
                    if (err == Error.NONE)
                    {
                        // Storing the record again moves it to the end of the history, so the
                        // login just used is what Last returns next time.
                        LoginManager.Instance.History.Last = this.Record;
                        handler.OnLoginSuccess();
                    }
                    else
                    {
                        if (this.Record.Type == AccountType.PLAYGROUND)
                        {
                            LoginRecordSDE rec = (LoginRecordSDE) this.Record;
                            if (rec.IsGuest())
                            {
                                this.StandardErrorHandler(handler, err);
                            }
                            else
                            {
                                if (err == Error.INVALID_AUTH_FORMAT)
                                {
                                    handler.OnLoginManualBadCredentials(err);
                                }
                                else if (err == Error.INVALID_AUTH_DATA)
                                {
                                    handler.OnLoginManualInvalidCredentials(err);
                                }
                                else
                                {
                                    this.StandardErrorHandler(handler, err);
                                }
                            }
                        }
                        else
                        {
                            this.StandardErrorHandler(handler, err);
                        }
                    }
                }
            });
        }
    }
}
