/*
 * Shows one friend-candidate cell in a reusable table: the player's name, rank and comment, the
 * support unit, and a status line. Only candidates whose status is Linkable can be toggled. The
 * selection lives on the list-item VO, so a cell rebuilt by UpdateContent restores the checkmark
 * and cursor from it. Each toggle is reported through the VO's onClick callback.
 */
using Jalriren.UI;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.ExpeditionMenu.Result
{
    public class FriendCandidatesListItem : TableViewCell<FriendCandidatesListItemVO>
    {
        /// <summary>
        /// Background material used only for candidates who are already friends.
        /// </summary>
        [SerializeField]
        Material _unitBgMat;
        [SerializeField]
        Text _playerNameText;
        [SerializeField]
        Text _rankText;
        [SerializeField]
        Text _commentText;
        [SerializeField]
        Jalriren.UI.UnitInfoGameObject _supportUnitInfo;
        [SerializeField]
        Image back;
        [SerializeField]
        GameObject _friendTagGO;
        [SerializeField]
        GameObject _disableFilterGO;
        [SerializeField]
        Text _warningMessageText;
        [SerializeField]
        GameObject _cursorGO;
        [SerializeField]
        GameObject _toggleGO;
        [SerializeField]
        GameObject _checkMarkGO;

        public FriendCandidatesListItemVO friendCandidatesListItemVO { get { return _friendCandidatesListItemVO; } }

        /// <summary>
        /// Reads through the stored list-item VO, so it is usable only after UpdateContent.
        /// </summary>
        public FriendCandidateVO friendCandidateVO { get { return _friendCandidatesListItemVO.friendCandidateVO; } }

        private FriendCandidatesListItemVO _friendCandidatesListItemVO;

        /// <summary>
        /// Called by the table whenever this cell is bound to data; all visuals, including the
        /// selection marks, are rebuilt from the VO.
        /// </summary>
        public override void UpdateContent(FriendCandidatesListItemVO friendCandidatesListItemVO)
        {
            _friendCandidatesListItemVO = friendCandidatesListItemVO;

            _playerNameText.text = friendCandidateVO.player_vo.name;
            _rankText.text = friendCandidateVO.player_vo.rank.ToString();

            _commentText.text = friendCandidateVO.player_vo.emotionVO.emotion_comment;

            _checkMarkGO.SetActive(_friendCandidatesListItemVO.isSelected);
            _cursorGO.SetActive(_friendCandidatesListItemVO.isSelected);

            _supportUnitInfo.SetData(friendCandidateVO.support_unit_vo, _friendCandidatesListItemVO.support_face_icon);
            SetListItemColor();
        }

        public void OnClickButton()
        {
            if (AbleToSelected())
            {
                // Flips the flag on the VO rather than on the cell, so the choice stays with the
                // data when the cell is reused.
                _friendCandidatesListItemVO.isSelected = !_friendCandidatesListItemVO.isSelected;
                _checkMarkGO.SetActive(_friendCandidatesListItemVO.isSelected);
                _cursorGO.SetActive(_friendCandidatesListItemVO.isSelected);

                if (_friendCandidatesListItemVO.onClick != null)
                {
                    _friendCandidatesListItemVO.onClick(friendCandidateVO, _friendCandidatesListItemVO.isSelected);
                }
            }
        }

        /// <summary>
        /// A filter covers unselectable cells and the toggle is hidden, then a status message and
        /// the friend marking are applied.
        /// </summary>
        void SetListItemColor()
        {
            var ableToSelected = AbleToSelected();

            _disableFilterGO.SetActive(!ableToSelected);
            _toggleGO.SetActive(ableToSelected);

            switch (friendCandidateVO.friend_status)
            {
                case FriendStatus.Linkable:
                    _warningMessageText.text = string.Empty;
                    break;

                case FriendStatus.SentOffer:
                    _warningMessageText.text = "フレンド申請済です。";
                    break;

                case FriendStatus.FriendLimit:
                    _warningMessageText.text = "相手のフレンド数が上限に達しています。";
                    break;

                case FriendStatus.Friend:
                    _warningMessageText.text = "フレンド登録済みです。";
                    break;
            }

            // Friends get the tag and the special background; every other status clears the
            // material so a reused cell does not keep it.
            if (friendCandidateVO.friend_status == FriendStatus.Friend)
            {
                _friendTagGO.SetActive(true);
                back.material = _unitBgMat;
            }
            else
            {
                _friendTagGO.SetActive(false);
                back.material = null;
            }
        }

        /// <summary>
        /// True only for Linkable; sent offers, full friend lists and existing friends cannot be
        /// selected.
        /// </summary>
        bool AbleToSelected()
        {
            return friendCandidateVO.friend_status == FriendStatus.Linkable;
        }
    }
}
