using System;
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.VO;

namespace Scenes.ItemMenu
{
	/// <summary>
	/// Routes the item-use flow: target selection and the use confirmations. Every route first removes the
	/// open windows, and back on the screen it opens runs the given onBack (the screen's own back when null).
	/// </summary>
	public class ItemMenuCommand
	{
		private static ItemMenuCommand _instance;

		public static ItemMenuCommand Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new ItemMenuCommand();
				}
				return _instance;
			}
		}

		/// <summary>
		/// Whether the last target selection may use the item there directly (target selection All-in-1).
		/// </summary>
		public bool allInOne { get; private set; }

		/// <summary>
		/// 現在滞留しているViewを全て取り除いてから、ターゲット選択へ遷移する.
		/// </summary>
		public void LoadSelectTarget(ItemVO item, Action beforeLoad, Action onBack, bool allInOne)
		{
			this.allInOne = allInOne;
			WindowManager.CloseAllWindow();
			if (beforeLoad != null)
			{
				beforeLoad();
			}
			SceneLoader.Instance.LoadSceneAsync("UseItemTargetSelect", controller =>
			{
				(controller as UseItemTargetSelectSceneController).BuildLoadAsseBundleNameList();
			}, controller =>
			{
				(controller as UseItemTargetSelectSceneController).Initialize(item);
				SetBack(controller, onBack);
			});
		}

		public void LoadConfirmUseItemToPlayer(ItemVO item, Action onBack)
		{
			WindowManager.CloseAllWindow();
			SceneLoader.Instance.LoadSceneAsync("UseItemToPlayerConfirm", controller =>
			{
				(controller as UseItemToPlayerConfirmSceneController).BuildLoadAsseBundleNameList();
			}, controller =>
			{
				(controller as UseItemToPlayerConfirmSceneController).Initialize(item);
				SetBack(controller, onBack);
			});
		}

		public void LoadConfirmToUseItemToUnit(ItemVO item, UnitVO unit, Action onBack)
		{
			WindowManager.CloseAllWindow();
			SceneLoader.Instance.LoadSceneAsync("UseItemToUnitConfirm", controller =>
			{
				(controller as UseItemToUnitConfirmSceneController).BuildLoadAsseBundleNameList(unit);
			}, controller =>
			{
				(controller as UseItemToUnitConfirmSceneController).Initialize(item, unit);
				SetBack(controller, onBack);
			});
		}

		/// <summary>
		/// Skill items (秘伝書). The project has no UseSkillItemToUnitConfirm screen, so they are confirmed on the
		/// unit confirmation screen, whose item call (itemProxy.UseToUnit) takes any item.
		/// </summary>
		public void LoadConfirmUseSkillItemToUnit(ItemVO item, UnitVO unit, Action onBack)
		{
			LoadConfirmToUseItemToUnit(item, unit, onBack);
		}

		private static void SetBack(SceneControllerBase controller, Action onBack)
		{
			if (onBack != null)
			{
				controller.onReturnButtonClick = onBack;
			}
		}
	}
}
