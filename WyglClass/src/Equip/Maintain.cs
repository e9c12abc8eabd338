/*
 * Reads and writes equipment maintenance records in Wygl_Equip_Maintain, and keeps each
 * equipment's MaintainNumber and the service link rows in Wygl_Charge_Business_RefDetail in step
 * with them. Queries build SQL text and run it through DataSource. Inserts, single-record deletes
 * and updates fill the inherited Parameters collection and call submit, which works on the table
 * name given to the base constructor. After a successful insert or delete with a known equipment,
 * the code recounts that equipment's maintenance records through UpdateEquipMaintianNum. A record
 * tied to a service gets Flag 0 and a reference row, and deleting it removes that row again.
 */
using System;
using System.Linq;
using System.Data;
using BelleRia;
using BelleRia.Base;

namespace WyglClass.Equip
{
    /// <summary>
    /// 维修相关操作类
    /// </summary>
    public class Maintain : BusinessBase
    {
        /// <summary>
        /// constructor
        /// </summary>
        public Maintain()
            : base("Wygl_Equip_Maintain")
        {
        }

        /// <summary>
        /// 查询维修记录信息
        /// </summary>
        /// <param name="strWhere">附加的where条件语句（以and开头）</param>
        /// <returns>设备维修记录信息</returns>
        public DataTable QueryMaintain(string strWhere)
        {
            // Passes an empty BusinessID, so the three-argument overload falls to the Flag = 1
            // filter and default ordering.
            return QueryMaintain(strWhere, "");
        }

        /// <summary>
        /// 查询维修记录信息
        /// </summary>
        /// <param name="strWhere">附加的where条件语句（以and开头）</param>
        /// <returns>设备维修记录信息</returns>
        public DataTable QueryMaintain(string strWhere,string BusinessID)
        {
            // An empty OrderBy makes the full overload sort by A.ID descending.
            return QueryMaintain(strWhere, BusinessID,"");
        }


        /// <summary>
        /// 查询维修记录信息
        /// </summary>
        /// <param name="strWhere">附加的where条件语句（以and开头）</param>
        /// <returns>设备维修记录信息</returns>
        public DataTable QueryMaintain(string strWhere, string BusinessID,string OrderBy)
        {
            // A is the maintenance row, B its equipment, C the maintenance company, C1 the company
            // joined through the equipment, U the fault reporter and Y the equipment's house. All
            // joins are left joins, so a maintenance row with no match still comes back with nulls
            // in those columns. maintainType 1, 2 and 3 map to the three names, and any other
            // value shows as 维修.
            string sql =
                 " Select A.*, case maintainType when 1 then '维修' when 2 then '改造' when 3 then '巡检' else '维修' end as  maintainTypeName, \n C1.CustomerName As DoupCompanyName,B.DoupEndDate,U.UserName As FaultUserName,B.EquipID EquipCode,B.EquipName,B.Location ,C.CustomerName As MaintainCompanyName,Y.HouseName \n From Wygl_Equip_Maintain A with(nolock) \n Left Join Wygl_Equip_Equip B with(nolock) On A.EquipID=B.ID \n Left Join Wygl_Equip_EquipClass D with(nolock) On B.ClassID=D.ID \n Left Join System_Users U with(nolock) On A.FaultUserID=U.UserID " +
                " Left Join Wygl_Tenement_CustomerInfo C with(nolock) On A.MaintainCompanyID=C.ID \n Left Join Wygl_Tenement_CustomerInfo C1 with(nolock) On B.DoupCompanyID=C1.ID \n Left join CRM_HouseInfo y with(nolock) on B.HouseID = y.ID " +
                "\r\n";

            ParameterList para = new ParameterList();
            // The session user "1" skips the house restriction and sees every record. Any other
            // user only sees rows whose house is linked to one of that user's crm_operatorhouse
            // entries.
            if (!System.Web.HttpContext.Current.Session["UserID"].ToString().Equals("1"))
            {
                // A house matches if its ID appears in the operator entry's AncestorID path, or if
                // the operator's HouseID appears in the house's own path plus its own ID. Example:
                // house 12 with AncestorID "|3|7|" gives "|3|7|12|", which matches operator
                // HouseID 7 through '%|7|%'.
                sql += " Left Join crm_operatorhouse x with(nolock) on x.AncestorID like '%|'+convert(varchar(20),y.id)+'|%'  \n ";
                sql += " or y.AncestorID + convert(varchar(20),y.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%' \n ";
                sql += "where  x.operatorcode = @OperatorCode \n";
                // The session user ID is sent as a parameter, while the text of the join
                // conditions stays fixed.
                para.addParameter("@OperatorCode", SqlDbType.NVarChar, 50, System.Web.HttpContext.Current.Session["UserID"].ToString());
            }
            else
            {
                // "1=1" gives the admin branch a WHERE clause as well, so the appended conditions
                // can always start with And.
                sql += " Where 1=1 ";
            }

            //设备查询条件
            if (strWhere != null)
            {
                // strWhere is appended as raw SQL after the WHERE clause, so it must start with
                // And to form valid SQL.
                sql += strWhere;
            }

            //是否需要编号进行查询
            if (BusinessID != null && BusinessID.Length > 0)
            {
                // With a BusinessID the Flag filter is not applied. Records linked to a service
                // are inserted with Flag 0, so they are found only through this sub-query.
                sql += " And A.id in (SELECT ReferID FROM  Wygl_Charge_Business_RefDetail with(nolock) WHERE BusinessTableName='SR_Services' AND ReferTableName='Wygl_Equip_Maintain' AND BusinessID=@BusinessID)";
                para.addParameter("@BusinessID", SqlDbType.NVarChar, 50, BusinessID);
            }
            else
            {
                // Without a BusinessID only Flag = 1 records are listed, which leaves out
                // unconfirmed records linked to a service.
                sql += " And Flag = 1 ";
            }

            //排序
            if (string.IsNullOrEmpty(OrderBy))
            {
                sql += " Order By A.ID Desc ";
            }
            else
            {
                // OrderBy is placed in the SQL as given, so it must be a valid ORDER BY expression
                // list.
                sql += " Order By  " + OrderBy;
            }
            DataTable dt = new DataTable();
            // The DataTable is filled in place, and the ReturnCode from Query is not checked.
            DataSource.Query(sql, para, dt);
            return dt;
        }

