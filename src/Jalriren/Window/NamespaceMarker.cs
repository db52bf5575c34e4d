namespace Jalriren.Window
{
    /// <summary>
    /// Marks the namespace Jalriren.Window, which files import but take nothing from.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}
