/*
 * One appraisal offer, with its candidate results, a code, a retry flag and the money it requires.
 */
using System.Collections.Generic;

namespace Jalriren.VO {
    public class AppraisementVO {
        public int id;
        public List<AppraisementResultItemVO> resultItemVOs = new List<AppraisementResultItemVO>();

        public int code;

        public bool retry_flg;

        public int required_money;

    }
}
