namespace Jalriren.MessagePack
{
	/// <summary>
	/// Holds the Jalriren.MessagePack namespace, which PartyListSceneController imports; the web API
	/// speaks JSON, so nothing else is needed here.
	/// </summary>
	internal static class MessagePackNamespace
	{
	}
}
