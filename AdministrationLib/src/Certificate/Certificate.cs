/*
 * Stores and queries certificate records in the Certificate_Info table, along with their
 * Certificate_History rows and attached System_File entries. Add inserts a record and then writes
 * a Status 0 history row tying it to the session user. When record protection is on, Del relies on
 * CheckDel to find that row for non-admins, and Del only sets IsDel rather than removing rows.
 * SetTask and ClearTask mark certificates as bound to a lend task (Status 1) or free again (Status
 * 0), and Certificate_Task calls them as tasks move along. The paged lists call stored procedures
 * that return the total count in the first table and the page rows in the second, while many SQL
 * strings route ids through ToSqlId or ToSqlIdList and text through ToSqlText.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using BelleRia.Base;
using System.Data;
using BelleRia;
using System.Web;

using BelleRia.Ado;

namespace AdministrationLib.Certificate
{
    /// <summary>
    /// 证照类
    /// </summary>
    public class Certificate : BusinessBase
    {
        /// <summary>
        /// 证照类构造函数
        /// </summary>
        public Certificate() : base ("Certificate_Info") { }

        /// <summary>
        /// 获取证照详情
        /// </summary>
        public DataTable GetInfo(long ID)
        {
            // Reads the record even when IsDel is set; the nolock hint reads without waiting on
            // locks, so it can see uncommitted rows. An unknown ID yields an empty table, not an
            // error.
            DataSet ds = new DataSet();
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("select * from Certificate_Info(nolock) where ID='{0}'", ID);
            DataSource.Query(sb.ToString(), ds);
            return ds.Tables[0];
        }

        /// <summary>
        /// 添加证照
        /// </summary>
        public ReturnCode Add(Hashtable Ht)
        {
            // The attachment group's file count is taken now and stored in FileCount; FileID must
            // be numeric text or long.Parse throws before anything is written.
            int iCount = new SystemFile().GetCountByFileID(long.Parse(Ht["FileID"].ToString()));
            ReturnCode code = new ReturnCode();
            Parameters.addParameter("@Name", Ht["Name"].ToString());
            Parameters.addParameter("@Holder", Ht["Holder"].ToString());
            Parameters.addParameter("@TypeID", Ht["TypeID"].ToString());
            Parameters.addParameter("@AttrID", Ht["AttrID"].ToString());
            Parameters.addParameter("@Code", Ht["Code"].ToString());
            // An empty begin or end date is left out of the insert, so the column gets whatever
            // the table supplies for it.
            if (!Ht["ValidBeginDate"].ToString().Equals(""))
                Parameters.addParameter("@ValidBeginDate", Ht["ValidBeginDate"].ToString());
            if (!Ht["ValidEndDate"].ToString().Equals(""))
                Parameters.addParameter("@ValidEndDate", Ht["ValidEndDate"].ToString());
            Parameters.addParameter("@FileID", Ht["FileID"].ToString());
            Parameters.addParameter("@FileCount", iCount.ToString());
            Parameters.addParameter("@Remark", Ht["Remark"].ToString());

            // The new certificate's ID is read in the insert's own batch (SCOPE_IDENTITY), so another
            // user's insert at the same time cannot be taken for it. A failed insert returns its code here.
            code.Code = submit(Parameters.InsertText + " Select SCOPE_IDENTITY() AS ID");
            if (code.Code != 100)
                return code;
            string certID = fieldByName("ID").ToString();
            // ReturnData carries the new ID back as a string so the caller can link to the record
            // just created.
            code.ReturnData = certID;
            //关联用户
            CreateRelation(certID, HttpContext.Current.Session["UserID"].ToString());
            return code;
        }

        /// <summary>
        /// 修改证照
        /// </summary>
        public ReturnCode Edit(Hashtable Ht)
        {
            ReturnCode code = new ReturnCode();
            Parameters.addParameter("@Name", Ht["Name"].ToString());
            Parameters.addParameter("@Holder", Ht["Holder"].ToString());
            Parameters.addParameter("@TypeID", Ht["TypeID"].ToString());
            Parameters.addParameter("@AttrID", Ht["AttrID"].ToString());
            Parameters.addParameter("@Code", Ht["Code"].ToString());
            if (!Ht["ValidBeginDate"].ToString().Equals(""))
            {
                Parameters.addParameter("@ValidBeginDate", Ht["ValidBeginDate"].ToString());
            }
            else
            {
                // Unlike Add, an empty date is still sent, as null, instead of being skipped, so
                // the edit includes the date column.
                Parameters.addParameter("@ValidBeginDate", null);
            }
            if (!Ht["ValidEndDate"].ToString().Equals(""))
            {
                Parameters.addParameter("@ValidEndDate", Ht["ValidEndDate"].ToString());
            }
            else
            {
                Parameters.addParameter("@ValidEndDate", null);
            }
            // FileCount is recounted on every edit so it follows files added or removed since
            // creation; FileID itself is not updated here.
            int iCount = new SystemFile().GetCountByFileID(long.Parse(Ht["FileID"].ToString()));
            Parameters.addParameter("@FileCount", iCount.ToString());
            Parameters.addParameter("@Remark", Ht["Remark"].ToString());

            // ToSqlId turns a missing or non-numeric ID into 0, so the update targets Id=0 instead
            // of producing broken SQL.
            Parameters.addConditions("AND", "Id=" + ToSqlId(Ht["ID"]));

            code.Code = submit(OperatorType.Update, LoggerType.None);
            return code;
        }

        /// <summary>
        /// Binds each listed certificate to a lend task by writing TaskID and SerialNum and setting
        /// Status 1; one UPDATE per id is concatenated into a single batch sent through one Query
        /// call, whose ReturnCode is returned. An empty list produces an empty batch.
        /// </summary>
        public ReturnCode SetTask(string TaskID, string SerialNum, ArrayList CertIDs)
        {
            DataSet oDS = new DataSet();
            StringBuilder sb = new StringBuilder();
            foreach (string s in CertIDs)
            {
                // Each item in CertIDs must be a string or the foreach cast throws; ids pass
                // through ToSqlText and stay quoted, so 12 becomes ID = '12'.
                sb.AppendFormat(@"Update Certificate_Info Set TaskID = '{0}',SerialNum='{1}',Status=1 Where ID = '{2}';", ToSqlText(TaskID), ToSqlText(SerialNum), ToSqlText(s));
            }

            return DataSource.Query(sb.ToString(), oDS);
        }

        /// <summary>
        /// Releases every certificate currently bound to the given task: TaskID and SerialNum
        /// become empty strings and Status returns to 0. Because it is keyed by TaskId, it frees
        /// the whole task at once, whichever ids were originally listed.
        /// </summary>
        public int ClearTask(string TaskId)
        {
            Parameters.addParameter("@TaskID", "");
            Parameters.addParameter("@SerialNum", "");
            Parameters.addParameter("@Status", "0");
            Parameters.addConditions("AND", "TaskId='" + ToSqlText(TaskId) + "'");
            return submit(OperatorType.Update, LoggerType.None);
        }

        /// <summary>
        /// 删除证照
        /// </summary>
        public int Del(ArrayList CertIDList)
        {
            #region 记录权限验证
            // Administrator means holding RoleID "1" among the current user's roles; the loop
            // stops at the first match.
            string iUID = SystemUsers.UserID.ToString();
            bool isAdmin = false;
            SystemRoleUser sru = new SystemRoleUser();
            DataTable dtRU = sru.queryRole(iUID);
            if (dtRU != null && dtRU.Rows.Count > 0)
            {
                for (int i = 0; i < dtRU.Rows.Count; i++)
                {
                    if (dtRU.Rows[i]["RoleID"].ToString() == "1") isAdmin = true;
                    if (isAdmin) break;
                }
            }
            
            //不是系统管理员，且记录保护开启
            if (!isAdmin && (new SystemParamValue().getParamValue("10000001", "82")).Equals("1"))
            {
                //用户非系统管理员 验证成功后再删除
                if (!CheckDel(CertIDList))
                {
                    // Protection is on when the system parameter read above equals "1"; a
                    // non-admin then needs CheckDel to pass, otherwise -50 is returned before any
                    // certificate is touched.
                    return -50;
                }
            }
            #endregion
            // Deletion is soft: each id gets IsDel = 1 through its own UPDATE, and an empty list
            // returns 100.
            bool bOpRes = true;
            //变更证照状态为1--已删除
            foreach (string id in CertIDList)
            {
                Parameters.addParameter("@IsDel", SqlDbType.Bit, 1, true);
                Parameters.addConditions("AND", "ID=" + ToSqlId(id));
                // Because of && short-circuiting, once one update does not return 100 the later
                // ids are not submitted. Example: ids 4, 5, 6 with 5 failing leaves 4 deleted, 5
                // unchanged, 6 not attempted, and the method returns -100.
                bOpRes =  bOpRes && submit(OperatorType.Update, LoggerType.None) == 100;
            }

            return bOpRes ? 100 : -100;
        }

        /// <summary>
        /// 验证删除证照
        /// </summary>
        public Boolean CheckDel(ArrayList CertIDList)
        {
            // Allows deletion only when every listed certificate has a Status 0 history row for
            // the current user, the row CreateRelation writes for the creator. The count is
            // compared with the list size: for ids 3, 7, 9 where the user created only 3 and 7,
            // the count is 2, not 3, so the result is false. Filtering on CH columns in the WHERE
            // drops certificates without history, so the left join behaves as an inner join. List
            // items must be strings for the array cast.
            DataSet ds = new DataSet();
            StringBuilder sb = new StringBuilder();
            sb.Append("select count(1) from Certificate_Info(nolock) CI " +
                "left join Certificate_History(nolock) CH ON CI.ID = CH.CertID " +
                "where CH.Status=0 And CH.UserID='" + SystemUsers.UserID +
                "' And CI.ID in (" + ToSqlIdList(string.Join(",", (string[])CertIDList.ToArray(typeof(string)))) + ")");
            DataSource.Query(sb.ToString(), ds);
            return int.Parse(ds.Tables[0].Rows[0][0].ToString()) == CertIDList.Count;
        }

        /// <summary>
        /// 获取证照列表
        /// </summary>
        public DataTable List(Hashtable Ht, int PageSize, int PageNum, ref long AllTotalCount)
        {
            DataSet ds = new DataSet();
            ParameterList param = new ParameterList();
            param.addParameter("@Name", PublicFuction.CNullToStr(Ht["Name"]));//查询词
            param.addParameter("@TypeID", PublicFuction.CNullToStr(Ht["TypeID"]));//证照类别
            param.addParameter("@AttrID", PublicFuction.CNullToStr(Ht["AttrID"]));//证照所属
            param.addParameter("@AttrFather", PublicFuction.CNullToStr(Ht["AttrFather"]));//证照所属院系
            // A missing Status key is sent as "-1"; a value that is present is passed through as
            // given.
            param.addParameter("@Status", Ht["Status"] == null ? "-1" : PublicFuction.CNullToStr(Ht["Status"]));
            param.addParameter("@PageSize", SqlDbType.Int, 4, PageSize);
            param.addParameter("@PageNum", SqlDbType.Int, 4, PageNum);
            DataSource.RunProc("Proc_Certificate_Info_List", param, ds);
            // The procedure returns the total row count in its first result set, read here into
            // AllTotalCount, and the requested page in its second.
            AllTotalCount = BelleRia.Base.PublicFuction.CNullToInt64(ds.Tables[0].Rows[0][0]);
            return ds.Tables[1];
        }

        /// <summary>
        /// 获取证照选择列表
        /// </summary>
        public DataTable ListForSelect(Hashtable Ht)
        {
            DataSet ds = new DataSet();
            ParameterList param = new ParameterList();
            param.addParameter("@Name", PublicFuction.CNullToStr(Ht["Name"]));//证照名称
            param.addParameter("@UserName", PublicFuction.CNullToStr(Ht["UserName"]));//保管人
            param.addParameter("@TypeID", PublicFuction.CNullToStr(Ht["TypeID"]));//证照类别
            param.addParameter("@AttrID", PublicFuction.CNullToStr(Ht["AttrID"]));//证照所属
            DataSource.RunProc("Proc_Certificate_Info_ListForSelect", param, ds);
            return ds.Tables[0];
        }
        /// <summary>
        /// 获取证照列表用于EXCEL
        /// </summary>
        public DataTable ExcelList(Hashtable Ht)
        {
            DataSet ds = new DataSet();
            StringBuilder sbSql = new StringBuilder();

            // Only rows with IsDel = 0 are exported, and each filter is added only when its value
            // is present and non-empty. Id-type filters go through ToSqlId, so a non-numeric
            // TypeID becomes = 0; the name filter doubles quotes and matches anywhere in the name.
            sbSql.Append("select CI.*,SD.DepartMentName from Certificate_Info(nolock) CI Left Join System_Department (nolock) SD ON CI.AttrID = SD.DepartMentID Where CI.IsDel = 0 ");

            if (Ht["Name"] != null && !string.IsNullOrEmpty(Ht["Name"].ToString()))
                sbSql.AppendFormat(" And CI.Name like '%{0}%' ", Ht["Name"].ToString().Replace("'", "''"));
            if (Ht["TypeID"] != null && !string.IsNullOrEmpty(Ht["TypeID"].ToString()))
                sbSql.AppendFormat(" And CI.TypeID = {0} ", ToSqlId(Ht["TypeID"]));
            if (Ht["AttrID"] != null && !string.IsNullOrEmpty(Ht["AttrID"].ToString()))
                sbSql.AppendFormat(" And CI.AttrID = {0} ", ToSqlId(Ht["AttrID"]));
            if (Ht["Status"] != null && !string.IsNullOrEmpty(Ht["Status"].ToString()))
                sbSql.AppendFormat(" And CI.Status ={0} ", ToSqlId(Ht["Status"]));   
            sbSql.Append(" Order By CI.ID desc");
            DataSource.Query(sbSql.ToString(), ds);
            return ds.Tables[0];
        }

        /// <summary>
        /// 获取一条证照借阅历史列表
        /// </summary>
        public DataTable LendReturnList(long CertID, int PageSize, int PageNum, ref long AllTotalCount)
        {
            DataSet oDS = new DataSet();
            ParameterList oParams = new ParameterList();
            oParams.addParameter("@ID", CertID.ToString());
            oParams.addParameter("@PageSize", SqlDbType.Int, 0, PageSize);
            oParams.addParameter("@PageNum", SqlDbType.Int, 0, PageNum);
            DataSource.RunProc("Proc_Certificate_Info_LendList", oParams, oDS);
            AllTotalCount = PublicFuction.CNullToInt64(oDS.Tables[0].Rows[0][0]);
            return oDS.Tables[1];
        }
        /// <summary>
        /// 获取一条证照借阅历史列表用于EXCEL
        /// </summary>
        public DataTable ExcelLendReturnList(long CertID)
        {
            DataSet oDS = new DataSet();
            StringBuilder sbSql = new StringBuilder();
            // Status > 0 keeps only lend (1) and return (2) rows written by Certificate_Task and
            // leaves out the Status 0 row recorded at creation. Post and Jobs come from two
            // different parameter types looked up against the user's Post and Business fields.
            sbSql.Append("Select ch.*,su.UserName,sp.ParamValueName Post,sd.DepartmentName,sp2.ParamValueName Jobs From Certificate_History(nolock) ch ");
            sbSql.Append(" Left Join system_users(nolock) su on su.UserID = ch.UserID");
            sbSql.Append(" Left Join System_Department(nolock) sd on su.DepartmentID = sd.DepartmentID");
            sbSql.Append(" Left Join System_ParamValue(nolock) sp on su.Post = sp.ParamValue and sp.ParamTypeId=30");
            sbSql.Append(" Left Join System_ParamValue(nolock) sp2 on su.Business = sp2.ParamValue and sp2.ParamTypeId=10400501");
            sbSql.AppendFormat(" Where ch.Status>0 And ch.CertID={0} ", CertID);
            sbSql.Append(" Order By ch.ID desc");
            DataSource.Query(sbSql.ToString(), oDS);
            return oDS.Tables[0];
        }

        /// <summary>
        /// 获取通过附件添加的证照列表
        /// </summary>
        public DataTable FileList(long FileID, int PageSize, int PageNum, ref long AllTotalCount)
        {
            DataSet oDS = new DataSet();
            ParameterList oParams = new ParameterList();
            oParams.addParameter("@FileID", FileID.ToString());
            oParams.addParameter("@PageSize", SqlDbType.Int, 0, PageSize);
            oParams.addParameter("@PageNum", SqlDbType.Int, 0, PageNum);
            DataSource.RunProc("Proc_Certificate_Info_FileList", oParams, oDS);
            AllTotalCount = PublicFuction.CNullToInt64(oDS.Tables[0].Rows[0][0]);
            return oDS.Tables[1];
        }

        /// <summary>
        /// 添加证照后创建与操作人的关系
        /// </summary>
        private void CreateRelation(string CertID, string UserID)
        {
            StringBuilder sbSql = new StringBuilder();
            // Status 0 with an empty TaskID marks the creator relation that CheckDel looks for;
            // UserID and CertID are placed unquoted, so both must be numeric text.
            sbSql.AppendFormat(@"insert into Certificate_History(TaskID,UserID,CertID,Status,adddate) values('',{0},{1},0,getdate());", UserID, CertID);
            DataSource.Execute(sbSql.ToString(), null);
        }

        /// <summary>
        /// 获取证照类型列表
        /// </summary>
        public DataTable GetTypeList()
        {
            DataSet oDS = new DataSet();
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append("SELECT ParamValue TypeID,ParamValueName TypeName from System_ParamValue(nolock) where ParamTypeID='10800001' order by OrderID");
            DataSource.Query(sbSql.ToString(), oDS);
            return oDS.Tables[0];
        }

        /// <summary>
        /// Type list cache used by SetTypeName; it lives only as long as this instance, so reusing
        /// one Certificate for many rows avoids a query per row.
        /// </summary>
        private DataTable CertTypeList { get; set; }

        /// <summary>
        /// 获取证照类型名称
        /// </summary>
        public string SetTypeName(string typeId)
        {
            // The list is loaded through a separate Certificate and reloaded whenever it is empty,
            // so an empty type table means a query on every call.
            if (CertTypeList == null || CertTypeList.Rows.Count == 0)
            {
                CertTypeList = new Certificate().GetTypeList();
            }
            
            // DataTable.Select takes a filter expression, so quotes in typeId are doubled; an
            // unknown type returns an empty string.
            DataRow[] dr = CertTypeList.Select("TypeID='" + ToSqlText(typeId) + "'");
            if (dr.Length > 0)
                return dr[0]["TypeName"].ToString();
            else
                return "";
        }
        /// <summary>
        /// 获得下面文件列表
        /// </summary>
        public DataTable GetFileList(string SystemFileID)
        {
            // Lists the files in one attachment group with each file's download count; Isnull
            // turns files with no log rows into 0. A non-numeric SystemFileID becomes 0 in both
            // subqueries.
            string sql = @"Select AA.*,Isnull(BB.Count,0) Count From (select ID,FileName,FileSize,DateTime from System_File(nolock) Where FileID="+ToSqlId(SystemFileID)+") AA Left join (select SysFile_ID,COUNT(1) Count From dbo.System_File_DownLoadLog(nolock) where SysFile_ID in (select ID From System_File(nolock) Where FileID= "+ToSqlId(SystemFileID)+") group by SysFile_ID) BB On AA.ID = BB.SysFile_ID";
            DataTable tb = new DataTable();
            BelleRia.DataSource.Query(sql, null, tb);
            return tb;
        }

        /// <summary>
        /// 获得下载日志列表
        /// </summary>
        public ReturnCode GetDownList(string SystemFileID, DataTable dt)
        {
            // Fills the caller's table, newest download first, and returns the query's ReturnCode
            // rather than the rows.
            string sql = @"Select SU.UserName,SFDL.CreateDate From System_File_DownLoadLog(nolock)SFDL left join System_UserS(nolock) SU ON SFDL.UserID = SU.UserID Where SysFile_ID = '"+ToSqlText(SystemFileID)+"' Order By SFDL.ID Desc";
            return BelleRia.DataSource.Query(sql, null, dt);
        }

        /// <summary>
        /// 转换为SQL语句用的数字编号
        /// </summary>
        internal static string ToSqlId(object value)
        {
            long id;
            // Whitespace and surrounding single quotes are stripped before parsing: " '42' " gives
            // "42", while "abc", null or a number beyond the long range give "0". The result is
            // always a plain integer.
            if (value != null && long.TryParse(value.ToString().Trim().Trim('\''), out id))
                return id.ToString();
            return "0";
        }

        /// <summary>
        /// 转换为SQL语句用的数字编号列表
        /// </summary>
        internal static string ToSqlIdList(string ids)
        {
            List<string> idList = new List<string>();
            if (!string.IsNullOrEmpty(ids))
            {
                // Each piece is converted on its own, so "1,x, 3" becomes "1,0,3"; null or empty
                // input becomes "0", which keeps an IN (...) clause valid.
                foreach (string s in ids.Split(','))
                    idList.Add(ToSqlId(s));
            }
            return idList.Count > 0 ? string.Join(",", idList.ToArray()) : "0";
        }

        /// <summary>
        /// 转换为SQL语句用的文本
        /// </summary>
        internal static string ToSqlText(object value)
        {
            // Doubles single quotes for use inside a quoted SQL literal, so O'Neil becomes
            // O''Neil; null becomes an empty string.
            return value == null ? "" : value.ToString().Replace("'", "''");
        }

        #region 报表

        /// <summary>
        /// 证照借阅统计表
        /// </summary>
        public DataTable LendReport(Hashtable Ht)
        {
            DataSet oDS = new DataSet();
            StringBuilder sbSql = new StringBuilder();
            // The borrow count is the number of distinct tasks per certificate: history rows are
            // first grouped by TaskID and CertID, so a lend and a return under one task count
            // once. Example: certificate 9 with rows for task 5 (Status 1 and 2) and task 7
            // (Status 1) gets 2. Certificates never lent still appear with 0, and rows are
            // numbered by count, highest first.
            sbSql.Append(@"select ROW_NUMBER()over( order by BrowHistory.BrowCount desc) 序号, sp.ParamValueName 证照类型,Info.ID,Info.Name 证照名称,Isnull(BrowHistory.BrowCount,0) 借阅次数 From Certificate_Info Info
					left join System_ParamValue sp on Info.TypeID = sp.ParamValue And sp.ParamTypeID = '10800001'
					left join (select CertID, COUNT(1) BrowCount From(select TaskID, CertID From Certificate_History where Status > 0 ");
            // Date limits filter history rows by AddDate inside the subquery, so they change the
            // counts but not which certificates are listed.
            if (Ht["BeginDate"] != null || Ht["EndDate"] != null)
            {
                if (Ht["BeginDate"] != null && !string.IsNullOrEmpty(Ht["BeginDate"].ToString()))
                {
                    sbSql.Append(" And  AddDate >= '" + ToSqlText(Ht["BeginDate"]) + "' ");
                }
                if (Ht["EndDate"] != null && !string.IsNullOrEmpty(Ht["EndDate"].ToString()))
                {
                    sbSql.Append(" And  AddDate <= '" + ToSqlText(Ht["EndDate"]) + "' ");
                }
            }
            sbSql.Append(@" group by TaskID, CertID) HistoryGroup Group by CertID) as BrowHistory 
						ON Info.ID = BrowHistory.CertID 
						Where 1=1 ");
            // TypeIDList is a comma-separated id list; non-numeric parts become 0.
            if (Ht["TypeIDList"] != null && !string.IsNullOrEmpty(Ht["TypeIDList"].ToString()))
                sbSql.Append(" And Info.TypeID IN(" + ToSqlIdList(Ht["TypeIDList"].ToString()) + ") ");
            if (Ht["Name"] != null && !string.IsNullOrEmpty(Ht["Name"].ToString()))
                sbSql.Append(" And Info.Name like '%" + ToSqlText(Ht["Name"]) + "%' ");

            sbSql.Append(" Order By BrowHistory.BrowCount Desc");
            DataSource.Query(sbSql.ToString(), oDS);
            return oDS.Tables[0];
        }

        #endregion
    }
}
