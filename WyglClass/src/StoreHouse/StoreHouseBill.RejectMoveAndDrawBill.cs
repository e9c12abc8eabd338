/*
 * Voids stock-move bills and deletes bills with their detail rows, and also looks up the
 * operator's department, a storehouse serving a department, and a count of bills by bill number.
 * RejectMove reads and checks each bill on its own (month closing, move state, approval, later
 * records). It then sends the changes for every accepted bill as one SQL batch inside a
 * transaction. DelDrawBill makes its decision and deletes inside a single batch. ID lists pass
 * through FilterIdList before they are spliced into SQL, so only numeric values reach the
 * statements.
 */
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;
using System;
using System.Collections.Generic;
using System.Data;

namespace WyglClass.StoreHouse
{
    public partial class StoreHouseBill:BusinessBase
    {
        /// <summary>
        /// 作废移库
        /// </summary>
        /// <param name="CID"></param>
        /// <returns></returns>
        public int RejectMove(string CID)
        {
            // Returns how many bills were queued for voiding. If none were, it returns the code
            // left by the last rejected bill: -1 when IsThisMonthClosing holds, -2 when
            // IsLastMonthClosing does not, -3 when IsOutFromMoveBill holds, and -4 when IsCheck is
            // the text "1". If IsExistsBackFlush is true, the method returns -5 before the batch
            // runs, so bills accepted earlier in the loop are not voided either.
            CID = FilterIdList(CID);
            string strSql = " declare @storehouseid bigint " + " \r\n";//源仓库
            strSql += " declare @instorehouseid bigint " + " \r\n";//目标仓库
            strSql += " declare @flag varchar(20) " + " \r\n";//业务标志
            strSql += " declare @refid bigint " + " \r\n";//关联单
            strSql += " declare @lastrefid bigint " + " \r\n";//上一个关联单ID
            // @lastrefid holds the RefID of the bill processed just before in this batch, and
            // starts at 0 so it names no earlier bill.
            strSql += " set @lastrefid=0 " + " \r\n";//
            string strSql1 = "";
            string storeHouseId = "";//仓库ID
            string inStoreHouseId="";//目标仓库ID
            string inOutOpdate = "";//出入库日期
            string isCheck = "0";//是否审核
            int count = 0;

            int count2 = 0;//作废成功条数

            //单据数量
            strSql += " Select Count(*) As Count From SH_StoreHouseBill   with (nolock) Where ID IN( " + CID + ") \n";
            //逐条作废
            foreach (string id in CID.Split(','))
            {
                strSql1 = "SELECT * FROM SH_StoreHouseBill   with (nolock) WHERE ID=" + id;
                DataTable dt1 = new DataTable();
                DataSource.Query(strSql1, null, dt1);
                if (dt1.Rows.Count > 0)
                {
                    storeHouseId = dt1.Rows[0]["StoreHouseID"].ToString();
                    inStoreHouseId = dt1.Rows[0]["InStoreHouseID"].ToString();
                    inOutOpdate = dt1.Rows[0]["InOutOpDate"].ToString();
                     isCheck = dt1.Rows[0]["IsCheck"].ToString();
                }
                //检查月份是否关闭
                if (MonthClosing.IsThisMonthClosing(inOutOpdate, storeHouseId, inStoreHouseId))
                {
                    count = -1;
                    continue;
                }

                //检查上月月份是否关闭
                if (!MonthClosing.IsLastMonthClosing(inOutOpdate, storeHouseId, inStoreHouseId))
                {
                    count = -2;
                    continue;
                }

                //检查移库是否可以作废
                if (IsOutFromMoveBill(id))
                {
                    count = -3;
                    continue;
                }
                //已审核不能删除
                if (isCheck == "1")
                {
                    count = -4;
                    continue;
                }
                //检查后续记录
                if (IsExistsBackFlush(id))
                {
                    return -5;
                }

                strSql += " SELECT @storehouseid=StoreHouseID,@instorehouseid=InStoreHouseID,@flag=BusinessFlag,@refid=RefID FROM SH_StoreHouseBill   with (nolock) WHERE ID=" + id + " \n";
                // Skips the freeze release when the previous bill in the list named this one as
                // its RefID. For CID "10,11" where bill 10 has RefID 11, @lastrefid becomes 11
                // after bill 10, so bill 11's detail amounts are not released a second time.
                strSql += " IF @lastrefid<>" + id + " BEGIN";
                string strSql3 = "SELECT * FROM Sh_StoreHouseBillDetail   with (nolock) WHERE StoreHouseBillID=" + id;
                DataTable dt = new DataTable();
                DataSource.Query(strSql3, null, dt);
                for (int j = 0; j <= dt.Rows.Count - 1; j++)
                {
                    string batchNo = dt.Rows[j]["BatchNo"].ToString();
                    // Each detail row's Amount is taken off FreezeAmount for the same material and
                    // batch. This happens in the source storehouse when the flag is '9008' and in
                    // the target storehouse otherwise; the amounts and IDs are fixed into the SQL
                    // text from the rows read here.
                    strSql += " IF @flag='9008' BEGIN UPDATE SH_MaterialBalance SET FreezeAmount=FreezeAmount-(" + dt.Rows[j]["Amount"].ToString() + ") WHERE MaterialID=" + dt.Rows[j]["MaterialID"].ToString() + " AND StoreHouseID=@storehouseid  AND BatchNo='" + batchNo + "' END ";
                    strSql += " ELSE  BEGIN UPDATE SH_MaterialBalance SET FreezeAmount=FreezeAmount-(" + dt.Rows[j]["Amount"].ToString() + ") WHERE MaterialID=" + dt.Rows[j]["MaterialID"].ToString() + " AND StoreHouseID=@instorehouseid  AND BatchNo='" + batchNo + "' END ";

                }
                strSql += " END";
                strSql += " SET @lastrefid=@refid \r\n";
                //作废本单及关联单
                strSql += " update  SH_StoreHouseBill set isCheck=3 WHERE ID=" + id;
                // The bill named by RefID gets the same IsCheck value 3 as the bill being voided.
                strSql += " update SH_StoreHouseBill set isCheck=3 WHERE ID=@refid";
                count2++;
            }

            strSql = "BEGIN TRANSACTION \r\n" + strSql + " \r\nCOMMIT TRANSACTION";

            DataTable dt_out = new DataTable();
            DataSource.Query(strSql, null, dt_out);

            if (count2 == 0)
            {
                return count;
            }
            return count2;
        }

