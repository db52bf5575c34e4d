namespace Jalriren.SceneController.DataInterface
{
    /// <summary>
    /// Marks the namespace Jalriren.SceneController.DataInterface, which files import but take nothing from.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}
