/*
 * Moves one project from a source database partition to a target partition and keeps a record of
 * each move in System_MigrateInfo on the main connection. Public methods list projects and
 * partitions, page through records, add or delete records, start a migration and later delete the
 * migrated project from its source. MigrateExcute checks a record, marks it executing and hands
 * the work to MigrateStart on a background task. MigrateStart runs the prepare, migrate and
 * complete steps in a fixed order, writes one System_MigrateStepInfo row per step and stops at the
 * first step whose code is negative. MigrateInfoUpdateAfterExcute then writes the final Fail or
 * Success status.
 */
using System;
using System.Text;
using System.Data;
using BelleRia.Base;
using BelleRia.Ado;
using BelleRia.Tools.NSCache;
using System.Threading.Tasks;
using BelleRia.Log;
using System.Data.SqlClient;
using System.Reflection;
using System.ComponentModel;
using System.Linq;

namespace BelleRia.Business.DataMigrate
{
    public class DBDataMigrateRule
    {
        /// <summary>
        /// 是否已启多分区服务
        /// </summary>
        private int configValue = PublicFuction.CNullToInt(System.Configuration.ConfigurationSettings.AppSettings["UsingDBAccess"]);

        /// <summary>
        /// 日志
        /// </summary>
        private static ServiceLogger logsr = new ServiceLogger();

        /// <summary>
        /// 过程默认超时时间
        /// </summary>
        private int _cmdTimeout = 7200;

        public DBDataMigrateRule()
        {
        }

        /// <summary>
        /// 获取项目列表
        /// </summary>
        public DataTable GetPrecinctList(string userId, string dbID)
        {
            string sql = string.Empty;
            // Returns only undeleted rows with reskind '1' that are linked to the operator through
            // CRM_OperatorHouse, read from the partition named by dbID.
            sql = " select ID,ResName,pinyin,py from CRM_HouseInfo WITH(NOLOCK) where reskind = '1' and ISNULL(IsDelete,0)=0 and id in (select HouseID from CRM_OperatorHouse WITH(NOLOCK) where OperatorCode =@OperatorCode ) order by orderid ";
            ParameterList ps = new ParameterList();
            ps.addParameter("@OperatorCode", userId);
            DataTable dt = new DataTable();
            DataSource.Query(sql, ps, dt, dbID);
            return dt;
        }

        /// <summary>
        /// 获取分区信息
        /// </summary>
        public DBAccess[] GetDBAccessAll()
        {
            DBAccess[] dbs;
            // With partitions enabled, the partition with DBAccessID 1 is dropped, so callers get
            // only the other partitions; otherwise the result is null and callers must check for
            // it.
            if (configValue > 0)
            {
                dbs = DBAccessPageUrl.GetNewDBAccessAll();
                dbs = dbs.Where(t => t.DBAccessID != 1).ToArray();
            }
            else
            {
                dbs = null;
            }
            return dbs;
        }

        /// <summary>
        /// 迁移数据查询
        /// </summary>
        public DataTable MigrateQuery(int pageSize, int currentPage, ref int total)
        {
            DataTable dt = new DataTable();
            SqlConnection bizConn = new SqlConnection(SysConfig.ConnectionString);
            StringBuilder sb = new StringBuilder();
            // Counts every record, with no filter, and hands the count back through total for the
            // pager.
            sb.Append(" select count(0) from System_MigrateInfo WITH(NOLOCK)");
            ParameterList ps = new ParameterList();
            DataTable ct = new DataTable();
            DataSource.Query(bizConn, sb.ToString(), ps, ct);
            total = int.Parse(ct.Rows[0][0].ToString());
            sb = new StringBuilder();
            // Rows are numbered newest first by id and kept where rows > pageSize*currentPage, so
            // currentPage starts at zero: pageSize 20 and currentPage 2 keep rows 41 to 60, and
            // top caps the page at pageSize.
            sb.Append("select top " + pageSize + " * from( ");
            sb.Append(" select row_number() over(order by a.id desc) as rows,* from System_MigrateInfo a WITH(NOLOCK) ");
            sb.Append(") as t where rows > (" + pageSize + "*(" + currentPage + "))");
            ParameterList ps1 = new ParameterList();
            DataSource.Query(bizConn, sb.ToString(), ps1, dt);
            return dt;
        }

