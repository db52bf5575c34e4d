/*
 * Holds one mail entry's fields as read from server data and works out whether the entry is locked
 * against deletion. It also supplies a comparison over raw LitJson records that orders them by
 * sort_key from highest to lowest.
 */
using LitJson;

namespace Jalriren.VO
{
    public class MailVO
    {
        public static int KIND_PRIVATE      = 1;
        public static int KIND_GUILD        = 2;
        public static int KIND_SYSTEM       = 3;
        public static int KIND_ATTACHMENT   = 4;

        public int kind;
        public string attach_name;
        public int attach_num;
        public bool attach_recived;

        public int id;
        public uint sort_key;
        public int sender_player_id;
        public string sender_name;
        public string sender_face_name;
        public string reciever_name;

        public string subject; //件名
        public string body;    //本文

        public string send_timestamp;

        public bool important;  //重要メール
        public bool opened;     //開封済み
        public bool deletion_lock;  //削除ロック

        /// <summary>
        /// locked is true when the deletion lock flag is set, or when an attachment-kind mail still
        /// has an unclaimed attachment; e.g. kind 4 with attach_recived false gives true even
        /// without deletion_lock.
        /// </summary>
        public bool locked {
            get {
                bool b = false;
                if(deletion_lock || (kind == KIND_ATTACHMENT && !attach_recived)) {  //ロック済み  or  添付ファイル未受取
                    b = true;
                }
                return b;
            }
        }

        // 降順ソート用の比較演算子
		public static double sort_key_Descending(JsonData x, JsonData y)
		{
			// Returns 1 when x's key is smaller, so a sort using this puts larger keys first; e.g.
			// keys 5 and 9 give 1 for (5, 9), which places 9 ahead of 5.
			if ((int)x["sort_key"] < (int)y["sort_key"])
			{
				return 1;
			}
			else if ((int)x["sort_key"] > (int)y["sort_key"])
			{
				return -1;
			}
			else
			{
				return 0;
			}
		}
    }
}
