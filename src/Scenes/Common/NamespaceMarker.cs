namespace Scenes.Common
{
    /// <summary>
    /// Marks the namespace Scenes.Common, which files import but take nothing from.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}
