namespace Jalriren.Utility
{
    /// <summary>
    /// Marks the namespace Jalriren.Utility, which files import but take nothing from.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}
