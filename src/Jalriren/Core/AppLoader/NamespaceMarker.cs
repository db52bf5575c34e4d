namespace Jalriren.Core.AppLoader
{
    /// <summary>
    /// Marks the namespace Jalriren.Core.AppLoader, which files import but take nothing from.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}