        /// <summary>
        /// Normalises a comma-separated ID list before it is placed inside an IN (...) clause.
        /// Items are trimmed, empty items are dropped, and each item goes through long.Parse, so a
        /// non-numeric item throws FormatException. Example: " 5, 007,,9" becomes "5,7,9". A null
        /// input is treated as an empty string.
        /// </summary>
        private static string ToIdList(string ids)
        {
            return string.Join(",", (ids ?? string.Empty).Split(',')
                .Select(s => s.Trim())
                .Where(s => s.Length > 0)
                .Select(s => long.Parse(s).ToString()));
        }

        /// <summary>
        /// Finds the newest record (highest ID) that matches equipment, plan, fault text and fault
        /// date exactly, and returns at most one row.
        /// </summary>
        public DataTable QueryMaintain(string EquipID, string PlanID, string FaultContent, string FaultDate)
        {
            long equipIDValue = 0;
            // If parsing fails the value stays 0, so a blank or non-numeric EquipID or PlanID
            // searches for ID 0 and does not throw.
            long.TryParse(EquipID, out equipIDValue);
            long planIDValue = 0;
            long.TryParse(PlanID, out planIDValue);

            string sql = " select top 1  * from Wygl_Equip_Maintain with(nolock) where 1=1 and EquipID=@EquipID" + "\r\n and PlanID=@PlanID" +
                    "\r\n and FaultContent=@FaultContent" +
                    "\r\n and FaultDate=@FaultDate" +
                    "\r\n order by ID  desc";
                ParameterList para = new ParameterList();
                para.addParameter("@EquipID", SqlDbType.BigInt, 8, equipIDValue);
                para.addParameter("@PlanID", SqlDbType.BigInt, 8, planIDValue);
                para.addParameter("@FaultContent", SqlDbType.NVarChar, 4000, FaultContent ?? "");
                // FaultDate is bound as text, so the match depends on how the database converts
                // that string when comparing it with the column.
                para.addParameter("@FaultDate", SqlDbType.NVarChar, 50, FaultDate ?? "");
                DataTable dt = new DataTable();
                DataSource.Query(sql, para, dt);
                return dt;
        }

