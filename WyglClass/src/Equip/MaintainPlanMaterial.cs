/*
 * Holds the material lines of a maintenance plan and reads and saves them.
 * MaintainPlanMaterialEntity is a plain holder for one line's ids, amount and balance.
 * MaintainPlanMaterial lists a plan's lines joined with material details and hands a serialized
 * batch of lines to a stored procedure for saving.
 */
using System.Data;
using BelleRia;
using BelleRia.Base;

namespace WyglClass.Equip
{
    public class MaintainPlanMaterialEntity
    {
        private long _ID;
        private long _MaintainPlanID;
        private long _MaterialID;
        private decimal _MaterialAmount;
        private decimal _MaterialBalance;
        
        public MaintainPlanMaterialEntity()
        { }

        public MaintainPlanMaterialEntity(long iD, long MaintainPlanID, long MaterialID, decimal MaterialAmount, decimal MaterialBalance)
        {
            _ID = iD;
            _MaintainPlanID = MaintainPlanID;
            _MaterialID = MaterialID;
            _MaterialAmount = MaterialAmount;
            _MaterialBalance = MaterialBalance;
        }

        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        public long MaintainPlanID
        {
            get { return _MaintainPlanID; }
            set { _MaintainPlanID = value; }
        }

        public long MaterialID
        {
            get { return _MaterialID; }
            set { _MaterialID = value; }
        }

        public decimal MaterialAmount
        {
            get { return _MaterialAmount; }
            set { _MaterialAmount = value; }
        }

        public decimal MaterialBalance
        {
            get { return _MaterialBalance; }
            set { _MaterialBalance = value; }
        }
    }


    public class MaintainPlanMaterial
    {


        /// <summary>
        /// The inner join to SH_Material leaves out lines with no matching material row and adds
        /// unit, code and name, ordered by line ID. with(nolock) reads without taking shared locks,
        /// so uncommitted changes can appear.
        /// </summary>
        public DataTable GetByMaintainPlanID(long planID)
        {
            string strSql = "SELECT a.*,b.Unit,b.MaterialCode,b.MaterialName FROM Wygl_Equip_MaintainPlanMaterial a with(nolock),SH_Material b with(nolock) where a.MaterialID=b.ID and a.MaintainPlanID= " + planID + " order by a.ID";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            return dt;
        }

        /// <summary>
        /// Passes the plan id and the whole save string, both as text, to the save procedure and
        /// returns only the numeric code from its ReturnCode.
        /// </summary>
        public int add(string saveStr, string MaintainPlanID)
        {
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@MaintainPlanID",System.Data.SqlDbType.NVarChar,-1,MaintainPlanID);
            parameters.addParameter("@SaveStr",System.Data.SqlDbType.VarChar,-1,saveStr);
            ReturnCode code=DataSource.RunProc("Wygl_Equip_MaintainPlanMaterial_Save",parameters);
            return code.Code;
        }
 

    }
}
