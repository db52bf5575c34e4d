/*
 * Shows the sprite for a job kind and hides the image for kind 0, which a null unit also gives.
 */
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.UI
{
	/// <summary>
	/// The job kind mark (1-6, JobVO.KIND_*): one sprite per kind, index 0 for kind 1.
	/// </summary>
	[RequireComponent(typeof(Image))]
	public class JobKindIcon : MonoBehaviour
	{
		[SerializeField]
		private Sprite[] _jobKindSprites;

		public int jobKind { get; private set; }

		public void SetJobKindIcon(UnitVO unitVO)
		{
			SetJobKindIconFromJobKind(unitVO == null ? 0 : unitVO.job_kind);
		}

		public void SetJobKindIconFromJobKind(int jobKind)
		{
			this.jobKind = jobKind;
			Image image = GetComponent<Image>();
			// Kind 3 with six sprites uses index 2.
			bool known = _jobKindSprites != null && jobKind >= 1 && jobKind <= _jobKindSprites.Length;
			if (known)
			{
				image.sprite = _jobKindSprites[jobKind - 1];
			}
			// Any positive kind enables the image, even one with no sprite, and then the earlier
			// sprite stays.
			image.enabled = jobKind > 0;
		}
	}
}
