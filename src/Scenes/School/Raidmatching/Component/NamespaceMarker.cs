namespace Scenes.School.Raidmatching.Component
{
    /// <summary>
    /// Marks the namespace Scenes.School.Raidmatching.Component, which files import but take nothing from.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}
