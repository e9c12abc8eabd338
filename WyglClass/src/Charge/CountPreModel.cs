/*
 * Carries the inputs of one fee-item amount calculation as plain settable properties with no
 * logic: the item and its formula, unit and custom prices, area bases, floor, and the rounding
 * setting.
 */
using BelleRia.Base;
using System;

namespace WyglClass.Charge
{
    public class CountPreModel
    {

        public Int64 ChargeItemID { get; set; }//费项ID
        public String Formula { get; set; }//公式
        public Decimal SinglePrice { get; set; }//单价
        public Decimal AppointPrice { get; set; }//自定义单价
        public Decimal ChargeArea { get; set; }//收费面积|计费底数
        public Decimal ChargeAreaSecond { get; set; }//第二计费底数
        public Decimal FloorSpace { get; set; }//占地面积/建筑面积除以2
        public Decimal GardenArea { get; set; }//花园面积
        public Int32 BelongFloor { get; set; }//所属楼层
        public Int32 RoundType { get; set; }//进行保留时的小数点位数
    }
}
