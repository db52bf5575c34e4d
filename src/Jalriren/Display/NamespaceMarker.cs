namespace Jalriren.Display
{
    /// <summary>
    /// Marks the namespace Jalriren.Display, which files import but take nothing from.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}
