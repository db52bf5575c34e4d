using Jalriren.Core;

namespace Jalriren.SceneController
{
	/// <summary>
	/// The unit list for spending merit points: a tap opens MeritTypeSelect for that unit.
	/// </summary>
	public class MeritUnitSelectSceneController : UnitListSceneController
	{
		public override string sceneName
		{
			get { return "MeritUnitSelect"; }
		}

		public override string explainText
		{
			get { return string.Empty; }
		}

		protected override void SetOnClickEvent(UnitFaceIcon unitFaceIcon)
		{
			unitFaceIcon.onClick += () =>
			{
				var unitVO = unitFaceIcon.unitVO;
				SceneLoader.Instance.LoadSceneAsync("MeritTypeSelect", controller =>
				{
					(controller as MeritTypeSelectSceneController).BuildLoadAsseBundleNameList(unitVO);
				}, controller =>
				{
					(controller as MeritTypeSelectSceneController).Initialize(unitVO);
				});
			};
		}
	}
}
