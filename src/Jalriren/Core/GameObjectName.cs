namespace Jalriren.Core
{
    /// <summary>
    /// Names of hierarchy objects searched with FindDeep.
    /// </summary>
    public static class GameObjectName
    {
        public const string UNIT_INFO = "UnitInfo";
        public const string UNIT_PAPER = "UnitPaper";
        public const string CAUTION_MESSAGE = "CautionMessage";
        public const string TEXT = "Text";
    }
}
