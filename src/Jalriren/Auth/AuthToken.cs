namespace Jalriren.Auth
{
	/// <summary>
	/// The login token: set by the login calls, sent by the web API client with every call after login.
	/// </summary>
	public static class AuthToken
	{
		public static string token;
	}
}
