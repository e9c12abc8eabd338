/*
 * Plain data holder for one material line of a maintenance plan: the plan and material it belongs
 * to, and two decimal quantities. The constructor only copies its five arguments into the backing
 * fields, and each property reads and writes its own field without checks, so nothing here keeps
 * the amount and the balance consistent with each other.
 */
using System.Data.SqlClient;
using BelleRia.Base;
using BelleRia;

namespace WyglClass.Build
{
    /// <summary>
    /// 维修计划物料用料表实体类
    /// </summary>
    public class MaintainPlanMaterialEntity
    {
        private long _ID;
        private long _MaintainPlanID;
        private long _MaterialID;
        /// <summary>
        /// decimal keeps quantities exact in base ten, so 0.1 plus 0.2 is exactly 0.3.
        /// </summary>
        private decimal _MaterialAmount;
        private decimal _MaterialBalance;
        public MaintainPlanMaterialEntity()
        { }
        public MaintainPlanMaterialEntity(
            long iD,
            long MaintainPlanID,
            long MaterialID,
            decimal MaterialAmount,
            decimal MaterialBalance
        )
        {
            this._ID = iD;
            this._MaintainPlanID = MaintainPlanID;
            this._MaterialID = MaterialID;
            this._MaterialAmount = MaterialAmount;
            this._MaterialBalance = MaterialBalance;
        }

        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        public long MaintainPlanID
        {
            set { _MaintainPlanID = value; }
            get { return _MaintainPlanID; }
        }
        public long MaterialID
        {
            set { _MaterialID = value; }
            get { return _MaterialID; }
        }
        public decimal MaterialAmount
        {
            set { _MaterialAmount = value; }
            get { return _MaterialAmount; }
        }
        public decimal MaterialBalance
        {
            set { _MaterialBalance = value; }
            get { return _MaterialBalance; }
        }
    }
}
