/// <summary>
/// BGMNameクラス
/// </summary>
public class BGMName
{
    /// <summary>BGM名「home」</summary>
    public const string home = "home";
    /// <summary>BGM名「worldmap」</summary>
    public const string worldmap = "worldmap";
    /// <summary>BGM名「field」</summary>
    public const string field = "field";
    /// <summary>BGM名「battle」</summary>
    public const string battle = "battle";
    /// <summary>BGM名「boss」</summary>
    public const string boss = "boss";
    /// <summary>BGM名「summon」</summary>
    public const string summon = "summon";
    /// <summary>BGM名「opening_short」</summary>
    public const string opening_short = "opening_short";
    /// <summary>BGM名「result_win」</summary>
    public const string result_win = "result_win";

    /// <summary>
    /// All eight BGM names in declaration order, for code that needs to go through every name.
    /// </summary>
    public static readonly string[] names = new string[]
    {
        home,
        worldmap,
        field,
        battle,
        boss,
        summon,
        opening_short,
        result_win
    };
}
