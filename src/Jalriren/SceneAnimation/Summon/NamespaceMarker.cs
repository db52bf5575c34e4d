namespace Jalriren.SceneAnimation.Summon
{
    /// <summary>
    /// Marks the namespace Jalriren.SceneAnimation.Summon, which files import but take nothing from.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}
