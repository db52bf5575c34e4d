/*
 * Groups producible equipment into six lists by slot: weapons, shields, armor, arms, lower parts
 * and accessories. Each list starts empty, so callers can add to it without null checks.
 */
using System.Collections.Generic;
using LitJson;

namespace Jalriren.VO
{
    public class ProductionVO
    {
        public List<EquipmentVO> weaponVOs = new List<EquipmentVO>();
        public List<EquipmentVO> shieldVOs = new List<EquipmentVO>();
        public List<EquipmentVO> armorVOs = new List<EquipmentVO>();
        public List<EquipmentVO> armVOs = new List<EquipmentVO>();
        public List<EquipmentVO> lowerPartVOs = new List<EquipmentVO>();
        public List<EquipmentVO> accessoryVOs = new List<EquipmentVO>();
    }
}
