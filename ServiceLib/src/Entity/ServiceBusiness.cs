/*
 * Works out whether a service case has both treatment-link records it needs to count as done.
 * ServiceBusiness keeps the case number as a string. GetTreatmentLink checks that the number is a
 * positive integer, then runs one SQL batch whose single IsDone value, '1' or '0', comes back
 * through the ref argument. ServiceBusinessIsDone is a holder named after that column.
 */
using System;
using System.Linq;
using BelleRia;
using BelleRia.Base;
using System.Data;
using Newtonsoft.Json.Linq;

namespace ServiceLib.Entity
{
    #region ServiceBusiness
    /// <summary>
    /// 根据业务ID获取是否满足治疗和改正、跟踪链条
    /// </summary>
    public class ServiceBusiness
    {
        #region Property
        private string _serviceid = "";
        /// <summary>
        /// 服务事务编号
        /// </summary>
        public string ServiceID
        {
            get { return _serviceid; }
            set { _serviceid = value; }
        }
        #endregion
        #region 满足治疗和改正、跟踪链条
        /// <summary>
        /// 返回是否满足治疗和改正、跟踪链条(1-满足 0-不满足)
        /// </summary>
        /// <param name="result">输出：1-满足 0-不满足</param>
        /// <returns>ReturnCode</returns>
        public ReturnCode GetTreatmentLink(ref int result)
        {
            ReturnCode rc = new ReturnCode();
            // Each invalid input sets result to 0 and Code to -1 with the same message. That
            // covers empty text, text Convert.ToInt32 cannot parse (for example "abc", or
            // "3000000000", which overflows Int32), and zero or negative numbers.
            if (string.IsNullOrEmpty(this.ServiceID))
            {
                result = 0;
                rc.Code = -1;
                rc.Message = "BusinessID有误";
                return rc;
            }
            else
            {
                try
                {
                    int businessid = Convert.ToInt32(this.ServiceID);
                    if (businessid <= 0)
                    {
                        result = 0;
                        rc.Code = -1;
                        rc.Message = "BusinessID有误";
                        return rc;
                    }
                }
                catch (Exception)
                {
                    result = 0;
                    rc.Code = -1;
                    rc.Message = "BusinessID有误";
                    return rc;
                }
                // @num starts at 2, so the answer is '1' whenever the gate fails: the
                // System_ParamValue setting is not '2', or the case is not style 'W' at a step
                // whose comma-separated InterfaceID holds the element 1. When the gate passes,
                // @num restarts at 0 and gains one for a TreatmentLink '1' record and one for a
                // '2' record. Only both together give '1'; a case with just a '1' record yields
                // '0'.
                string strSQL = "declare @num int =2; \n" +
                                "IF EXISTS(SELECT 1 FROM System_ParamValue WHERE ParamTypeID='60200016' AND ParamValueID=6 and ParamValue='2') \n"+
                                "AND EXISTS( SELECT 1 FROM\tSR_Services A left join SR_ServiceType c   WITH(NOLOCK) on a.ServiceTypeID=c.ServiceTypeID  \n"+
                                "inner join  WF_MainProgress main on a.id\t=main.BUSINESSid      \n" +
                                "inner join  WF_SubProgress_View ws on main.ProgressID=ws.ProgressID \n" +
                                "inner join WF_FlowStep wf on wf.FlowID=ws.FlowID and wf.StepID=ws.StepID and wf.FlowID=a.FlowID   \n" +
                                "WHERE  C.StyleID='W'  and  (wf.InterfaceID like '%,1,%' or wf.InterfaceID like '%,1' or wf.InterfaceID like '1,%' or wf.InterfaceID = '1')  AND A.ID="+this.ServiceID+") \n"+
                                "BEGIN \n" +
                                "select @num=0; \n" +
                                "if exists(select 1 from SR_Services_FollowAndFeedback where BusinessID=" + this.ServiceID + " and TreatmentLink='1') \n" +
                                "begin  \n" +
                                "   select @num=@num+1; \n" +
                                "end \n" +
                                "if exists(select 1 from SR_Services_FollowAndFeedback where BusinessID=" + this.ServiceID + " and TreatmentLink='2') \n" +
                                "begin  \n" +
                                "    select @num=@num+1; \n" +
                                "end \n" +
                                "END \n" +
                                "select case when @num>=2 then '1' else '0' end as IsDone";
                DataTable tbl = new DataTable();
                rc = DataSource.Query(strSQL, null, tbl);
                // A failed query or an empty table sets result to 0, but the query's ReturnCode is
                // still returned unchanged.
                if (rc != null && rc.Code > 0 && tbl != null && tbl.Rows.Count > 0)
                {
                    rc.Message = "处理成功";
                    result = PublicFuction.CNullToInt(tbl.Rows[0][0]);
                }
                else
                {
                    result = 0;
                }
                return rc;
            }
        }
        #endregion
    }
    /// <summary>
    /// 实体
    /// </summary>
    public class ServiceBusinessIsDone
    {
        /// <summary>
        /// Single IsDone value, named like the column that GetTreatmentLink's query selects.
        /// </summary>
        private int _isdone = 0;
        public int IsDone
        {
            get { return _isdone; }
            set { _isdone = value; }
        }
    }
    #endregion
}
