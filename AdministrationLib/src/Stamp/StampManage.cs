/*
 * Maintains stamp records in WF_StampManage: it adds and edits rows from key/value tables, lists
 * them through stored procedures, and changes two separate flags. State is set to 1 by Del instead
 * of removing the row, and Status tracks whether a stamp is out with a task. The task methods link
 * stamps to a task through TaskID and SerialNum, or find them through the comma list StampIDList
 * in Stamp_LendTask, and the counter methods increase LendCount and SealCount. Add also calls
 * CreateRelation, which can write a first Stamp_LendHistory row for the new stamp.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Collections;
using BelleRia.Base;
using BelleRia.Ado;
using System.Web;

namespace AdministrationLib.Stamp
{
    public class StampManage
    {

        public StampManage()
        {
        }
        #region 添加印章


        /// <summary>
        /// 在系统添加印章
        /// </summary>
        /// <param name="ht">Hashtable类型。印章对象属性集合</param>
        /// <returns>ReturnCode对象</returns>
        public ReturnCode Add(Hashtable ht)
        {
            
            // Columns and Values are filled in the same pass over ht, so the Nth column lines up
            // with the Nth value. Every value is written as a quoted string after CStrToSqlStr,
            // whatever its type.
            string strSql = string.Empty;
            ReturnCode ReturnCode = new ReturnCode();
            StringBuilder Columns = new StringBuilder(), Values = new StringBuilder();
            System.Collections.IDictionaryEnumerator IE = ht.GetEnumerator();
            while (IE.MoveNext())
            {
                Columns.Append(QuoteName(IE.Key.ToString()) + ",");
                Values.Append("'" + PublicFuction.CStrToSqlStr(IE.Value.ToString()) + "',");
            }
            DataSet dsResult = new DataSet();
            // Substring cuts the trailing comma. An empty ht leaves both builders empty, and
            // Substring(0, -1) then throws ArgumentOutOfRangeException. The appended Select
            // @@identity puts the new row's ID in the first cell of the first result table.
            strSql = "Insert into WF_StampManage (" + Columns.ToString().Substring(0, Columns.ToString().Length - 1) + ") " +
                "Values(" + Values.ToString().Substring(0, Values.ToString().Length - 1) + ");Select @@identity";
            ReturnCode = BelleRia.DataSource.Query(strSql, dsResult);
            // The new ID is read and the initial relation written for the session user only after
            // a positive Code. A failed insert returns its ReturnCode with nothing else done.
            if (ReturnCode.Code > 0)
            {
                int stampid = PublicFuction.CNullToInt(dsResult.Tables[0].Rows[0][0]);
                CreateRelation(stampid, HttpContext.Current.Session["UserID"].ToString());
            }
            return ReturnCode;
        }
        #endregion

        #region 修改印章
        /// <summary>
        /// 在系统修改印章
        /// </summary>
        /// <param name="ht">Hashtable类型。印章对象属性集合</param>
        /// <returns>ReturnCode对象</returns>
        public ReturnCode Edit(Hashtable ht)
        {          
            string strSql = string.Empty;
            ReturnCode ReturnCode = new ReturnCode();
            StringBuilder Column = new StringBuilder();
            System.Collections.IDictionaryEnumerator IE = ht.GetEnumerator();
            while (IE.MoveNext())
            {
                // SourceID names the row to change, so it is left out of the SET list. ht must
                // contain SourceID, because a missing key yields null and ToString then throws. If
                // SourceID is the only key, the SET list is empty and the Substring call throws.
                if (IE.Key.ToString() != "SourceID")
                    Column.Append(" " + QuoteName(IE.Key.ToString()) + " = '" + PublicFuction.CStrToSqlStr(IE.Value.ToString()) + "',");
            }
            DataSet dsResult = new DataSet();
            strSql = "Update WF_StampManage Set " + Column.ToString().Substring(0, Column.ToString().Length - 1) +
                " Where ID='" + PublicFuction.CStrToSqlStr(ht["SourceID"].ToString()) + "'";
            ReturnCode = BelleRia.DataSource.Query(strSql, dsResult);
            return ReturnCode;
        }
        #endregion

        #region 查询印章(列表数据)
        /// <summary>
        /// 获取印章列表
        /// </summary>
        /// <param name="ht">Hashtable类型。印章查询条件。</param>
        /// <param name="totalCount">返回满足条件的印章数量。</param>
        /// <returns>DataTable类型。符合条件的印章列表。</returns>
        public DataTable Query(Hashtable ht, out long totalCount)
        {
            // Converts ht to procedure parameters and runs Proc_StampManage_Query, which must
            // return two result sets.
            DataSet ds = new DataSet();
            ParameterList pList = PublicFunction.Hashtable2PlNoTrans(ht);
            BelleRia.DataSource.RunProc("Proc_StampManage_Query", pList, ds);
            // totalCount comes from the first cell of table 0 and the rows from table 1; if either
            // table is absent, the indexing throws.
            totalCount = PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
            return ds.Tables[1];
        }
        #endregion

        #region 查询印章。
        /// <summary>
        /// ID is an int, so the formatted text holds only digits and a sign. The first result table
        /// is returned even when it has no rows.
        /// </summary>
        public DataTable GetInfo(int ID)
        {
            DataSet ds = new DataSet();
            StringBuilder Sql = new StringBuilder();
            Sql.AppendFormat("select * from WF_StampManage(nolock) where ID='{0}'",ID);
            BelleRia.DataSource.Query(Sql.ToString(), ds);
            return ds.Tables[0];
        }

        /// <summary>
        /// 按印章名称查询印章
        /// </summary>
        /// <param name="StampName">印章名称</param>
        /// <returns>DataTable类型。同名的印章。</returns>
        public DataTable QueryName(string StampName)
        {
            DataSet ds = new DataSet();
            ParameterList pList = new ParameterList();
            // A null name is bound as an empty string, so it matches only rows whose StampName is
            // empty.
            pList.addParameter("@StampName", SqlDbType.NVarChar, 0, StampName ?? string.Empty);
            BelleRia.DataSource.Query("select * from WF_StampManage(nolock) where StampName=@StampName order by ID", pList, ds);
            // Returns null, not an empty table, when the query yields no result set.
            return ds.Tables.Count > 0 ? ds.Tables[0] : null;
        }
        #endregion

        #region 印章借用还用归档
        /// <summary>
        /// 获取印章借用还用归档
        /// </summary>
        /// <param name="StampID">印章ID</param>
        /// <param name="PageSize">页面大小</param>
        /// <param name="PageNum">当前页码</param>
        /// <param name="AllTotalCount">返回满足条件的印章借用还用归档数量。</param>
        /// <returns>DataTable类型。符合条件的印章借用还用归档列表。</returns>
        public DataTable LendReturnList(long StampID, int PageSize, int PageNum, ref long AllTotalCount)
        {
            // Pages one stamp's history through Proc_Stamp_Info_LendList. Table 0 carries the
            // total count for AllTotalCount, and table 1 holds the requested page.
            DataSet ds = new DataSet();
            ParameterList pList = new ParameterList();
            pList.addParameter("@ID", StampID.ToString());
            pList.addParameter("@PageSize", System.Data.SqlDbType.Int, 0, PageSize);
            pList.addParameter("@PageNum", System.Data.SqlDbType.Int, 0, PageNum);
            BelleRia.DataSource.RunProc("Proc_Stamp_Info_LendList", pList, ds);
            AllTotalCount = PublicFuction.CNullToInt64(ds.Tables[0].Rows[0][0]);
            return ds.Tables[1];
        }

        /// <summary>
        /// 获取印章借用还用归档(非分页导出)
        /// </summary>
        /// <param name="StampID">印章ID</param>
        /// <returns>DataTable类型。符合条件的印章借用还用归档列表。</returns>
        public DataTable ExcelLendReturnList(long StampID)
        {
            // Returns one stamp's full history in a single table for export, adding the user's
            // name, department and two parameter names chosen by ParamTypeId.
            DataSet ds = new DataSet();
            StringBuilder Sql = new StringBuilder();
            Sql.Append("Select ch.*,su.UserName,sp.ParamValueName Post,sd.DepartmentName,sp2.ParamValueName Jobs From Stamp_LendHistory(nolock) ch ");
            Sql.Append(" Left Join system_users(nolock) su on su.UserID = ch.UserID");
            Sql.Append(" Left Join System_Department(nolock) sd on su.DepartmentID = sd.DepartmentID");
            Sql.Append(" Left Join System_ParamValue sp on su.Post = sp.ParamValue and sp.ParamTypeId=30");
            Sql.Append(" Left Join System_ParamValue sp2 on su.Business = sp2.ParamValue and sp2.ParamTypeId=10400501");
            // Rows with Status 0 or lower are left out, which excludes the initial rows that
            // CreateRelation writes with Status 0.
            Sql.AppendFormat(" Where ch.Status>0 And ch.StampID={0} ", StampID);
            Sql.Append(" Order By ch.ID desc");
            BelleRia.DataSource.Query(Sql.ToString(), ds);
            // Unlike QueryName, this returns an empty DataTable rather than null when no result
            // set comes back.
            if (ds.Tables.Count == 0)
                return new DataTable();
            return ds.Tables[0];
        }
        #endregion

        #region 删除


        /// <summary>
        /// 删除印章(对印章的状态进行控制，未从数据库删除)
        /// </summary>
        /// <param name="ids">要删除的印章ID。</param>
        /// <returns>ReturnCode对象</returns>
        public ReturnCode Del(string ids)
        {
            // Soft delete: sets State to 1 and records the updating user and time, leaving the row
            // in place. ids goes through ToIdList, so "3, 8" updates 3 and 8, and input with no
            // numbers updates only ID -1.
            string strSql = "";
            strSql = "update WF_StampManage set State=1,UpdateUserId=" + SystemUsers.UserID + ",UpdateTime='" + System.DateTime.Now.ToString() + "' where ID in (" + ToIdList(ids) + ")";
            return BelleRia.DataSource.Execute(strSql, null);
        }


        /// <summary>
        /// 删除印章(对印章的状态进行控制，未从数据库删除)
        /// </summary>
        /// <param name="AL">要删除的印章ID。</param>
        /// <returns>ReturnCode对象</returns>
        public ReturnCode Del(ArrayList AL)
        {
            // Every element of AL must be a string, or the cast to string[] throws
            // InvalidCastException. The joined list then takes the same path as Del(string).
            string ids = String.Join(",", (string[])AL.ToArray(typeof(string)));

            string strSql = "";
            strSql = "update WF_StampManage set State=1,UpdateUserId=" + SystemUsers.UserID + ",UpdateTime='" + System.DateTime.Now.ToString() + "' where ID in (" + ToIdList(ids) + ")";
            return BelleRia.DataSource.Execute(strSql, null);
        }
        #endregion

        #region 设置印章状态(status状态--0在库【可借用】，1出库【不可借用】)

        /// <summary>
        /// 设置印章状态(status状态--0在库【可借用】，1出库【不可借用】)
        /// </summary>
        /// <param name="id">要设置的印章ID。</param>
        /// <param name="status">设置的状态。</param>
        /// <returns>ReturnCode对象</returns>
        public ReturnCode SetStatus(string id, int status)
        {
            string strSql = "";
            // Writes status to every listed ID and records the updating user and time; unlike
            // SetState, several IDs are accepted.
            strSql = "update WF_StampManage set Status='" + status + "',UpdateUserId=" + SystemUsers.UserID + ",UpdateTime='" + System.DateTime.Now.ToString() + "' where ID in (" + ToIdList(id) + ")";
            return BelleRia.DataSource.Execute(strSql, null);
        }
        #endregion

        #region 印章类型列表
        /// <summary>
        /// Returns stamp types as TypeID and TypeName pairs from the System_ParamValue rows of one
        /// fixed ParamTypeID, in OrderID order.
        /// </summary>
        public DataTable GetTypeList()
        {
            DataSet Ds = new DataSet();
            StringBuilder Sb = new StringBuilder();
            Sb.Append("SELECT ParamValue TypeID,ParamValueName TypeName from System_ParamValue(nolock) where ParamTypeID='10088005' order by OrderID");
            BelleRia.DataSource.Query(Sb.ToString(), Ds);
            return Ds.Tables[0];
        }
        #endregion

        #region 手机端查询印章

        /// <summary>
        /// Passes four filters, Name, UserName, TypeID and AttrID, each read from Ht by key and
        /// converted with CNullToStr, to Proc_Stamp_Info_ListForSelect and returns its first result
        /// set.
        /// </summary>
        public DataTable ListForSelect(Hashtable Ht)
        {
            DataSet Ds = new DataSet();
            ParameterList Pl = new ParameterList();
            Pl.addParameter("@Name", PublicFuction.CNullToStr(Ht["Name"]));
            Pl.addParameter("@UserName", PublicFuction.CNullToStr(Ht["UserName"]));
            Pl.addParameter("@TypeID", PublicFuction.CNullToStr(Ht["TypeID"]));
            Pl.addParameter("@AttrID", PublicFuction.CNullToStr(Ht["AttrID"]));
            BelleRia.DataSource.RunProc("Proc_Stamp_Info_ListForSelect", Pl, Ds);
            return Ds.Tables[0];
        }
        #endregion

        #region 设置印章状态(state状态--1正常【可借用】，2不正常【不可借用】)
        /// <summary>
        /// 设置印章状态(state状态--1正常【可借用】，2不正常【不可借用】)
        /// </summary>
        /// <param name="id">要设置的印章ID。</param>
        /// <param name="state">设置的状态。</param>
        /// <returns>ReturnCode对象</returns>
        public ReturnCode SetState(string id, int state)
        {
            string strSql = "";
            // The list follows ID =, so id should hold one number; with no number the statement
            // becomes ID =-1. Unlike SetStatus and Del, no user or time columns are written here.
            strSql = "update WF_StampManage set State='" + state + "' where ID =" + ToIdList(id);
            return BelleRia.DataSource.Execute(strSql, null);
        }
        #endregion

        #region 任务对应多个印章
        /// <summary>
        /// 任务对应多个印章
        /// </summary>
        /// <param name="TaskID"></param>
        /// <param name="SerialNum"></param>
        /// <param name="StampIDs"></param>
        /// <returns></returns>
        public ReturnCode SetTask(string TaskID, string SerialNum, ArrayList StampIDs)
        {
            // Builds one UPDATE per stamp ID and sends all of them as a single batch, tagging each
            // stamp with the task and serial number and setting Status to 1. Each element of
            // StampIDs must be a string, because the foreach casts it.
            StringBuilder Sb = new StringBuilder();
            foreach (string id in StampIDs)
            {
                Sb.AppendFormat("Update WF_StampManage Set TaskID = '{0}',SerialNum='{1}',Status=1 Where ID = '{2}';", PublicFuction.CStrToSqlStr(TaskID), PublicFuction.CStrToSqlStr(SerialNum), PublicFuction.CStrToSqlStr(id));
            }
            // Runs through Query with a throwaway DataSet, and only the ReturnCode is kept.
            return BelleRia.DataSource.Query(Sb.ToString(), new DataSet());
        }
        #endregion

        #region 取消印章领取
        /// <summary>
        /// 取消印章领取
        /// </summary>
        /// <param name="TaskId"></param>
        /// <returns></returns>
        public int ClearTask(string TaskId)
        {
            StringBuilder Sb = new StringBuilder();
            // Frees every stamp currently tagged with TaskId by blanking TaskID and SerialNum and
            // setting Status to 0, then returns the Code of the execution.
            Sb.AppendFormat("Update WF_StampManage Set TaskID = '',SerialNum='',Status=0 Where TaskId = '{0}';", PublicFuction.CStrToSqlStr(TaskId));

            return BelleRia.DataSource.Execute(Sb.ToString(), null).Code;
        }
        #endregion

        #region  任务关闭印章回归
        /// <summary>
        /// 任务关闭印章回归
        /// </summary>
        /// <param name="TaskId"></param>
        /// <returns></returns>
        public int ClearStatus(string TaskId)
        {
            StringBuilder Sb = new StringBuilder();
            // Wrapping both the ID and the list in commas makes the search match whole IDs only.
            // Example: StampIDList "3,12" becomes ",3,12,", which contains ",12," but not ",1,",
            // so stamp 1 is not touched. This first statement resets only stamps whose Status is
            // 2.
            Sb.AppendFormat("Update WF_StampManage Set Status=0 where Status=2 And CHARINDEX(','+Convert(nvarchar,id)+',',(select ','+StampIDList+',' from Stamp_LendTask(nolock) Where TaskID='{0}'))>0;", PublicFuction.CStrToSqlStr(TaskId));
            // The second statement then clears the task link on stamps tagged with TaskId and sets
            // their Status to 0, whatever it was.
            Sb.AppendFormat("Update WF_StampManage Set TaskID = '',SerialNum='',Status=0 Where TaskId = '{0}';", PublicFuction.CStrToSqlStr(TaskId));
            return BelleRia.DataSource.Execute(Sb.ToString(), null).Code;
        }

        #endregion

        #region 印章回归
        /// <summary>
        /// 印章回归
        /// </summary>
        /// <param name="TaskId">征收任务ID</param>
        /// <returns></returns>
        public int RecedeRestart(string TaskId)
        {
            StringBuilder Sb = new StringBuilder();
            // Uses the same comma-bounded match on the task's StampIDList as ClearStatus, but
            // resets Status to 0 for every listed stamp regardless of its current value. TaskID
            // and SerialNum are left as they are.
            Sb.AppendFormat("Update WF_StampManage Set Status=0 where CHARINDEX(','+Convert(nvarchar,id)+',',(select ','+StampIDList+',' from Stamp_LendTask(nolock) Where TaskID='{0}'))>0;", PublicFuction.CStrToSqlStr(TaskId));
            return BelleRia.DataSource.Execute(Sb.ToString(), null).Code;
        }
        #endregion

        #region 更新盖章次数,定时调用
        /// <summary>
        /// 更新印章盖章次数
        /// </summary>
        /// <param name="StampIDList"></param>
        public void AddSealCount(string StampIDList)
        {
            // Adds one to SealCount for each listed ID; the ReturnCode from Execute is not
            // returned to the caller.
            string strSql = "update WF_StampManage set SealCount=SealCount+1 where ID in (" + ToIdList(StampIDList) + ")";
            BelleRia.DataSource.Execute(strSql, null);
        }
        #endregion

        #region 更新印章借出次数和盖章次数
        /// <summary>
        /// 更新印章借出次数和盖章次数
        /// </summary>
        /// <param name="StampIDList"></param>
        public void AddLendCount(string StampIDList)
        {
            // Adds one to both LendCount and SealCount for each listed ID in a single statement.
            string strSql = "update WF_StampManage set LendCount=LendCount+1,SealCount=SealCount+1 where ID in (" + ToIdList(StampIDList) + ")";
            BelleRia.DataSource.Execute(strSql, null);
        }
        #endregion

        #region 创建初始借用记录关系

        private void CreateRelation(int StampID, string UserID)
        {
            StringBuilder Sb = new StringBuilder();
            // Reads companyid from System_Company and writes a history row only when it equals
            // 104. That row has an empty TaskID, the given user and stamp, Status 0 and the
            // database's current time; for any other companyid the batch changes nothing. Add's
            // result reflects only the stamp insert, not this call.
            Sb.AppendFormat("declare @companyid bigint select @companyid=companyid from System_Company if @companyid=104 insert into Stamp_LendHistory(TaskID,UserID,StampID,Status,adddate) values('',{0},{1},0,getdate());",UserID,StampID);
            BelleRia.DataSource.Execute(Sb.ToString(), null);
        }
        #endregion

        /// <summary>
        /// 将逗号分隔的ID串整理为只含数字的列表
        /// </summary>
        private static string ToIdList(string ids)
        {
            // Same rule as Group's helper: numeric pieces are kept in plain form, everything else
            // is dropped, and "-1" is returned when nothing parses.
            List<string> list = new List<string>();
            foreach (string item in (ids ?? "").Split(','))
            {
                long value;
                if (long.TryParse(item.Trim(), out value))
                    list.Add(value.ToString());
            }
            return list.Count > 0 ? string.Join(",", list) : "-1";
        }

        /// <summary>
        /// 将列名用方括号括起
        /// </summary>
        private static string QuoteName(string name)
        {
            // Doubles closing brackets, so Name]x becomes [Name]]x].
            return "[" + name.Replace("]", "]]") + "]";
        }
    }
}
