namespace AssetBundleNameStringExtentions
{
    /// <summary>
    /// Marks the namespace AssetBundleNameStringExtentions, which files import but take nothing from.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}
