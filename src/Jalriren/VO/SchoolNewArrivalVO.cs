/*
 * Plain pair of flags for new quest notices, one of them for the level cap release quest.
 */
using LitJson;
using UnityEngine;

namespace Jalriren.VO
{
	public class SchoolNewArrivalVO
	{
        public bool is_quest;
        public bool is_release_level_cap_quest; // レベルキャップ解放クエスト
    }
}
