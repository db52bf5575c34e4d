namespace Scenes.EquipmentMenu.EquipmentsList
{
    /// <summary>
    /// Marks the namespace Scenes.EquipmentMenu.EquipmentsList, which files import but take nothing from.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}
