/*
 * Manages dummy-meter degree readings stored in Wygl_Charge_DummyMeterDegrees. It can query them
 * joined to their meter and house, update one through a stored procedure, delete by ID list or by
 * condition, and set or clear the IsClosing flag that marks a reading as checked. The session's
 * UserID decides the scope: any user other than "1" only reaches readings of houses linked to them
 * through crm_operatorhouse ancestor paths, while user "1" starts from an unrestricted "Where
 * 1=1". Both delete paths only touch rows with IsClosing=0, so a checked reading must go through
 * UnCheck before it can be removed.
 */
namespace WyglClass.Charge
{
    using BelleRia;
    using BelleRia.Base;
    using System;
    using System.Data;
    using System.Text.RegularExpressions;
    using System.Web;

    public class DummyMeterDegrees
    {
        public DummyMeterDegrees()
        {
        }

        /// <summary>
        /// Accepts only comma-separated runs of digits with optional whitespace: "12, 34,5" passes,
        /// while "12;34", an empty string and null fail. The ID-list methods call it before
        /// splicing ID into their IN ( ... ) clauses.
        /// </summary>
        private static bool IsIdList(string ID)
        {
            return (ID != null) && Regex.IsMatch(ID, @"^\s*\d+(\s*,\s*\d+)*\s*$");
        }

        public System.Data.DataTable DummyMeterDegreesQuery(string strWhere, int HouseID)
        {
            string strsql = string.Empty;
            // Negative house IDs are clamped to 0, which the HouseID > 0 test below treats as no
            // house filter.
            if (HouseID < 0)
            {
                HouseID = 0;
            }
            strsql = strsql + " Declare @HouseID varchar(200) \n Set @HouseID='" + HouseID + "' \n Declare @UserID BigInt \n Set @UserID=" + HttpContext.Current.Session["UserID"].ToString() + " \n" + "select a.id CID,a.*,b.DummyMetername,b.HouseNumber,y.housename,case when isnull(a.IsClosing,0)=1 then  '是' else '否' end IsClosingName \r\n" + "from Wygl_Charge_DummyMeterDegrees a  with (nolock) \r\n" + "left join Wygl_Charge_DummyMeter b  with (nolock) on a.DummyMeterID = b.ID  \r\n" + "left join CRM_HouseInfo y  with (nolock) on a.HouseID = y.ID \r\n";
            // For users other than "1", a row matches when the operator's AncestorID path contains
            // the house id, or when the house's own path (AncestorID + id + "|") contains the
            // operator's HouseID. This reaches houses both above and below the operator's assigned
            // node.
            if (!HttpContext.Current.Session["UserID"].ToString().Equals("1"))
            {
                strsql = strsql + " Left join crm_operatorhouse x  with (nolock) on x.AncestorID like '%|'+convert(varchar(20),y.id)+'|%'  \n  or y.AncestorID + convert(varchar(20),y.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%' \n where  x.operatorcode = @UserID \n";
            }
            else
            {
                strsql = strsql + " Where 1=1 ";
            }
            // Keeps the chosen house and its descendants by looking for "|HouseID|" inside the
            // house's full path. For HouseID 7, both "|1|7|" and "|1|7|12|" match.
            if (HouseID > 0)
            {
                strsql = strsql + " And (y.ancestorid + convert(varchar(20),y.id ) + '|'  like  '%|'+@HouseID+'|%' ) \n";
            }
            if ((strWhere != null) && !strWhere.Equals(""))
            {
                strsql = strsql + strWhere;
            }
            strsql = strsql + " Order By b.orderid,a.shouldchargedate desc  ";
            DataTable ReturnValue = new DataTable();
            System.Data.DataTable ReturnValue1 = ReturnValue;
            // DataSource.Query fills the table in place; its ReturnCode is not checked here, so
            // callers only receive the table.
            DataSource.Query(strsql, null, ReturnValue1);
            return ReturnValue1;
        }

