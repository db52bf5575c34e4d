/*
 * Wraps the mail endpoints: each call posts its form fields through Request and hands the parsed
 * answer to the callback. Box listings go through ToMailVOsSorted, single-mail actions through
 * MailRequest reading "mailVO", and outbox locking answers the whole outbox list. Receiving an
 * attachment re-reads the inventory before calling back, while deletes and sending only signal
 * completion through Call, which skips a null callback.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Jalriren.Json;
using Jalriren.VO;

namespace Jalriren.Proxy
{
	/// <summary>
	/// Mail: the inbox (newest first) and outbox, opening, receiving an attachment (into the
	/// inventory, re-read), locking, deleting and sending.
	/// </summary>
	public class MailProxy : ProxyBase
	{
		public void Inbox(Action<List<MailVO>> callback)
		{
			// Inbox and outbox read the same "mailVOs" key and share the sorting helper.
			Request("mail/inbox", null, body => callback(JsonHelper.ToMailVOsSorted(JsonHelper.Get(body, "mailVOs"))));
		}

		public void Outbox(Action<List<MailVO>> callback)
		{
			Request("mail/outbox", null, body => callback(JsonHelper.ToMailVOsSorted(JsonHelper.Get(body, "mailVOs"))));
		}

		public void Open(int mailId, Action<MailVO> callback)
		{
			MailRequest("mail/open", mailId, callback);
		}

		public void ReciveAttachment(int mailId, Action<MailVO> callback)
		{
			Request("mail/receive_attachment", Args("mail_id", mailId), body =>
			{
				MailVO mailVO = JsonHelper.Read<MailVO>(body, "mailVO");
				// The callback waits for inventory/load, so App.core.bagVO and importantItemVOs
				// are already re-read when it runs.
				ReloadInventory(() => callback(mailVO));
			});
		}

		public void DeletionLockInboxMail(int mailId, Action<MailVO> callback)
		{
			MailRequest("mail/lock_inbox", mailId, callback);
		}

		public void DeletionUnLockInboxMail(int mailId, Action<MailVO> callback)
		{
			MailRequest("mail/unlock_inbox", mailId, callback);
		}

		public void DeletionLockOutboxMail(int mailId, Action<List<MailVO>> callback)
		{
			// Unlike the inbox lock, this answers the whole outbox list rather than the one mail.
			Request("mail/lock_outbox", Args("mail_id", mailId), body => callback(JsonHelper.ToList<MailVO>(body, "mailVOs")));
		}

		public void DeletionUnLockOutboxMail(int mailId, Action<List<MailVO>> callback)
		{
			Request("mail/unlock_outbox", Args("mail_id", mailId), body => callback(JsonHelper.ToList<MailVO>(body, "mailVOs")));
		}

		public void DeleteInboxMail(int mailId, Action callback)
		{
			Request("mail/delete_inbox", Args("mail_id", mailId), body => Call(callback));
		}

		public void DeleteOutboxMail(int mailId, Action callback)
		{
			Request("mail/delete_outbox", Args("mail_id", mailId), body => Call(callback));
		}

		public void DeleteAllInboxMail(Action callback)
		{
			// Takes no mail id; the server empties the inbox.
			Request("mail/delete_all_inbox", null, body => Call(callback));
		}

		public void SendPrivateMailById(int playerId, string subject, string mailBody, bool important, Action callback, Action<WWW> onError)
		{
			// onError is handed to Request so the caller can react when sending fails.
			Request("mail/send", Args("player_id", playerId, "subject", subject, "body", mailBody, "important", important), body => Call(callback), onError);
		}

		/// <summary>
		/// Shared by open, lock and unlock on the inbox, which take the same mail_id field and
		/// answer the same "mailVO" key.
		/// </summary>
		static void MailRequest(string endpoint, int mailId, Action<MailVO> callback)
		{
			Request(endpoint, Args("mail_id", mailId), body => callback(JsonHelper.Read<MailVO>(body, "mailVO")));
		}
	}
}
