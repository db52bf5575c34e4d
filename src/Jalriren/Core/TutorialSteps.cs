namespace Jalriren.Core
{
    /// <summary>
    /// The server's tutorial_step codes of the player (PlayerVO.tutorial_step) where the tutorial resumes.
    /// </summary>
    public enum TutorialSteps
    {
        REQUEST_TUTORIAL_STORY = 0,
        NEW_PLAYER_RENTAL_LIST_SELECT = 1,
        PARTY_UNIT_SELECT = 2,
    }
}
