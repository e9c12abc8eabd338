/*
 * Registers outings of the logged-in user (SystemUsers.UserID) in the Project_Goout table. Add and
 * Edit first check the login, then reject a start time earlier than the user's latest
 * ActualEndTime. They then either run the Project_Goout_Save procedure or execute SQL generated
 * from the Hashtable, depending on whether system parameter 100503 reads "1". Save chooses between
 * Edit and Add by the presence of an "ID" key. DelLastOut, Del and delete remove records; only the
 * first two limit deletion to the current user's rows.
 */
using System.Text;
using System.Data;
using System;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;
using System.Collections;

namespace ProjectManagerLib
{
    /// <summary>
    /// 外出记录登记表
    /// </summary>
    public class Goout : BelleRia.BusinessBase
    {
        public Goout()
            : base("Project_Goout")
        { 
        }



        /// <summary>
        /// 获取最后一次外出
        /// </summary>
        /// <returns></returns>
        public   DataTable GetLastOut()
        {
         // Highest ID is taken as the latest outing; a user with no records gets an empty table.
         string Sql="Select Top 1 A.* From Project_Goout A Where A.UserID=@UserID Order By A.ID Desc \n";
         ParameterList p = new ParameterList();
         p.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, SystemUsers.UserID);
         DataTable dt = new DataTable();
         DataSource.Query(Sql, p, dt);
            return dt;
        }

        /// <summary>
        /// 删除最后一次外出登记 ',状态',ActualEndTime
        /// </summary>
        /// <returns></returns>
        public ReturnCode DelLastOut()
        {
            // One batch: it picks the user's highest ID, deletes work-check rows linked to it when
            // parameter 100503 has value 1, deletes the outing and returns the id. If the user has
            // no outing, @LastID stays NULL and both deletes match nothing.
            string Sql = "Declare @LastID   bigint \n"+
                          "Select Top 1 @LastID=A.ID From Project_Goout A Where A.UserID=@UserID Order By A.ID Desc \n" +
                          "IF EXISTS(SELECT 1 FROM dbo.System_ParamValue WHERE ParamTypeID='100503' AND ParamValue=1) \n" +
                          "BEGIN \n" +
                          "     DELETE FROM dbo.HR_WorkCheck WHERE GoOutID=@LastID \n" +
                          "END \n" +
                          "Delete Project_Goout Where ID=@LastID \n"+
                          "Select @LastID As ListID \n";
            ReturnCode Rt = new ReturnCode();
            ParameterList p = new ParameterList();
            p.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataTable dt = new DataTable();
            Rt=DataSource.Query(Sql, p, dt);
            // The batch always selects exactly one row, so Rows[0] exists whenever the query
            // succeeds; a value that is not positive (the NULL case) is reported as "you have not
            // created an outing record yet" with code -1.
            if (Rt.Code > 0)
            {
                if (!(PublicFuction.CNullToInt(dt.Rows[0][0]) > 0))
                {
                    Rt.Code = -1;
                    Rt.Summary = "您还没有创建外出记录！";
                }
            }
            return Rt;
        }
        
