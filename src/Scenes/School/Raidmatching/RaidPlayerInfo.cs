/*
 * Shows one player's name, rank and up to three unit icons. Awake finds three icon slots by name
 * under "UnitList". SetData fills slot i from unitVOs[i] for the first min(Count, 3) units and
 * hides the rest. For example, two units fill slots 0 and 1 and hide slot 2, while five units show
 * only the first three. Every shown unit's face_icon_image_path must be a key in texDic, or the
 * dictionary indexer throws.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using Jalriren.UI;
using Jalriren.VO;

namespace Scenes.School.Raidmatching
{
	public class RaidPlayerInfo : MonoBehaviour
	{
		private Text _playerRankText;
		private Text _playerNameText;

		private GameObject[] _unitInfoGOs = new GameObject[3];

		private void Awake()
		{
			GameObject unitListGO = transform.FindDeep("UnitList");
			_unitInfoGOs[0] = unitListGO.FindDeep("UnitFaceIcon1", true);
			_unitInfoGOs[1] = unitListGO.FindDeep("UnitFaceIcon2", true);
			_unitInfoGOs[2] = unitListGO.FindDeep("UnitFaceIcon3", true);
			_playerNameText = transform.FindDeep("PlayerNameText").GetComponent<Text>();
			_playerRankText = transform.FindDeep("RankValue").GetComponent<Text>();
		}

		public void SetData(List<UnitVO> unitVOs, Dictionary<string, Texture2D> texDic, string playerName, int playerRank)
		{
			for(int i = 0;i < unitVOs.Count && i < _unitInfoGOs.Length ;i++)
			{
				_unitInfoGOs[i].SetActive(true);
				_unitInfoGOs[i].FindDeep("IconImage", false).GetComponent<RawImage>().texture = texDic[unitVOs[i].face_icon_image_path];
				// The frame color is picked from UIConstValues.COLOR_JOB by the unit's job_kind.
				_unitInfoGOs[i].FindDeep("Frame", false).GetComponent<Image>().color = UIConstValues.COLOR_JOB[unitVOs[i].job_kind];
				_unitInfoGOs[i].FindDeep("JobKindIcon", false).GetComponent<JobKindIcon>().SetJobKindIcon(unitVOs[i]);
				_unitInfoGOs[i].FindDeep("LevelValue", false).GetComponent<Text>().text = "Lv." + unitVOs[i].job_level;
				_unitInfoGOs[i].FindDeep("BonusIcon", false).GetComponent<BonusIcon>().SetBonusIcon(unitVOs[i]);
			}
			// Hides the slots past the last unit; when there are three or more units this loop
			// does not run.
			for(int i = unitVOs.Count; i < _unitInfoGOs.Length ;i++)
			{
				_unitInfoGOs[i].SetActive(false);
			}
			_playerNameText.text = playerName;
			_playerRankText.text = "ランク " + playerRank;
		}
	}
}
