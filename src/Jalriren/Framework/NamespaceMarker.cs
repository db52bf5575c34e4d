namespace Jalriren.Framework
{
    /// <summary>
    /// Marks the namespace Jalriren.Framework, which files import but take nothing from.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}
