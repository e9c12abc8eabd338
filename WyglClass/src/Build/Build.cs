/*
 * Reads and writes equipment records in the Wygl_Build_Build table and its related tables:
 * attributes, run parameters, construction, acceptance, maintenance, running state and file links.
 * Each method builds its own ParameterList, or fills the inherited base.Parameters, and then calls
 * either a stored procedure through DataSource.RunProc or inline SQL through DataSource.Query or
 * Execute. Most return a DataTable or a ReturnCode. Several methods read Session["UserID"] from
 * HttpContext.Current, so they only work inside a web request whose session holds that key. add
 * and update turn dozens of string arguments into parameters, substituting fixed defaults or null
 * for empty input, and both also link System_File rows uploaded today by the current user.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BelleRia;
using System.Data;
using BelleRia.Base;
using System.Web;

namespace WyglClass.Build
{
    /// <summary>
    /// Its data-access members are inherited from BusinessBase. Those are DataSource, Parameters,
    /// submit and the OperatorType and LoggerType enums. add, update, delete(int) and
    /// UpdateQRCodeById work with the instance-level Parameters list; the other methods use local
    /// lists.
    /// </summary>
    public class Build : BusinessBase
    {
        /// <summary>
        /// Hands the table name Wygl_Build_Build to BusinessBase. delete(int) and update then reach
        /// that table through base.submit instead of inline SQL.
        /// </summary>
        public Build()
            : base("Wygl_Build_Build")
        {

        }
        /// <summary>
        /// 计划的设备
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public DataTable QueryBuild(string strWhere)
        {
            // The filter text goes to the procedure as a single NVarChar(4000) parameter, and the
            // procedure decides how to apply it. The rows come back through dt, and the ReturnCode
            // is not inspected.
            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@Condition", SqlDbType.NVarChar, 4000, strWhere);
            // The session value is converted with ToString before the BigInt parameter is built.
            // If the session has no UserID entry, the indexer yields null and this line throws
            // NullReferenceException.
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, HttpContext.Current.Session["UserID"].ToString());
            DataSource.RunProc("Wygl_Build_BuildClassPlan_GetByQuery", pl, dt);
            return dt;
        }
        /// <summary>
        /// 已生成计划设备查询专用，避免过长
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public DataTable QueryBuildSchdule(string strWhere)
        {
            // Has the same two parameters and the same session dependency as QueryBuild. It
            // differs only in the procedure it calls, and so in the result shape.
            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@Condition", SqlDbType.NVarChar, 4000, strWhere);
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, HttpContext.Current.Session["UserID"].ToString());
            DataSource.RunProc("Wygl_Build_BuildSchdule_GetByQuery", pl, dt);
            return dt;
        }
        /// <summary>
        /// 分页方式号查询设备
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="whereCondition"></param>
        /// <param name="orderByExpression"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public DataTable SelectBuildByCondition(long userId, long classID, string whereCondition, string orderByExpression, int pageIndex, int pageSize, out int totalCount)
        {
            // userId and classID are sent as BigInt, and a value of 0 is what the shorter overload
            // passes when there is no user or class filter. The order expression is capped at 250
            // characters and the where text at 4000.
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserId", SqlDbType.BigInt, 4, userId);
            pl.addParameter("@ClassId", SqlDbType.BigInt, 4, classID);
            pl.addParameter("@WhereCondition", SqlDbType.NVarChar, 4000, whereCondition);
            pl.addParameter("@OrderByExpression", SqlDbType.NVarChar, 250, orderByExpression);
            pl.addParameter("@PageIndex", SqlDbType.Int, 4, pageIndex);
            pl.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            DataTable dt = new DataTable();
            // The rows for the requested page land in dt, while the overall match count is read
            // from the ReturnCode. The caller therefore sizes its pager from totalCount, not from
            // dt.Rows.Count.
            ReturnCode rs = DataSource.RunProc("Wygl_Build_SelectBuildByCondition", pl, dt);
            // totalCount is rs.Code, the code RunProc reports for the call. With pageSize 20, dt
            // may hold 20 rows while totalCount says 57.
            totalCount = rs.Code;
            return dt;
        }
        /// <summary>
        /// 分页方式号查询设备
        /// </summary>
        /// <param name="whereCondition"></param>
        /// <param name="orderByExpression"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public DataTable SelectBuildByCondition(string whereCondition, string orderByExpression, int pageIndex, int pageSize, out int totalCount)
        {
            // Delegates with userId 0 and classID 0. The procedure therefore receives zeros for
            // both, and totalCount is filled the same way as in the full overload.
            return SelectBuildByCondition(0, 0, whereCondition, orderByExpression, pageIndex, pageSize, out totalCount);
        }
        /// <summary>
        /// 根据BuildID获取基本信息
        /// </summary>
        /// <param name="BuildID"></param>
        /// <returns></returns>
        public DataTable GetBuildByBuildID(string BuildID)
        {
            // Matches on the BuildID string column with a bound parameter. This is the record
            // number, not the numeric ID key used by GetBuildByIdList and the Query* methods. The
            // result has zero rows when nothing matches.
            string SQL = "select * from Wygl_Build_Build with(nolock) where BuildID=@BuildID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@BuildID", BuildID);
            DataTable dt = new DataTable();
            DataSource.Query(SQL, pl, dt);
            return dt;
        }
        /// <summary>
        /// 根据ID数组获取设备
        /// </summary>
        /// <param name="IdList"></param>
        /// <returns></returns>
        public DataTable GetBuildByIdList(string[] IdList)
        {
            // A null or empty array, or one with no numeric entries, skips the query. The method
            // then returns this fresh DataTable, which has no columns and no rows.
            DataTable dtResult = new DataTable();
            if (IdList != null && IdList.Length > 0)
            {
                string ids = "";
                foreach (string id in IdList)
                {
                    long idValue;
                    // Each entry must parse as a long, or it is dropped. Only the re-rendered
                    // numbers reach the IN list. For example, {"5","x","12"} builds "5,12,".
                    if (long.TryParse(id, out idValue))
                        ids += idValue + ",";
                }
                if (ids.Length > 0)
                {
                    // Strips the trailing comma left by the loop, so "5,12," becomes "5,12" before
                    // it is placed inside IN (...).
                    ids = ids.Remove(ids.Length - 1);
                    string sql = "SELECT * FROM Wygl_Build_Build with(nolock) WHERE ID IN (" + ids + ")";
                    DataSource.Query(sql, null, dtResult);
                }
            }
            return dtResult;
        }

        /// <summary>
        /// 保存设备属性
        /// </summary>
        /// <param name="buildID">设备单号</param>
        /// <param name="nameVals">格式名_值∝名_值</param>
        /// <returns></returns>
        public ReturnCode InsertBuildAttach(string buildID, string nameVals)
        {
            // A null or empty payload returns Code 1 without touching the database. The existing
            // attribute rows for the equipment stay as they are.
            if (string.IsNullOrEmpty(nameVals))
            {
                return new ReturnCode() { Code = 1 };
            }
            // The payload is split into rows on '§', and each row into fields on '∝'. Each row's
            // fields fill Category, Name, Value and remark in that order, so a row needs four
            // fields to line up with the five insert columns once @Id is appended.
            string[] rows = nameVals.Split('§');

            // The batch first resolves the numeric id for the given BuildID string. It then
            // deletes every attribute row stored under that id, so the call replaces the whole set
            // instead of merging into it. The insert below reuses the same @Id.
            string sql = "declare @Id bigint select @Id = id from Wygl_Build_Build with(nolock) where BuildID= @BuildID \r\n";
            sql += "delete from Wygl_Build_BuildAttach where BuildID= @Id \r\n";
            ParameterList pl = new ParameterList();
            pl.addParameter("@BuildID", buildID);
            StringBuilder unionSQL = new StringBuilder();
            for (int r = 0; r < rows.Length; r++)
            {
                string[] fields = rows[r].Split('∝');
                // The first row opens with "select" and each later row with "union all select".
                // All rows therefore become one INSERT ... SELECT statement instead of one
                // statement per row.
                unionSQL.Append(r == 0 ? "select  " : " \r\n   union all select ");
                for (int f = 0; f < fields.Length; f++)
                {
                    // Each name encodes row and field, such as row 1 field 2 becoming @Attach1_2,
                    // which keeps names unique across the whole batch. For the payload
                    // "A∝B∝'x'∝null§C∝D∝E∝F", row 0 yields @Attach0_0 through @Attach0_3 followed
                    // by @Id.
                    string paramName = "@Attach" + r + "_" + f;
                    unionSQL.Append(paramName).Append(",");
                    // Values are bound as parameters after UnquoteSqlValue strips any SQL literal
                    // quoting. In the example above, @Attach0_2 becomes x and @Attach0_3 becomes
                    // null.
                    pl.addParameter(paramName, UnquoteSqlValue(fields[f]));
                }
                // @Id closes every select, so each inserted row gets the BuildID column resolved
                // at the top of the batch.
                unionSQL.Append("@Id");
            }
            string insertSQL = "insert into Wygl_Build_BuildAttach (Category,Name,Value,remark,BuildID) \r\n" + unionSQL.ToString();
            // The delete and the insert go to one Execute call that shares the single parameter
            // list. The ReturnCode from that call is returned unchanged.
            return DataSource.Execute(sql + insertSQL, pl);
        }
        /// <summary>
        /// Turns a field written as a SQL literal into its plain value. It trims the field, drops
        /// an N or n prefix, strips the surrounding quotes and collapses doubled quotes. For
        /// example, " N'it''s' " gives "it's", and "NULL" in any casing gives null.
        /// </summary>
        internal static string UnquoteSqlValue(string value)
        {
            // The trimmed copy is used only for the tests and for the quoted case. The
            // fall-through return hands back the original, untrimmed input.
            string v = value.Trim();
            if (v.StartsWith("N'") || v.StartsWith("n'"))
                v = v.Substring(1);
            if (v.Length >= 2 && v.StartsWith("'") && v.EndsWith("'"))
                return v.Substring(1, v.Length - 2).Replace("''", "'");
            if (v.Equals("null", StringComparison.OrdinalIgnoreCase))
                return null;
            // Reached for unquoted, non-null text. It returns value rather than v, so " abc "
            // comes back with its spaces intact.
            return value;
        }
        /// <summary>
        /// 查询设备属性
        /// </summary>
        /// <param name="id">设备主键id</param>
        /// <returns></returns>
        public DataTable QueryBuildAttach(long id)
        {
            // The BuildID column of the attachment table holds the numeric key of the equipment
            // row. This is the same id that InsertBuildAttach resolves into @Id. Rows come back
            // sorted by Category.
            string sql = "select * from Wygl_Build_BuildAttach with(nolock) where BuildID = " + id + " order by Category";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }
        /// <summary>
        /// 查询运行参数
        /// </summary>
        /// <param name="id">设备主键id</param>
        /// <returns></returns>
        public DataTable QueryOpParam(long id)
        {
            // Uses the same numeric key as QueryBuildAttach, here against the run-parameter table.
            // Rows are sorted by OpParamCategory.
            string sql = "select * from Wygl_Build_BuildOpParam with(nolock) where BuildID = " + id + " order by OpParamCategory";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }
        /// <summary>
        /// 查询设备施工信息
        /// </summary>
        /// <param name="id">设备主键id</param>
        /// <returns></returns>
        public DataTable QueryConstructionInfo(long id)
        {
            // The LEFT JOIN keeps construction rows whose UnitID has no matching CRM_PurveyCompany
            // record. For those rows CompanyName is null.
            string sql = @"SELECT 
        		                a.Nature
        		                ,a.UnitID
        		                ,b.CompanyName
        		                ,a.ResUserName
        		                ,a.Deposit
        		                ,a.ContractLife
        		                ,a.Mark 
		                FROM Wygl_Build_BuildConstructionInfo a WITH(NOLOCK)
		                LEFT JOIN CRM_PurveyCompany b WITH(NOLOCK) ON a.UnitID=b.ID
                        where a.BuildID=" + id;
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }
        /// <summary>
        /// 查询设备验收信息
        /// </summary>
        /// <param name="id">设备主键id</param>
        /// <returns></returns>
        public DataTable QueryAcceptance(long id)
        {
            StringBuilder sbSQL = new StringBuilder();
            // Every acceptance item is listed. The result columns come from the left-joined row
            // for this equipment, and BuildAcceptanceID is aliased from b.ID so it does not clash
            // with a.ID.
            sbSQL.AppendLine("select a.*,b.AcceptanceUserName,b.AcceptanceValue,b.ID as BuildAcceptanceID,b.AcceptanceRemark");
            sbSQL.AppendLine("from Wygl_Build_BuildAcceptanceItem a with(nolock)");
            // The BuildID test sits in the join condition, not in WHERE. Items with no recorded
            // result for this equipment still appear, with null result columns; moving the test to
            // WHERE would drop them.
            sbSQL.AppendLine("left join Wygl_Build_BuildAcceptance b with(nolock) on a.ID=b.AcceptanceItemID and b.BuildID=" + id + "");
            // Rows are ordered by the item's OrderStr, so the list follows the item sequence
            // whether or not a result exists.
            sbSQL.AppendLine("where 1=1 " + " order by a.OrderStr");
            DataTable dt = new DataTable();
            DataSource.Query(sbSQL.ToString(), null, dt);
            return dt;
        }
        /// <summary>
        /// 查询保养信息
        /// </summary>
        /// <param name="buildID">设备主键ID</param>
        /// <param name="pID">计划ID</param>
        /// <returns></returns>
        public DataTable QueryMaintain(long buildID,long pID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@BuildID", SqlDbType.BigInt, 8, buildID);
            pl.addParameter("@planID", SqlDbType.BigInt, 8, pID);
            DataTable dtData = new DataTable();
            // The ReturnCode is kept in a local but not inspected. The caller only gets the rows,
            // and receives an empty table when the procedure returns none.
            ReturnCode result = DataSource.RunProc("Wygl_Build_QueryMaintainList", pl, dtData);
            return dtData;
        }
        /// <summary>
        /// 增改第三张表数据 设备属性，设备运行参数，保养管理
        /// </summary>
        /// <param name="iD"></param>
        /// <param name="attachStr"></param>
        /// <param name="isOperateAttach"></param>
        /// <param name="paramStr"></param>
        /// <param name="isOperateParam"></param>
        /// <param name="mamageStr"></param>
        /// <param name="isOperateMamage"></param>
        /// <returns></returns>
        public ReturnCode InsertUpdateOthers(long iD, string attachStr, int isOperateAttach, string paramStr, int isOperateParam, string mamageStr, int isOperateMamage)
        {
            // Passes three payload strings, for attributes, run parameters and maintenance, each
            // with its own int flag. All go to one procedure call, which decides per flag whether
            // to apply that payload.
            ParameterList pl = new ParameterList();

            pl.addParameter("@ID", SqlDbType.BigInt, 8, iD);
            // A size of -1 on VarChar is the SqlClient convention for varchar(max), so payload
            // length is not capped here.
            pl.addParameter("@AttachStr", SqlDbType.VarChar, -1, attachStr);
            pl.addParameter("@IsOperateAttach", SqlDbType.Int, -1, isOperateAttach);
            pl.addParameter("@ParamStr", SqlDbType.VarChar, -1, paramStr);
            pl.addParameter("@IsOperateParam", SqlDbType.Int, -1, isOperateParam);
            pl.addParameter("@MamageStr", SqlDbType.VarChar, -1, mamageStr);
            pl.addParameter("@IsOperateMamage", SqlDbType.Int, -1, isOperateMamage);

            return DataSource.RunProc("Wygl_Build_InsertUpdateOthers", pl);
        }
        /// <summary>
        /// 批量修改设备类型
        /// </summary>
        /// <param name="iDs"></param>
        /// <param name="classID"></param>
        /// <returns></returns>
        public ReturnCode UpdateClassID(string iDs, long classID)
        {
            ParameterList pl = new ParameterList();

            // The ID list goes to the procedure as a single varchar(max) string. Splitting it and
            // applying the new class to each row happens inside the procedure.
            pl.addParameter("@ClassID", SqlDbType.BigInt, 8, classID);
            pl.addParameter("@iDs", SqlDbType.VarChar, -1, iDs);

            return DataSource.RunProc("Wygl_Build_UpdateClassID", pl);
        }

        public DataTable getdata()
        {
            // Returns System_ParamValue rows that match a fixed ParamTypeID and have ParamValue
            // '1'.
            string strSql = "select * from System_ParamValue with(nolock) where ParamTypeID='3032150503' and ParamValue='1'";
            DataTable r = new DataTable();
            DataSource.Query(strSql, null, r);
            return r;
        }

        /// <summary>
        /// Inserts one equipment row and returns its new identity, or 0 when no row comes back.
        /// Each argument is handled in one of four ways: added as given, replaced by null when
        /// empty, replaced by a fixed default string when empty, or not added at all.
        /// </summary>
        public int add(string ClassID, string BuildName, string HouseID, string IncumbentID, string BuildID, string Location, string Amount, string AmountUnit, string Status, string Serialnumber, string Specifications, string Depict, string MadeCompany, string MadeDate, string InstallDate, string ManagerDate, string UseDate, string MaintainCycle, string AnnualDate, string QualityDate, string SpecifiedVoltage,
            string SpecifiedVoltageUnit, string SpecifiedCurrent, string SpecifiedCurrentUnit, string Frequency, string Power, string Runtime, string TotalPower, string DoupCompanyID, string DoupCompanyName, string DoupAmount, string LinkName, string LinkTel, string ProvideCompanyID, string DoupBeginDate, string DoupEndDate, string Remark, string buildImageID, string fileID, string inspectType, string buildType, string ComID, string DepartmentID, string DesignCompanyName, string BuildCompanyName, string FunctionType, string FloorSpace, string BuildArea, string BuildHeight, string StructStyle, string UseYears)
        {
            // The values go into the inherited base.Parameters, which DataSource.Query below
            // receives as the parameter list for the whole insert batch.
            base.Parameters.addParameter("@ClassID", ClassID);
            base.Parameters.addParameter("@BuildName", BuildName);
            base.Parameters.addParameter("@HouseID", HouseID);



            if (IncumbentID != null && !IncumbentID.Equals(""))
                base.Parameters.addParameter("@IncumbentID", IncumbentID);
            else
                base.Parameters.addParameter("@IncumbentID", null);
            // A plain null check adds nothing when it fails, unlike the empty checks that add
            // null. The INSERT below still names @BuildID, @Location and the other parameters
            // guarded this way.
            if (BuildID != null)
                base.Parameters.addParameter("@BuildID", BuildID);
            if (Location != null)
                base.Parameters.addParameter("@Location", Location);
            if (Amount != null && !Amount.Equals(""))
                base.Parameters.addParameter("@Amount", Amount);
            else
                base.Parameters.addParameter("@Amount", null);
            // Empty AmountUnit, Status, SpecifiedVoltageUnit and ProvideCompanyID fall back to the
            // fixed strings "0", "1", "3" and "0". They never become null.
            if (AmountUnit != null && !AmountUnit.Equals(""))
                base.Parameters.addParameter("@AmountUnit", AmountUnit);
            else
                base.Parameters.addParameter("@AmountUnit", "0");
            if (Status != null && !Status.Equals(""))
                base.Parameters.addParameter("@Status", Status);
            else
                base.Parameters.addParameter("@Status", "1");
            if (Serialnumber != null)
                base.Parameters.addParameter("@Serialnumber", Serialnumber);
            if (Specifications != null)
                base.Parameters.addParameter("@Specifications", Specifications);
            if (Depict != null)
                base.Parameters.addParameter("@Depict", Depict);
            if (MadeCompany != null)
                base.Parameters.addParameter("@MadeCompany", MadeCompany);
            if (MadeDate != null && !MadeDate.Equals(""))
                base.Parameters.addParameter("@MadeDate", MadeDate);
            else
                base.Parameters.addParameter("@MadeDate", null);
            if (InstallDate != null && !InstallDate.Equals(""))
                base.Parameters.addParameter("@InstallDate", InstallDate);
            else
                base.Parameters.addParameter("@InstallDate", null);
            if (ManagerDate != null && !ManagerDate.Equals(""))
                base.Parameters.addParameter("@ManagerDate", ManagerDate);
            else
                base.Parameters.addParameter("@ManagerDate", null);
            if (UseDate != null && !UseDate.Equals(""))
                base.Parameters.addParameter("@UseDate", UseDate);
            else
                base.Parameters.addParameter("@UseDate", null);
            // In add, MaintainCycle, SpecifiedVoltage, SpecifiedCurrent, Frequency, Power, Runtime
            // and TotalPower get an explicit NVarChar(50) type. update passes the same values
            // untyped.
            if (MaintainCycle != null && !MaintainCycle.Equals(""))
                base.Parameters.addParameter("@MaintainCycle", SqlDbType.NVarChar, 50,MaintainCycle);
            else
                base.Parameters.addParameter("@MaintainCycle", null);
            if (AnnualDate != null && !AnnualDate.Equals(""))
                base.Parameters.addParameter("@AnnualDate", AnnualDate);
            else
                base.Parameters.addParameter("@AnnualDate", null);
            if (QualityDate != null && !QualityDate.Equals(""))
                base.Parameters.addParameter("@QualityDate", QualityDate);
            else
                base.Parameters.addParameter("@QualityDate", null);
            if (SpecifiedVoltage != null && !SpecifiedVoltage.Equals(""))
                base.Parameters.addParameter("@SpecifiedVoltage", SqlDbType.NVarChar,50,SpecifiedVoltage);
            else
                base.Parameters.addParameter("@SpecifiedVoltage", null);
            if (SpecifiedVoltageUnit != null && !SpecifiedVoltageUnit.Equals(""))
                base.Parameters.addParameter("@SpecifiedVoltageUnit", SpecifiedVoltageUnit);
            else
                base.Parameters.addParameter("@SpecifiedVoltageUnit", "3");
            if (SpecifiedCurrent != null && !SpecifiedCurrent.Equals(""))
                base.Parameters.addParameter("@SpecifiedCurrent", SqlDbType.NVarChar, 50, SpecifiedCurrent);
            else
                base.Parameters.addParameter("@SpecifiedCurrent", null);
            if (SpecifiedCurrentUnit != null && !SpecifiedCurrentUnit.Equals(""))
                base.Parameters.addParameter("@SpecifiedCurrentUnit", SpecifiedCurrentUnit);
            else
                base.Parameters.addParameter("@SpecifiedCurrentUnit", null);
            if (Frequency != null && !Frequency.Equals(""))
                base.Parameters.addParameter("@Frequency", SqlDbType.NVarChar, 50, Frequency);
            else
                base.Parameters.addParameter("@Frequency", null);
            if (Power != null && !Power.Equals(""))
                base.Parameters.addParameter("@Power", SqlDbType.NVarChar, 50, Power);
            else
                base.Parameters.addParameter("@Power", null);
            // Runtime and TotalPower have no else branch, so an empty value adds no parameter. The
            // INSERT still references @Runtime and @TotalPower.
            if (Runtime != null && !Runtime.Equals(""))
                base.Parameters.addParameter("@Runtime", SqlDbType.NVarChar, 50, Runtime);
            if (TotalPower != null && !TotalPower.Equals(""))
                base.Parameters.addParameter("@TotalPower", SqlDbType.NVarChar, 50, TotalPower);
            if (ProvideCompanyID != null && !ProvideCompanyID.Equals(""))
            {
                base.Parameters.addParameter("@ProvideCompanyID", ProvideCompanyID );
            }
            else
            {
                base.Parameters.addParameter("@ProvideCompanyID", "0");
            }
            if (DoupEndDate != null && !DoupEndDate.Equals(""))
            {
                base.Parameters.addParameter("@DoupEndDate", DoupEndDate );
            }
            else
            {
                base.Parameters.addParameter("@DoupEndDate", null);
            }
            if (DoupBeginDate != null && !DoupBeginDate.Equals(""))
            {
                base.Parameters.addParameter("@DoupBeginDate", DoupBeginDate );
            }
            else
            {
                base.Parameters.addParameter("@DoupBeginDate", null);
            }
            if (DoupCompanyID != null && !DoupCompanyID.Equals(""))
                base.Parameters.addParameter("@DoupCompanyID", DoupCompanyID);
            else
                base.Parameters.addParameter("@DoupCompanyID", null);
            if (DoupCompanyName != null && !DoupCompanyName.Equals(""))
                base.Parameters.addParameter("@DoupCompanyName", DoupCompanyName);
            else
                base.Parameters.addParameter("@DoupCompanyName", null);
            if (DoupAmount != null && !DoupAmount.Equals(""))
                base.Parameters.addParameter("@DoupAmount", DoupAmount);
            else
                base.Parameters.addParameter("@DoupAmount", null);
            if (LinkName != null)
                base.Parameters.addParameter("@LinkName", LinkName);
            if (LinkTel != null)
                base.Parameters.addParameter("@LinkTel", LinkTel);
            if (Remark != null)
                base.Parameters.addParameter("@Remark", Remark);
            // Empty fileID and BuildImageID become "0", and empty buildType and inspectType become
            // "1".
            if (!string.IsNullOrEmpty(fileID))
                base.Parameters.addParameter("@fileID", fileID);
            else
                base.Parameters.addParameter("@fileID", "0");
            if (!string.IsNullOrEmpty(buildImageID))
                base.Parameters.addParameter("@BuildImageID", buildImageID);
            else
                base.Parameters.addParameter("@BuildImageID", "0");
            if (!string.IsNullOrEmpty(buildType))
                base.Parameters.addParameter("@buildType", buildType);
            else
                base.Parameters.addParameter("@buildType", "1");
            if (!string.IsNullOrEmpty(inspectType))
                base.Parameters.addParameter("@inspectType", inspectType);
            else
                base.Parameters.addParameter("@inspectType", "1");
            // ComID, DesignCompanyName, BuildCompanyName, FunctionType and StructStyle are only
            // added when non-empty. DepartmentID, FloorSpace, BuildArea, BuildHeight and UseYears
            // instead default to "0".
            if (!string.IsNullOrEmpty(ComID))
                base.Parameters.addParameter("@ComID", ComID);
            if (!string.IsNullOrEmpty(DepartmentID))
                base.Parameters.addParameter("@DepartmentID", DepartmentID);
            else
                base.Parameters.addParameter("@DepartmentID", "0");
            if (!string.IsNullOrEmpty(DesignCompanyName))
                base.Parameters.addParameter("@DesignCompanyName", DesignCompanyName);
            if (!string.IsNullOrEmpty(BuildCompanyName))
                base.Parameters.addParameter("@BuildCompanyName", BuildCompanyName);
            if (!string.IsNullOrEmpty(FunctionType))
                base.Parameters.addParameter("@FunctionType", FunctionType);
            if (!string.IsNullOrEmpty(FloorSpace))
                base.Parameters.addParameter("@FloorSpace", FloorSpace);
            else
                base.Parameters.addParameter("@FloorSpace", "0");
            if (!string.IsNullOrEmpty(BuildArea))
                base.Parameters.addParameter("@BuildArea", BuildArea);
            else
                base.Parameters.addParameter("@BuildArea", "0");
            if (!string.IsNullOrEmpty(BuildHeight))
                base.Parameters.addParameter("@BuildHeight", BuildHeight);
            else
                base.Parameters.addParameter("@BuildHeight", "0");
            if (!string.IsNullOrEmpty(StructStyle))
                base.Parameters.addParameter("@StructStyle", StructStyle);
            if (!string.IsNullOrEmpty(UseYears))
                base.Parameters.addParameter("@UseYears", UseYears);
            else
                base.Parameters.addParameter("@UseYears", "0");
            // The INSERT is followed by select SCOPE_IDENTITY(). The first result set of the batch
            // is therefore a single cell holding the identity generated by this insert.
            string sqlResId = "INSERT INTO [Wygl_Build_Build] ([ClassID],[BuildName],[HouseID],[IncumbentID],[BuildID],[Location],[Amount],[AmountUnit],[Status],[Serialnumber],[Specifications],[Depict],[MadeCompany],[MadeDate],[InstallDate],[ManagerDate],[UseDate],[MaintainCycle],[AnnualDate],[QualityDate],[DoupEndDate],[DoupBeginDate],[SpecifiedVoltage],[SpecifiedVoltageUnit],[SpecifiedCurrent],[SpecifiedCurrentUnit],[Frequency],[Power],[Runtime],[TotalPower],[DoupCompanyID],[DoupCompanyName],[ProvideCompanyID],[DoupAmount],[LinkName],[LinkTel],[Remark],[fileID],[BuildImageID],[buildType],[InspectType],[ComID],[DepartmentID],[DesignCompanyName],[BuildCompanyName],[FunctionType],[FloorSpace],[BuildArea],[BuildHeight],[StructStyle],[UseYears]) VALUES (@ClassID,@BuildName,@HouseID,@IncumbentID,@BuildID,@Location,@Amount,@AmountUnit,@Status,@Serialnumber,@Specifications,@Depict,@MadeCompany,@MadeDate,@InstallDate,@ManagerDate,@UseDate,@MaintainCycle,@AnnualDate,@QualityDate,@DoupEndDate,@DoupBeginDate,@SpecifiedVoltage,@SpecifiedVoltageUnit,@SpecifiedCurrent,@SpecifiedCurrentUnit,@Frequency,@Power,@Runtime,@TotalPower,@DoupCompanyID,@DoupCompanyName,@ProvideCompanyID,@DoupAmount,@LinkName,@LinkTel,@Remark,@fileID,@BuildImageID,@buildType,@inspectType,@ComID,@DepartmentID,@DesignCompanyName,@BuildCompanyName,@FunctionType,@FloorSpace,@BuildArea,@BuildHeight,@StructStyle,@UseYears)select SCOPE_IDENTITY()";
            //替换文件路径
            sqlResId = sqlResId + "Update System_File Set FileID = @FileID where FileID=0 and DATEDIFF(DD,GETDATE(),DateTime)=0 and CreateUserID=" + HttpContext.Current.Session["UserID"].ToString();
            // The batch continues with a System_File update. It sets FileID on files the current
            // session user created on the current calendar day that still have FileID 0; DATEDIFF
            // in days equal to 0 means same day. Like the other session reads, it throws when
            // UserID is absent.
            DataTable dtNewID = new DataTable();
            ReturnCode rc0 = DataSource.Query(sqlResId.ToString(), base.Parameters, dtNewID);
            int id = 0;
            // When no row comes back, id stays 0. Otherwise the identity is converted to int
            // through CNullToInt, so callers read 0 as the "nothing inserted" case.
            if (dtNewID.Rows.Count != 0)
                id = PublicFuction.CNullToInt(dtNewID.Rows[0][0]);

            return id;

        }
        /// <summary>
        /// Adds the condition "ID=&lt;value&gt;" to the inherited parameter list and lets
        /// base.submit run a Delete. The int result is whatever submit returns.
        /// </summary>
        public int delete(int ID)
        {
            base.Parameters.addConditions("AND", "ID=" + ID);
            return base.submit(BusinessBase.OperatorType.Delete);
        }
        /// <summary>
        /// 设备删除
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public ReturnCode delete(string ID)
        {
            ParameterList pl = new ParameterList();
            // @OpMsg is added first with no value, so it sits at index 0. The getParameter(0) read
            // below depends on that order.
            pl.addParameter("@OpMsg", SqlDbType.NVarChar, 50);
            // The IDs go to the procedure as one NVarChar(1000) string, which caps how many IDs
            // one call can carry.
            pl.addParameter("@IDs", SqlDbType.NVarChar, 1000, ID);
            ReturnCode rsl = DataSource.RunProc("Wygl_Build_BuildDelete", pl);
            // After the procedure runs, the value of the first parameter, @OpMsg, is copied into
            // Summary. Callers get the procedure's message alongside the code.
            rsl.Summary = pl.getParameter(0).Value.ToString();
            return rsl;
        }
        /// <summary>
        /// Mirrors add but writes through base.submit with a condition on the numeric key. Some
        /// defaults differ: empty ProvideCompanyID becomes null instead of "0", and empty
        /// SpecifiedCurrentUnit becomes "3" instead of null. Empty DepartmentID adds nothing here.
        /// </summary>
        public int update(string ClassID, string BuildName, string HouseID, string IncumbentID, string BuildID, string Location, string Amount, string AmountUnit, string Status, string Serialnumber, string Specifications, string Depict, string MadeCompany, string MadeDate, string InstallDate, string ManagerDate, string UseDate, string MaintainCycle, string AnnualDate, string QualityDate, string SpecifiedVoltage,
    string SpecifiedVoltageUnit, string SpecifiedCurrent, string SpecifiedCurrentUnit, string Frequency, string Power, string Runtime, string TotalPower, string DoupCompanyID, string DoupCompanyName, string DoupAmount, string LinkName, string LinkTel, string Remark, string ProvideCompanyID, string DoupBeginDate, string DoupEndDate, string id, string BuildImageID, string fileID, string buildType, string inspectType, string ComID, string DepartmentID, string DesignCompanyName, string BuildCompanyName, string FunctionType, string FloorSpace, string BuildArea, string BuildHeight, string StructStyle, string UseYears)
        {
            base.Parameters.addParameter("@ClassID", ClassID);
            base.Parameters.addParameter("@BuildName", BuildName);
            base.Parameters.addParameter("@HouseID", HouseID);
            if (IncumbentID != null && !IncumbentID.Equals(""))
                base.Parameters.addParameter("@IncumbentID", IncumbentID);
            else
                base.Parameters.addParameter("@IncumbentID", null);
            if (BuildID != null)
                base.Parameters.addParameter("@BuildID", BuildID);
            if (Location != null)
                base.Parameters.addParameter("@Location", Location);
            if (Amount != null && !Amount.Equals(""))
                base.Parameters.addParameter("@Amount", Amount);
            else
                base.Parameters.addParameter("@Amount", null);
            if (AmountUnit != null && !AmountUnit.Equals(""))
                base.Parameters.addParameter("@AmountUnit", AmountUnit);
            else
                base.Parameters.addParameter("@AmountUnit", "0");
            if (Status != null && !Status.Equals(""))
                base.Parameters.addParameter("@Status", Status);
            else
                base.Parameters.addParameter("@Status", "1");
            if (Serialnumber != null)
                base.Parameters.addParameter("@Serialnumber", Serialnumber);
            if (Specifications != null)
                base.Parameters.addParameter("@Specifications", Specifications);
            if (Depict != null)
                base.Parameters.addParameter("@Depict", Depict);
            if (MadeCompany != null)
                base.Parameters.addParameter("@MadeCompany", MadeCompany);
            if (MadeDate != null && !MadeDate.Equals(""))
                base.Parameters.addParameter("@MadeDate", MadeDate);
            else
                base.Parameters.addParameter("@MadeDate", null);
            if (InstallDate != null && !InstallDate.Equals(""))
                base.Parameters.addParameter("@InstallDate", InstallDate);
            else
                base.Parameters.addParameter("@InstallDate", null);
            if (ManagerDate != null && !ManagerDate.Equals(""))
                base.Parameters.addParameter("@ManagerDate", ManagerDate);
            else
                base.Parameters.addParameter("@ManagerDate", null);
            if (UseDate != null && !UseDate.Equals(""))
                base.Parameters.addParameter("@UseDate", UseDate);
            else
                base.Parameters.addParameter("@UseDate", null);
            // Unlike add, these values carry no explicit type or size, so the parameter type is
            // left to addParameter.
            if (MaintainCycle != null && !MaintainCycle.Equals(""))
                base.Parameters.addParameter("@MaintainCycle", MaintainCycle);
            else
                base.Parameters.addParameter("@MaintainCycle", null);
            if (AnnualDate != null && !AnnualDate.Equals(""))
                base.Parameters.addParameter("@AnnualDate", AnnualDate);
            else
                base.Parameters.addParameter("@AnnualDate", null);
            if (QualityDate != null && !QualityDate.Equals(""))
                base.Parameters.addParameter("@QualityDate", QualityDate);
            else
                base.Parameters.addParameter("@QualityDate", null);
            if (SpecifiedVoltage != null && !SpecifiedVoltage.Equals(""))
                base.Parameters.addParameter("@SpecifiedVoltage", SpecifiedVoltage);
            else
                base.Parameters.addParameter("@SpecifiedVoltage", null);
            if (SpecifiedVoltageUnit != null && !SpecifiedVoltageUnit.Equals(""))
                base.Parameters.addParameter("@SpecifiedVoltageUnit", SpecifiedVoltageUnit);
            else
                base.Parameters.addParameter("@SpecifiedVoltageUnit", "3");
            if (SpecifiedCurrent != null && !SpecifiedCurrent.Equals(""))
                base.Parameters.addParameter("@SpecifiedCurrent", SpecifiedCurrent);
            else
                base.Parameters.addParameter("@SpecifiedCurrent", null);
            if (SpecifiedCurrentUnit != null && !SpecifiedCurrentUnit.Equals(""))
                base.Parameters.addParameter("@SpecifiedCurrentUnit", SpecifiedCurrentUnit);
            else
                base.Parameters.addParameter("@SpecifiedCurrentUnit", "3");
            if (Frequency != null && !Frequency.Equals(""))
                base.Parameters.addParameter("@Frequency", Frequency);
            else
                base.Parameters.addParameter("@Frequency", null);
            if (Power != null && !Power.Equals(""))
                base.Parameters.addParameter("@Power", Power);
            else
                base.Parameters.addParameter("@Power", null);
            if (Runtime != null && !Runtime.Equals(""))
                base.Parameters.addParameter("@Runtime", Runtime);
            if (TotalPower != null && !TotalPower.Equals(""))
                base.Parameters.addParameter("@TotalPower", TotalPower);
            if (ProvideCompanyID != null && !ProvideCompanyID.Equals(""))
                base.Parameters.addParameter("@ProvideCompanyID",  ProvideCompanyID );
            else
                base.Parameters.addParameter("@ProvideCompanyID", null);
            if (DoupBeginDate != null && !DoupBeginDate.Equals(""))
                base.Parameters.addParameter("@DoupBeginDate",DoupBeginDate  );
            else
                base.Parameters.addParameter("@DoupBeginDate", null);
            if (DoupEndDate != null && !DoupEndDate.Equals(""))
                base.Parameters.addParameter("@DoupEndDate",DoupEndDate );
            else
                base.Parameters.addParameter("@DoupEndDate", null);
            if (DoupCompanyID != null && !DoupCompanyID.Equals(""))
                base.Parameters.addParameter("@DoupCompanyID", DoupCompanyID);
            else
                base.Parameters.addParameter("@DoupCompanyID", null);
            if (DoupCompanyName != null && !DoupCompanyName.Equals(""))
                base.Parameters.addParameter("@DoupCompanyName", DoupCompanyName);
            else
                base.Parameters.addParameter("@DoupCompanyName", null);
            if (DoupAmount != null && !DoupAmount.Equals(""))
                base.Parameters.addParameter("@DoupAmount", DoupAmount);
            else
                base.Parameters.addParameter("@DoupAmount", null);
            if (LinkName != null)
                base.Parameters.addParameter("@LinkName", LinkName);
            if (LinkTel != null)
                base.Parameters.addParameter("@LinkTel", LinkTel); 
            if (Remark != null)
                base.Parameters.addParameter("@Remark", Remark);
            // BuildImageID and fileID default to "0" and buildType and inspectType to "1",
            // matching add.
            if (BuildImageID != null && !BuildImageID.Equals(""))
                base.Parameters.addParameter("@BuildImageID", BuildImageID);
            else
                base.Parameters.addParameter("@BuildImageID", "0");
            if (!string.IsNullOrEmpty(fileID))
                base.Parameters.addParameter("@fileID", fileID);
            else
                base.Parameters.addParameter("@fileID", "0");
            if (!string.IsNullOrEmpty(buildType))
                base.Parameters.addParameter("@buildType", buildType);
            else
                base.Parameters.addParameter("@buildType", "1");
            if (!string.IsNullOrEmpty(inspectType))
                base.Parameters.addParameter("@inspectType", inspectType);
            else
                base.Parameters.addParameter("@inspectType", "1");
            if (!string.IsNullOrEmpty(ComID))
                base.Parameters.addParameter("@ComID", ComID);
            if (!string.IsNullOrEmpty(DepartmentID))
                base.Parameters.addParameter("@DepartmentID", DepartmentID);
            if (!string.IsNullOrEmpty(DesignCompanyName))
                base.Parameters.addParameter("@DesignCompanyName", DesignCompanyName);
            if (!string.IsNullOrEmpty(BuildCompanyName))
                base.Parameters.addParameter("@BuildCompanyName", BuildCompanyName);
            if (!string.IsNullOrEmpty(FunctionType))
                base.Parameters.addParameter("@FunctionType", FunctionType);
            if (!string.IsNullOrEmpty(FloorSpace))
                base.Parameters.addParameter("@FloorSpace", FloorSpace);
            else
                base.Parameters.addParameter("@FloorSpace", "0");
            if (!string.IsNullOrEmpty(BuildArea))
                base.Parameters.addParameter("@BuildArea", BuildArea);
            else
                base.Parameters.addParameter("@BuildArea", "0");
            if (!string.IsNullOrEmpty(BuildHeight))
                base.Parameters.addParameter("@BuildHeight", BuildHeight);
            else
                base.Parameters.addParameter("@BuildHeight", "0");
            if (!string.IsNullOrEmpty(StructStyle))
                base.Parameters.addParameter("@StructStyle", StructStyle);
            if (!string.IsNullOrEmpty(UseYears))
                base.Parameters.addParameter("@UseYears", UseYears);
            else
                base.Parameters.addParameter("@UseYears", "0");
            // id is parsed as a long. Text that does not parse leaves rowId at 0, so "abc" gives
            // the condition ID=0, while "42" gives ID=42.
            long rowId;
            long.TryParse(id, out rowId);
            // This condition limits the Update issued by base.submit to the one row whose ID
            // matches.
            base.Parameters.addConditions("AND", "ID=" + System.Convert.ToString(rowId));
            //替换文件路径
            string strChangeFile = "Update System_File Set FileID = @FileID where FileID=0 and DATEDIFF(DD,GETDATE(),DateTime)=0 and CreateUserID=" + HttpContext.Current.Session["UserID"].ToString();
            // The file-link update uses its own parameter list with @FileID set to the raw fileID
            // argument, not the "0" default placed in base.Parameters. It runs as a separate call
            // before base.submit.
            ParameterList filePl = new ParameterList();
            filePl.addParameter("@FileID", fileID);
            DataSource.Execute(strChangeFile, filePl);
            // Submits the collected parameters as an Update with LoggerType.Update. The int it
            // returns is the method's result.
            return base.submit(BusinessBase.OperatorType.Update, BusinessBase.LoggerType.Update);
        }
        /// <summary>
        /// 客户调整，批量调整设备所属客户
        /// </summary>
        /// <param name="idList"></param>
        /// <param name="incumbentID"></param>
        /// <returns></returns>
        public ReturnCode UpdateIncumbentIDByIdList(string idList, string incumbentID)
        {
            // Splits the comma list and keeps only entries that parse as long, re-rendered from
            // the parsed value. A null list is treated as empty. For example, "3, 7,x" keeps 3 and
            // 7, since long.TryParse accepts surrounding spaces.
            List<string> validIds = new List<string>();
            foreach (string part in (idList ?? "").Split(','))
            {
                long idValue;
                if (long.TryParse(part, out idValue))
                    validIds.Add(idValue.ToString());
            }
            string cSql = " update  Wygl_Build_Build set incumbentID = @IncumbentID"
                         + " Where ID IN( " + string.Join(",", validIds.ToArray()) + ") \n";
            ParameterList pl = new ParameterList();
            pl.addParameter("@IncumbentID", incumbentID);

            return DataSource.Execute(cSql, pl);
        }
        /// <summary>
        /// 客户调整，按条件批量调整设备所属客户
        /// </summary>
        /// <param name="Condition"></param>
        /// <param name="incumbentID"></param>
        /// <returns></returns>
        public ReturnCode UpdateIncumbentID(string Condition, string incumbentID)
        {
            // Condition is appended after "where 1=1", so it has to start with AND or OR. It may
            // refer to aliases A, B, U, C, P and y, which is what the left joins make available.
            string strSql = @" Select a.Id
 From Wygl_Build_Build A with(nolock)
 Left Join Wygl_Build_BuildClass B with(nolock) on A.ClassID=B.ID
 Left Join System_Users U with(nolock) On A.IncumbentID=U.UserID
 Left Join Wygl_Tenement_CustomerInfo C with(nolock) On A.DoupCompanyID=C.ID
 Left Join CRM_PurveyCompany P with(nolock) On A.ProvideCompanyID=P.ID
 Left join CRM_HouseInfo y with(nolock) on A.HouseID = y.ID
 where 1=1 " + Condition;
            // The select feeds a subquery of IDs, so the update reaches exactly the equipment rows
            // that the Condition filter would list.
            string cSql = " update  Wygl_Build_Build set incumbentID = @IncumbentID"
                         + " Where id in(  " + strSql + " )\n";
            ParameterList pl = new ParameterList();
            pl.addParameter("@IncumbentID", incumbentID);

            return DataSource.Execute(cSql, pl);
        }
        public ReturnCode UpdateQRCodeById(byte[] imgCode, string Id)
        {
            string cSql = string.Format(" UPDATE  Wygl_Build_Build SET QRCode = @QRCode WHERE ID = @ID \n", imgCode, Id);

            // The image bytes are bound as SqlDbType.Image with a size equal to the array length.
            // A null imgCode throws at .Length. These go into the inherited base.Parameters, the
            // same list add and update use.
            base.Parameters.addParameter("@QRCode", SqlDbType.Image, imgCode.Length, imgCode);
            base.Parameters.addParameter("@ID", Id);
            return DataSource.Execute(cSql, base.Parameters);
        }
        /// <summary>
        /// 更新设备运行状态
        /// </summary>
        /// <param name="runningState"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode UpdateRunningState(int runningState, int id)
        {
            ParameterList pl = new ParameterList();
            // The current session user is sent along with the new state and the equipment key. The
            // procedure receives all three as typed parameters.
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, HttpContext.Current.Session["UserID"].ToString());
            pl.addParameter("@RunningState", SqlDbType.Int, 4, runningState);
            pl.addParameter("@BuildID", SqlDbType.BigInt, 8, id);
            return DataSource.RunProc("Wygl_Build_Wygl_Build_BuildRunningState", pl);
        }
        /// <summary>
        /// 查询设备运行状态
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public DataTable GetByQueryBuildRunningState(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            pl.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            // The condition is sent as nvarchar(max) and the order text is capped at 250
            // characters.
            pl.addParameter("@Condition", SqlDbType.NVarChar, -1, condition);
            pl.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet dt = new DataSet();
            // The procedure's result sets fill the DataSet. Table 0 holds the page rows, and table
            // 1 carries the total.
            ReturnCode rs = DataSource.RunProc("Wygl_Build_RunningState_GetByQuery", pl, dt);
            // The total is the first cell of the second result set. The procedure must return at
            // least two result sets, with a row in the second, or this indexing throws.
            totalCount = PublicFuction.CNullToInt(dt.Tables[1].Rows[0][0]);
            return dt.Tables[0];
        }
        /// <summary>
        /// 运行状态取得
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public int GetRunningState(int id)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 8, id);
            StringBuilder sbSQL = new StringBuilder();
            // The string.Format call has no placeholders, so the text stays as written and @ID is
            // bound from pl.
            sbSQL.AppendLine(string.Format(" select RunningState from Wygl_Build_Build where ID = @ID \n", id));
            DataTable dtResult = new DataTable();
            ReturnCode rs = DataSource.Query(sbSQL.ToString(), pl, dtResult);
            //设备运行状态
            int runningState = 0;
            // When no row matches the ID, runningState stays 0, so callers cannot tell a missing
            // row from a stored state of 0.
            if (dtResult.Rows.Count != 0)
                runningState = PublicFuction.CNullToInt(dtResult.Rows[0][0]);
            return runningState;
        }
    }


}
