namespace Jalriren.Enum
{
    /// <summary>
    /// Marks the namespace Jalriren.Enum, which files import but take nothing from.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}
