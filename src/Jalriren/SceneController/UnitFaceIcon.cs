using System;
using Jalriren.UI;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
	/// <summary>
	/// A unit's face icon in the unit lists (prefab Resources/Prefabs/UnitFaceIcon): face, job frame, level and
	/// status lines, an overlay label, and tap / long tap events. Handlers read unitVO at tap time.
	/// </summary>
	[RequireComponent(typeof(Button))]
	[RequireComponent(typeof(LongTap))]
	public class UnitFaceIcon : MonoBehaviour
	{
		[SerializeField]
		private RawImage _faceImage;
		[SerializeField]
		private Image _frameImage;
		[SerializeField]
		private Text _levelText;
		[SerializeField]
		private Text _statusText;
		[SerializeField]
		private GameObject _overGO;
		[SerializeField]
		private Text _overText;
		[SerializeField]
		private Sprite[] _jobKindFrames;
		[SerializeField]
		private Color[] _jobKindColors;

		public event Action onClick;
		public event Action onLongTap;

		public UnitVO unitVO { get; private set; }

		private Button _button;

		private void Awake()
		{
			_button = GetComponent<Button>();
			_button.onClick.AddListener(() =>
			{
				if (onClick != null)
				{
					onClick();
				}
			});
			GetComponent<LongTap>().onLongTap += () =>
			{
				if (onLongTap != null)
				{
					onLongTap();
				}
			};
		}

		/// <summary>
		/// (Re)binds the unit and its face. The icon is named after the unit so that it can be found.
		/// </summary>
		public void Initialize(UnitVO unitVO, Texture2D faceIcon)
		{
			this.unitVO = unitVO;
			if (unitVO != null)
			{
				gameObject.name = "UnitFaceIcon_" + unitVO.id;
				_levelText.text = "Lv." + unitVO.job_level;
				SetJobKindColor(unitVO.job_kind);
			}
			SetUnitIcon(faceIcon);
			SetOverTextActive(string.Empty, false, true);
		}

		public void SetUnitIcon(Texture2D faceIcon)
		{
			_faceImage.texture = faceIcon;
		}

		/// <summary>
		/// The status line of the sort type (UnitSortWindow: 0 default, 1 level, 2 HP).
		/// </summary>
		public void SetStatusText(int sortType)
		{
			if (unitVO == null)
			{
				_statusText.text = "";
				return;
			}
			switch (sortType)
			{
				case 2:
					_statusText.text = "HP " + unitVO.max_hp;
					break;
				case 1:
					_statusText.text = "Lv." + unitVO.job_level;
					break;
				default:
					_statusText.text = unitVO.job_name;
					break;
			}
		}

		/// <summary>
		/// Shows the level line and hides the status line, the state a blink starts from.
		/// </summary>
		public void InitializeBlink()
		{
			BlinkLevelAndSatusText(1f, 0f);
		}

		public void BlinkLevelAndSatusText(float levelAlpha, float statusAlpha)
		{
			SetAlpha(_levelText, levelAlpha);
			SetAlpha(_statusText, statusAlpha);
		}

		/// <summary>
		/// An overlay label ("修行中", "ロック中"...); interactable says whether the icon can still be tapped.
		/// </summary>
		public void SetOverTextActive(string text, bool active, bool interactable = false)
		{
			_overText.text = text;
			_overGO.SetActive(active);
			if (_button == null)
			{
				_button = GetComponent<Button>();
			}
			_button.interactable = !active || interactable;
		}

		/// <summary>
		/// The default frame and colour of a job kind.
		/// </summary>
		public void SetJobKindColor(int jobKind)
		{
			int index = jobKind - 1;
			if (_jobKindFrames != null && index >= 0 && index < _jobKindFrames.Length)
			{
				_frameImage.sprite = _jobKindFrames[index];
			}
			if (_jobKindColors != null && index >= 0 && index < _jobKindColors.Length)
			{
				_frameImage.color = _jobKindColors[index];
			}
		}

		private static void SetAlpha(Graphic graphic, float alpha)
		{
			Color color = graphic.color;
			color.a = alpha;
			graphic.color = color;
		}
	}
}