        public DataTable QueryMaintainByID(string ID)
        {
            // ID may hold one ID or several comma-separated IDs, and all of them go through
            // ToIdList.
            string sql = " select  * from Wygl_Equip_Maintain with(nolock) where 1=1 and ID in (" + ToIdList(ID) + ")" +
                    "\r\n";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }


       /// <summary>
       /// 查询设备维修记录信息
       /// </summary>
       /// <param name="equipID">设备ID</param>
       /// <returns>设备维修记录信息</returns>
        public DataTable QueryMaintainByEquipID(long equipID, long pID)
        {
            ParameterList para = new ParameterList();
            para.addParameter("@equipID", SqlDbType.BigInt, 8, equipID);
            para.addParameter("@planID", SqlDbType.BigInt, 8, pID);
            DataTable dt = new DataTable();
            // The stored procedure fills dt, and the ReturnCode is not checked, so a failed call
            // can return an empty table.
            ReturnCode rtn = DataSource.RunProc("Wygl_Equip_QueryMaintainByEquipID", para, dt);
            return dt;
        }

        /// <summary>
        /// 对设备表中的维修次数进行更新
        /// </summary>
        /// <param name="EquipID">设备ID</param>
        public void UpdateEquipMaintianNum(string EquipID)
        {
            // Sets MaintainNumber to the count of Flag = 1 maintenance rows for each equipment ID
            // in the list. The left join with isnull writes 0 for equipment that has none. Records
            // still at Flag 0 (linked to a service) are not counted.
            string sql = @"update Wygl_Equip_Equip set MaintainNumber = isnull(b.Num,0) 
  from Wygl_Equip_Equip a left join 
  (select EquipID ,count(EquipID) Num from Wygl_Equip_Maintain with(nolock) where Flag=1
  group by EquipID) b 
  on a.ID =b.EquipID 
  where a.ID in (" + ToIdList(EquipID) + ")";

            try
            {
                ReturnCode rtn = DataSource.Execute(sql, null);
                if (rtn.Code < 0)
                {
                    throw new Exception(rtn.Message);
                }
            }
            catch (Exception exp)
            {
                // Any failure, including a negative return code, is rethrown as a new Exception
                // that carries only the message.
                throw new Exception(exp.Message);
            }
        }

        /// <summary>
        /// 添加一条维修记录信息
        /// </summary>
        /// <param name="EquipID">设备ID</param>
        /// <param name="FaultContent">故障情况</param>
        /// <param name="FaultDate">故障发现时间</param>
        /// <param name="FaultUserID">故障发现人ID</param>
        /// <param name="MaintainCompanyID">维修单位ID</param>
        /// <param name="MaintainCompanyName">维修单位名称</param>
        /// <param name="MaintainUserName">维修人姓名</param>
        /// <param name="MaintainDepict">维修情况简述</param>
        /// <param name="BeginDate">开始时间</param>
        /// <param name="CompletedDate">完成时间</param>
        /// <param name="MaintainAmount">费用</param>
        /// <param name="Remark">备注</param>
        /// <returns>返回服务器的执行情况</returns>
        public int add(
                            string EquipID,
                            string FaultContent,
                            string FaultDate,
                            string FaultUserID,
                            string MaintainCompanyID,
                            string MaintainCompanyName,
                            string MaintainUserName,
                            string MaintainDepict,
                            string BeginDate,
                            string CompletedDate,
                            string MaintainAmount,
                            string Remark
            )
        {
            // Passes a null CheckerName, which the full overload stores as a null @CheckerName.
            return add(
                            EquipID,
                            FaultContent,
                            FaultDate,
                            FaultUserID,
                            MaintainCompanyID,
                            MaintainCompanyName,
                            MaintainUserName,
                            MaintainDepict,
                            null,
                            BeginDate,
                            CompletedDate,
                            MaintainAmount,
                            Remark
                            );
        }

