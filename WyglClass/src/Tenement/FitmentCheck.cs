/*
 * Reads and writes the inspection detail records kept for fit-out work. Writes go two ways: add
 * and update fill the inherited Parameters collection and call submit, while Insert and Delete
 * call stored procedures through DataSource.RunProc. DelAllByMasterID and DelByIDs run SQL text
 * directly. Every read method runs SQL text through DataSource.Query into a DataTable, joining
 * user names, check items, plans, houses and files, and returns null instead of throwing when the
 * query fails. ConvertEntity turns one row into a FitmentCheckDetailEntity and expects the column
 * set that GetFitmentIllegalByID selects.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;
using BelleRia;
using System.Web;
using BelleRia.Base;
using BelleRia.CustomException;

namespace WyglClass.Tenement
{
  /// <summary>
  /// add and update work through the Parameters collection inherited from BusinessBase, so calls on
  /// one instance share that state; every other method builds its own ParameterList.
  /// </summary>
  public  class FitmentCheck:BusinessBase
    {
        /// <summary>
        /// Hands the detail table name to BusinessBase; the SQL-text and procedure methods below
        /// name their tables themselves and do not rely on this value.
        /// </summary>
        public FitmentCheck(): base("Wygl_Tenement_FitmentCheckDetail")
        {

        }
        /// <summary>
        /// 将DataRow转化为FitmentCheckDetailEntity
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public FitmentCheckDetailEntity ConvertEntity(DataRow dr)
        {
            // Every column named below must exist in dr's table, or the DataRow indexer throws
            // ArgumentException. The joined names such as CycleTypeName, ReworkModeStr and
            // PlanDate appear only in GetFitmentIllegalByID's select, so rows from the other
            // queries here do not fit this method.
            FitmentCheckDetailEntity entity = new FitmentCheckDetailEntity();
            // A DBNull cell's ToString is the empty string, so a null column skips parsing and the
            // entity keeps its default value; any other non-numeric text makes Parse throw
            // FormatException.
            if (dr["MasterID"].ToString() != "")
            {
                entity.MasterID=int.Parse(dr["MasterID"].ToString());

            }
            entity.CheckItemID=dr["CheckItemID"].ToString();
            entity.Handle=dr["Handle"].ToString();
            if (dr["FineAmt"].ToString() != "")
            {
                entity.FineAmt=double.Parse(dr["FineAmt"].ToString());
            }
            entity.CheckBy=dr["CheckBy"].ToString();
            entity.Remark=dr["Remark"].ToString();
            if (dr["id"].ToString() != "")
            {
                entity.id=long.Parse(dr["id"].ToString());
            }
            if (dr["IsBreach"].ToString() != "")
            {
                entity.IsBreach=int.Parse(dr["IsBreach"].ToString());
            }
            entity.CheckByD=dr["CheckByD"].ToString();
            entity.Content=dr["Content"].ToString();
            entity.DealWithD=dr["DealWithD"].ToString();
            entity.DealWith=dr["DealWith"].ToString();
            entity.PhotoAnnex=dr["PhotoAnnex"].ToString();
            if (dr["CheckDate"].ToString() != "")
            {
                // DateTime.Parse reads the text with the current culture, so the cell's string
                // form has to match that culture's date format.
                entity.CheckDate=DateTime.Parse(dr["CheckDate"].ToString());
            }
            entity.CardState=dr["CardState"].ToString();
            entity.ProjectState=dr["ProjectState"].ToString();
            entity.SafetyState=dr["SafetyState"].ToString();
            entity.EnviromentState=dr["EnviromentState"].ToString();
            entity.ReworkRequest=dr["ReworkRequest"].ToString();
            if (dr["ReworkLimit"].ToString() != "")
            {
                entity.ReworkLimit=DateTime.Parse(dr["ReworkLimit"].ToString());
            }
            entity.ReworkState=dr["ReworkState"].ToString();
            entity.CheckItemName=dr["CheckItemName"].ToString();
            if (dr["HouseID"].ToString() != "")
            {
                entity.HouseID=long.Parse(dr["HouseID"].ToString());
            }
            if (dr["FitmentCheckItemID"].ToString() != "")
            {
                entity.FitmentCheckItemID=long.Parse(dr["FitmentCheckItemID"].ToString());
            }
            if (dr["FitmentInspectPlanID"].ToString() != "")
            {
                entity.FitmentInspectPlanID=long.Parse(dr["FitmentInspectPlanID"].ToString());
            }
            if (dr["ItemResult"].ToString() != "")
            {
                // byte.Parse throws OverflowException for stored values outside 0 to 255, for
                // example 300.
                entity.ItemResult=byte.Parse(dr["ItemResult"].ToString());
            }
            if (dr["ReworkMode"].ToString() != "")
            {
                entity.ReworkMode = byte.Parse(dr["ReworkMode"].ToString());
            }
            if (dr["FollowStatus"].ToString() != "")
            {
                entity.FollowStatus = byte.Parse(dr["FollowStatus"].ToString());
            }
            if (dr["IsReorganize"].ToString() != "")
            {
                entity.IsReorganize = byte.Parse(dr["IsReorganize"].ToString());
            }

            entity.CheckByName = PublicFuction.CNullToStr(dr["CheckByName"]);
            entity.HouseName = PublicFuction.CNullToStr(dr["HouseName"]);
            entity.ItemName = PublicFuction.CNullToStr(dr["ItemName"]);
            entity.ItemContent = PublicFuction.CNullToStr(dr["ItemContent"]);
            entity.CycleTypeName = PublicFuction.CNullToStr(dr["CycleTypeName"]);
            entity.ReworkModeStr = PublicFuction.CNullToStr(dr["ReworkModeStr"]);
            entity.PlanDate = PublicFuction.CNullToDate(dr["PlanDate"]);
            entity.ProcessState = PublicFuction.CNullToInt(dr["ProcessState"]);
            return entity;

        }
        //新增
        public string add(string MasterID,string CheckItemID,string CheckItemName,string Handle,string FineAmt,string CheckBy,string Remark,string IsBreach,string CheckByD,string Content,string DealWithD,string DealWith,string PhotoAnnex,string CheckDate,string CardState,string ProjectState,string SafetyState,string EnviromentState,string ReworkRequest,string ReworkLimit,string ReworkState,string ItemResult,string FitmentCheckItemID,string ReworkMode)
        {
            // Blank FineAmt, IsBreach, FitmentCheckItemID and ReworkMode are sent as "0", and
            // blank CheckDate and ReworkLimit are sent as null; the other fields pass through
            // unchanged. A null argument for any of those six throws NullReferenceException on
            // .Length, which the catch turns into its message. The return value is submit's result
            // as text on success or the exception message on failure, so callers can tell the two
            // apart only by the content of the string.
            try
            {

                this.Parameters.addParameter("@MasterID",MasterID);
                this.Parameters.addParameter("@CheckItemID",CheckItemID);
                this.Parameters.addParameter("@CheckItemName",CheckItemName);
                this.Parameters.addParameter("@Handle",Handle);
                this.Parameters.addParameter("@FineAmt",FineAmt.Length==0?"0":FineAmt);
                this.Parameters.addParameter("@CheckBy",CheckBy);
                this.Parameters.addParameter("@Remark",Remark);
                this.Parameters.addParameter("@IsBreach",IsBreach.Length==0?"0":IsBreach);
                this.Parameters.addParameter("@CheckByD",CheckByD);
                this.Parameters.addParameter("@Content",Content);
                this.Parameters.addParameter("@DealWithD",DealWithD);
                this.Parameters.addParameter("@DealWith",DealWith);
                this.Parameters.addParameter("@PhotoAnnex",PhotoAnnex);
                this.Parameters.addParameter("@CheckDate",CheckDate.Length==0?null:CheckDate);
                this.Parameters.addParameter("@CardState",CardState);
                this.Parameters.addParameter("@ProjectState",ProjectState);
                this.Parameters.addParameter("@SafetyState",SafetyState);
                this.Parameters.addParameter("@EnviromentState",EnviromentState);
                this.Parameters.addParameter("@ReworkRequest",ReworkRequest);
                this.Parameters.addParameter("@ReworkLimit",ReworkLimit.Length==0?null:ReworkLimit);
                this.Parameters.addParameter("@ReworkState",ReworkState);
                this.Parameters.addParameter("@ItemResult",ItemResult);
                this.Parameters.addParameter("@FitmentCheckItemID", FitmentCheckItemID.Length == 0 ? "0" : FitmentCheckItemID);
                this.Parameters.addParameter("@ReworkMode", ReworkMode.Length == 0 ? "0" : ReworkMode);
                return submit(OperatorType.SOP_ADD, LoggerType.Add).ToString();
            }
            catch (Exception exp)
            {
                return exp.Message.ToString();
            }
        }



        public ReturnCode Insert(string MasterID, string CheckItemID, string CheckItemName, string Handle, string FineAmt, string CheckBy, string Remark, string IsBreach, string CheckByD, string Content, string DealWithD, string DealWith, string PhotoAnnex, string CheckDate, string CardState, string ProjectState, string SafetyState, string EnviromentState, string ReworkRequest, string ReworkLimit, string ReworkState, string ItemResult, string FitmentCheckItemID, string ReworkMode, string PlanID)
        {
            // Unlike add, this sends typed, sized parameters to the
            // Wygl_Tenement_FitmentCheckDetail_Insert procedure and also takes PlanID. Blank
            // FineAmt and IsBreach become "0", and blank CheckDate, ReworkLimit and PlanID become
            // null. FitmentCheckItemID and ReworkMode are passed as given. There is no try here,
            // so a null argument for a defaulted field throws to the caller.
            ParameterList p = new ParameterList();
            // Added first and without a value because getParameter(0) below reads it back after
            // the call; moving it would make the summary read a different parameter.
            p.addParameter("@ErrMsg", System.Data.SqlDbType.NVarChar, 100);
            p.addParameter("@MasterID", System.Data.SqlDbType.Int, 4, MasterID);
            p.addParameter("@CheckItemID", System.Data.SqlDbType.VarChar, 40, CheckItemID);
            p.addParameter("@CheckItemName", System.Data.SqlDbType.VarChar, 255, CheckItemName);
            p.addParameter("@Handle", System.Data.SqlDbType.VarChar, 250, Handle);

            p.addParameter("@FineAmt", System.Data.SqlDbType.Float, 8, FineAmt.Length == 0 ? "0" : FineAmt);
            p.addParameter("@CheckBy", System.Data.SqlDbType.VarChar, 20, CheckBy);
            p.addParameter("@Remark", System.Data.SqlDbType.VarChar, 60, Remark);
            p.addParameter("@IsBreach", System.Data.SqlDbType.Int, 4, IsBreach.Length == 0 ? "0" : IsBreach);
            p.addParameter("@CheckByD", System.Data.SqlDbType.VarChar, 20, CheckByD);

            p.addParameter("@Content", System.Data.SqlDbType.VarChar, 250, Content);
            p.addParameter("@DealWithD", System.Data.SqlDbType.VarChar, 20, DealWithD);
            p.addParameter("@DealWith", System.Data.SqlDbType.VarChar, 20, DealWith);
            p.addParameter("@PhotoAnnex", System.Data.SqlDbType.VarChar, 50, PhotoAnnex);

            p.addParameter("@CheckDate", System.Data.SqlDbType.DateTime, 8, CheckDate.Length == 0 ? null : CheckDate);
            p.addParameter("@CardState", System.Data.SqlDbType.VarChar, 250, CardState);
            p.addParameter("@ProjectState", System.Data.SqlDbType.VarChar, 250, ProjectState);
            p.addParameter("@SafetyState", System.Data.SqlDbType.VarChar, 2, SafetyState);
            p.addParameter("@EnviromentState", System.Data.SqlDbType.VarChar, 2, EnviromentState);

            p.addParameter("@ReworkRequest", System.Data.SqlDbType.VarChar, 250, ReworkRequest);
            p.addParameter("@ReworkLimit", System.Data.SqlDbType.DateTime, 8, ReworkLimit.Length == 0 ? null : ReworkLimit);
            p.addParameter("@ReworkState", System.Data.SqlDbType.VarChar, 250, ReworkState);
            p.addParameter("@ItemResult", System.Data.SqlDbType.TinyInt, 1, ItemResult);
            p.addParameter("@FitmentCheckItemID",System.Data.SqlDbType.BigInt, 8, FitmentCheckItemID);
            p.addParameter("@ReworkMode", System.Data.SqlDbType.TinyInt, 1, ReworkMode);
            p.addParameter("@FitmentInspectPlanID", System.Data.SqlDbType.BigInt, 8, PlanID.Length == 0 ? null : PlanID);
            ReturnCode r = DataSource.RunProc("Wygl_Tenement_FitmentCheckDetail_Insert", p);
            // For any code at or below 9010, the summary is replaced with the @ErrMsg output that
            // the procedure set.
            if (r.Code <= 9010)
                r.Summary = p.getParameter(0).Value.ToString();
            return r;
        }
        public string update(string FitmentCheckID,string CheckItemID,string CheckItemName,string Handle,string FineAmt,string CheckBy,string Remark,string IsBreach,string CheckByD,string Content,string DealWithD,string DealWith,string PhotoAnnex,string CheckDate,string CardState,string ProjectState,string SafetyState,string EnviromentState,string ReworkRequest,string ReworkLimit,string ReworkState,string ItemResult,string FitmentCheckItemID,string ReworkMode)
        {
            // Uses the same defaults and catch-to-message handling as add, but sends no MasterID
            // and limits the change to one row with a condition on ID.
            try
            {

                this.Parameters.addParameter("@CheckItemID",CheckItemID);
                this.Parameters.addParameter("@CheckItemName",CheckItemName);
                this.Parameters.addParameter("@Handle",Handle);
                this.Parameters.addParameter("@FineAmt",FineAmt.Length==0?"0":FineAmt);
                this.Parameters.addParameter("@CheckBy",CheckBy);
                this.Parameters.addParameter("@Remark",Remark);
                this.Parameters.addParameter("@IsBreach",IsBreach.Length==0?"0":IsBreach);
                this.Parameters.addParameter("@CheckByD",CheckByD);
                this.Parameters.addParameter("@Content",Content);
                this.Parameters.addParameter("@DealWithD",DealWithD);
                this.Parameters.addParameter("@DealWith",DealWith);
                this.Parameters.addParameter("@PhotoAnnex",PhotoAnnex);
                this.Parameters.addParameter("@CheckDate",CheckDate.Length==0?null:CheckDate);
                this.Parameters.addParameter("@CardState",CardState);
                this.Parameters.addParameter("@ProjectState",ProjectState);
                this.Parameters.addParameter("@SafetyState",SafetyState);
                this.Parameters.addParameter("@EnviromentState",EnviromentState);
                this.Parameters.addParameter("@ReworkRequest",ReworkRequest);
                this.Parameters.addParameter("@ReworkLimit",ReworkLimit.Length==0?null:ReworkLimit);
                this.Parameters.addParameter("@ReworkState",ReworkState);
                this.Parameters.addParameter("@ItemResult",ItemResult);
                this.Parameters.addParameter("@FitmentCheckItemID", FitmentCheckItemID.Length == 0 ? "0" : FitmentCheckItemID);
                this.Parameters.addParameter("@ReworkMode", ReworkMode.Length == 0 ? "0" : ReworkMode);

                // Every non-digit is stripped from FitmentCheckID before it joins the condition
                // text, so " 45;x" becomes "45". A null ID is replaced by "" first because
                // Regex.Replace throws ArgumentNullException on null input.
                this.Parameters.addConditions("AND","ID=" + Regex.Replace(FitmentCheckID ?? "", "[^0-9]", ""));
                return submit(OperatorType.SOP_MODIFY, LoggerType.Add).ToString();
            }
            catch (Exception exp)
            {
                return exp.Message.ToString();
            }
        }
        /// <summary>
        /// 根据MasterID删除装修施工队所有明细
        /// </summary>
        /// <param name="MasterID"></param>
        /// <returns></returns>
        public ReturnCode DelAllByMasterID(string MasterID)
        {
            // Removes every Wygl_Tenement_FitmentTeamDetail row with the given MasterID, binding
            // the ID as a BigInt parameter rather than splicing it into the SQL text.
            string strSql="delete from Wygl_Tenement_FitmentTeamDetail where MasterID = @MasterID";
            ParameterList p = new ParameterList();
            p.addParameter("@MasterID", System.Data.SqlDbType.BigInt, 8, MasterID);
            return DataSource.Execute(strSql, p);
        }
        /// <summary>
        /// 删除装修施工队人员
        /// </summary>
        /// <param name="IDs">要删除的装修施工队人员ID"，"隔开</param>
        public ReturnCode DelByIDs(string IDs)
        {
            // Only digits and commas survive, so " 3, 7,12x" becomes "3,7,12". Any other separator
            // joins neighbouring numbers, so "3;7" becomes "37".
            string safeIDs = Regex.Replace(IDs ?? "", "[^0-9,]", "");
            // The batch stores the list in a varchar(1000) variable and runs "Delete ... Where ID
            // In (list)" through Exec. A list longer than 1000 characters is cut off at
            // assignment, and an empty list produces "In ()", which SQL Server rejects as a syntax
            // error.
            string strSql=@" Declare @ID varchar(1000)  " + " "
            + @" Set @ID='"+BelleRia.Base.PublicFuction.CStrToSqlStr(safeIDs)+"' " + " "
            + @" Declare @ExecStr varchar(8000) " + " "
            + @" Set @ExecStr='Delete Wygl_Tenement_FitmentTeamDetail Where ID In ('+@ID+') ' " + " "
            + @" Exec(@ExecStr) " + " ";
            return DataSource.Execute(strSql);
        }

        public ReturnCode Delete(string iDs, long userID)
        {
            // Passes the ID list and the acting user to Wygl_Tenement_FitmentCheckDetail_Delete
            // and returns the procedure's ReturnCode unchanged; the list format and any checks are
            // left to the procedure.
            ParameterList p = new ParameterList();
            p.addParameter("@IDs", System.Data.SqlDbType.NVarChar, 4000, iDs);
            p.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, userID);
            ReturnCode r = DataSource.RunProc("Wygl_Tenement_FitmentCheckDetail_Delete", p);
            return r;

        }
        /// <summary>
        /// 查询巡查明细
        /// </summary>
        /// <param name="ID">巡查明细ID</param>
        public DataTable GetFitmentCheckByID(string ID)
        {
            // Left joins keep the detail row even when the checker, handler or photo file is
            // missing. In that case CheckByName and DealWithName fall back to '' while ImageURL
            // comes back null. The result is an empty table when no row matches and null when the
            // query throws.
            DataTable dt = new DataTable();
            string strSql = @" SELECT a.* ,isnull(b.UserName,'') CheckByName, isnull(c.UserName,'') DealWithName ,d.URL ImageURL
	from Wygl_Tenement_FitmentCheckDetail a with(nolock)
 left join System_Users b with(nolock) on a.CheckBy = b.userid
 left join System_Users c with(nolock) on a.DealWith =c.userid
 left join system_file d with(nolock) on a.PhotoAnnex=d.FileID where a.ID = @ID";
            ParameterList p = new ParameterList();
            p.addParameter("@ID", System.Data.SqlDbType.BigInt, 8, ID);
            try
            {
                DataSource.Query(strSql, p, dt);
            }
            catch
            {
                dt = null;
            }
            return dt;
        }

        /// <summary>
        /// 查询用于打印的巡查明细
        /// </summary>
        /// <param name="ID">巡查明细ID</param>
        public DataTable GetFitmentCheckForPrintByID(string ID)
        {
            // Adds the room name and owner by following the detail's MasterID to
            // Wygl_Tenement_FitmentMaster, then to its customer and house. CONVERT with style 102
            // renders ReworkLimit as yyyy.mm.dd text in the extra ReworkLimit_ column, which is
            // empty of value when ReworkLimit is null.
            DataTable dt = new DataTable();
            string strSql = @" SELECT a.* ,isnull(b.UserName,'') CheckByName, isnull(c.UserName,'') DealWithName ,d.URL ImageURL
 ,isnull(g.HouseName,'') as RoomName,isnull(f.CustomerName,'') Owner,CONVERT(varchar(12) , ReworkLimit, 102) as ReworkLimit_
	from Wygl_Tenement_FitmentCheckDetail a with(nolock)
 left join System_Users b with(nolock) on a.CheckBy = b.Userid
 left join System_Users c with(nolock) on a.DealWith =c.Userid
 left join system_file d with(nolock) on a.PhotoAnnex=d.FileID
 left join Wygl_Tenement_FitmentMaster e with(nolock) on a.MasterID = e.ID
 left join Wygl_Tenement_CustomerInfo f with(nolock) on e.CustomerID = f.ID
 left join CRM_HouseInfo g with(nolock) on e.HouseID = g.ID
 where a.ID = @ID";
            ParameterList p = new ParameterList();
            p.addParameter("@ID", System.Data.SqlDbType.BigInt, 8, ID);
            try
            {
                DataSource.Query(strSql, p, dt);
            }
            catch
            {
                dt = null;
            }
            return dt;
        }
        /// <summary>
        /// 通过装修ID查询要整改的巡查信息
        /// </summary>
        /// <param name="FitmentID">装修ID</param>
        public DataTable GetFitmentCheckByFitmentID(string FitmentID)
        {
            // The fit-out ID is matched against the detail's MasterID and bound as a 4-byte Int.
            // Rows come back with the newest CheckDate first, and the check item's name and
            // content are placed in front of a.*.
            DataTable dt = new DataTable();
            string strSql = @" SELECT a1.ItemName,a1.ItemContent,a.*,isnull(b.UserName,'') CheckByName, isnull(c.UserName,'') DealWithName
	from Wygl_Tenement_FitmentCheckDetail a with(nolock)
     left join Wygl_Tenement_FitmentCheckItem a1 with(nolock) on a.FitmentCheckItemID=a1.ID
     left join System_Users b with(nolock) on a.CheckBy = b.Userid
     left join System_Users c with(nolock) on a.DealWith =c.Userid
 where a.MasterID = @FitmentID order by a.CheckDate desc";
            ParameterList p = new ParameterList();
            p.addParameter("@FitmentID", System.Data.SqlDbType.Int, 4, FitmentID);
            try
            {
                DataSource.Query(strSql, p, dt);
            }
            catch
            {
                dt = null;
            }
            return dt;
        }

        /// <summary>
        /// 按条件查询巡查明细
        /// </summary>
        /// <param name="condition">查询条件</param>
        public DataTable GetFitmentCheckByCondition(string condition)
        {
            // condition is SQL text appended directly after "where 1=1", so it must start with its
            // own operator, for example " and a.MasterID=5". An empty string returns every detail
            // row. Columns in the condition must use this query's aliases a, a1, b and c.
            DataTable dt = new DataTable();
            string strSql = @" SELECT a1.ItemName,a1.ItemContent,a.*,isnull(b.UserName,'') CheckByName, isnull(c.UserName,'') DealWithName
	from Wygl_Tenement_FitmentCheckDetail a with(nolock)
     left join Wygl_Tenement_FitmentCheckItem a1 with(nolock) on a.FitmentCheckItemID=a1.ID
     left join System_Users b with(nolock) on a.CheckBy = b.Userid
     left join System_Users c with(nolock) on a.DealWith =c.Userid
 where 1=1" + condition + " order by a.CheckDate desc";
            try
            {
                DataSource.Query(strSql, null, dt);
            }
            catch
            {
                dt = null;
            }
            return dt;
        }

        /// <summary>
        /// 按条件查询巡查明细（含房产信息）
        /// </summary>
        /// <param name="condition">查询条件</param>
        public DataTable GetFitmentCheckByCondition2(string condition)
        {
            // Same contract as GetFitmentCheckByCondition, but the house is reached through the
            // inspection plan: a2 joins on FitmentInspectPlanID and c2 on the plan's HouseID,
            // adding HouseName and AncestorID. Conditions may also refer to a2 and c2.
            DataTable dt = new DataTable();
            string strSql = @" SELECT a1.ItemName,a1.ItemContent,a.*,isnull(b.UserName,'') CheckByName, isnull(c.UserName,'') DealWithName,c2.HouseName,c2.AncestorID
	from Wygl_Tenement_FitmentCheckDetail a with(nolock)
 left join Wygl_Tenement_FitmentCheckItem a1 with(nolock) on a.FitmentCheckItemID=a1.ID left join System_Users b with(nolock) on a.CheckBy = b.Userid
 left join System_Users c with(nolock) on a.DealWith =c.Userid
 left join [Wygl_Tenement_FitmentInspectPlan] a2 on a2.id=a.FitmentInspectPlanID
 left join CRM_HouseInfo c2 on a2.HouseID=c2.ID
 where 1=1" + condition + " order by a.CheckDate desc";
            try
            {
                DataSource.Query(strSql, null, dt);
            }
            catch
            {
                dt = null;
            }
            return dt;
        }
        /// <summary>
        /// 查询选择的工种
        /// </summary>
        public DataTable GetWorkType(string ParamTypeID)
        {
            // Returns every System_ParamValue row for the given parameter type, or null if the
            // query fails.
            DataTable dt=new DataTable();
            string strSql="select * from System_ParamValue with(nolock) where ParamTypeID = @ParamTypeID";
            ParameterList p = new ParameterList();
            p.addParameter("@ParamTypeID", System.Data.SqlDbType.BigInt, 8, ParamTypeID);
            try
            {
                DataSource.Query(strSql, p, dt);
            }
            catch
            {
                dt=null;
            }
            return dt;
        }
        #region 手机端查询装修违章
        public DataTable GetFitmentIllegalByID(long ID)
        {
            // Produces the row shape ConvertEntity reads: a.* plus the checker name, house, item
            // name and content, plan date, two CASE-built labels and the master's ProcessState. ID
            // is a long, so concatenating it adds only digits and a possible minus sign. A null
            // CycleType is treated as 0 and falls to the else label. ReworkModeStr is '' for a
            // null code or any code outside 1 to 4.
            DataTable dt = new DataTable();
            string strSql = @" SELECT a.* ,isnull(b.UserName,'') CheckByName , h.HouseName,s1.ItemName,s1.ItemContent ,e.PlanDate,
 case ISNULL(s.CycleType,0) 
 when 1 then '日' when 1 then '周' when 2 then '双周' when 3 then '半月' when 4 then '月'
 when 5 then '季' when 6 then '年' when 7 then '半年' when 8 then '年'   
 else '其它' end+'巡查' CycleTypeName ,
 case ISNULL(a.ReworkMode,0)
 when 1 then '劝说制止' when 2 then'书面温馨提示' when 3 then '整改通知书' when 4  then '报告相关部门'
 else '' end ReworkModeStr ,J.ProcessState
 from Wygl_Tenement_FitmentCheckDetail a with(nolock) 
 left join Wygl_Tenement_FitmentInspectPlan e with(nolock) on e.ID=a.FitmentInspectPlanID
 left join Wygl_Tenement_FitmentCheckItem s1 with(nolock) on s1.ID=a.FitmentCheckItemID
 left join Wygl_Tenement_FitmentStage s with(nolock) on s1.StageID=s.ID
 left join System_Users b with(nolock) on a.CheckBy = b.userid 
 left join CRM_HouseInfo h with(nolock) on h.ID=a.HouseID
 left join Wygl_Tenement_FitmentMaster j with(nolock) on j.ID=a.MasterID 
 where a.ID =" + ID;
            try
            {
                DataSource.Query(strSql, null, dt);
            }
            catch
            {
                dt = null;
            }
            return dt;
        }


        #endregion
    }
}
