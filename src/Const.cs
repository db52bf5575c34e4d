/// <summary>
/// Constants shared by the VOs.
/// </summary>
public static class Const
{
    /// <summary>SceneVO.character_type of a line with no character (empty image paths).</summary>
    public const int STORY_CHARACTER_TYPE_NON = 0;
    /// <summary>SceneVO.character_type standing for the player's own unit (UnitVO.GetMyUnit()).</summary>
    public const int STORY_CHARACTER_TYPE_MY = -1;
}
