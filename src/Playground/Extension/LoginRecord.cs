/*
 * Base type for a stored login credential and the text format that serializes the history. Each
 * record encodes as "key<typecode<data", and records are joined with '~'. DecodeList splits on
 * '~', Decode splits on '<', and the type code picks the subclass parser. Subclasses override
 * Type, Encode, Launch and CheckEqual; the base versions return PLAYGROUND, an empty string,
 * NOT_IMPLEMENTED and false.
 */
using Playground.App.Account;
using System;
using System.Collections.Generic;
using UnityEngine;

using Playground;
using Playground.App;
using Playground.Extension;


namespace Playground.Extension
{
    public class LoginRecord
    {
        public LoginRecord()
        {
        
        }

        // Properties
        public long Key { get; set; }

        public virtual AccountType Type
        {
            get
            {
                return AccountType.PLAYGROUND;
            }
        }


        // Factory Methods
        public static LoginRecord Create(AccountType type)
        {
            LoginRecord record = null;
            switch(type)
            {
                case AccountType.GAME_CENTER:
                    {
                        record = LoginRecordGameCenter.CreateFromCache();
                    } break;

                case AccountType.GOOGLE:
                    {
                        record = LoginRecordGooglePlay.CreateFromCache();
                    } break;

                case AccountType.PLAYGROUND:
                    {
                        record = LoginRecordSDE.CreateFromCache();
                    } break;
            }
            return record;
        }

        /// <summary>
        /// Builds a record from a live account object by casting it according to GetAccountType().
        /// Other account types return null, and the key is set only on the records that are built.
        /// </summary>
        public static LoginRecord Create(long key, Account acc)
        {
            LoginRecord record = null;

            switch (acc.GetAccountType())
            {
                case AccountType.PLAYGROUND:
                    {
                        App.Account.Playground act = (App.Account.Playground) acc;
                        record = new LoginRecordSDE(act.Name, act.Pass);
                        record.Key = key;
                    } break;

                case AccountType.GOOGLE:
                    {
                        GooglePlay act = (GooglePlay) acc;
                        record = new LoginRecordGooglePlay(act.GetAccountKey());
                        record.Key = key;
                    } break;

                case AccountType.GAME_CENTER:
                    {
                        GameCenter act = (GameCenter) acc;
                        record = new LoginRecordGameCenter(act.GetAccountKey());
                        record.Key = key;
                    } break;
            }

            return record;
        }

        
        /// <summary>
        /// Joins encoded records with '~' and no trailing separator. For example, records encoding
        /// as "1&lt;appl&lt;x" and "2&lt;goog&lt;y" give "1&lt;appl&lt;x~2&lt;goog&lt;y". A null or
        /// empty list gives an empty string.
        /// </summary>
        public static string EncodeList(List<LoginRecord> history)
        {
            string result = string.Empty;

            if ((history != null) && (history.Count > 0))
            {
                int i;
                int last = history.Count - 1;
                for (i = 0; i < last; ++i)
                {
                    result += (history[i].Encode() + '~');
                }
                result += history[last].Encode();
            }

            return result;
        }

        public static List<LoginRecord> DecodeList(string history)
        {
            List<LoginRecord> result = new List<LoginRecord>();

            if (!(string.IsNullOrEmpty(history)))
            {
                // Entries that fail to decode, including empty ones from records whose Encode
                // returns an empty string, are dropped without error.
                string[] entries = history.Split('~');
                int count = entries.Length;

                if (count > 0)
                {
                    result = new List<LoginRecord>();
                    for (int i = 0; i < count; ++i)
                    {
                        LoginRecord record = LoginRecord.Decode(entries[i]);
                        if (record != null)
                        {
                            result.Add(record);
                        }
                    }
                }
            }

            return result;
        }

        public static LoginRecord Decode(string data)
        {
            LoginRecord record = null;

            if (!(string.IsNullOrEmpty(data)))
            {
                // Exactly three '<' sections are required, so any '<' inside the data part makes
                // the entry undecodable; LoginRecordSDE.LocalValidate rejects '<' in names and
                // passwords for this reason.
                string[] sections = data.Split('<');
                if (sections.Length == 3)
                {
                    try
                    {
                        // Process the account type
                        AccountType type = ToAccountType(sections[1]);
                        switch (type)
                        {
                            case AccountType.GAME_CENTER:
                                {
                                    record = LoginRecordGameCenter.Create(sections[2]);
                                } break;

                            case AccountType.GOOGLE:
                                {
                                    record = LoginRecordGooglePlay.Create(sections[2]);
                                } break;

                            case AccountType.PLAYGROUND:
                                {
                                    record = LoginRecordSDE.Create(sections[2]);
                                } break;
                        }

                        if (record != null)
                        {
                            // The record already exists when the key is parsed, so a key that
                            // Convert.ToInt64 cannot parse throws into the catch. The record is
                            // still returned, with Key left at 0.
                            record.Key = Convert.ToInt64(sections[0]);
                        }
                    }
                    catch
                    {

                    }
                }
            }

            return record;
        }

        public virtual string Encode()
        {
            return string.Empty;
        }

        public virtual void Launch(ReqDel del)
        {
            if (del != null)
            {
                // The callback is invoked synchronously with NOT_IMPLEMENTED, so callers get a
                // failure instead of no answer.
                del(Error.NOT_IMPLEMENTED);
            }
        }

        public virtual bool CheckEqual(LoginRecord b)
        {
            return false;
        }

        /// <summary>
        /// Inverse of ToStringCode for the three named codes; any other string, including "msde",
        /// yields PLAYGROUND.
        /// </summary>
        private static AccountType ToAccountType(string name)
        {
			AccountType result = AccountType.PLAYGROUND;

			switch (name)
			{
				case "appl":
					{
						result = AccountType.GAME_CENTER;
					} break;

				case "goog":
					{
						result = AccountType.GOOGLE;
					} break;

					case "face":
					{
						result = AccountType.FACEBOOK;
					} break;
			}

			return result;
        }

        /// <summary>
        /// Returns the four-letter type code written into the middle section of an encoded record;
        /// any type not listed gets "msde".
        /// </summary>
        protected static string ToStringCode(AccountType type)
        {
            string result = "msde";
			switch (type)
			{
				case AccountType.GAME_CENTER:
					{
						result = "appl";
					} break;

				case AccountType.GOOGLE:
					{
						result = "goog";
					} break;

				case AccountType.FACEBOOK:
					{
						result = "face";
					} break;
			}
			return result;
        }
    }
}
