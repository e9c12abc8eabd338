/*
 * Stores reminder schedules in Project_Remind, each linked to a business record through CID.
 * Inserts and updates add column values to the shared Parameters collection and run them through
 * submit; getID maps a CID back to the row ID. add leaves blank values out entirely, whereas the
 * full update queues explicit nulls for them, so the two treat an empty string differently.
 */
using System;
using System.Data;
using BelleRia;
using BelleRia.Base;

namespace ProjectManagerLib
{
    public class Remind : BusinessBase
    {
        public Remind()
            : base("Project_Remind")
        {
        }

        /// <summary>
        /// 根据业务Id获取ID
        /// </summary>
        /// <param name="CID"></param>
        /// <returns></returns>
        public long getID(string CID)
        {
            // When several rows share a CID, the first row returned gives the ID; no match gives
            // 0.
            string sql = "Select * From Project_Remind Where CID=@CID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@CID", System.Data.SqlDbType.VarChar, 50, CID);
            DataTable dr = new DataTable();
            DataSource.Query(sql, pl, dr);
            if (dr.Rows.Count > 0)
            {
                return PublicFuction.CNullToInt64(dr.Rows[0]["ID"]);
            }

            return 0;
        }

        /// <summary>
        /// 添加提醒信息
        /// </summary>
        /// <param name="CID"></param>
        /// <param name="RemindTime"></param>
        /// <param name="RemindType"></param>
        /// <param name="TypeNumber1"></param>
        /// <param name="TypeNumber2"></param>
        /// <param name="TypeString1"></param>
        /// <param name="TypeString2"></param>
        /// <param name="RemindBeginDate"></param>
        /// <param name="RemindEndType"></param>
        /// <param name="EndTypeNumber1"></param>
        /// <param name="EndTypeDate1"></param>
        /// <returns></returns>
        public long add(string CID, string RemindTime, string RemindType, string TypeNumber1, string TypeNumber2, string TypeString1, string TypeString2,
                        string RemindBeginDate, string RemindEndType, string EndTypeNumber1, string EndTypeDate1)
        {

            long Id = getMaxBusinessId() + 1;

            if (CID != null && !CID.Equals(""))
            {
                Parameters.addParameter("@CID", CID);
            }

            // RemindTime and RemindType are only null-checked, so an empty string is still
            // written. The other fields skip both null and empty values.
            if (RemindTime != null)
            {
                Parameters.addParameter("@RemindTime", RemindTime);
            }

            if (RemindType != null)
            {
                Parameters.addParameter("@RemindType", RemindType);
            }

            if (TypeNumber1 != null && !TypeNumber1.Equals(""))
            {
                Parameters.addParameter("@TypeNumber1", TypeNumber1);
            }

            if (TypeNumber2 != null && !TypeNumber2.Equals(""))
            {
                Parameters.addParameter("@TypeNumber2", TypeNumber2);
            }

            if (TypeString1 != null && !TypeString1.Equals(""))
            {
                Parameters.addParameter("@TypeString1", TypeString1);
            }

            if (TypeString2 != null && !TypeString2.Equals(""))
            {
                Parameters.addParameter("@TypeString2", TypeString2);
            }

            if (RemindBeginDate != null && !RemindBeginDate.Equals(""))
            {
                Parameters.addParameter("@RemindBeginDate", RemindBeginDate);
            }

            if (RemindEndType != null && !RemindEndType.Equals(""))
            {
                Parameters.addParameter("@RemindEndType", RemindEndType);
            }

            if (EndTypeNumber1 != null && !EndTypeNumber1.Equals(""))
            {
                Parameters.addParameter("@EndTypeNumber1", EndTypeNumber1);
            }

            if (EndTypeDate1 != null && !EndTypeDate1.Equals(""))
            {
                Parameters.addParameter("@EndTypeDate1", EndTypeDate1);
            }

            long nRet = 0;

            nRet = submit(OperatorType.Add,LoggerType.Add);

            // When submit returns zero or more, the method returns getMaxBusinessId()+1 as read
            // before the insert. A negative submit result is returned unchanged.
            if (nRet >= 0)
            {
                nRet = Id;
            }

            return nRet;
        }

