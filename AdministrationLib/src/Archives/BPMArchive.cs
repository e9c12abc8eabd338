/*
 * Keeps BPM_ProcessArchive rows, which pair a process type with an archive ID, and copies BPM task
 * data into Knowledge_Document based on those pairs. Add, Update and Query build their parameters
 * from a Hashtable through PublicFunction.Hashtable2PlNoTrans, and comma lists of IDs or process
 * types are expanded into numbered parameters before use in SQL. ProcessPutArchive uses a task's
 * process name to find the catalog its knowledge document is filed under.
 */
using System;
using System.Collections;
using BelleRia;
using BelleRia.Base;
using BelleRia.BPMWorkFlow;
using System.Data;

namespace AdministrationLib.Archives
{
    /// <summary>
    /// BPM自动归档
    /// </summary>
    public class BPMArchive : BusinessBase
    {
        #region 增删改查方法
        /// <summary>
        /// 增加
        /// </summary>
        public ReturnCode Add(System.Collections.Hashtable ht)
        {
            string sqlStr = string.Empty;
            ReturnCode rc = new ReturnCode();
            // Each comma-separated ProcessType gets its own INSERT bound to @ProcessType0,
            // @ProcessType1 and so on, while ArchiveID, IsArchive, CreateUserID and CreateDate are
            // shared; "A,B" inserts two rows in one batch.
            string[] instOutPut = PublicFuction.CNullToStr(ht["ProcessType"]).Split(',');
            int index = 0;
            foreach (string instOutPuts in instOutPut)
            {
                sqlStr = sqlStr + @"INSERT BPM_ProcessArchive(ProcessType,ArchiveID,IsArchive,CreateUserID,CreateDate,UpdateUserID,UpdateDate)
                    VALUES(@ProcessType" + index + @",@ArchiveID,@IsArchive,@CreateUserID,@CreateDate,NULL,NULL)";
                index++;
            }

            ParameterList pl = PublicFunction.Hashtable2PlNoTrans(ht);
            for (int i = 0; i < instOutPut.Length; i++)
            {
                pl.addParameter("@ProcessType" + i, instOutPut[i]);
            }

            return DataSource.Execute(sqlStr, pl);
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="ids">以逗号分隔的ID列表</param>
        public ReturnCode Delete(string ids)
        {
            string sqlStr = string.Empty;
            ReturnCode rc = new ReturnCode();

            ParameterList pl = new ParameterList();
            // Each id gets its own @ID0, @ID1... placeholder inside IN; a null ids yields one
            // empty-string parameter.
            string[] idList = ids == null ? new string[] { "" } : ids.Split(',');
            string idParams = string.Empty;
            for (int i = 0; i < idList.Length; i++)
            {
                idParams += (i > 0 ? "," : "") + "@ID" + i;
                pl.addParameter("@ID" + i, idList[i]);
            }

            sqlStr = @"DELETE BPM_ProcessArchive
                    WHERE ID in (" + idParams + ")";
            pl.addParameter("@ID", ids);
            return DataSource.Execute(sqlStr, pl);
        }

        /// <summary>
        /// 修改
        /// </summary>
        public ReturnCode Update(Hashtable ht)
        {
            string sqlStr = string.Empty;
            ReturnCode rc = new ReturnCode();

            // Overwrites the pairing fields and the update audit fields; CreateUserID and
            // CreateDate keep the values Add wrote.
            sqlStr = @"UPDATE BPM_ProcessArchive SET
                    ProcessType = @ProcessType
                    ,ArchiveID = @ArchiveID
                    ,IsArchive = @IsArchive
                    ,UpdateUserID = @UpdateUserID
                    ,UpdateDate = @UpdateDate
                    WHERE ID = @ID";

            ParameterList pl = PublicFunction.Hashtable2PlNoTrans(ht);

            return DataSource.Execute(sqlStr, pl);
        }

        /// <summary>
        /// 查询
        /// </summary>
        public DataTable Query(Hashtable ht, out long totalCount)
        {
            DataSet ds = new DataSet();
            ParameterList pl = PublicFunction.Hashtable2PlNoTrans(ht);
            // Proc_BPMArchive_Query returns two result sets: the first cell of the first holds the
            // total count, the second holds the rows returned.
            DataSource.RunProc("Proc_BPMArchive_Query", pl, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
            return ds.Tables[1];
        }
        public void ProcessPutArchive(string taskid)
        {
            string sqlStr=string.Empty;
            // Inserts one Knowledge_Document row for each mapping whose ProcessType equals the
            // task's ProcessName, with SerialNum as both code and number and status 1. The next
            // KnowledgeID is read as MAX plus one under UPDLOCK and HOLDLOCK, which keep the read
            // range locked until the statement's transaction ends.
            sqlStr = @"INSERT Knowledge_Document(KnowledgeID,KnowledgeCode,Number,KnowledgeCatalog,TaskID,Title,UserID,CreateDate,KnowledgeStatus)
                    SELECT (SELECT ISNULL(MAX(KnowledgeID),0)+1 FROM Knowledge_Document WITH(UPDLOCK,HOLDLOCK)),A.SerialNum,A.SerialNum,B.ArchiveID,A.TaskID,A.Description,c.UserID,GETDATE(),1
                    FROM " + BPMDBSetting.DBNameSql + @"BPMInstTasks A WITH(NOLOCK)
                    INNER JOIN BPM_ProcessArchive B WITH(NOLOCK) ON A.ProcessName = B.ProcessType
                    LEFT JOIN System_Users C WITH(NOLOCK) ON A.OwnerAccount = C.Account
                    WHERE TaskID = @TaskID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@TaskID", taskid.ToString());
            DataSource.Execute(sqlStr, pl);
        }

        /// <summary>
        /// Returns 1 if any listed process type already has a mapping row, otherwise 0;
        /// ProcessTypes is reused to hold the placeholder list.
        /// </summary>
        public int BPMArchiveIsRepeat(string ProcessTypes)
        {
            DataTable dt = new DataTable();
            ParameterList paramterList = new ParameterList();
            //处理表单类型传参:a,b,c-->@ProcessType0,@ProcessType1,@ProcessType2
            string[] types = ProcessTypes.Split(',');
            ProcessTypes = string.Empty;
            for (int i = 0; i < types.Length; i++)
            {
                ProcessTypes += (i > 0 ? "," : "") + "@ProcessType" + i;
                paramterList.addParameter("@ProcessType" + i, types[i]);
            }
            string sqlStr = "";
            sqlStr = @"SELECT 1
                    FROM BPM_ProcessArchive
                    WHERE ProcessType in (" + ProcessTypes + ")";
            DataSource.Query(sqlStr, paramterList, dt);

            if (dt != null && dt.Rows.Count > 0)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }
        #endregion
    }
}
