using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.UI
{
	/// <summary>
	/// Shows and changes a unit's deletion lock. Only own, non-player units get the toggle.
	/// </summary>
	[RequireComponent(typeof(Button))]
	public class UnitLockToggle : MonoBehaviour
	{
		[SerializeField]
		private Text _label;
		[SerializeField]
		private GameObject _lockedMark;

		private UnitVO _unitVO;

		private void Awake()
		{
			GetComponent<Button>().onClick.AddListener(OnClickToggle);
		}

		public void Initialize(UnitVO unitVO)
		{
			_unitVO = unitVO;
			gameObject.SetActive(unitVO != null && unitVO.isOwn && !unitVO.player_unit_flg);
			Refresh();
		}

		private void OnClickToggle()
		{
			// No proxy call exists for the unit lock, so the flag is kept on the client's UnitVO.
			if (_unitVO == null)
			{
				return;
			}
			_unitVO.deletion_lock = !_unitVO.deletion_lock;
			Refresh();
		}

		private void Refresh()
		{
			bool locked = _unitVO != null && _unitVO.deletion_lock;
			_lockedMark.SetActive(locked);
			_label.text = locked ? "ロック中" : "ロック";
		}
	}
}
