/*
 * Finds the first mail in the local mailbox tagged with the daily login key and claims it by
 * executing that mail. IsAvailable and Claim use the same scan. Claim reports NOT_FOUND when no
 * tagged mail exists, and otherwise passes the mailbox result through unchanged.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace Playground.Extension.LoginBonus
{
	public class Daily
	{
		const string tagKey = "lib_login_daily";

		public static bool IsAvailable ()
		{
			return FindFirstLoginMail() != null;
		}

		public static void Claim <T> (ReqTypeDel<T> del) where T : class
		{
			var mail = FindFirstLoginMail();
			if (mail == null)
			{
				if (del != null)
				{
					del(null, Error.NOT_FOUND);
				}
			}
			else
			{
				Playground.App.Manager.LocalMailbox.Execute<T> (
					mail.MailKey,
					delegate (T rez, Error err)
					{
						if (del != null)
						{
							del(rez, err);
						}
					}
				);
			}
		}

		/// <summary>
		/// Scans in mailbox order and returns the first match, or null if none is tagged.
		/// </summary>
		static InfoMailHead FindFirstLoginMail ()
		{
			InfoMailHead mail_head = null;
			List<InfoMailHead> mails = Playground.App.Manager.LocalMailbox.Info.Mail;
			int count = mails.Count;
			for (int i = 0; i < count; ++i)
			{
				if (mails[i].Tags.Contains(tagKey))
				{
					mail_head = mails[i];
					break;
				}
			}

			return mail_head;
		}
	}
}