        /// <summary>
        /// 获取最后一次外出时间
        /// </summary>
        /// <returns></returns>
        public DateTime LastTime
        {
            // Runs a query on every read; Add reads it twice when it rejects a time.
            get {
                ParameterList Parameters = new ParameterList();
                Parameters.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, SystemUsers.UserID);
                DataTable AHeadTime = new DataTable();
                DataSource.Query("Select Max(A.ActualEndTime) LastTime From Project_Goout A Where A.UserID=@UserID", Parameters, AHeadTime);
                // A NULL maximum, meaning no records or no ActualEndTime set, gives an empty
                // string from DBNull.ToString() and returns DateTime.MinValue, which makes any
                // start time acceptable.
                if (AHeadTime.Rows.Count > 0 && !string.IsNullOrEmpty(AHeadTime.Rows[0][0].ToString()))
                    return PublicFuction.CNullToDate(AHeadTime.Rows[0][0]);
                else
                    return System.DateTime.MinValue;
            }
        }

        /// <summary>
        /// 获取修改实际外出时间的最后一次外出时间
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public DateTime GetLastTime(long ID)
        {
            // Leaves out the record with the given ID, so editing a record is not compared with
            // its own return time.
            string Sql = " Select Max(A.ActualEndTime) As ActualEndTime From Project_Goout A Where A.UserID=@UserID And A.ID !=@ID ";
            DataTable dt = new DataTable();
            ParameterList p = new ParameterList();
            p.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, ID);
            p.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataSource.Query(Sql, p, dt);
            if (dt.Rows.Count > 0 && !string.IsNullOrEmpty(dt.Rows[0][0].ToString()))
            {
             return PublicFuction.CNullToDate(  dt.Rows[0][0]);
            }
            return System.DateTime.MinValue;
        }


        /// <summary>
        /// 添加记录
        /// </summary>
        /// <param name="ht"></param>
        /// <returns>0成功 其他失败</returns>
        public ReturnCode Add(Hashtable ht)
        {
            ReturnCode retCode = new ReturnCode();
            // A missing BeginTime counts as now.
            DateTime TtBeginTime = ht["BeginTime"] != null ? PublicFuction.CNullToDate(ht["BeginTime"]) : DateTime.Now;
            if (!(SystemUsers.UserID > 0))
            {
                retCode.Code = -1;
                retCode.Summary = "您的登录已经超时，请重新登录！";
                return retCode;
            }
            // A start equal to the last return is allowed; e.g. last return at 10:00 rejects 09:30
            // with code -1 but accepts 10:00.
            if (TtBeginTime < LastTime)
            {
                retCode.Code = -1;
                retCode.Summary = "外出时间不能小于您的最后一次外出时间[" + LastTime.ToString("yyyy-MM-dd HH:mm") + "]！";
                return retCode;
            }
            // Changes the caller's Hashtable. The indexer returns null both for a missing key and
            // for a key stored with a null value; in the second case Hashtable.Add throws because
            // the key already exists.
            if (ht["UserID"] == null) ht.Add("UserID", SystemUsers.UserID);
            ParameterList Parameters = new ParameterList();
            Parameters = PublicFunction.Hashtable2Pl(ht);
            StringBuilder sb = new StringBuilder();
            //外出工作程序 添加工作考勤数据的程序或能开关
            if (PublicFuction.CNullToStr(new SystemParamValue().getParamValue("100503", "1")).Equals("1"))
            {
                retCode = DataSource.RunProc("Project_Goout_Save", Parameters);
            }
            else
            {
                sb.AppendLine(PublicFunction.GetInsertSql(ht, "Project_Goout"));
                retCode = DataSource.Execute(sb.ToString(), null);
            }
            return retCode;
        }
        /// <summary>
        /// 查询记录
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public DataTable Query(Hashtable ht)
        {
            // Checks the key "@UserID", not "UserID" as Add and Edit do, and fills in the current
            // user when it is absent.
            if (ht["@UserID"] == null)
            {
                ht.Add("@UserID", SystemUsers.UserID);
            }
            ParameterList Parameters = PublicFunction.Hashtable2Pl(ht);
            DataTable dt = new DataTable();
            DataSource.RunProc("Project_Goout_Query", Parameters, dt);
            return dt;
         
        }

        /// <summary>
        /// 修改记录
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="ID"></param>
        /// <returns></returns>
        public ReturnCode Edit(Hashtable ht, long ID)
        {
            ReturnCode retCode = new ReturnCode();
            // A missing ActualBeginTime counts as now, so it is compared with the latest return
            // time among the user's other records.
            DateTime TtActualStartTime = ht["ActualBeginTime"] != null ? PublicFuction.CNullToDate(ht["ActualBeginTime"]) : DateTime.Now;
            if (!(SystemUsers.UserID > 0))
            {
                retCode.Code = -1;
                retCode.Summary = "您的登录已经超时，请重新登录！";
                return retCode;
            }
            DateTime TtLastTime = GetLastTime(ID);
            // A later earlier return blocks the edit with code -2, unlike the -1 that Add uses, so
            // callers can tell the cases apart.
            if (TtLastTime > TtActualStartTime)
            {
                retCode.Code = -2;
                retCode.Summary = "实际外出时间不能小于最后一次返回时间[" + TtLastTime.ToString("yyyy-MM-dd HH:mm") + "]！";
                return retCode;
            }
            
            if (ht["UserID"] == null) ht.Add("UserID", SystemUsers.UserID);
            ParameterList Parameters = new ParameterList();
            Parameters = PublicFunction.Hashtable2Pl(ht);
            StringBuilder sb = new StringBuilder();
            //外出工作程序 添加工作考勤数据的程序或能开关
            if (PublicFuction.CNullToStr(new SystemParamValue().getParamValue("100503", "1")).Equals("1"))
            {
                // @ID is added only on the procedure path; the SQL path passes the id to
                // GetUpdateSql instead.
                Parameters.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, ID);
                retCode = DataSource.RunProc("Project_Goout_Save", Parameters);
            }
            else
            {
                // Hashtable.Add throws if the caller already supplied an "UpdateTime" key.
                ht.Add("UpdateTime", "GetDate()");
                sb.AppendLine(PublicFunction.GetUpdateSql(ht, "Project_Goout", ID));

                retCode = DataSource.Execute(sb.ToString(), null);
            }
            return retCode;
        }

        /// <summary>
        /// 保存。
        /// 如果包含id列，则修改，否则新增。
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public ReturnCode Save(Hashtable ht)
        {
            // ID is removed before Edit runs so it is not passed on as a field to write; the
            // caller's Hashtable loses that key.
            if (ht["ID"] != null)
            {
                long id = PublicFuction.CNullToInt64(ht["ID"]);
                ht.Remove("ID");
                return Edit(ht, id);
            }
            else
            {
                return Add(ht);
            }
        }

        /// <summary>
        /// 操作人只能删除自己的
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>

        public ReturnCode Del(long ID)
        {
            ReturnCode retCode = new ReturnCode();
            if (!(SystemUsers.UserID > 0))
            {
                retCode.Code = -1;
                retCode.Summary = "您的登录已经超时，请重新登录！";
                return retCode;
            }

            ParameterList Parameters = new ParameterList();
            Parameters.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, SystemUsers.UserID);
            Parameters.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, ID);
            StringBuilder sb = new StringBuilder();
            // The UserID condition means an ID that belongs to another user deletes nothing, and
            // that is not reported as an error; the ReturnCode from Query is returned unchanged.
            sb.AppendLine("Delete Project_Goout Where UserID=@UserID And ID=@ID");
            DataTable dt = new DataTable();
            retCode = DataSource.Query(sb.ToString(), Parameters, dt);
            return retCode;
        }

        /// <summary>
        /// 根据id删除工作
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public int delete(string Id)
        {
            // A non-numeric Id becomes 0, so the condition is ID=0. This path goes through the
            // inherited submit with no UserID condition, unlike Del.
            long idValue;
            long.TryParse(Id, out idValue);
            this.Parameters.addConditions("AND", "ID=" + idValue);

            int result = this.submit(OperatorType.Delete);

            return result;
        }
    }
}
