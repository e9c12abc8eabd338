/*
 * Records the stages of call-center calls and looks up the location of a phone number for the
 * CRM_CallInOut business object. StartDCS, PickUpDCS and EndDCS all run the stored procedure
 * CallCenter_CallDCS. They differ only in the @Flag value and the columns they send, and StartDCS
 * also reads back the first cell the procedure returns as a long. GetPhoneCityDCS turns a number
 * into a lookup key and queries CRM_Phone2City. EditRecordTimeByCallIdDCS rewrites a call's begin
 * and end times through its own procedure. PickUpDCS and EndDCS take the user from the ASP.NET
 * session, while StartDCS uses SystemUsers.UserID.
 */
using System;
using System.Data;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;
using System.Web;
using System.Web.SessionState;

namespace ServiceLib.CallCenter
{
    /// <summary>
    /// Call-stage writer and phone lookup, bound to "CRM_CallInOut" through the BusinessBase
    /// constructor.
    /// </summary>
    public class CallInOutDCS : BusinessBase
    {
        public CallInOutDCS()
            : base("CRM_CallInOut")
        {
        }

        /// <summary>
        /// 写入去电记录
        /// </summary>
        /// <param name="LogID">咨询关注主键ID</param>
        /// <param name="EndTime">通话时间</param>
        /// <param name="CallsheetId">选中选中的呼叫单据ID</param>
        /// <param name="RecordFileName">录制文件名，一般为本地电脑路径</param>
        /// <returns></returns>
        public ReturnCode EndDCS(string LogID, string EndTime, string RecordFileName, string CallsheetId,string PickUpTime,long FileID)
        {
            // Any exception is caught and replaced by a newly constructed ReturnCode, so callers
            // learn of a failure only from the returned code. That includes a missing "UserID"
            // session entry, whose ToString throws.
            try
            {
                ParameterList cmdParams = new ParameterList();
                // HttpContext.Current is null outside a web request, so a call made there also
                // ends in the catch.
                cmdParams.addParameter("@UserID", SqlDbType.BigInt, 0, System.Web.HttpContext.Current.Session["UserID"].ToString());///用户ID
                cmdParams.addParameter("@LogID", SqlDbType.VarChar, 500, LogID);////咨询关注主键ID
                cmdParams.addParameter("@Flag", SqlDbType.BigInt, 0, "3");///用于区分不同的调用部分（1，去电开始调用，2，接听电话调用，3、去电结束调用，4、接听电话调用）
                cmdParams.addParameter("@EndTime", SqlDbType.VarChar, 500, EndTime);///通话时间
                cmdParams.addParameter("@RecordFileName", SqlDbType.VarChar, 500, RecordFileName);///录音文件名
                cmdParams.addParameter("@CallsheetId", SqlDbType.VarChar, 500, CallsheetId);///选择的呼叫单据ID
                cmdParams.addParameter("@PickUpTime", SqlDbType.VarChar, 500, PickUpTime);////接听时间
                cmdParams.addParameter("@FileID", SqlDbType.BigInt, 0, FileID);////录音文件表ID
                // Flag 3 selects the end-of-call branch of the shared procedure, and the
                // procedure's ReturnCode is returned unchanged.
                return DataSource.RunProc("CallCenter_CallDCS", cmdParams);///执行存储过程
            }
            catch
            {
                return new ReturnCode();
            }
        }


        /// <summary>
        /// 接听录音入口ID
        /// </summary>
        ///  <param name="LogID">咨询关注主键ID</param>
        ///  <param name="CallsheetId">呼叫单Id</param>
        /// <param name="RecordFileName">录制文件名</param>
        /// <returns></returns>
        public ReturnCode PickUpDCS(string LogID, string CallsheetId, string RecordFileName)
        {
            // Same error handling as EndDCS. Flag 2 sends only the log, call sheet and recording
            // name, with no times or file ID.
            try
            {
                ParameterList cmdParams = new ParameterList();
                cmdParams.addParameter("@UserID", SqlDbType.BigInt, 0, System.Web.HttpContext.Current.Session["UserID"].ToString());///操作人ID
                cmdParams.addParameter("@LogID", SqlDbType.VarChar, 500, LogID);//咨询关注主键ID
                cmdParams.addParameter("@Flag", SqlDbType.BigInt, 0, "2");///用于区分不同的调用部分（1，去电开始调用，2，接听电话调用，3、去电结束调用，4、接听电话调用）
                cmdParams.addParameter("@CallsheetId", SqlDbType.VarChar, 200, CallsheetId); ///呼叫单据ID
                cmdParams.addParameter("@RecordFileName", SqlDbType.VarChar, 500, RecordFileName);///录音文件名
                return DataSource.RunProc("CallCenter_CallDCS", cmdParams);///执行存储过程
            }
            catch
            {
                return new ReturnCode();
            }
        }


