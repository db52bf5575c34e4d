/*
 * Sets which way a unit's chip faces from its walk direction: the setter flips the sign of the x
 * scale and swaps walk labels through GotoAndPlay.
 */
using UnityEngine;

namespace Jalriren.SwfMovieClip
{
	/// <summary>
	/// A unit's chip: walking towards the back plays "walk_b", towards the front "walk_f", and a right-hand
	/// direction mirrors the chip.
	/// </summary>
	public class UnitMovieClip : CanvasSwfMovieClip
	{
		public enum WalkDirection
		{
			None,
			BackRight,
			BackLeft,
			FrontRight,
			FrontLeft,
		}

		public const string WALK_FRONT_LABEL = "walk_f";
		public const string WALK_BACK_LABEL = "walk_b";

		private WalkDirection _walkDirection = WalkDirection.None;

		public WalkDirection walkDirection
		{
			get { return _walkDirection; }
			set
			{
				// Setting None, or the same direction again, only stores the value; the scale and
				// the playing label stay as they were.
				if (_walkDirection == value || value == WalkDirection.None)
				{
					_walkDirection = value;
					return;
				}
				_walkDirection = value;
				bool right = value == WalkDirection.BackRight || value == WalkDirection.FrontRight;
				bool back = value == WalkDirection.BackRight || value == WalkDirection.BackLeft;
				Vector3 scale = transform.localScale;
				// Keeps the size and sets only the sign: x 2 with FrontRight becomes -2, and
				// BackLeft then makes it 2.
				scale.x = System.Math.Abs(scale.x) * (right ? -1f : 1f);
				transform.localScale = scale;
				string label = back ? WALK_BACK_LABEL : WALK_FRONT_LABEL;
				// A chip that is not walking keeps its motion; only its mirroring changes.
				bool walking = currentLabel == WALK_FRONT_LABEL || currentLabel == WALK_BACK_LABEL;
				if (walking && currentLabel != label)
				{
					GotoAndPlay(label, true);
				}
			}
		}
	}
}
