namespace Jalriren.UIController
{
    /// <summary>
    /// Marks the namespace Jalriren.UIController, which files import but take nothing from.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}