        public int add(
                            string EquipID,
                            string FaultContent,
                            string FaultDate,
                            string FaultUserID,
                            string MaintainCompanyID,
                            string MaintainCompanyName,
                            string MaintainUserName,
                            string MaintainDepict,
                            string CheckerName,
                            string BeginDate,
                            string CompletedDate,
                            string MaintainAmount,
                            string Remark
            )
        {
            // Fills the extra arguments with defaults: PlanID "0", no business ID (so Flag is not
            // set and no link row is written), MaintainType "1" and an empty FileID.
            return add(
                            "0",
                            EquipID,
                            FaultContent,
                            FaultDate,
                            FaultUserID,
                            MaintainCompanyID,
                            MaintainCompanyName,
                            MaintainUserName,
                            MaintainDepict,
                            CheckerName,
                            BeginDate,
                            CompletedDate,
                            MaintainAmount,
                            Remark,
                            "",//维修记录外码
                            "1",//1为一般的维护记录, 2为改进
                            string.Empty //附件ID，根据需求后面加的
                            );
        }

        /// <summary>
        /// Builds the insert from the inherited Parameters and submits it. On success it recounts
        /// the equipment's records and, when BussinessID is given, links the new record to that
        /// service. Blank strings become null for most fields, while MaintainUserName,
        /// MaintainDepict and FaultDate become null only when they are null. Remark and FileID are
        /// added only when they are not null.
        /// </summary>
        public int add(
                    string PlanID,
                    string EquipID,
                    string FaultContent,
                    string FaultDate,
                    string FaultUserID,
                    string MaintainCompanyID,
                    string MaintainCompanyName,
                    string MaintainUserName,
                    string MaintainDepict,
                    string CheckerName,
                    string BeginDate,
                    string CompletedDate,
                    string MaintainAmount,
                    string Remark,
                    string BussinessID,
                    string MaintainType,
                    string FileID
            )
        {
            this.Parameters.addParameter("@PlanID", PlanID);
            this.Parameters.addParameter("@EquipID", EquipID);
            if (FaultContent != null && !FaultContent.Equals(""))
                this.Parameters.addParameter("@FaultContent", FaultContent);
            else
                this.Parameters.addParameter("@FaultContent", null);
            if (FaultDate != null)
                this.Parameters.addParameter("@FaultDate", FaultDate);
            else
                this.Parameters.addParameter("@FaultDate", null);
            if (FaultUserID != null && !FaultUserID.Equals(""))
                this.Parameters.addParameter("@FaultUserID", FaultUserID);
            else
                this.Parameters.addParameter("@FaultUserID", null);
            if (MaintainCompanyID != null && !MaintainCompanyID.Equals(""))
                this.Parameters.addParameter("@MaintainCompanyID", MaintainCompanyID);
            else
                this.Parameters.addParameter("@MaintainCompanyID", null);
            if (MaintainCompanyName != null && !MaintainCompanyName.Equals(""))
                this.Parameters.addParameter("@MaintainCompanyName", MaintainCompanyName);
            else
                this.Parameters.addParameter("@MaintainCompanyName", null);

            // CheckerName is cut to at most 30 characters. A 45-character name keeps its first 30,
            // and a 30-character name goes through Substring(0, 30) unchanged.
            if (CheckerName != null)
                this.Parameters.addParameter("@CheckerName", CheckerName.Length < 30 ? CheckerName : CheckerName.Substring(0, 30));
            else
                this.Parameters.addParameter("@CheckerName", null);

            if (MaintainUserName != null)
                this.Parameters.addParameter("@MaintainUserName", MaintainUserName);
            else
                this.Parameters.addParameter("@MaintainUserName", null);
            if (MaintainDepict != null)
                this.Parameters.addParameter("@MaintainDepict", MaintainDepict);
            else
                this.Parameters.addParameter("@MaintainDepict", null);
            if (BeginDate != null && !BeginDate.Equals(""))
                this.Parameters.addParameter("@BeginDate", BeginDate);
            else
                this.Parameters.addParameter("@BeginDate", null);
            if (CompletedDate != null && !CompletedDate.Equals(""))
                this.Parameters.addParameter("@CompletedDate", CompletedDate);
            else
                this.Parameters.addParameter("@CompletedDate", null);
            if (MaintainAmount != null && !MaintainAmount.Equals(""))
                this.Parameters.addParameter("@MaintainAmount", MaintainAmount);
            else
                this.Parameters.addParameter("@MaintainAmount", null);

            //维修类型
            if (MaintainType != null && !MaintainType.Equals(""))
                this.Parameters.addParameter("@MaintainType", MaintainType);
            else
                this.Parameters.addParameter("@MaintainType", "1");

            if (Remark != null)
                this.Parameters.addParameter("@Remark", Remark);
            if (FileID != null)
                this.Parameters.addParameter("@FileID", FileID);

            //如果是服务则默认为未确认
            if (BussinessID != null && BussinessID.Length > 0)
            {
                // A record tied to a service starts with Flag 0, so it is left out of the default
                // list query and the equipment's maintenance count until Flag changes.
                this.Parameters.addParameter("@Flag","0");
            }

            int returnValue = this.submit(OperatorType.Insert,LoggerType.Setting);

            //若维修保存成功则更新设备维修次数
            if (returnValue > 0)
            {
                // Runs only after a successful insert, so the recount includes the new row
                // whenever its Flag is 1.
                UpdateEquipMaintianNum(EquipID);

                //如果存在外码 
                if (BussinessID != null && BussinessID.Length > 0)
                {
                    // The new record's ID is taken as the highest ID for that EquipID. This
                    // assumes the row just inserted is the newest one for that equipment.
                    string sql = "DECLARE  @MaintainID  BIGINT \r\n" +
                                 " SELECT @MaintainID = MAX(id) FROM [Wygl_Equip_Maintain] with(nolock) WHERE [EquipID]=@EquipID\r\n" +
                                 " INSERT INTO Wygl_Charge_Business_RefDetail(BusinessTableName,BusinessID,ReferTableName,ReferID) VALUES('SR_Services',@BussinessID,'Wygl_Equip_Maintain',@MaintainID) ";

                    ParameterList para = new ParameterList();
                    para.addParameter("@EquipID", SqlDbType.NVarChar, 50, EquipID);
                    para.addParameter("@BussinessID", SqlDbType.NVarChar, 50, BussinessID);
                    // The link row is written in a separate statement after submit, and its
                    // ReturnCode is not checked.
                    DataSource.Execute(sql, para);
                }
            }
            return returnValue;
        }

