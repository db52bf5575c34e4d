// Stand-in for GoKit (tween library): the states of a tween.

/// <summary>
/// The state of a tween. Only Complete is compared with by the game.
/// </summary>
public enum GoTweenState
{
	Running,
	Paused,
	Complete,
	Destroyed
}
