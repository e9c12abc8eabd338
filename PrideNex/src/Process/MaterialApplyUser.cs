/*
 * Moves a store-house requisition bill (SH_StoreHouseBill) through its BPM task and freezes or
 * releases the stock it draws. Each entry point first resolves the bill ID from the BPM form row
 * for the task, then sets TaskCheckStatus: 1 at start, 2 at finish, 3 on reject, 4 on recede
 * restart and 0 after delete. Start adds each detail line's amount to
 * SH_MaterialBalance.FreezeAmount. Reject and restart subtract it again, and so does delete, but
 * only when the bill is not already at 3 or 4, so an amount is not released twice. Exceptions are
 * caught into a ReturnCode with Code -999, and its Summary is returned to stop the flow.
 */
using System;
using System.Data;
using System.Xml;
using BelleRia.Base;
using BelleRia.BPMWorkFlow;
using BelleRia.Ado;
using BelleRia;

namespace PrideNex.Process
{
    public class MaterialApplyUser : CustomBPMHandler
    {
        public MaterialApplyUser() { processName = ""; }

        public MaterialApplyUser(int taskid) : base(taskid) { processName = ""; }

        public MaterialApplyUser(int taskid, string processName) : base(taskid, processName) { processName = ""; }

        /// <summary>
        /// This method returns an empty string on success, so the process moves on; when an
        /// exception was caught into rc, its Summary is returned and the process stops at this step.
        /// </summary>
        public override string DoCustomBusiness(string TaskID, string StepID, string Method, string IsFinished, XmlDocument doc, string isSaved)
        {

            ReturnCode rc = new ReturnCode();

            try
            {
                // When no form row exists the ID is 0, so the updates below match no bill.
                long storeHouseBillID = GetStoreHouseBillID();

                string strSQL = "";
                //end不为""时的意思是结束  结束后改状态为审核通过
                if (StepID != "" && IsFinished == "1")
                {
                    // The finish branch marks the bill approved (status 2) and stores the task ID
                    // bound as a string.
                    strSQL = "UPDATE SH_StoreHouseBill SET TaskCheckStatus=2,TaskID=@TaskID WHERE ID=" + storeHouseBillID;
                    ParameterList ParaList = new ParameterList();
                    ParaList.addParameter("@TaskID", SqlDbType.VarChar, 100, TaskID);
                    DataSource.Execute(strSQL, ParaList);

                }
                // The start branch also runs when the step is named as the start node. It sets
                // status 1 and then freezes stock, converting the string TaskID argument to int
                // for the freeze query.
                if ((StepID == "" || StepName=="开始") && taskID!=-1)//stepid为""的意思是启动 启动后改状态为审核中
                {
                    strSQL = "UPDATE SH_StoreHouseBill SET TaskCheckStatus=1,TaskID=@TaskID WHERE ID=" + storeHouseBillID;
                    ParameterList ParaList = new ParameterList();
                    ParaList.addParameter("@TaskID", SqlDbType.VarChar, 100, TaskID);
                    DataSource.Execute(strSQL, ParaList);
                    //update冻结
                    UpdateStoreMaterialBalance(PublicFuction.CNullToInt(TaskID), storeHouseBillID, 1);
                }
                // On every unfinished step with a real task, the drawer and department fields are
                // copied from the form again.
                if (IsFinished != "1" && taskID != -1)
                {
                    UpdateBillInfo(storeHouseBillID);
                }
                // Code becomes 100 only if every statement above completed without throwing.
                rc.Code = 100;
            }
            catch (Exception e)
            {
                rc.Summary = new PublicFrame().GetReplacedMessage(e.Message);
                rc.Code = -999;
            }

            //返回null 流程正常运行 返回有内容时会停止在当前节点
            if (rc.Code == -999)
                return rc.Summary;
            // Any Code other than -999 ends here with an empty string, which lets the flow
            // continue.
            return string.Empty;

        }

        private long GetStoreHouseBillID()
        {
            long storeHouseBillID = 0;
            // The form table is read WITH(NOLOCK), and only the first row's storeHouseBillID
            // column is used.
            string sqlCheck = "SELECT * FROM " + BPMUtility.GetDbName(false) + "..BPM_物品领用单的流程 with(nolock) where TaskID=" + TaskID;
            DataTable dtCheck = new DataTable();
            DataSource.Query(sqlCheck, null, dtCheck);
            if (dtCheck.Rows.Count > 0)
            {
                storeHouseBillID = PublicFuction.CNullToInt64(dtCheck.Rows[0]["storeHouseBillID"]);
            }
            return storeHouseBillID;
        }