        /// <summary>
        /// 添加一条库房单和具体业务关联的信息
        /// </summary>
        /// <param name="BusinessTableName">库房单业务表名</param>
        /// <param name="BusinessID">业务ID</param>
        /// <param name="ReferID">库房单ID</param>
        /// <returns></returns>
        public int SetTableRefer(string BusinessTableName, string BusinessID, string ReferID)
        {
            // Both statements use the same normalised list. The delete runs first so links are not
            // duplicated, and the insert reads SH_StoreHouseBill, so only IDs that exist there get
            // linked again.
            string referIDs = ToIdList(ReferID);
            string sql = "Delete from Wygl_Charge_Business_RefDetail " +
                "where BusinessTableName=@BusinessTableName and BusinessID=@BusinessID and ReferTableName='SH_StoreHouseBill' and ReferID in (" + referIDs + ")" +
                               " INSERT INTO Wygl_Charge_Business_RefDetail(BusinessTableName,BusinessID,ReferTableName,ReferID)\r\n" +
                               " select @BusinessTableName,@BusinessID, 'SH_StoreHouseBill',ID from SH_StoreHouseBill with(nolock) \r\n" +
                               " where Id in (" + referIDs + ")";
            ParameterList para = new ParameterList();
            para.addParameter("@BusinessTableName", SqlDbType.NVarChar, 200, BusinessTableName ?? "");
            para.addParameter("@BusinessID", SqlDbType.NVarChar, 50, BusinessID ?? "");
            ReturnCode r = DataSource.Execute(sql, para);
            // Returns the raw code from Execute, not a count of rows.
            return r.Code;
        }

        /// <summary>
        /// 删除一条维修记录信息
        /// </summary>
        /// <param name="ID">ID</param>
        /// <returns>返回服务器的执行情况</returns>
        public int delete(int ID)
        {
            // With an empty EquipID, the two-argument overload looks up the equipment before
            // deleting the record.
            return delete(ID,"");
        }