        /// <summary>
        /// 获取操作员的部门信息
        /// </summary>
        /// <returns></returns>
        public DataTable GetOpUserDepartmentInfo()
        {
            // The left join keeps the user row even when it has no department, leaving
            // AncestorName null. The table is empty when no user matches SystemUsers.UserID.
            string strSql = "SELECT b.AncestorName,a.* FROM dbo.System_Users a WITH(NOLOCK) LEFT JOIN dbo.System_Department b WITH(NOLOCK) ON a.DepartmentID=b.DepartmentID WHERE a.UserID='"+SystemUsers.UserID+"'";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            return dt;
        }

        /// <summary>
        /// 获取服务部门的仓库信息
        /// </summary>
        /// <returns></returns>
        public DataTable GetServiceStoreHouse(string serviceDepartmentID)
        {
            // ServiceDepartmentID holds a comma-separated list, so both sides are wrapped in
            // commas to match whole entries: ",3,15,27," matches '%,15,%' but not '%,5,%'. There
            // is no ORDER BY, so TOP 1 picks any one storehouse when several match.
            string strSql = "SELECT TOP 1 * FROM dbo.SH_StoreHouse WITH(NOLOCK) WHERE ','+ServiceDepartmentID+',' LIKE '%,'+@ServiceDepartmentID+',%'";
            ParameterList pList = new ParameterList();
            pList.addParameter("@ServiceDepartmentID", SqlDbType.VarChar, 0, serviceDepartmentID ?? "");
            DataTable dt = new DataTable();
            DataSource.Query(strSql, pList, dt);
            return dt;
        }

        /// <summary>
        /// 删除领退料单
        /// </summary>
        /// <returns></returns>
        public ReturnCode DelDrawBill(string storeHouseBillID)
        {
            storeHouseBillID = FilterIdList(storeHouseBillID);
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            // Deletion is all-or-nothing. If any listed bill has a non-zero TaskCheckStatus,
            // nothing is deleted and -1 is selected; otherwise detail rows are removed before
            // their header bills and 1 is selected.
            strSql.AppendLine("IF EXISTS(SELECT 1 FROM SH_StoreHouseBill WITH(NOLOCK) WHERE TaskCheckStatus != 0 AND ID IN(" + storeHouseBillID + "))");
            strSql.AppendLine("BEGIN");
            strSql.AppendLine("     SELECT -1");
            strSql.AppendLine("END");
            strSql.AppendLine("ELSE");
            strSql.AppendLine("BEGIN");
            strSql.AppendLine("     DELETE FROM SH_StoreHouseBillDetail WHERE StoreHouseBillID IN(" + storeHouseBillID + ")");
            strSql.AppendLine("     DELETE FROM SH_StoreHouseBill WHERE ID IN(" + storeHouseBillID + ")");
            strSql.AppendLine("     SELECT 1");
            strSql.AppendLine("END");
            DataTable dt = new DataTable();
            ReturnCode rt= DataSource.Query(strSql.ToString(), null, dt);
            if (dt.Rows.Count > 0)
            {
                // The selected -1 or 1 replaces the code from Query, so callers read the outcome
                // from rt.Code.
                int t= PublicFuction.CNullToInt(dt.Rows[0][0]);
                rt.Code = t;
            }
            return rt;
        }

        /// <summary>
        /// Counts bills whose BillNo equals the argument and whose BusinessFlag is '9015', or
        /// returns 0 when no row comes back. Null is bound as an empty string.
        /// </summary>
        public int CheckIsSL(string batchNo)
        {
            int code = 0;
            string strSql = "SELECT count(1) FROM SH_StoreHouseBill WHERE BillNo=@BillNo AND BusinessFlag='9015'";
            ParameterList pList = new ParameterList();
            pList.addParameter("@BillNo", SqlDbType.VarChar, 0, batchNo ?? "");
            DataTable dt = new DataTable();
            DataSource.Query(strSql, pList, dt);
            if (dt.Rows.Count > 0)
            {
                code = PublicFuction.CNullToInt(dt.Rows[0][0]);
            }
            return code;
        }

        /// <summary>
        /// 只保留数字形式的ID
        /// </summary>
        private static string FilterIdList(string ids)
        {
            // Splits on commas, trims each part and keeps only parts that parse as a long, in
            // canonical form: " 12, abc,007,-3" becomes "12,7,-3". Duplicates are kept; null or
            // wholly non-numeric input gives an empty string.
            List<string> list = new List<string>();
            foreach (string part in (ids ?? "").Split(','))
            {
                long value;
                if (long.TryParse(part.Trim(), out value))
                {
                    list.Add(value.ToString());
                }
            }
            return string.Join(",", list.ToArray());
        }
    }
}
