using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.UI
{
	/// <summary>
	/// Scrolls the UVs of the RawImage on this object at a constant speed between StartMove and EndMove.
	/// </summary>
	[RequireComponent(typeof(RawImage))]
	public class UVLinearMove : MonoBehaviour
	{
		[SerializeField]
		private Vector2 _speed = new Vector2(0.2f, 0f);

		/// <summary>
		/// The current UV offset, wrapped into 0..1.
		/// </summary>
		public Vector2 uvOffset { get; private set; }

		public bool isMoving { get; private set; }

		public void StartMove()
		{
			isMoving = true;
		}

		public void EndMove()
		{
			isMoving = false;
			uvOffset = Vector2.zero;
		}

		private void Update()
		{
			if (!isMoving)
			{
				return;
			}
			Vector2 offset = uvOffset + _speed * Time.deltaTime;
			uvOffset = new Vector2(offset.x % 1f, offset.y % 1f);
		}
	}
}