        /// <summary>
        /// 删除一条维修记录信息
        /// </summary>
        /// <param name="ID">ID</param>
        /// <param name="EquipID">设备编号</param>
        /// <returns>返回服务器的执行情况</returns>
        public int delete(int ID, string EquipID)
        {
            DataTable dt;
            if (EquipID == null || EquipID.Length == 0)
            {
                // The lookup must run before the delete, because afterwards the row no longer
                // exists to give its EquipID.
                dt = QueryMaintainByID(ID.ToString());

                if (dt.Rows.Count > 0)
                {
                    EquipID = dt.Rows[0]["EquipID"].ToString();
                }
            }

            this.Parameters.addConditions("AND",
                            "ID=" + ID.ToString());
            // The delete goes through submit, with the ID condition added to the inherited
            // Parameters.
            int returnValue = this.submit(OperatorType.Delete);

            //若维修记录删除成功则更新设备维修次数
            if (returnValue > 0)
            {
                // If the record was not found and no EquipID was passed, neither the recount nor
                // the link cleanup runs.
                if (EquipID != null && EquipID.Length > 0)
                {
                    UpdateEquipMaintianNum(EquipID);

                    // Removes the service link rows that point at the deleted record, so the link
                    // table keeps no reference to it.
                    DelMaintainRefServices(ID.ToString());
                }                
            }
            return returnValue;
        }

        /// <summary>
        /// 删除维修记录信息
        /// </summary>
        /// <param name="ID">ID</param>
        /// <returns>返回服务器的执行情况</returns>
        public int delete(string ID)
        {
            return delete(ID, "");
        }

        /// <summary>
        /// 删除维修记录信息
        /// </summary>
        /// <param name="ID">ID</param>
        /// <param name="EquipID">设备编号</param>
        /// <returns>返回服务器的执行情况</returns>
        public int delete(string ID, string EquipID)
        {
            DataTable dt=new DataTable();
            if (EquipID == null || EquipID.Length == 0)
            {
                // Collects the EquipID of every record in the list before they are deleted.
                // Example: records on equipment 4 and 9 give "4,9," and the trailing comma is then
                // removed.
                dt = QueryMaintainByID(ID);

                if (dt!=null && dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                        EquipID += dr["EquipID"].ToString() + ",";
                }

                if (EquipID.Length > 0)
                {
                    // A duplicate equipment ID in the list is harmless, because the recount uses
                    // it inside IN (...).
                    EquipID = EquipID.Substring(0, EquipID.Length - 1);
                }
            }

            dt = new DataTable();
            string idList = ToIdList(ID);
            // The count runs before the delete in the same batch, so dt receives the number of
            // matching rows that existed, and that number is what the method returns.
            string strSql = " Select Count(*) As Count From Wygl_Equip_Maintain with(nolock) Where ID IN( " + idList + ") \n " +
                            " Delete from  Wygl_Equip_Maintain Where  ID IN( " + idList + ") \n";
            ReturnCode rtn = DataSource.Query(strSql, null, dt);
            //若维修记录删除成功则更新设备维修次数
            if (rtn.Code > 0)
            {
                // The recount and link cleanup run only when Query returns a positive code and an
                // equipment list is known.
                if (EquipID != null && EquipID.Length > 0)
                {
                    UpdateEquipMaintianNum(EquipID);
                    DelMaintainRefServices(ID.ToString());
                }
            }
            // Returns the row count read before the delete, converted by CNullToInt.
            return PublicFuction.CNullToInt(dt.Rows[0][0]);
        }

        /// <summary>
        /// 删除和服务的外码关系
        /// </summary>
        /// <param name="ID">ID</param>
        private void DelMaintainRefServices(string ID)
        {
            // Deletes only the links of type SR_Services to Wygl_Equip_Maintain for the given
            // record IDs. Storehouse-bill links written by SetTableRefer are left alone.
            string sql = " DELETE FROM Wygl_Charge_Business_RefDetail\r\n" +
                         " WHERE BusinessTableName ='SR_Services' AND referTableName='Wygl_Equip_Maintain'\r\n" +
                         " AND ReferID IN (" + ToIdList(ID) + ")\r\n";
            
            try
            {
                ReturnCode rtn = DataSource.Execute(sql, null);
                if (rtn.Code < 0)
                {
                    throw new Exception(rtn.Message);
                }
            }
            catch (Exception exp)
            {
                // Failures are rethrown as a plain Exception that carries only the message, in the
                // same way as UpdateEquipMaintianNum.
                throw new Exception(exp.Message);
            }
        }
        