        /// <summary>
        /// 根据电话号码获取区号或城市
        /// 以0开头的按区号查询，其他按号段查询
        /// </summary>
        /// <param name="phone">电话号码</param>
        /// <param name="type">true 返回区号，false 返回城市名</param>
        /// <returns></returns>
        public string GetPhoneCityDCS(string phone, bool type)
        {
            // Nothing here catches exceptions, so a null phone throws at StartsWith and any
            // database error reaches the caller.
            string city = "";
            string strSql = string.Empty;
            // A number not starting with 0 is matched against PhoneNum by its first seven
            // characters, so 13812345678 becomes 1381234. Shorter numbers are used whole.
            if (!phone.StartsWith("0"))
            {
                if (phone.Length >= 7)
                    phone = phone.Substring(0, 7);
                // type chooses which column the query selects, and the same flag later chooses
                // which column is read back.
                if (type)
                    strSql = "select DISTINCT AreaCode from CRM_Phone2City with(nolock) where PhoneNum =@PhoneNum";
                else
                    strSql = "select DISTINCT CityName from CRM_Phone2City with(nolock) where PhoneNum =@PhoneNum";
            }
            else
            {
                // A number starting with 0 is cut to an area code and matched against AreaCode.
                // Prefixes 01 and 02 keep three characters, so 01012345678 becomes 010. Any other
                // 0 prefix keeps four, so 07551234567 becomes 0755.
                if (phone.Length >= 3)
                {
                    if (phone.StartsWith("02") || phone.StartsWith("01"))
                    {
                        phone = phone.Substring(0, 3);
                    }
                    else
                    {
                        phone = phone.Substring(0, 4);
                    }
                }
                if (type)
                    strSql = "select DISTINCT AreaCode from CRM_Phone2City with(nolock) where AreaCode=@PhoneNum";
                else
                    strSql = "select DISTINCT CityName from CRM_Phone2City with(nolock) where AreaCode=@PhoneNum";
            }
            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            // The parameter size equals the trimmed length, so the key is passed at full length.
            pl.addParameter("@PhoneNum", SqlDbType.VarChar, phone.Length, phone);
            DataSource.Query(strSql, pl, dt);
            // DISTINCT can still return several rows when one key maps to several values, and only
            // the first row is used. With no rows the method returns the empty string it started
            // with.
            if (type)
            {
                if (dt != null && dt.Rows.Count > 0)
                {
                    city = dt.Rows[0]["AreaCode"].ToString();
                }
            }
            else
            {
                if (dt != null && dt.Rows.Count > 0)
                {
                    city = dt.Rows[0]["CityName"].ToString();
                }
            }
            return city;
        }

        /// <summary>
        /// 根据CallId修改开始结束时间
        /// </summary>
        /// <param name="CallId">通话Id</param>
        /// <param name="BeginTime">开始时间</param>
        /// <param name="EndTime">结束时间</param>
        /// <returns></returns>
        public ReturnCode EditRecordTimeByCallIdDCS(string CallId, string BeginTime, string EndTime)
        {
            ParameterList cmdParams = new ParameterList();
            cmdParams.addParameter("@CallId", SqlDbType.VarChar, 100, CallId);
            cmdParams.addParameter("@BeginTime", SqlDbType.VarChar, 100, BeginTime);
            cmdParams.addParameter("@EndTime", SqlDbType.VarChar, 100, EndTime);
            // No try block here, so database exceptions reach the caller.
            ReturnCode returnCode = DataSource.RunProc("SR_EditCallInOutRecordTimeDCS", cmdParams); //执行存储过程
            // Code -100 gets a summary saying the recording id is empty. Any other code keeps the
            // summary the procedure set.
            if (returnCode.Code == -100) returnCode.Summary = "录音id为空";
            return returnCode;
        }


        //获取录音业务数据ID
        public long StartDCS(string LogID, string CallerNum, string StartTime, string CallsheetId, int CallerType, string RecordFileName, string Guid, string PhoneNum)
        {
            // Unlike the other stage methods, this has no try block and takes the user from
            // SystemUsers.UserID instead of the session.
            ParameterList cmdParams = new ParameterList();
            cmdParams.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);///操作人员
            cmdParams.addParameter("@LogID", SqlDbType.VarChar, 500, LogID);//咨询关注主键ID
            cmdParams.addParameter("@Flag", SqlDbType.BigInt, 8, "1");///用于区分不同的调用部分（1，去电开始调用，2，接听电话调用，3、去电结束调用，4、接听电话调用）
            cmdParams.addParameter("@CallerNum", SqlDbType.VarChar, 200, CallerNum);//去电号码
            cmdParams.addParameter("@StartTime", SqlDbType.VarChar, 200, StartTime);///去电时间
            cmdParams.addParameter("@CallsheetId", SqlDbType.VarChar, 200, CallsheetId); ///去电呼叫单ID
            cmdParams.addParameter("@CallerType", SqlDbType.Int, 8, CallerType); ///去电类型1客户调用，2，客服调用， 3、空
            cmdParams.addParameter("@RecordFileName", SqlDbType.VarChar, 500, RecordFileName);///录音文件名
            cmdParams.addParameter("@Guid", SqlDbType.VarChar, 200, Guid); ///Guid
            cmdParams.addParameter("@PhoneNum", SqlDbType.VarChar, 200, PhoneNum); ///电话号码
            DataTable dt = new DataTable();
            // This overload fills dt with the procedure's result set, and that result is what this
            // method returns.
            DataSource.RunProc("CallCenter_CallDCS", cmdParams, dt);///执行存储过程
            // The first column of the first row is converted with CNullToInt64. If the procedure
            // returns no rows, the result is 0.
            if (dt.Rows.Count > 0)//返回成功条数
            {
                return PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            return 0;
        }
    }
}
