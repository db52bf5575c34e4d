using System;
using LitJson;
using UnityEngine;
using Jalriren.Json;

namespace Jalriren.Proxy
{
	/// <summary>
	/// Checks a transfer code and password before login (no token; the transfer itself happens at
	/// player creation). A failed request answers Status.error.
	/// </summary>
	public class TransferCodeProxy : ProxyBase
	{
		public enum Status
		{
			ok,
			already_used,
			not_found,
			error,
		}

		public void Check(string code, string password, Action<Status> callback)
		{
			Request("transfer_code/check", Args("code", code, "password", password), body =>
			{
				Status status;
				if (!System.Enum.TryParse(JsonHelper.Str(body, "status", "error"), out status))
				{
					status = Status.error;
				}
				callback(status);
			}, www => callback(Status.error));
		}
	}
}
