using Jalriren.VO;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.UI
{
	/// <summary>
	/// One lamp per player slot of a raid: joined slots lit, the rest showing whether the slot is needed to
	/// start (below matching_player_min) or only open. lampTextures are indexed by MatchingVO.LAMP_* - 1.
	/// </summary>
	public class RequirePlayerLamps : MonoBehaviour
	{
		[SerializeField]
		private GameObject _lampPrefab;
		[SerializeField]
		private float _lampWidth = 24f;

		private readonly List<GameObject> _lamps = new List<GameObject>();

		public void InstantiatePlayerLamps(MatchingVO matchingVO, int joinedCount, Texture2D[] lampTextures)
		{
			foreach (GameObject lamp in _lamps)
			{
				Destroy(lamp);
			}
			_lamps.Clear();
			if (matchingVO == null)
			{
				return;
			}
			int total = System.Math.Max(matchingVO.matching_player_max, joinedCount);
			for (int i = 0; i < total; i++)
			{
				int state = i < joinedCount ? MatchingVO.LAMP_JOINED
					: i < matchingVO.matching_player_min ? MatchingVO.LAMP_MIN_REQUIRE
					: MatchingVO.LAMP_ABLE_TO_JOIN;
				GameObject go = _lampPrefab != null ? Instantiate(_lampPrefab) : new GameObject("Lamp");
				go.name = "Lamp" + i;
				go.transform.SetParent(transform, false);
				go.SetActive(true);
				((RectTransform)go.transform).anchoredPosition = new Vector2(i * _lampWidth, 0f);
				RawImage image = go.GetComponent<RawImage>() ?? go.AddComponent<RawImage>();
				if (lampTextures != null && state - 1 < lampTextures.Length)
				{
					image.texture = lampTextures[state - 1];
				}
				_lamps.Add(go);
			}
		}
	}
}
