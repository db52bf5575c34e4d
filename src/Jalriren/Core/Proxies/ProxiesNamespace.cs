namespace Jalriren.Core.Proxies
{
	/// <summary>
	/// Holds the Jalriren.Core.Proxies namespace, which the summon screens import; the proxies
	/// themselves are in Jalriren.Proxy and their holder is App.proxy.
	/// </summary>
	internal static class ProxiesNamespace
	{
	}
}