        /// <summary>
        /// Sends the edited dates as varchar(10) strings, and the degree, price and sum as
        /// decimals, to Charge_Calc_DummyMeterDegreesUpdate and returns that procedure's
        /// ReturnCode. Any exception becomes Code -999, with the message passed through
        /// GetReplacedMessage.
        /// </summary>
        public ReturnCode DummyMeterDegreesUpdate(long ID, string CalcStartDate, string CalcEndDate, string ShouldChargeDate, double CurrentUsedDegree, double CurrentPrice, double CurrentChargeSum, string Remark)
        {
            ReturnCode ReturnValue = new ReturnCode();
            try
            {
                ParameterList myParameterList = new ParameterList();
                myParameterList.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, ID);
                myParameterList.addParameter("@CalcStartDate", System.Data.SqlDbType.VarChar, 10, CalcStartDate);
                myParameterList.addParameter("@CalcEndDate", System.Data.SqlDbType.VarChar, 10, CalcEndDate);
                myParameterList.addParameter("@ShouldChargeDate", System.Data.SqlDbType.VarChar, 10, ShouldChargeDate);
                myParameterList.addParameter("@CurrentUsedDegree", System.Data.SqlDbType.Decimal, 0, CurrentUsedDegree);
                myParameterList.addParameter("@CurrentPrice", System.Data.SqlDbType.Decimal, 0, CurrentPrice);
                myParameterList.addParameter("@CurrentChargeSum", System.Data.SqlDbType.Decimal, 0, CurrentChargeSum);
                myParameterList.addParameter("@Remark", System.Data.SqlDbType.VarChar, 250, Remark);
                ReturnValue = DataSource.RunProc("Charge_Calc_DummyMeterDegreesUpdate", myParameterList);
                myParameterList.clareParameters();
            }
            catch (Exception Err)
            {
                ReturnValue.Summary = new PublicFrame().GetReplacedMessage(Err.Message);
                ReturnValue.Code = -999;
            }
            return ReturnValue;
        }

        public ReturnCode DummyMeterDegreesDeleteByID(string ID)
        {
            ReturnCode ReturnValue = new ReturnCode();
            try
            {
                if (!IsIdList(ID))
                {
                    throw new Exception("ID参数无效");
                }
                // One batch both probes and deletes: the SELECT returns one row per unclosed
                // matching reading before the DELETE runs, so the filled table shows whether
                // anything was deletable.
                string strsql = "SELECT 1 FROM Wygl_Charge_DummyMeterDegrees  with (nolock) where IsClosing=0 AND ID IN ( " + ID + " )  delete Wygl_Charge_DummyMeterDegrees from  Wygl_Charge_DummyMeterDegrees where IsClosing=0 AND ID IN ( " + ID + " ) ";
                DataTable dt = new DataTable();
                ReturnValue = DataSource.Query(strsql, null, dt);
                // No rows means every listed ID was already closed or absent, which is reported as
                // Code -1210. For IDs "3,4" where both have IsClosing=1, nothing is deleted and
                // this branch runs.
                if ((dt != null) && (dt.Rows.Count <= 0))
                {
                    ReturnValue.Summary = "虚拟表用量已经审核，不能删除";
                    ReturnValue.Code = -1210;
                }
            }
            catch (Exception Err)
            {
                ReturnValue.Summary = new PublicFrame().GetReplacedMessage(Err.Message);
                ReturnValue.Code = -999;
            }
            return ReturnValue;
        }