        /// <summary>
        /// 更新提醒信息
        /// </summary>
        /// <param name="CID"></param>
        /// <param name="RemindTime"></param>
        /// <param name="RemindType"></param>
        /// <param name="TypeNumber1"></param>
        /// <param name="TypeNumber2"></param>
        /// <param name="TypeString1"></param>
        /// <param name="TypeString2"></param>
        /// <param name="RemindBeginDate"></param>
        /// <param name="RemindEndType"></param>
        /// <param name="EndTypeNumber1"></param>
        /// <param name="EndTypeDate1"></param>
        /// <param name="ID"></param>
        /// <returns></returns>
        public long update(string CID, string RemindTime, string RemindType, string TypeNumber1, string TypeNumber2, string TypeString1, string TypeString2,
                        string RemindBeginDate, string RemindEndType, string EndTypeNumber1, string EndTypeDate1, string ID)
        {
            if (CID != null && !CID.Equals(""))
            {
                Parameters.addParameter("@CID", CID);
            }

            if (RemindTime != null)
            {
                Parameters.addParameter("@RemindTime", RemindTime);
            }

            if (RemindType != null)
            {
                Parameters.addParameter("@RemindType", RemindType);
            }

            // Unlike add, a null or empty value queues an explicit null for the column instead of
            // leaving it out; the same pattern applies to every optional field below. CID is still
            // only set when non-empty, and RemindTime and RemindType only when non-null.
            if (TypeNumber1 != null && !TypeNumber1.Equals(""))
            {
                Parameters.addParameter("@TypeNumber1", TypeNumber1);
            }
            else
            {
                Parameters.addParameter("@TypeNumber1", null);
            }

            if (TypeNumber2 != null && !TypeNumber2.Equals(""))
            {
                Parameters.addParameter("@TypeNumber2", TypeNumber2);
            }
            else
            {
                Parameters.addParameter("@TypeNumber2", null);
            }

            if (TypeString1 != null && !TypeString1.Equals(""))
            {
                Parameters.addParameter("@TypeString1", TypeString1);
            }
            else
            {
                Parameters.addParameter("@TypeString1", null);
            }

            if (TypeString2 != null && !TypeString2.Equals(""))
            {
                Parameters.addParameter("@TypeString2", TypeString2);
            }
            else
            {
                Parameters.addParameter("@TypeString2", null);
            }

            if (RemindBeginDate != null && !RemindBeginDate.Equals(""))
            {
                Parameters.addParameter("@RemindBeginDate", RemindBeginDate);
            }
            else
            {
                Parameters.addParameter("@RemindBeginDate", null);
            }

            if (RemindEndType != null && !RemindEndType.Equals(""))
            {
                Parameters.addParameter("@RemindEndType", RemindEndType);
            }
            else
            {
                Parameters.addParameter("@RemindEndType", null);
            }

            if (EndTypeNumber1 != null && !EndTypeNumber1.Equals(""))
            {
                Parameters.addParameter("@EndTypeNumber1", EndTypeNumber1);
            }
            else
            {
                Parameters.addParameter("@EndTypeNumber1", null);
            }

            if (EndTypeDate1 != null && !EndTypeDate1.Equals(""))
            {
                Parameters.addParameter("@EndTypeDate1", EndTypeDate1);
            }
            else
            {
                Parameters.addParameter("@EndTypeDate1", null);
            }

            // A non-numeric or out-of-range ID throws from NumericId before the condition is
            // added.
            Parameters.addConditions("AND", "ID=" + NumericId(ID));
            return submit(OperatorType.Update,LoggerType.Add);
        }

        /// <summary>
        /// 更新提醒信息 简化版 只需要提供CID和要更新的ID
        /// </summary>
        /// <param name="CID"></param>
        /// <param name="ID"></param>
        /// <returns></returns>
        public long update(string CID, string ID)
        {
            // Changes only CID. A null or empty CID queues no value at all, leaving just the ID
            // condition for submit.
            if (CID != null && !CID.Equals(""))
            {
                Parameters.addParameter("@CID", CID);
            }           


            Parameters.addConditions("AND", "ID=" + NumericId(ID));
            return submit(OperatorType.Update, LoggerType.Add);
        }

        /// <summary>
        /// Unlike the other writes in this class, submit is called here without a logger type.
        /// </summary>
        public int delete(string Id)
        {
            Parameters.addConditions("AND", "ID=" + NumericId(Id));

            return submit(OperatorType.Delete);
        }

        /// <summary>
        /// Same normalization as in PerPlanning: " +007 " becomes "7", and null, non-numeric or
        /// out-of-range text throws.
        /// </summary>
        private static string NumericId(string value)
        {
            return long.Parse(value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture)
                .ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