        public override string RecedeRestart(bool fromBPM)
        {
            ReturnCode rc = new ReturnCode();

            try
            {
                long storeHouseBillID = GetStoreHouseBillID();

                // The bill is set to status 4, and TaskID is written as a quoted string.
                string strSQL = "UPDATE SH_StoreHouseBill SET TaskCheckStatus=4,TaskID='" + TaskID + "' WHERE ID=" + storeHouseBillID;
                DataSource.Execute(strSQL, null);

                // Freezing is released with isAdd 0 while the bill still carries this TaskID,
                // which the balance query needs in order to find the detail lines.
                UpdateStoreMaterialBalance(TaskID, storeHouseBillID, 0);
                rc.Code = 100;
            }
            catch (Exception e)
            {
                rc.Summary = new PublicFrame().GetReplacedMessage(e.Message);
                rc.Code = -999;
            }
            if (rc.Code == 100)
                return "";
            else
                return rc.Summary;
        }

        public override string Reject(bool fromBPM)
        {
            ReturnCode rc = new ReturnCode();

            try
            {
                long storeHouseBillID = GetStoreHouseBillID();

                // A rejected bill goes to status 3, and its frozen amounts are released just as on
                // restart.
                string strSQL = "UPDATE SH_StoreHouseBill SET TaskCheckStatus=3,TaskID='" + TaskID + "' WHERE ID=" + storeHouseBillID;
                DataSource.Execute(strSQL, null);

                UpdateStoreMaterialBalance(TaskID, storeHouseBillID, 0);
                rc.Code = 100;
            }
            catch (Exception e)
            {
                rc.Summary = new PublicFrame().GetReplacedMessage(e.Message);
                rc.Code = -999;
            }
            if (rc.Code == 100)
                return "";
            else
                return rc.Summary;
        }

        public override string TaskDelete(bool fromBPM)
        {
            ReturnCode rc = new ReturnCode();

            try
            {
                long storeHouseBillID = GetStoreHouseBillID();

                int taskCheckStatus = GetTaskCheckStatus(storeHouseBillID);

                // Statuses 3 and 4 have already released the freeze. For example, a bill at 1 is
                // unfrozen and then reset, while a bill at 3 is only reset.
                if (taskCheckStatus != 3 && taskCheckStatus != 4)
                {
                    // This must run before the reset below, because UpdateStoreMaterialBalance
                    // selects details by b.TaskID, and once TaskID is 0 the join finds nothing.
                    UpdateStoreMaterialBalance(TaskID, storeHouseBillID, 0);
                }

                //回到初始状态
                string strSQL = "UPDATE SH_StoreHouseBill SET TaskCheckStatus=0,TaskID=0 WHERE ID=" + storeHouseBillID;
                DataSource.Execute(strSQL, null);
                rc.Code = 100;
            }
            catch (Exception e)
            {
                rc.Summary = new PublicFrame().GetReplacedMessage(e.Message);
                rc.Code = -999;
            }
            if (rc.Code == 100)
                return "";
            else
                return rc.Summary;
        }

        private int GetTaskCheckStatus(long storeHouseBillID)
        {
            // A bill with no row reads as status 0, so TaskDelete will attempt the release.
            int taskCheckStatus = 0;
            string strSQL = "SELECT TaskCheckStatus FROM SH_StoreHouseBill WITH(NOLOCK) WHERE ID=" + storeHouseBillID;
            DataTable dt = new System.Data.DataTable();
            DataSource.Query(strSQL, null, dt);
            if (dt.Rows.Count > 0)
            {
                taskCheckStatus = PublicFuction.CNullToInt(dt.Rows[0][0]);
            }
            return taskCheckStatus;
        }