        /// <summary>
        /// Uses the same house and operator scoping as DummyMeterDegreesQuery, but issues a DELETE,
        /// and both branches add a.IsClosing=0. strWhere is appended after the scoping and must
        /// begin with a connector.
        /// </summary>
        public ReturnCode DummyMeterDegreesDeleteByCondition(string strWhere, int HouseID)
        {
            ReturnCode ReturnValue = new ReturnCode();
            try
            {
                string strsql = string.Empty;
                if (HouseID < 0)
                {
                    HouseID = 0;
                }
                // Alias a is the delete target; the joins to meter and house exist only so the
                // scoping and house filters can be evaluated.
                strsql = strsql + " Declare @HouseID varchar(200) \n Set @HouseID='" + HouseID + "' \n Declare @UserID BigInt \n Set @UserID=" + HttpContext.Current.Session["UserID"].ToString() + " \n" + " delete  Wygl_Charge_DummyMeterDegrees from Wygl_Charge_DummyMeterDegrees a \r\n" + "left join Wygl_Charge_DummyMeter b on a.DummyMeterID = b.ID  \r\n" + "left join CRM_HouseInfo y on a.HouseID = y.ID \r\n";
                if (!HttpContext.Current.Session["UserID"].ToString().Equals("1"))
                {
                    strsql = strsql + " Left join crm_operatorhouse x on x.AncestorID like '%|'+convert(varchar(20),y.id)+'|%'  \n  or y.AncestorID + convert(varchar(20),y.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%' \n where  x.operatorcode = @UserID AND a.IsClosing=0 \n";
                }
                else
                {
                    strsql = strsql + " Where 1=1 AND a.IsClosing=0 ";
                }
                if (HouseID > 0)
                {
                    strsql = strsql + " And (y.ancestorid + convert(varchar(20),y.id ) + '|'  like  '%|'+@HouseID+'|%' ) \n";
                }
                if ((strWhere != null) && !strWhere.Equals(""))
                {
                    strsql = strsql + strWhere;
                }
                ReturnValue = DataSource.Execute(strsql, null);
            }
            catch (Exception Err)
            {
                ReturnValue.Summary = new PublicFrame().GetReplacedMessage(Err.Message);
                ReturnValue.Code = -999;
            }
            return ReturnValue;
        }

        public string Check(string ID)
        {
            string ReturnValue = "1";
            try
            {
                if (!IsIdList(ID))
                {
                    throw new Exception("ID参数无效");
                }
                string sql = " exec Charge_Calc_DummyMeter_Update @DummyMeterDegreeID='" + ID + "',@Flag=1 \r\nUPDATE Wygl_Charge_DummyMeterDegrees SET IsClosing=1 WHERE IsClosing=0 AND ID IN(" + ID + ") \r\n";
                ReturnCode ret = DataSource.Execute(sql, null);
                // A non-positive ReturnCode is turned into an exception so it reaches the caller
                // through the same message path as the validation error.
                if (ret.Code > 0)
                {
                }
                else
                {
                    throw new Exception(ret.Summary);
                }
            }
            catch (Exception Err)
            {
                ReturnValue = new PublicFrame().GetReplacedMessage(Err.Message);
            }
            return ReturnValue;
        }

        public string UnCheck(string ID)
        {
            string ReturnValue = "1";
            try
            {
                if (!IsIdList(ID))
                {
                    throw new Exception("ID参数无效");
                }
                string strSql = "if exists (select 1 from Wygl_Charge_DummyMeterDegrees a \r\ninner join wygl_charge_customerchargedetail b  \r\non  b.DummyMeterID = a.DummyMeterID  \r\nand b.CalcStartDate = a.CalcStartDate and b.CalcEndDate = a.CalcEndDate \r\nWHERE a.ID IN(" + ID + ")  )\r\nbegin \r\n     select 1\r\nend\r\nelse\r\nbegin \r\n     UPDATE Wygl_Charge_DummyMeterDegrees SET IsClosing=0 WHERE ID IN(" + ID + ") AND  IsClosing=1 \r\n      exec Charge_Calc_DummyMeter_Update @DummyMeterDegreeID='" + ID + "',@Flag=2 \r\nend\r\n";
                DataTable tb = new DataTable();
                ReturnCode ret = DataSource.Query(strSql, null, tb);
                // A returned row is the apportioned-charge signal from the IF branch; it is tested
                // before the ReturnCode so that case is reported with its own message.
                if ((tb != null) && (tb.Rows.Count > 0))
                {
                    throw new Exception("存在已经分摊的虚拟表费用，不允许反审核！");
                }
                if (ret.Code > 0)
                {
                }
                else
                {
                    throw new Exception(ret.Summary);
                }
            }
            catch (Exception Err)
            {
                ReturnValue = new PublicFrame().GetReplacedMessage(Err.Message);
            }
            return ReturnValue;
        }
    }
}