        /// <summary>
        /// 保存记录
        /// </summary>
        public ReturnCode MigrateAdd(string sourceDBID, string sourceDBName, string precinctID, string precinctName, string targetDBID, string targetDBName)
        {
            ReturnCode code = new ReturnCode();
            SqlConnection bizConn = new SqlConnection(SysConfig.ConnectionString);
            // Ordinal string comparison, so equal partitions are caught only when both IDs are
            // written the same way.
            if (sourceDBID == targetDBID)
            {
                code.Code = -100;
                code.Message = "保存失败,原因：源分区与目标分区不可相同.";
                return code;
            }
            StringBuilder sb = new StringBuilder();
            // Any record for this source partition and project with PrecinctDeleted=0 blocks a new
            // one, whatever its status; only PrecinctDelete sets the flag to 1 and frees the pair.
            sb.Append(" select count(0) from System_MigrateInfo WITH(NOLOCK) where SourceDBID=@SourceDBID and PrecinctID=@PrecinctID and PrecinctDeleted=0");
            ParameterList ps = new ParameterList();
            ps.addParameter("@SourceDBID", sourceDBID);
            ps.addParameter("@PrecinctID", precinctID);
            DataTable ct = new DataTable();
            DataSource.Query(bizConn, sb.ToString(), ps, ct);
            if (int.Parse(ct.Rows[0][0].ToString()) > 0)
            {
                code.Code = -100;
                code.Message = "保存失败,原因：已经存在项目'" + precinctName + "'未结束的迁移记录.";
                return code;
            }
            sb = new StringBuilder();
            sb.Append(" insert into System_MigrateInfo(CreateTime,CreateUserID,CreateUserName,SourceDBID,SourceDBName,TargetDBID,TargetDBName,");
            sb.Append(" PrecinctID,PrecinctName,MigrateStatus)");
            sb.Append(" Values(");
            sb.Append("@CreateTime,@CreateUserID,@CreateUserName,@SourceDBID,@SourceDBName,@TargetDBID,@TargetDBName,");
            sb.Append("@PrecinctID,@PrecinctName,@MigrateStatus");
            sb.Append(" )");
            ParameterList ps1 = new ParameterList();
            ps1.addParameter("@CreateTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            ps1.addParameter("@CreateUserID", SystemUsers.UserID.ToString());
            ps1.addParameter("@CreateUserName", SystemUsers.UserName);
            ps1.addParameter("@SourceDBID", sourceDBID);
            ps1.addParameter("@SourceDBName", sourceDBName);
            ps1.addParameter("@TargetDBID", targetDBID);
            ps1.addParameter("@TargetDBName", targetDBName);
            ps1.addParameter("@PrecinctID", precinctID);
            ps1.addParameter("@PrecinctName", precinctName);
            // A new record starts as NoExcute; ExcuteNum, ExcuteTime and the other execution
            // columns are filled later by MigrateExcute.
            ps1.addParameter("@MigrateStatus", ((int)MigrateStatus.NoExcute).ToString());
            // The insert result is returned as it is, with no check here.
            code = DataSource.Execute(bizConn, sb.ToString(), ps1);
            return code;
        }

        /// <summary>
        /// 删除记录
        /// </summary>
        public ReturnCode MigrateDelete(string id)
        {
            ReturnCode code = new ReturnCode();
            SqlConnection bizConn = new SqlConnection(SysConfig.ConnectionString);
            StringBuilder sb = new StringBuilder();
            sb.Append(" select * from System_MigrateInfo WITH(NOLOCK) where ID=@ID");
            ParameterList ps = new ParameterList();
            ps.addParameter("@ID", id);
            DataTable ct = new DataTable();
            DataSource.Query(bizConn, sb.ToString(), ps, ct);
            // If no row matches, the status check is skipped and the delete below still runs,
            // removing nothing.
            if (ct.Rows.Count > 0)
            {
                MigrateStatus s = (MigrateStatus)int.Parse(ct.Rows[0]["MigrateStatus"].ToString());
                // Only NoExcute records can be deleted; executing, successful and failed ones are
                // refused.
                if (s != MigrateStatus.NoExcute)
                {
                    code.Code = -100;
                    code.Message = "删除失败,原因：此迁移记录已被别人迁移，请刷新列表查看状态.";
                    return code;
                }
            }
            sb = new StringBuilder();
            sb.Append(" delete from System_MigrateInfo where ID=@ID");
            ParameterList ps1 = new ParameterList();
            ps1.addParameter("@ID", id);
            code = DataSource.Execute(bizConn, sb.ToString(), ps1);
            return code;
        }

        /// <summary>
        /// 启动迁移步骤
        /// </summary>
        /// <param name="id">迁移记录ID</param>
        public ReturnCode MigrateExcute(string id)
        {
            ReturnCode code = new ReturnCode();
            SqlConnection bizConn = new SqlConnection(SysConfig.ConnectionString);
            StringBuilder sb = new StringBuilder();
            sb.Append(" select * from System_MigrateInfo WITH(NOLOCK) where ID=@ID");
            ParameterList ps = new ParameterList();
            ps.addParameter("@ID", id);
            DataTable ct = new DataTable();
            DataSource.Query(bizConn, sb.ToString(), ps, ct);
            // Filled from the record below and written back one higher, so it counts how many
            // times the record has been started.
            int excuteNum = 0;
            string sourceDBID = string.Empty;
            string targetDBID = string.Empty;
            string precinctID = string.Empty;

            if (ct.Rows.Count > 0)
            {
                MigrateStatus s = (MigrateStatus)int.Parse(ct.Rows[0]["MigrateStatus"].ToString());

                sourceDBID = ct.Rows[0]["SourceDBID"].ToString();
                targetDBID = ct.Rows[0]["TargetDBID"].ToString();
                precinctID = ct.Rows[0]["PrecinctID"].ToString();
                // Only the Excuting status is refused here, so Success and Fail records can be
                // started again.
                if (s == MigrateStatus.Excuting)
                {
                    code.Code = -100;
                    code.Message = "迁移失败,原因：此迁移记录已经在迁移中，请刷新列表查看状态.";
                    return code;
                }
                // ExcuteNum is parsed only after the status check, because an executing record has
                // already returned.
                excuteNum = int.Parse(ct.Rows[0]["ExcuteNum"].ToString());
            }
            else
            {
                code.Code = -100;
                code.Message = "迁移失败,原因：此迁移记录已被别人删除，请刷新列表查看.";
                return code;
            }
            
            sb = new StringBuilder();
            // Any record in the Excuting state, not just this one, blocks the start, so at most
            // one migration runs at a time as far as these checks can tell.
            sb.Append(" select count(0) from System_MigrateInfo WITH(NOLOCK) where MigrateStatus=@MigrateStatus");
            ParameterList ps1 = new ParameterList();
            ps1.addParameter("@MigrateStatus", ((int)MigrateStatus.Excuting).ToString());
            DataTable ct1 = new DataTable();
            DataSource.Query(bizConn, sb.ToString(), ps1, ct1);
            int cc = int.Parse(ct1.Rows[0][0].ToString());
            if (cc > 0)
            {
                code.Code = -100;
                code.Message = "迁移失败,原因：已经有正在迁移迁移的记录，请查看";
                return code;
            }


            // Checks that the source project exists and that its SubHouseID is not already a
            // project in the target; this runs before the status is changed, so a refusal leaves
            // the record untouched.
            code = TargetDBPricinctIsDelete(id, sourceDBID, targetDBID, precinctID);
            if (code.Code < 0)
            {
                return code;
            }

            //修改迁移状态
            sb = new StringBuilder();
            sb.Append(" update System_MigrateInfo set MigrateStatus=@MigrateStatus,ExcuteNum=@ExcuteNum");
            sb.Append(" ,ExcuteTime=@ExcuteTime,ExcuteUserID=@ExcuteUserID,ExcuteUserName=@ExcuteUserName,ExcuteSummary=@ExcuteSummary where ID=@ID");
            ParameterList ps2 = new ParameterList();
            ps2.addParameter("@ID", id);
            ps2.addParameter("@MigrateStatus", ((int)MigrateStatus.Excuting).ToString());
            // Pre-increment writes the new count: a stored ExcuteNum of 2 is saved as 3.
            ps2.addParameter("@ExcuteNum", (++excuteNum).ToString());
            ps2.addParameter("@ExcuteTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            ps2.addParameter("@ExcuteUserID", SystemUsers.UserID.ToString());
            ps2.addParameter("@ExcuteUserName", SystemUsers.UserName.ToString());
            // Clears the summary left by an earlier run, so the list does not show a stale failure
            // while this run is in progress.
            ps2.addParameter("@ExcuteSummary", string.Empty);

            code = DataSource.Execute(bizConn, sb.ToString(), ps2);
            if (code.Code < 0)
            {
                return code;
            }      

            //启动异步执行进程
            var worker = Task.Factory.StartNew(() => MigrateStart(id, sourceDBID, targetDBID, precinctID));

            return code;
        }

        /// <summary>
        /// 目标分区检验项目是否已经存在
        /// </summary>
        private ReturnCode TargetDBPricinctIsDelete(string migrateInfoID, string sourceDBID, string targetDBID, string precinctID)
        {
            // On success the code is 100; every failure is -1 with its text in Summary, not
            // Message, or the Query code when that is negative.
            ReturnCode code = new ReturnCode();
            StringBuilder sb = new StringBuilder();
            sb.Append("select ID,SubHouseID from CRM_HouseInfo a with(nolock) where a.id=@ID");
            ParameterList ps = new ParameterList();
            ps.addParameter("@ID", precinctID);
            DataTable dt = new DataTable();
            // The project row is read from the source partition.
            code = DataSource.Query(sb.ToString(), ps, dt, sourceDBID);

            if (code.Code < 0)
            {
                return code;
            }
            if (dt.Rows.Count > 0)
            {
                // The source project's SubHouseID is looked up as an ID in the target partition; a
                // match means the project is already there.
                object oldSubHouseID = dt.Rows[0]["SubHouseID"];
                if (oldSubHouseID==null)
                {
                    code.Code = 100;
                }
                else 
                { 
                    sb = new StringBuilder();
                    sb.Append("select ID from CRM_HouseInfo a with(nolock) where a.id=@ID");
                    ParameterList ps1 = new ParameterList();
                    ps1.addParameter("@ID", oldSubHouseID.ToString());
                    DataTable dt1 = new DataTable();
                    code = DataSource.Query(sb.ToString(), ps1, dt1, targetDBID);
                    if (code.Code < 0)
                    {
                        return code;
                    }
                    if (dt1.Rows.Count > 0)
                    {
                        // Refuses the move when the target already holds a project with that ID,
                        // so the same project is not copied twice.
                        code.Code = -1;
                        code.Summary = "目标分区已经存在即将迁移的项目，请确认此项目是否来源于目标分区，迁移后没有删除.";
                    }
                    else
                    {
                        code.Code = 100;
                    }
                }
            }
            else
            {
                // A project missing from the source partition also stops the migration.
                code.Code = -1;
                code.Summary = "源分区项目不存在";
            }
            return code;
        }

        /// <summary>
        /// 项目数据迁移
        /// </summary>      
        private void MigrateStart(string migrateInfoID, string sourceDBID, string targetDBID, string oldPrecinctID)
        {
            try
            {
                // Each step runs only when the step before it returned a non-negative code; the
                // first failure ends the run.
                ReturnCode code = new ReturnCode();
                DateTime startTime = DateTime.Now;
                DateTime endTime = DateTime.Now;

                startTime = DateTime.Now; ;
                code = SourceDBPrepare(sourceDBID, oldPrecinctID);
                endTime = DateTime.Now;
                // The step row is written before the code is checked, so failed steps are recorded
                // too, with their start and end times.
                StepInfoAdd(migrateInfoID, "源分区准备", startTime, endTime, code);
                if (code.Code < 0)
                {
                    MigrateInfoUpdateAfterExcute(migrateInfoID, "源分区准备", code);
                    return;
                }

                startTime = DateTime.Now; ;
                // The target preparation takes no project ID; it works on the target partition as
                // a whole.
                code = TargetDBPrepare(targetDBID);
                endTime = DateTime.Now;
                StepInfoAdd(migrateInfoID, "目标分区准备", startTime, endTime, code);
                if (code.Code < 0)
                {
                    MigrateInfoUpdateAfterExcute(migrateInfoID, "目标分区准备", code);
                    return;
                }

                startTime = DateTime.Now;
                // Filled by DataMigrate through ref and needed later by TargetDBComplete and
                // MasterDBComplete.
                string newPrecinctID = string.Empty;

                code = DataMigrate(migrateInfoID, sourceDBID, targetDBID, oldPrecinctID, ref newPrecinctID);
                endTime = DateTime.Now;
                StepInfoAdd(migrateInfoID, "数据迁移", startTime, endTime, code);
                if (code.Code < 0)
                {
                    MigrateInfoUpdateAfterExcute(migrateInfoID, "数据迁移", code);
                    return;
                }


                startTime = DateTime.Now;
                // The source partition is finished before the target and the main database, each
                // step seeing the results of the one before.
                code = SourceDBComplete(migrateInfoID, sourceDBID, oldPrecinctID);
                endTime = DateTime.Now;
                StepInfoAdd(migrateInfoID, "源分区结束处理", startTime, endTime, code);
                if (code.Code < 0)
                {
                    MigrateInfoUpdateAfterExcute(migrateInfoID, "源分区结束处理", code);
                    return;
                }

                startTime = DateTime.Now;
                code = TargetDBComplete(targetDBID, newPrecinctID);
                endTime = DateTime.Now;
                StepInfoAdd(migrateInfoID, "目标分区结束处理", startTime, endTime, code);
                if (code.Code < 0)
                {
                    MigrateInfoUpdateAfterExcute(migrateInfoID, "目标分区结束处理", code);
                    return;
                }

                startTime = DateTime.Now;
                // The main database gets both the old and the new partition and project IDs.
                code = MasterDBComplete(targetDBID, newPrecinctID, sourceDBID, oldPrecinctID);
                endTime = DateTime.Now;
                StepInfoAdd(migrateInfoID, "主分区结束处理", startTime, endTime, code);
                if (code.Code < 0)
                {
                    MigrateInfoUpdateAfterExcute(migrateInfoID, "主分区结束处理", code);
                    return;
                }

                startTime = DateTime.Now;
                code = OtherComplete();
                endTime = DateTime.Now;
                StepInfoAdd(migrateInfoID, "其他结束处理", startTime, endTime, code);
                if (code.Code < 0)
                {
                    MigrateInfoUpdateAfterExcute(migrateInfoID, "其他结束处理", code);
                    return;
                }

                // Reached only when every step passed; OtherComplete always returns 100 here, so
                // the record is marked Success.
                MigrateInfoUpdateAfterExcute(migrateInfoID, "迁移成功。", code);
            }
            catch (Exception ex)
            {
                // Any exception that escapes a step, such as one from MigrateInfoUpdateAfterExcute
                // or from a status parse, marks the record Fail with the exception message as
                // summary.
                logsr.LogException("迁移过程有异常", ex);
                ReturnCode failCode = new ReturnCode();
                failCode.Code = -1;
                failCode.Summary = ex.Message;
                // A second failure while writing the Fail status is only logged, so no exception
                // leaves the background task.
                try
                {
                    MigrateInfoUpdateAfterExcute(migrateInfoID, "迁移过程有异常", failCode);
                }
                catch (Exception ex2)
                {
                    logsr.LogException("迁移过程有异常", ex2);
                }
            }
        }

        /// <summary>
        /// 源分区迁移准备工作
        /// </summary>
        private ReturnCode SourceDBPrepare(string dbID, string precinctID)
        {
            // Exceptions become Code -1 with the message in Summary, so MigrateStart sees an
            // ordinary failure code; otherwise the procedure's own code is returned.
            ReturnCode code = new BelleRia.Base.ReturnCode();

            DataTable dt = new DataTable();
            ParameterList ls = new ParameterList();
            ls.addParameter("@OldHouseID", precinctID);
            try
            {
                // Runs on the source partition with the old project ID.
                code = DataSource.RunProc("Wygl_System_Migrate_SourceDBPrepare", ls, dt, dbID, _cmdTimeout);
            }
            catch (Exception ex)
            {
                code.Code = -1;
                code.Summary = ex.Message;
            }
            return code;
        }

        /// <summary>
        /// 目标分区迁移准备工作
        /// </summary>
        private ReturnCode TargetDBPrepare(string dbID)
        {
            ReturnCode code = new BelleRia.Base.ReturnCode();
            DataTable dt = new DataTable();
            ParameterList ls = new ParameterList();
            try
            {
                // Runs on the target partition with no parameters.
                code = DataSource.RunProc("Wygl_System_Migrate_TargetDBPrepare", ls, dt, dbID, _cmdTimeout);
            }
            catch (Exception ex)
            {
                code.Code = -1;
                code.Summary = ex.Message;
            }
            return code;
        }


        /// <summary>
        /// 数据迁移
        /// </summary>
        private ReturnCode DataMigrate(string migrateInfoID, string sourceDBID, string targetDBID, string oldPrecinctID, ref string newPrecinctID)
        {
            // Gets the new project ID from the target and returns it through newPrecinctID, which
            // stays empty on any failure.
            ReturnCode code = new ReturnCode();
            SqlConnection bizConn = new SqlConnection(SysConfig.ConnectionString);
            StringBuilder sb = new StringBuilder();
            sb = new StringBuilder();
            // Reads the source partition's link settings from System_ParamValue on the main
            // database; exactly one row is required, and zero or several rows fail with the
            // configuration message.
            sb.Append("select ParamValue,ParamValueID, ParamValueName from System_ParamValue WITH(NOLOCK) where ParamTypeID = '90100589' and ParamValueID=@sourceDBID");
            ParameterList ps = new ParameterList();
            ps.addParameter("@sourceDBID", sourceDBID);
            DataTable dt = new DataTable();
            code = DataSource.Query(bizConn, sb.ToString(), ps, dt);
            if (code.Code < 0)
            {
                return code;
            }
            else if (dt.Rows.Count != 1)
            {
                code.Code = -1;
                code.Summary = "链接服务器配置不正确";
                return code;
            }

            string fromDB = string.Empty;
            string dataBaseID = string.Empty;
            string prex = string.Empty;

            // ParamValue, ParamValueID and ParamValueName are passed on unchanged as @FromDB,
            // @DBID and @Prex.
            fromDB = dt.Rows[0]["ParamValue"].ToString();
            dataBaseID = dt.Rows[0]["ParamValueID"].ToString();
            prex = dt.Rows[0]["ParamValueName"].ToString();

            sb = new StringBuilder();
            sb.Append("Wygl_System_Migrate_Excute");
            ParameterList ps1 = new ParameterList();
            ps1.addParameter("@FromDB", fromDB);
            ps1.addParameter("@DBID", dataBaseID);
            ps1.addParameter("@Prex", prex);

            ps1.addParameter("@PrecinctID", oldPrecinctID);
            // @IsMerge receives the migration record ID.
            ps1.addParameter("@IsMerge", migrateInfoID);
            DataTable dt1 = new DataTable();
            try
            {
                // The copy procedure runs on the target partition, which pulls the project from
                // the source using the settings above.
                code = DataSource.RunProc(sb.ToString(), ps1, dt1, targetDBID, _cmdTimeout);
                // Only a positive code goes on; zero or negative is returned as it stands.
                if (code.Code > 0)
                {//提取输出参数                    
                    try
                    {
                        // The new project ID is read from the NewPrecinctID column of the first
                        // returned row; an exception here is swallowed and leaves the ID empty.
                        if (dt1 != null && dt1.Rows.Count > 0)
                        {
                            newPrecinctID = dt1.Rows[0]["NewPrecinctID"].ToString();
                            logsr.LogMessage("新的项目ID为:" + newPrecinctID);
                            code.Code = 100;
                            code.Summary = "新的项目ID为:" + newPrecinctID;
                        }
                    }
                    catch (Exception ex)
                    { }

                    // An empty ID after the copy is failure, because the later steps need the
                    // target project's ID.
                    if (string.IsNullOrEmpty(newPrecinctID))
                    {
                        code.Code = -1;
                        code.Summary = "迁移步骤已经执行完，但是没有获取到目标分区新的项目ID";
                        return code;
                    }

                    sb = new StringBuilder();
                    sb.Append("Wygl_System_MergeDBByPrecinctForLC_FromUpdate");

                    ParameterList ps2 = new ParameterList();
                    ps2.addParameter("@FromDB", fromDB);
                    ps2.addParameter("@DBID", dataBaseID);
                    ps2.addParameter("@Prex", prex);
                    ps2.addParameter("@PrecinctID", oldPrecinctID);
                    ps2.addParameter("@IsMerge", migrateInfoID);

                    // This procedure runs on the source partition and reuses the connection
                    // settings found for the source partition. Its return code replaces the
                    // success pelravel above, so the step's final result is this call's result.
                    code = DataSource.RunProc(sb.ToString(), ps2, dt1, sourceDBID, _cmdTimeout);
                }
                else
                {
                    return code;
                }
            }
            catch (Exception ex)
            {
                // An exception from either procedure becomes Code -1 with its message as Summary.
                code.Code = -1;
                code.Summary = ex.Message;
                return code;
            }


            return code;
        }

        /// <summary>
        /// 源分区迁移结束工作
        /// </summary>
        private ReturnCode SourceDBComplete(string migrateInfoID, string dbID, string precinctID)
        {
            ReturnCode code = new BelleRia.Base.ReturnCode();

            DataTable dt = new DataTable();
            ParameterList ls = new ParameterList();
            ls.addParameter("@OldHouseID", precinctID);


            try
            {
                // Runs on the source partition with the old project ID once the copy has
                // succeeded.
                code = DataSource.RunProc("Wygl_System_Migrate_SourceDBComplete", ls, dt, dbID, _cmdTimeout);


            }
            catch (Exception ex)
            {
                code.Code = -1;
                code.Summary = ex.Message;
                return code;
            }
            return code;
        }

        /// <summary>
        /// 目标分区迁移结束工作
        /// </summary>
        private ReturnCode TargetDBComplete(string dbID, string precinctID)
        {
            ReturnCode code = new BelleRia.Base.ReturnCode();
            DataTable dt = new DataTable();
            ParameterList pls = new ParameterList();
            // @NewHouseID is the ID that DataMigrate returned from the target partition.
            pls.addParameter("@NewHouseID", precinctID);

            try
            {
                code = DataSource.RunProc("Wygl_System_Migrate_TargetDBComplete", pls, dt, dbID, _cmdTimeout);
            }
            catch (Exception ex)
            {
                code.Code = -1;
                code.Summary = ex.Message;
                return code;
            }
            return code;
        }

        /// <summary>
        /// 主分区迁移结束工作
        /// </summary>
        private ReturnCode MasterDBComplete(string targetDBID, string newPrecinctID, string sourceDBID, string oldPrecinctID)
        {
            ReturnCode code = new BelleRia.Base.ReturnCode();
            //主分区连接字符串
            SqlConnection bizConn = new SqlConnection(SysConfig.ConnectionString);

            DataTable dt = new DataTable();

            ParameterList pls = new ParameterList();
            pls.addParameter("@NewDBID", targetDBID);
            pls.addParameter("@NewHouseID", newPrecinctID);
            pls.addParameter("@OldDBID", sourceDBID);
            pls.addParameter("@OldHouseID", oldPrecinctID);
            try
            {
                //获取连接字符串
                string strConn = string.Empty;
                // Reads the target partition's stored connection string from the main database and
                // decrypts it before use.
                string paStr = @"SELECT ParamValue FROM dbo.System_ParamValue WITH(NOLOCK) WHERE ParamTypeID=90100585 AND ParamValueID=@ParamValueID";
                ParameterList paPs = new ParameterList();
                paPs.addParameter("@ParamValueID", targetDBID);
                var ctT2 = new DataTable();
                DataSource.Query(bizConn, paStr, paPs, ctT2);
                if (ctT2 != null)
                {
                    if (ctT2.Rows.Count > 0)
                    {
                        strConn = PublicFuction.Decrypt(PublicFuction.CNullToStr(ctT2.Rows[0]["ParamValue"]));
                        DBDataSync sync = new DBDataSync((int)DBDataSyncType.Add);
                        // Project data is synced from the target into the main database first;
                        // customer data is synced only if that succeeds, and the main database's
                        // project information is updated only if both succeed.
                        ReturnCode result = sync.PrecinctDataSync(strConn, SysConfig.ConnectionString, 0, PublicFuction.CNullToInt64(newPrecinctID), PublicFuction.CNullToInt(targetDBID));
                        if (result.Code == (int)DBDataSyncResultType.Succeed)
                        {
                            result = sync.CustomerDataSync(strConn, SysConfig.ConnectionString, PublicFuction.CNullToInt(targetDBID), PublicFuction.CNullToInt64(newPrecinctID));
                            if (result.Code == (int)DBDataSyncResultType.Succeed)
                            {
                                ParameterList param = new ParameterList();
                                param.addParameter("@DBID", SqlDbType.VarChar, -1, targetDBID);
                                param.addParameter("@PrecinctID", SqlDbType.BigInt, 0, newPrecinctID);
                                param.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
                                DataTable dt1 = new DataTable();
                                code = DataSource.RunProc(bizConn, "Wygl_System_Migrate_UpdateMainDBPrecinctInfo", param, dt1, _cmdTimeout);
                            }
                        }
                    }
                }

                // This procedure runs in every case once the lookup is done, and its result
                // replaces code, so it is the value this step returns.
                code = DataSource.RunProc(bizConn, "Wygl_System_Migrate_MasterDBComplete", pls, dt, _cmdTimeout);
            }
            catch (Exception ex)
            {
                // Any exception, including one from the syncs or the decrypt, makes the step fail
                // with its message.
                code.Code = -1;
                code.Summary = ex.Message;
                return code;
            }
            return code;
        }

        /// <summary>
        /// 迁移结束其他处理
        /// </summary>
        private ReturnCode OtherComplete()
        {
            ReturnCode code = new ReturnCode();
            // This step always succeeds; it only removes the cached project tree so the next read
            // rebuilds it with the moved project.
            code.Code = 100;
            //清除项目树缓存
            CacheManage.Delete("SYS_HouseTree");

            return code;
        }

        /// <summary>
        /// 删除项目记录
        /// </summary>
        /// <param name="id">迁移记录ID</param>
        public ReturnCode PrecinctDelete(string id)
        {
            ReturnCode code = new ReturnCode();
            SqlConnection bizConn = new SqlConnection(SysConfig.ConnectionString);
            StringBuilder sb = new StringBuilder();
            sb.Append(" select * from System_MigrateInfo WITH(NOLOCK) where ID=@ID");
            ParameterList ps = new ParameterList();
            ps.addParameter("@ID", id);
            DataTable ct = new DataTable();
            DataSource.Query(bizConn, sb.ToString(), ps, ct);
            string sourceDBID = string.Empty;
            string precinctID = string.Empty;
            string excuteTime = string.Empty;
            if (ct.Rows.Count > 0)
            {
                MigrateStatus s = (MigrateStatus)int.Parse(ct.Rows[0]["MigrateStatus"].ToString());
                // Only Success records go on; for any other status, or a missing record, the
                // default ReturnCode is returned untouched.
                if (s == MigrateStatus.Success)
                {
                    sourceDBID = ct.Rows[0]["SourceDBID"].ToString();
                    precinctID = ct.Rows[0]["PrecinctID"].ToString();
                    excuteTime = ct.Rows[0]["ExcuteTime"].ToString();
                    DateTime dtTime = DateTime.Parse(excuteTime);
                    // Both times become yyyyMMdd numbers, so only the calendar day counts: a run
                    // at 23:59 can be deleted a minute after midnight, while deleting on the same
                    // day is refused at any hour.
                    string dtTimeStr = dtTime.Year.ToString() + dtTime.Month.ToString().PadLeft(2, '0') + dtTime.Day.ToString().PadLeft(2, '0');
                    DateTime dtNow = DateTime.Now;
                    string dtNowStr = dtNow.Year.ToString() + dtNow.Month.ToString().PadLeft(2, '0') + dtNow.Day.ToString().PadLeft(2, '0');
                    if (!(int.Parse(dtTimeStr) < int.Parse(dtNowStr)))
                    {
                        code.Code = -1;
                        code.Summary = "删除失败，原因：请在迁移时间的第二天删除项目.";
                        return code;
                    }

                    DataTable dt = new DataTable();
                    ParameterList ls = new ParameterList();
                    ls.addParameter("@PrecinctID", precinctID);
                    // Deletes the old project from the source partition named in the record.
                    code = DataSource.RunProc("Wygl_System_Migrate_SourceDBPrecinctDelete", ls, dt, sourceDBID, _cmdTimeout);
                    // The record is marked deleted only when the procedure returns a positive
                    // code; that flag lets MigrateAdd accept a new record for the same source and
                    // project.
                    if (code.Code > 0)
                    {
                        sb = new StringBuilder();
                        sb.Append(" update System_MigrateInfo set PrecinctDeleted=@PrecinctDeleted,PrecinctDelUserID=@PrecinctDelUserID,PrecinctDelUserName=@PrecinctDelUserName,PrecinctDelTime=@PrecinctDelTime");
                        sb.Append(" where ID=@ID");
                        ParameterList ps1 = new ParameterList();
                        ps1.addParameter("@ID", id);
                        ps1.addParameter("@PrecinctDeleted", 1.ToString());
                        ps1.addParameter("@PrecinctDelUserID", SystemUsers.UserID.ToString());
                        ps1.addParameter("@PrecinctDelUserName", SystemUsers.UserName.ToString());
                        ps1.addParameter("@PrecinctDelTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                        code = DataSource.Execute(bizConn, sb.ToString(), ps1);
                    }
                }
            }
            return code;
        }

        /// <summary>
        /// 更新执行表最后执行结果
        /// </summary>
        private void MigrateInfoUpdateAfterExcute(string migrateInfoID, string mainInfo, ReturnCode afterExcuteResultCode)
        {
            MigrateStatus ms = MigrateStatus.Success;
            SqlConnection bizConn = new SqlConnection(SysConfig.ConnectionString);

            string excuteSummary = string.Empty;//执行摘要
            // A negative code becomes Fail, and its summary joins the step name, a colon, Message
            // and Summary; any other code becomes Success with mainInfo as the summary.
            if (afterExcuteResultCode.Code < 0)
            {
                ms = MigrateStatus.Fail;
                excuteSummary = mainInfo + ":" + afterExcuteResultCode.Message + afterExcuteResultCode.Summary;
            }
            else
            {
                excuteSummary = mainInfo;
                ms = MigrateStatus.Success;
            }

            StringBuilder sb = new StringBuilder();
            // Only the success update sets ExcuteEndTime; a failed run keeps its start time and
            // gets no end time.
            if (ms != MigrateStatus.Success)
            {
                sb = new StringBuilder();
                sb.Append(" update System_MigrateInfo set MigrateStatus=@MigrateStatus,ExcuteSummary=@ExcuteSummary");
                sb.Append(" where ID=@ID");
                ParameterList ps = new ParameterList();
                ps.addParameter("@ID", migrateInfoID);
                ps.addParameter("@MigrateStatus", ((int)ms).ToString());
                ps.addParameter("@ExcuteSummary", excuteSummary);
                // The results of both updates are ignored.
                DataSource.Execute(bizConn, sb.ToString(), ps);
            }
            else
            {
                sb = new StringBuilder();
                sb.Append(" update System_MigrateInfo set MigrateStatus=@MigrateStatus,ExcuteSummary=@ExcuteSummary,ExcuteEndTime=@ExcuteEndTime");
                sb.Append(" where ID=@ID");
                ParameterList ps = new ParameterList();
                ps.addParameter("@ID", migrateInfoID);
                ps.addParameter("@MigrateStatus", ((int)ms).ToString());
                ps.addParameter("@ExcuteSummary", excuteSummary);
                ps.addParameter("@ExcuteEndTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                DataSource.Execute(bizConn, sb.ToString(), ps);
            }


        }

        /// <summary>
        /// 添加执行步骤迁移情况
        /// </summary>
        private ReturnCode StepInfoAdd(string migrateInfoID, string migrateStep, DateTime beginTime, DateTime endTime, ReturnCode stepResultCode)
        {
            ReturnCode code = new ReturnCode();
            SqlConnection bizConn = new SqlConnection(SysConfig.ConnectionString);

            MigrateStepStatus ms = MigrateStepStatus.NoExcute;

            // Any non-negative code, zero included, is written as Success.
            if (stepResultCode.Code < 0)
            {
                ms = MigrateStepStatus.Fail;
            }
            else
            {
                ms = MigrateStepStatus.Success;
            }

            try
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(" insert into System_MigrateStepInfo(CreateTime,MigrateInfoID,MigrateStep,StartTime,EndTime,StepStatus,ExcuteSummary)");
                sb.Append(" values(@CreateTime,@MigrateInfoID,@MigrateStep,@StartTime,@EndTime,@StepStatus,@ExcuteSummary)");
                ParameterList ps = new ParameterList();
                ps.addParameter("@CreateTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                ps.addParameter("@MigrateInfoID", migrateInfoID);
                ps.addParameter("@MigrateStep", migrateStep);
                ps.addParameter("@StartTime", beginTime.ToString("yyyy-MM-dd HH:mm:ss"));
                ps.addParameter("@EndTime", endTime.ToString("yyyy-MM-dd HH:mm:ss"));
                ps.addParameter("@StepStatus", ((int)ms).ToString());
                // Message and Summary are joined with a comma, so a step with neither stores only
                // the comma.
                ps.addParameter("@ExcuteSummary", SqlDbType.VarChar, -1, stepResultCode.Message + "," + stepResultCode.Summary);
                code = DataSource.Execute(bizConn, sb.ToString(), ps);
            }
            catch (Exception)
            {
            }
            return code;
        }


        /// <summary>
        /// 将枚举转换为带描述的
        /// </summary>
        public string FetchDescription(Enum value)
        {
            // The enum field is found by the value's name; its first DescriptionAttribute text is
            // returned, or the name when it has none.
            System.Reflection.FieldInfo fieldinfo = value.GetType().GetField(value.ToString());
            DescriptionAttribute[] objs = (DescriptionAttribute[])fieldinfo.GetCustomAttributes(typeof(DescriptionAttribute), false);
            return (objs.Length > 0) ? objs[0].Description : value.ToString();
        }
    }
}