        /// <summary>
        /// 只有从草稿开始走页面提交  才有这个逻辑。否则会报错
        /// 1增加 0减少
        /// </summary>
        /// <param name="TaskID"></param>
        /// <param name="storeHouseBillID"></param>
        /// <param name="isAdd"></param>
        /// <returns></returns>
        private void UpdateStoreMaterialBalance(int TaskID, long storeHouseBillID, int isAdd)
        {
            // isAdd 1 freezes by adding the amount; any other value releases it by subtracting.
            string amountOperation = "-@Amount";
            if (isAdd == 1)
            {
                amountOperation = "+@Amount";
            }
            // Detail lines are copied into a table variable whose identity IDs run from 1 to the
            // row count, and the loop then updates one balance row per line. The batch number
            // comes from the source detail linked through FromDetialID. If there is no source
            // detail, BatchNo is NULL, the equality test fails, and that line changes no balance.
            // For example, lines of 5 and 3 add 5 and 3 to their matching FreezeAmount rows.
            string strSQL = @"
                DECLARE @TempDetail TABLE(
	                ID BIGINT IDENTITY,
	                StoreHouseID BIGINT,
	                MaterialID BIGINT,
	                Amount DECIMAL(18,4),
	                BatchNo VARCHAR(100)
                )
                INSERT INTO @TempDetail(StoreHouseID,MaterialID,Amount,BatchNo)
                SELECT b.StoreHouseID,a.MaterialID,a.Amount,c.BatchNo
                FROM SH_StoreHouseBillDetail a WITH(NOLOCK)
                INNER JOIN SH_StoreHouseBill b WITH(NOLOCK) ON a.StoreHouseBillID=b.ID
                LEFT JOIN SH_StoreHouseBillDetail c WITH(NOLOCK) ON c.ID=a.FromDetialID
                WHERE b.TaskID=" + TaskID + " AND b.ID=" + storeHouseBillID + @"

                DECLARE @Count INT,@index INT
                SELECT @Count=COUNT(*) FROM @TempDetail
                SELECT @index=1

                WHILE(@index<=@Count)
                BEGIN
	                DECLARE @StoreHouseID BIGINT,@MaterialID BIGINT,@Amount DECIMAL(18,4),@BatchNo VARCHAR(100)
	                SELECT @StoreHouseID=StoreHouseID,@MaterialID=MaterialID,@Amount=Amount,@BatchNo=BatchNo FROM @TempDetail WHERE ID=@index
	
	                UPDATE SH_MaterialBalance SET FreezeAmount=FreezeAmount" + amountOperation + @" WHERE MaterialID=@MaterialID AND StoreHouseID=@StoreHouseID AND BatchNo=@BatchNo 

	                SELECT @index=@index+1
                END
            ";
            DataSource.Execute(strSQL, null);

        }

        private void UpdateBillInfo(long storeHouseBillID)
        {
            // Each department ID is the text before the first '-' with the fixed prefix stripped.
            // If there is no '-', charindex returns 0 and the result is empty. CreateDate is kept
            // as yyyy-mm-dd by style 121 cut to 10 characters. A missing form row or user leaves
            // the variables NULL, and those NULLs are written to the bill.
            string strSQL = @"
                DECLARE @DrawDepartmentID VARCHAR(100),@CostDeparmetID VARCHAR(100),@Account VARCHAR(100),@UserID BIGINT,@UserName VARCHAR(100),@CreateDate varchar(10)
                SELECT @Account=DraftAccount,
                @DrawDepartmentID=Replace(Substring(DepartmentFullName,0,charindex('-',DepartmentFullName)),'ObtelixOU://',''),
                @CostDeparmetID=Replace(Substring(CostDepartmentID,0,charindex('-',CostDepartmentID)),'ObtelixOU://',''),
                @CreateDate=convert(varchar(10),CreateDate,121)
                FROM  " + BPMUtility.GetDbName(false) + "..BPM_物品领用单的流程 WITH(NOLOCK) WHERE TaskID='" + TaskID + @"'
                SELECT @UserID=UserID,@UserName=UserName FROM dbo.System_Users WITH(NOLOCK) WHERE Account=@Account
                UPDATE dbo.SH_StoreHouseBill SET DrawUserID=@UserID,DrawUName=@UserName,DrawDepartmentID=@DrawDepartmentID,CostDeparmetID=@CostDeparmetID,InOutOpdate=@CreateDate WHERE ID='" + storeHouseBillID + "'";

            DataSource.Execute(strSQL, null);
        }
    }
}
