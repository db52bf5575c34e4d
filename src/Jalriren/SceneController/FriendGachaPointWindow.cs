/*
 * A modal window that sums up the friend gacha points received. Initialize writes counts and point
 * totals into text fields and keeps a callback. Both buttons close the window with an animation:
 * OK then runs the callback, and summon opens the summon introduction scene instead. Dispose also
 * destroys the window's GameObject after the base cleanup.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Jalriren.VO;

namespace Jalriren.SceneController
{
    public class FriendGachaPointWindow : WindowBase
    {
        [SerializeField] private Text _friendCountText;
        [SerializeField] private Text _othersCountText;
        [SerializeField] private Text _addPointText;
        [SerializeField] private Text _pointText;
        [SerializeField] private Text _gacha_countText;
        [SerializeField] private Button _summonButton;
        [SerializeField] private Button _okButton;

        private Action _callback = null;

        public void Initialize(RceivedFriendGachaPointVO rceivedFriendGachaPointVO, Action callback)
        {
            _friendCountText.text = rceivedFriendGachaPointVO.friend_count + "回";
            _othersCountText.text = rceivedFriendGachaPointVO.others_count + "回";
            // The added points shown are the sum of the points from friends and from others, so 10
            // and 5 display "15P".
            _addPointText.text = (rceivedFriendGachaPointVO.add_point_from_friend + rceivedFriendGachaPointVO.add_point_from_others) + "P";
            _pointText.text = rceivedFriendGachaPointVO.point + "P";
            _gacha_countText.text = rceivedFriendGachaPointVO.gacha_count + "回";
            _callback = callback;
        }

        public void OnClickOkButton()
        {
            AnimationClose();
            if(_callback != null)
            {
                _callback();
            }
        }

        public void OnClickSummonButton()
        {
            AnimationClose();
            // The stored OK callback is not run on this path.
            SummonIntroductionSceneController.Load();
        }

        protected override void Dispose()
        {
            base.Dispose();

            Destroy(this.gameObject);
        }
    }
}
