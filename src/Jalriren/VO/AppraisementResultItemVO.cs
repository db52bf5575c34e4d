/*
 * Wraps one possible appraisal result, which is either an item or a piece of equipment. Code, name
 * and icon path are read from whichever reference is set, and itemVO wins when both are set. The
 * class also carries an expectation value and an enchant range.
 */
using System;

namespace Jalriren.VO {
    public class AppraisementResultItemVO {
        public ItemVO itemVO;

        public EquipmentVO equipmentVO;

        public Double expectation;

        /// <summary>
        /// Returns -1 when neither reference is set.
        /// </summary>
        public int code {
            get {
                int code = -1;

                if (itemVO != null) {
                    code = itemVO.code;
                } else if (equipmentVO != null){
                    code = equipmentVO.code;
                }

                return code;
            }
        }

        /// <summary>
        /// Returns an empty string when neither reference is set; icon_path follows the same rule.
        /// </summary>
        public string name {
            get {
                string name = "";

                if (itemVO != null) {
                    name = itemVO.name;
                } else if (equipmentVO != null){
                    name = equipmentVO.name;
                }

                return name;
            }
        }

        public string icon_path {
            get {
                string icon_path = "";

                if (itemVO != null) {
                    icon_path = itemVO.icon_path;
                } else if (equipmentVO != null){
                    icon_path = equipmentVO.icon_path;
                }

                return icon_path;
            }
        }

        /// <summary>
        /// True only when there is equipment and no item, and only for equipment types 1, 2 and 6.
        /// An item result always gives false.
        /// </summary>
        public bool enchanted {
            get {
                if (itemVO == null && equipmentVO != null) {
                    switch (equipmentVO.type) {
                        case 1 :
                        case 2 :
                        case 6 :
                            return true;
                        default:
                            return false;
                    }
                }
                return false;
            }
        }

        public int lower_enchant_range;
        public int max_enchant_range;
    }
}