        /// <summary>
        /// 更改一条维修记录信息
        /// </summary>
        /// <param name="EquipID">设备ID</param>
        /// <param name="FaultContent">故障情况</param>
        /// <param name="FaultDate">故障发现时间</param>
        /// <param name="FaultUserID">故障发现人ID</param>
        /// <param name="MaintainCompanyID">维修单位ID</param>
        /// <param name="MaintainCompanyName">维修单位名称</param>
        /// <param name="MaintainUserName">维修人姓名</param>
        /// <param name="MaintainDepict">维修情况简述</param>
        /// <param name="BeginDate">开始时间</param>
        /// <param name="CompletedDate">完成时间</param>
        /// <param name="MaintainAmount">费用</param>
        /// <param name="Remark">备注</param>
        /// <returns>返回服务器的执行情况</returns>
        public int update(
                            string EquipID,
                            string FaultContent,
                            string FaultDate,
                            string FaultUserID,
                            string MaintainCompanyID,
                            string MaintainCompanyName,
                            string MaintainUserName,
                            string MaintainDepict,
                            string CheckerName,
                            string BeginDate,
                            string CompletedDate,
                            string MaintainAmount,
                            string Remark,
                            string MaintainType,
                            string FileID,
                            string id
            )
        {
            // Unlike add, this overload sets no PlanID and no Flag, so an update leaves those
            // columns as they are and does not recount the equipment.
            this.Parameters.addParameter("@EquipID", EquipID);
            if (FaultContent != null && !FaultContent.Equals(""))
                this.Parameters.addParameter("@FaultContent", FaultContent);
            else
                this.Parameters.addParameter("@FaultContent", null);
            if (FaultDate != null)
                this.Parameters.addParameter("@FaultDate", FaultDate);
            else
                this.Parameters.addParameter("@FaultDate", null);
            if (FaultUserID != null && !FaultUserID.Equals(""))
                this.Parameters.addParameter("@FaultUserID", FaultUserID);
            else
                this.Parameters.addParameter("@FaultUserID", null);
            if (MaintainCompanyID != null && !MaintainCompanyID.Equals(""))
                this.Parameters.addParameter("@MaintainCompanyID", MaintainCompanyID);
            else
                this.Parameters.addParameter("@MaintainCompanyID", null);
            if (MaintainCompanyName != null && !MaintainCompanyName.Equals(""))
                this.Parameters.addParameter("@MaintainCompanyName", MaintainCompanyName);
            else
                this.Parameters.addParameter("@MaintainCompanyName", null);
            if (MaintainUserName != null)
                this.Parameters.addParameter("@MaintainUserName", MaintainUserName);
            else
                this.Parameters.addParameter("@MaintainUserName", null);

            if (CheckerName != null)
                this.Parameters.addParameter("@CheckerName", CheckerName.Length < 30 ? CheckerName : CheckerName.Substring(0, 30));
            else
                this.Parameters.addParameter("@CheckerName", null);

            // A null MaintainDepict is left out of the update, which keeps the stored text. add,
            // in contrast, writes null.
            if (MaintainDepict != null)
                this.Parameters.addParameter("@MaintainDepict", MaintainDepict);

            if (BeginDate != null && !BeginDate.Equals(""))
                this.Parameters.addParameter("@BeginDate", BeginDate);
            else
                this.Parameters.addParameter("@BeginDate", null);
            if (CompletedDate != null && !CompletedDate.Equals(""))
                this.Parameters.addParameter("@CompletedDate", CompletedDate);
            else
                this.Parameters.addParameter("@CompletedDate", null);
            if (MaintainAmount != null && !MaintainAmount.Equals(""))
                this.Parameters.addParameter("@MaintainAmount", MaintainAmount);
            else
                this.Parameters.addParameter("@MaintainAmount", null);

            //维修类型
            if (MaintainType != null && !MaintainType.Equals(""))
                this.Parameters.addParameter("@MaintainType", MaintainType);
            else
                this.Parameters.addParameter("@MaintainType", "1");

            if (Remark != null)
                this.Parameters.addParameter("@Remark", Remark);

            // FileID is written only when it is not empty, so an update cannot clear an existing
            // attachment.
            if (!string.IsNullOrEmpty(FileID))
                this.Parameters.addParameter("@FileID", FileID);

            this.Parameters.addConditions("AND",
                            "ID=" + long.Parse(id).ToString());
            return this.submit(OperatorType.Update, LoggerType.Setting);
        }
    }
}
