/*
 * Describes one skill-board panel, linked to its parent panel through parent_code, with
 * passive_kind holding one of the PASSIVE_KIND values. Those values are static fields rather than
 * constants, so they cannot serve as switch case labels.
 */
namespace Jalriren.VO
{
    public class PassiveTreeVO
    {
        public static int PASSIVE_KIND_ABILITY = 1;
        public static int PASSIVE_KIND_STATUS = 2;
        public static int PASSIVE_KIND_PROFESSION = 3;

        public int code; //パッシブツリー（スキルボード一つのパネル）のコード
        public int page; //ページ
        public int pattern; //パターン
        public int position; //ポジション
        public bool start; //スタート地点か
        public bool obtained; //習得済みか
        public int parent_code; //親コード
        public int passive_unit_type; //所有ユニットのタイプ
        public int passive_kind; //パッシブの種類
        public string passive_name; //パッシブ名
        public string passive_description; //パッシブの説明文
        public bool parent_obtained; //親ノードのパッシブを取得済みか(ユニット毎の習得済みかではなく、プレイヤーの習得済みか)

    }

}
