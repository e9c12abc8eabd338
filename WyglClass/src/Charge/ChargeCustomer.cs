/*
 * Reads and writes rows of Wygl_Charge_HouseChargeStandardCustomer, each of which ties a house
 * charge standard to a customer with a rate and a remark. Every method builds T-SQL text and runs
 * it through the DataSource inherited from BusinessBase. Add and update instead fill the shared
 * Parameters list and pass it to base.submit. The other writes run batched scripts: AddAllCharge
 * replaces a customer across all of a house's standards, AddNew and delete also reach standards on
 * meters that reference the chosen standard's meter, and delAllSet removes every customer row that
 * shares a HouseChargeID with the selected rows. Rejected input is reported as negative codes
 * (-11, -12, -13, -15), and -21 means a script returned no row.
 */
using System;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using BelleRia;
using BelleRia.Base;
using System.Web;

namespace WyglClass.Charge
{
    /// <summary>
    /// 房产收费对象类
    /// </summary>
    public class ChargeCustomer : BusinessBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public ChargeCustomer()
            : base ("Wygl_Charge_HouseChargeStandardCustomer")
		{
		}

        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="strWhere">查询条件</param>              
        /// <returns>DataTable</returns>
        public DataTable findChargeCustomer(string strWhere ,int HouseID)
        {
            string strSql = string.Empty;
            // Recursive CTE: it starts from the row whose ID is HouseID, then keeps adding rows
            // whose ParentID is already in cte. The result is that house plus all of its
            // descendants, and the inner join on t1 below limits the standards to that subtree.
            // The leading semicolon ends any earlier statement, because WITH must begin a
            // statement.
            string strHouse = ";with cte as (\r\n\t\t                        select ID,ParentID from CRM_HouseInfo  with (nolock) where ID = "+HouseID+"\r\n\t\t                        union all\r\n\t\t                        select b.ID,b.ParentID from CRM_HouseInfo b with (nolock) \r\n\t\t\t                        inner join cte c on b.ParentID = c.ID\r\n\t                         )\r\n";
            strSql += strHouse;
            // A.ID and E.ID get the aliases AID and EID because A.* and E.* both bring an ID
            // column. The left joins keep standards that have no customer, so E and F columns can
            // be null. ISNULL(m.RefMeterID,0)=0 keeps standards without a meter and drops those
            // whose meter refers to another meter.
            strSql += " Select E.ID AS EID,A.ID As AID,A.*,E.*\n"+
             " ,M.MeterID as MeterCode,F.CustomerName,D.HouseName,B.Price,B.ChargeName ,C.ChargeItemName,BB.ParamValueName As ChargeItemTypeName \n"+
             " From Wygl_Charge_HouseChargeStandard A  with (nolock) \n"+
             " Left Join Wygl_Charge_ChargeStandard B  with (nolock) On A.ChargeID=B.ID  \n"+
             " Left Join Wygl_Charge_ChargeItem C with (nolock)  On B.ChargeItemID=C.ID \n"+
             " Left Join System_ParamValue BB  with (nolock) On BB.ParamTypeID=30350000 And C.ChargeItemTypeID=BB.ParamValue \n"+
             " Left Join CRM_HouseInfo D  with (nolock) On A.HouseID=D.ID \n"+
             " Left Join Wygl_Charge_HouseMeter M  with (nolock) On IsNull(A.MeterID,0)=M.ID \n"+
             " Left Join Wygl_Charge_HouseChargeStandardCustomer E  with (nolock) On A.ID=E.HouseChargeID \n"+
             " Left Join Wygl_Tenement_CustomerInfo F  with (nolock) On E.CustomerID=F.ID \n"
             + " inner join cte t1 on t1.ID = a.HouseID \n"
             + " Where 1=1 AND ISNULL(m.RefMeterID,0)=0 \n";

            // @count starts at 1. It is replaced only when one of the user's roles appears in
            // System_RoleChargeItem, and then it becomes the number of the user's roles that are
            // not listed there. Example: roles 2 and 5 both listed gives 0, only role 2 listed
            // gives 1, and neither listed stays 1. The final SELECT always returns one row, which
            // the Rows[0][0] read below relies on.
            string roleSql = " declare @count int \r\nset @count=1\r\nif exists(select * from  System_RoleChargeItem  with (nolock) where roleid in (select roleid from system_roleuser with (nolock)  where userid = @UserID))\r\nbegin\r\nselect @count=count(roleid) from system_roleuser with (nolock)  where userid = @UserID and RoleID not in (select RoleID from  System_RoleChargeItem with (nolock) )\r\nend\t\r\nselect @count as NeedRoleCheck";
            ParameterList param = new ParameterList();
            param.addParameter("@UserID", System.Data.SqlDbType.Int, 0, BelleRia.Ado.SystemUsers.UserID);
            DataTable dtable = new DataTable();
            DataSource.Query(roleSql,param, dtable);
            // NeedRoleCheck is 0 only when every role of the user is restricted. In that case the
            // result is narrowed to the charge items granted to those roles.
            if (PublicFuction.CNullToInt(dtable.Rows[0][0]) == 0)
            {
                strSql +=" and C.ID in (select ChargeItemID from System_RoleChargeItem with (nolock)  where roleid in (select roleid from system_roleuser with (nolock)  where userid = "+ BelleRia.Ado.SystemUsers.UserID +")) \n";

            }
            // strWhere is appended as is after the AND clauses, so it must begin with its own AND
            // or OR.
            if (strWhere != null && !strWhere.Equals(""))
            {
                strSql += strWhere;
            }
            // Rows are grouped by house, then by charge item type, item and standard.
            strSql +=" Order By D.ID,C.ChargeItemTypeID,C.ID,B.ID ";
            // A fresh table is used so the result holds only the main query's columns, not the
            // NeedRoleCheck column.
            dtable = new DataTable();
            DataSource.Query(strSql, null, dtable);
            return dtable;
        }
        /// <summary>
        /// 查询业主/租客
        /// </summary>
        /// <param name="HouseID">房间ID</param>
        /// <param name="OwnerOrRent">1：业主  2：租客</param>
        /// <returns>DataTable</returns>
        public DataTable queryHouseOwner(int HouseID,int OwnerOrRent)
        {
            DataTable dtable=new DataTable ();
            // A HouseID below 1 returns an empty table with no columns, and no query is run.
            if (HouseID < 1)
            {
                return dtable;
            }
            string strSql = " Declare @HouseID bigint \n"+
                " Set @HouseID=" + HouseID.ToString() + " \n";
            // The value 1 reads owners from sales rows with TenementStatus 1. Any other value, not
            // only 2, reads tenants from rent rows with IsCeased 1. Only customer columns are
            // returned, and a missing customer gives an all-null row.
            if (OwnerOrRent == 1)
            {
                strSql += " Select B.* From Wygl_Tenement_Sales A " +
                                   " Left Join Wygl_Tenement_CustomerInfo B ON A.CustomerID=B.ID \n"+
                                   " Where A.HouseID IN(@HouseID) And A.TenementStatus IN (1) ";
            }
            else
            {
                strSql += " Select B.* From Wygl_Tenement_RentMaster A \n"+
                                  " Left Join Wygl_Tenement_CustomerInfo B ON A.RentCustomerID=B.ID \n"+
                                  " Where A.HouseID IN(@HouseID) And A.IsCeased IN (1) ";
            }
            DataSource.Query(strSql, null, dtable);
            return dtable;
        
        }
        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="HouseChargeID">房产收费标准ID</param>
        /// <returns>DataTable</returns>
        public DataTable findHouseChargeCustomer(string HouseChargeID)
        {
            string strSql = string.Empty;
            // Null, empty or non-positive input becomes "0". Otherwise the string is replaced by
            // the text of its converted integer, so only that number is written into the SQL.
            if (HouseChargeID == null || HouseChargeID.Equals("") || PublicFuction.CStrToInt(HouseChargeID) < 1)
            {
                HouseChargeID = "0";
            }
            else
            {
                HouseChargeID = PublicFuction.CStrToInt(HouseChargeID).ToString();
            }
            // Returns every customer row linked to the standard, adding the customer's name.
            strSql += " Declare @HouseChargeID bigint \n"+
                " Set @HouseChargeID=" + HouseChargeID + " \n" +
                " Select A.*,B.CustomerName From Wygl_Charge_HouseChargeStandardCustomer A  with (nolock) \n"+
                                " Left Join Wygl_Tenement_CustomerInfo B   with (nolock) On A.CustomerID=B.ID \n"+
                                " Where HouseChargeID=@HouseChargeID ";
            DataTable dtable = new DataTable();
            DataSource.Query(strSql, null, dtable);
            return dtable;
        }
        /// <summary>
        /// 给某一个房间添加收费对象
        /// </summary>
        public int AddAllCharge(string CustomerID, string Rate, string Remark ,int HouseID)
        {
            // -11 rejects the house and -12 rejects the customer before any SQL is built.
            if (HouseID< 1)
            {
                return -11;
            }
            if (PublicFuction.CStrToInt(CustomerID) < 1)
            {
                return -12;
            }

            if (Remark != null && !Remark.Equals(""))
            {
                // The remark goes through CStrToSqlStr before it is quoted into @Remark. Newlines
                // are then turned into the text <BR\>, with a single backslash once the C# escape
                // is read.
                Remark = PublicFuction.CStrToSqlStr(Remark).Replace("\n", "<BR\\>");
            }
            else
            {
                Remark = "";
            }
            // The script first deletes this customer's rows on every standard of the house and
            // then inserts one row per standard, so a rerun does not leave duplicates. Rate is
            // formatted with InvariantCulture so the decimal separator is always '.', for example
            // 0.5 and never 0,5. The DELETE and INSERT return no result sets, so Tables[0] is the
            // count and Tables[1] is the log row.
            string strSql = "Declare @HouseID bigint \n" +
                " set @HouseID=" + HouseID.ToString() + " \n"+
                " Declare @CustomerID bigint \n" +
                " set @CustomerID=" + PublicFuction.CStrToInt(CustomerID).ToString() + " \n" +
                " Declare @Rate decimal(9,2) \n" +
                " set @Rate=" + PublicFuction.CStrToDec(Rate).ToString(System.Globalization.CultureInfo.InvariantCulture) + " \n" +
                " Declare @Remark varchar(250) \n" +
                " set @Remark='" + Remark + "' \n" +
                " Delete Wygl_Charge_HouseChargeStandardCustomer \n"+
                " Where CustomerID In (@CustomerID) And HouseChargeID IN (Select ID From Wygl_Charge_HouseChargeStandard Where HouseID IN (@HouseID)) \n"+
                " Insert Into Wygl_Charge_HouseChargeStandardCustomer(HouseChargeID,CustomerID,Rate,Remark) \n" +
                " Select ID,@CustomerID,@Rate,@Remark From Wygl_Charge_HouseChargeStandard   with (nolock) Where HouseID IN (@HouseID) \n"+
                " Select Count(*) As Count From Wygl_Charge_HouseChargeStandard   with (nolock) Where HouseID IN (@HouseID) \n"
                + " Select top 1 d.ID HouseID,D.HouseName,cs.ID ChargeID,cs.ChargeName,C.ID CustomerID,C.CustomerName,@Rate Rate From Wygl_Charge_HouseChargeStandard a  \n"
                + " left join Wygl_Charge_ChargeStandard cs with(nolock) on cs.ID=a.ChargeID \n"
                + " left join Wygl_Tenement_CustomerInfo c with(nolock) on c.ID=@CustomerID \n"
                + " left join CRM_HouseInfo d with(nolock) on d.ID=a.HouseID  \n"
                + " Where a.HouseID IN (@HouseID) ";
            DataSet ds = new DataSet();
            DataSource.Query(strSql, ds);
            DataTable dtable = ds.Tables[0];

            DataTable dt1 = ds.Tables[1];

            // The return value is the house's standard count. Example: 3 standards gives 3
            // inserted rows and a return of 3. A house with no standards returns 0 and has an
            // empty log table.
            if (dtable.Rows.Count > 0)
            {
                if (dt1.Rows.Count > 0)
                {
                    // A single entry is logged for the whole house, taken from the top 1 row, with
                    // the rate echoed from @Rate.
                    string logmsg = string.Format("修改房间收费对象:房间[HouseID]:[{0}],[HouseName]:[{1}]  的所有收费项目的收费对象均修改为[CustomerID]:[{2}]   [CustomerName]:[{3}]   费率为[{4}]",
                        dt1.Rows[0]["HouseID"], dt1.Rows[0]["HouseName"], dt1.Rows[0]["CustomerID"], dt1.Rows[0]["CustomerName"], dt1.Rows[0]["Rate"]);
                    new BelleRia.Ado.SystemOperationLog().add(logmsg);
                }

                return PublicFuction.CNullToInt(dtable.Rows[0][0]);
            }
            else
            {
                return -21;
            }
        }
        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="HouseChargeID">房产收费标准ID</param>
        /// <param name="CustomerID">客户ID</param>
        /// <param name="Rate">费率</param>
        /// <param name="Remark">备注</param>
        /// <returns>Int</returns>
        public int AddNew(string HouseChargeID, string CustomerID, string Rate, string Remark)
        {
            // A local ParameterList is used here, not the shared Parameters, because the batch
            // runs through QueryDataSet and not base.submit.
            ParameterList param = new ParameterList();
            //添加时将水电表换成主表
            if (HouseChargeID != null && PublicFuction.CStrToInt(HouseChargeID) > 0)
            {
                param.addParameter("@HouseChargeID", HouseChargeID);
            }
            else
            {
                return -11;
            }

            if (CustomerID != null && PublicFuction.CStrToInt(CustomerID) > 0)
            {
                param.addParameter("@CustomerID", CustomerID);
            }
            else
            {
                return -12;
            }
            // Null or negative rates return -13, and a rate of 0 is accepted. The original string,
            // not the converted number, is bound.
            if (Rate != null && PublicFuction.CStrToDec(Rate) >= 0)
            {
                param.addParameter("@Rate", Rate);
            }
            else
            {
                return -13;
            }

            if (Remark != null)
            {
                param.addParameter("@Remark", Remark);
            }
            else
            {
                // A null remark is still bound as a parameter, with a null value.
                param.addParameter("@Remark", null);
            }

            string sqlStr = "";
            // @TempID collects the given standard plus each standard whose meter has RefMeterID
            // equal to the given standard's meter. Example: standard 10 is on meter 7, and meters
            // 8 and 9 refer to 7 and carry standards 11 and 12, so rows go to 10, 11 and 12. If
            // standard 10 has no meter, the IN list matches nothing and only 10 is used. UNION
            // removes duplicates.
            sqlStr += " DECLARE @TempID TABLE(HouseChargeID BIGINT) \n";
            sqlStr += " INSERT INTO @TempID(HouseChargeID) \n";
            sqlStr += " SELECT ID FROM Wygl_Charge_HouseChargeStandard WHERE MeterID IN( \n";
            sqlStr += " SELECT ID FROM Wygl_Charge_HouseMeter WHERE RefMeterID IN( \n";
            sqlStr += " SELECT MeterID FROM Wygl_Charge_HouseChargeStandard WHERE ID=@HouseChargeID)) \n";
            sqlStr += " UNION SELECT @HouseChargeID \n";
            // Existing customer rows on these standards are not deleted first, unlike
            // AddAllCharge.
            sqlStr += " INSERT INTO [Wygl_Charge_HouseChargeStandardCustomer] (HouseChargeID,CustomerID,Rate,Remark) \n";
            // One row per standard in @TempID is returned to drive the per-standard log below.
            sqlStr += " SELECT HouseChargeID,@CustomerID,@Rate,@Remark FROM @TempID \n"
                + " select d.ID HouseID,D.HouseName,cs.ID ChargeID,cs.ChargeName,C.ID CustomerID,C.CustomerName,@Rate Rate from @TempID a \n"
                + " left join Wygl_Charge_HouseChargeStandard b with(nolock) on b.ID=a.HouseChargeID \n"
                + " left join Wygl_Charge_ChargeStandard cs with(nolock) on cs.ID=b.ChargeID \n"
                + " left join Wygl_Tenement_CustomerInfo c with(nolock) on c.ID=@CustomerID \n"
                + " left join CRM_HouseInfo d with(nolock) on d.ID=b.HouseID";

            ReturnCode returnCode = new ReturnCode();
            DataSet dataSet = new DataSet();
            returnCode = DataSource.QueryDataSet(sqlStr, param, dataSet);

            // The INSERT returns no result set, so Tables[0] is this log query.
            DataTable dt = dataSet.Tables[0];
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    string logmsg = string.Format("修改房间收费对象:房间[HouseID]:[{0}],[HouseName]:[{1}]  的收费项目[ChargeID]:[{2}]   [ChargeName]:[{3}]  的收费对象修改为[CustomerID]:[{4}]   [CustomerName]:[{5}]   费率为[{6}]",
                   dr["HouseID"], dr["HouseName"], dr["ChargeID"], dr["ChargeName"], dr["CustomerID"], dr["CustomerName"], dr["Rate"]);
                    new BelleRia.Ado.SystemOperationLog().add(logmsg);
                }
            }
            // This returns the code reported by QueryDataSet, not a row count.
            return returnCode.Code;
        }
        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="HouseChargeID">房产收费标准ID</param>
        /// <param name="CustomerID">客户ID</param>
        /// <param name="Rate">费率</param>
        /// <param name="Remark">备注</param>
        /// <returns>Int</returns>
        public int Add(string HouseChargeID, string CustomerID, string Rate, string Remark)
        {
            // The values go into the inherited Parameters collection that base.submit consumes as
            // an insert, without the meter fan-out done in AddNew.
            if (HouseChargeID != null && PublicFuction.CStrToInt(HouseChargeID) > 0)
            {
                Parameters.addParameter("@HouseChargeID", HouseChargeID);
            }
            else
            {
                return -11;
            }

            if (CustomerID != null && PublicFuction.CStrToInt(CustomerID) > 0)
            {
                Parameters.addParameter("@CustomerID",CustomerID);
            }
            else
            {
                return -12;
            }
            if (Rate != null && PublicFuction.CStrToDec(Rate)>=0)
            {
                Parameters.addParameter("@Rate", Rate);
            }
            else
            {
                return -13;
            }
            // Unlike AddNew, a null remark adds no parameter at all.
            if (Remark != null)
                Parameters.addParameter("@Remark", Remark);


            return base.submit(OperatorType.Insert, LoggerType.None);

        }

        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="HouseChargeID">房产收费标准ID</param>
        /// <param name="CustomerID">客户ID</param>
        /// <param name="Rate">费率</param>
        /// <param name="Remark">备注</param>
        /// <param name="ID">ID</param>
        /// <returns>Int</returns>
        public int update(string HouseChargeID, string CustomerID, string Rate, string Remark, string ID)
        {
            // HouseChargeID is only validated and never bound, so an update cannot move a row to
            // another standard.
            if (HouseChargeID != null && PublicFuction.CStrToInt(HouseChargeID) > 0)
            {
            }
            else
            {
                return -11;
            }

            if (CustomerID != null && PublicFuction.CStrToInt(CustomerID) > 0)
            {
                Parameters.addParameter("@CustomerID", CustomerID);
            }
            else
            {
                return -12;
            }
            if (Rate != null && Rate != null)
            {
                Parameters.addParameter("@Rate", Rate);
            }
            else
            {
                // When Rate is null, a Decimal parameter with value 0 is bound instead.
                Parameters.addParameter("@Rate",System.Data.SqlDbType.Decimal,1, 0);
            }
            if (Remark != null)
            {
                Parameters.addParameter("@Remark", Remark);
            }
            else
            {
                Parameters.addParameter("@Remark", null);
            }
            // The row is chosen by the condition "ID=n" built from the converted integer. A
            // non-positive ID returns -15.
            if (PublicFuction.CStrToInt(ID) > 0)
            {
                Parameters.addConditions("AND", "ID=" + PublicFuction.CStrToInt(ID).ToString());
            }
            else
            {
                return -15;
            }

            return base.submit(OperatorType.Update, LoggerType.None);

        }
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="HouseID">房间ID</param>
        /// <param name="HouseChargeID">房产收费标准ID</param>
        /// <returns>Int</returns>
        public int delete(string HouseID,int HouseChargeID)
        {
            // The house must convert to a positive integer, otherwise -11 is returned.
            if (PublicFuction.CStrToInt(HouseID) < 1)
            {
                return -11;
            }
            string strSql = " Declare @HouseID bigint,@MeterID BIGINT \n";
            //表示按项目删除 当存在按表收费时使用
            if (HouseChargeID > 0)
            {
                strSql += "SELECT @MeterID=MeterID FROM Wygl_Charge_HouseChargeStandard WHERE ID="+HouseChargeID+"\n";
                strSql += " DECLARE @TempID TABLE(HouseChargeID BIGINT) \n";
                strSql += " INSERT INTO @TempID(HouseChargeID) \n";
                strSql += " SELECT "+HouseChargeID+" \n";
                strSql += " UNION \n";
                strSql += " Select ID From Wygl_Charge_HouseChargeStandard WHERE MeterID IN( \n";
                strSql += " SELECT ID FROM dbo.Wygl_Charge_HouseMeter WHERE RefMeterID=@MeterID) \n";
            }
            // The house filter applies in both cases, so standards in @TempID that belong to other
            // houses are kept.
            strSql +=" set @HouseID=" + PublicFuction.CStrToInt(HouseID).ToString() + " \n"+
            " Delete Wygl_Charge_HouseChargeStandardCustomer \n"+
            " Where HouseChargeID IN (Select ID From Wygl_Charge_HouseChargeStandard Where HouseID IN (@HouseID)) \n ";
            if (HouseChargeID > 0)
            {
                strSql += " And HouseChargeID IN (select HouseChargeID from @TempID) ";
            }
            // The code from DataSource.Execute is returned.
            return DataSource.Execute(strSql,null).Code;
        }
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="ID">收费对象ID，多个用逗号分隔</param>
        /// <returns>Int</returns>
        public int delAllSet(string ID )
        {
            // Each comma-separated item is trimmed and parsed. TryParse leaves 0 on failure, so
            // "5, x,7" becomes "5,0,7", and a null ID becomes "0". Only numbers therefore reach
            // the dynamic SQL.
            string[] ids = (ID ?? "").Split(',');
            for (int i = 0; i < ids.Length; i++)
            {
                long value;
                long.TryParse(ids[i].Trim(), out value);
                ids[i] = value.ToString();
            }
            ID = string.Join(",", ids);
            // The list is spliced into EXEC strings because IN cannot take a variable list. The
            // count runs before the delete and covers every row sharing a HouseChargeID with any
            // selected row, so selecting one customer removes all customers of that standard.
            string strSql = " Declare @ID varchar(1000)  \n" +
                " Set @ID='" + PublicFuction.CStrToSqlStr(ID) + "' \n" +
                " Declare @ExecStr varchar(8000) \n" +
                " Set @ExecStr='Select Count(*) As Count From Wygl_Charge_HouseChargeStandardCustomer Where HouseChargeID In ( Select HouseChargeID From Wygl_Charge_HouseChargeStandardCustomer Where ID IN('+@ID+')) ' \n" +
                " Exec(@ExecStr) \n" +
                " Set @ExecStr=' Delete Wygl_Charge_HouseChargeStandardCustomer Where HouseChargeID IN ( Select HouseChargeID From Wygl_Charge_HouseChargeStandardCustomer Where ID IN('+@ID+'))' \n"  +
                " Exec(@ExecStr) \n " ;
            DataTable dtable = new DataTable();
            DataSource.Query(strSql, null, dtable);
            // The first result set is the count, which is returned. -21 is returned if no row came
            // back.
            if (dtable.Rows.Count < 1)
            {
                return -21;
            }
            return PublicFuction.CNullToInt (dtable.Rows[0][0]);
        }        
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="strWhere">条件</param>
        /// <returns>Int</returns>
        public int delAllSet(string strWhere,int HouseID)
        {
            string strSql = string.Empty ;
            // A negative HouseID is treated as 0, which turns off the house filter below.
            if (HouseID < 0)
            {
                HouseID = 0;
            }
            // This text becomes an IN subquery of customer-row IDs and is not run alone. isnull
            // turns standards without a customer into 0.
            strSql +=" Select distinct isnull(E.ID,0)   \r\n"+
                " From Wygl_Charge_HouseChargeStandard A \n"+
                " Left Join Wygl_Charge_ChargeStandard B On A.ChargeID=B.ID  \n"+
                " Left Join Wygl_Charge_ChargeItem C On B.ChargeItemID=C.ID \n"+
                " Left Join System_ParamValue BB On BB.ParamTypeID=30350000 And C.ChargeItemTypeID=BB.ParamValue \n"+
                " Left Join CRM_HouseInfo D On A.HouseID=D.ID \n"+
                " Left Join Wygl_Charge_HouseMeter M On IsNull(A.MeterID,0)=M.ID \n"+
                " Left Join Wygl_Charge_HouseChargeStandardCustomer E On A.ID=E.HouseChargeID \n"+
                " Left Join Wygl_Tenement_CustomerInfo F On E.CustomerID=F.ID \n"+
                " Where 1=1 \n";
            // Users other than session user "1" are limited by pipe-delimited AncestorID paths. A
            // house H passes when an operator house of the user lies below H, or when H's path
            // plus its own ID contains the operator house. Example: H.AncestorID "|1|4|" and H.ID
            // 9 give "|1|4|9|", which matches operator house 4. This reads
            // HttpContext.Current.Session, so it needs a web request.
            if (!System.Web.HttpContext.Current.Session["UserID"].ToString().Equals("1"))
            {
                strSql += " And A.HouseID IN( \n" +
                " Select H.ID From CRM_HouseInfo H \n" +
                " Left join crm_operatorhouse x on x.AncestorID like '%|'+convert(varchar(20),H.ID)+'|%'  \n" +
                "  or H.AncestorID + convert(varchar(20),H.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%' \n"+
                " Where x.operatorcode = @UserID \n )\n";
            }
            if (HouseID > 0)
            {
                // The same path test limits the rows to house HouseID and its descendants.
                // @HouseID is declared varchar so it can be concatenated into the LIKE pattern.
                strSql += " And (D.ancestorid + convert(varchar(20),D.id ) + '|'  like  '%|'+@HouseID+'|%' ) \n";
            }
            if (strWhere != null && !strWhere.Equals(""))
            {
                strSql += strWhere;
            }
            // strSql is rebuilt around the filter text, which appears twice: once inside the count
            // and once inside the delete. The @HouseID and @UserID declarations come first because
            // the filter refers to them. The count is taken before the delete.
            strSql=" Declare @HouseID varchar(200) \n" +
            " Set @HouseID='" + HouseID + "' \n" +
            " Declare @UserID BigInt \n"+
            " Set @UserID="+System.Web.HttpContext.Current.Session["UserID"].ToString() +" \n"+
            " Select Count(*) As Count From Wygl_Charge_HouseChargeStandardCustomer  with (nolock)  Where HouseChargeID In ( Select HouseChargeID From Wygl_Charge_HouseChargeStandardCustomer   with (nolock) Where ID IN("+strSql+"))  \n"+
            " Delete Wygl_Charge_HouseChargeStandardCustomer Where HouseChargeID IN ( Select HouseChargeID From Wygl_Charge_HouseChargeStandardCustomer Where ID IN("+strSql+")) \n "  ;
            DataTable dtable = new DataTable();
            DataSource.Query(strSql, null, dtable);
            // The first row holds the count of removed rows, or -21 is returned when nothing came
            // back.
            if (dtable.Rows.Count < 1)
            {
                return -21;
            }
            return PublicFuction.CNullToInt (dtable.Rows[0][0]);
        }
        /// <summary>
        /// 添加修改费率日志
        /// </summary>
        /// <param name="HouseChargeID">收费项目标准</param>
        /// <param name="CustomerID">收费用户</param>
        /// <param name="Rate">费率</param>
         public void AddRateLog(string HouseChargeID, string CustomerID, string Rate)
         {
             // A log entry is written only when Rate is not null and converts to exactly 0. Any
             // other rate writes nothing.
             if (Rate != null && PublicFuction.CStrToDec(Rate) == 0)
             {
                 string msg = "收费对象设置比例为："+Rate+",HouseChargeID="+HouseChargeID+",CustomerID="+CustomerID;

                 // The same message is written twice, to the operation log and through DBLogger.
                 BelleRia.Ado.SystemOperationLog log = new BelleRia.Ado.SystemOperationLog();
                 log.add(msg);
             
                 BelleRia.Log.Logger logger = new BelleRia.Log.DBLogger();
                 logger.LogMessage(msg);
             }
         }
    }
}
