/*
 * Stores the charge standards assigned to houses in Wygl_Charge_HouseChargeStandard, and the payer
 * rows for each of them in Wygl_Charge_HouseChargeStandardCustomer. Most methods build a T-SQL
 * batch as text and run it through BelleRia.DataSource. The single-row add, update, update2 and
 * delete go through the BusinessBase submit pipeline for the table named in the constructor.
 * Queries limit houses to a subtree, either with a recursive CTE over ParentID or by matching
 * '|'-delimited ancestor paths. Several methods read "UserID" from the web session, so they need a
 * live HttpContext with that entry. The two private helpers turn ID text into parsed numbers
 * before it is joined into SQL.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using BelleRia.Base;
using BelleRia;
using BelleRia.Ado;

using System.Collections.Generic;

using System.Linq;
namespace WyglClass.Charge
{
    /// <summary>
    /// Business object for one table: each submit-based method first fills base.Parameters with
    /// values and conditions, then calls base.submit.
    /// </summary>
    public class ChargeHouse : BelleRia.BusinessBase
    {
        /// <summary>
        /// Kept on the instance between calls: edit compares it with each row's house name to
        /// decide whether to update that row, so an earlier edit call on the same object affects
        /// the next one.
        /// </summary>
        string housename = "";
        /// <summary>
        /// Names the table that every base.submit call in this class works on.
        /// </summary>
        public ChargeHouse()
            : base("Wygl_Charge_HouseChargeStandard")
        {
        }
        /// <summary>
        /// 查询(显示) 
        /// </summary>
        /// <param name="strWhere">自定义where条件</param>
        /// <param name="HouseID"></param>
        /// <returns></returns>
        public System.Data.DataTable findChargeHouse(string strWhere, int HouseID)
        {
            string strSql = string.Empty;
            // A negative HouseID becomes 0, which turns off both subtree filters below.
            if (HouseID < 0) HouseID = 0;
            // @HouseID and @UserID are declared first so that strWhere fragments can use them. If
            // the session has no "UserID", ToString on null throws before any SQL runs.
            strSql += " Declare @HouseID varchar(200) \n" +
                      " Set @HouseID='" + HouseID + "' \n" +
                      " Declare @UserID BigInt \n" +
                      " Set @UserID=" + System.Web.HttpContext.Current.Session["UserID"].ToString() + " \n";
            if (HouseID > 0)
            {
                // The recursive CTE collects the house and all its descendants through ParentID.
                // If house 5 has child 8 and 8 has child 12, the CTE yields 5, 8 and 12. The
                // leading semicolon ends the SET above so that WITH starts a new statement.
                strSql += " ;WITH cte AS(SELECT ID,ParentID FROM dbo.CRM_HouseInfo WITH(NOLOCK) WHERE ID = " + HouseID + "  "
                                + "UNION ALL SELECT b.ID,b.ParentID FROM cte c INNER JOIN dbo.CRM_HouseInfo b WITH(NOLOCK) ON b.ParentID = c.ID )";
            }
            // The row's own ID is also returned as CID, because D.* brings in a second ID column.
            strSql += " Select A.ID AS CID, A.*,D.* \n " +
                      " ,M.MeterID As MeterCode,B.Price,B.ChargeName ,C.ChargeItemName,BB.ParamValueName As ChargeItemTypeName \n " +
                      " From Wygl_Charge_HouseChargeStandard A WITH(NOLOCK) \n " +
                      " Left Join Wygl_Charge_ChargeStandard B WITH(NOLOCK) On A.ChargeID=B.ID  \n " +
                      " Left Join Wygl_Charge_ChargeItem C WITH(NOLOCK) On B.ChargeItemID=C.ID \n " +
                      " Left Join Wygl_Charge_HouseMeter M WITH(NOLOCK) On IsNull(A.MeterID,0)=M.ID \n " +

                      " Left Join System_ParamValue BB On BB.ParamTypeID=30350000 And C.ChargeItemTypeID=BB.ParamValue " +
                      "";
            // This INNER join drops standards whose house is missing or has IsDelete set to a
            // nonzero value.
            strSql += " INNER Join CRM_HouseInfo D WITH(NOLOCK) On A.HouseID=D.ID AND ISNULL(D.IsDelete,0)=0 \n";
            // The join to cte is added only when the CTE was declared, that is when HouseID > 0.
            if (HouseID > 0)
                strSql += "INNER JOIN cte r ON r.ID = a.HouseID ";
            // Keeps items whose IsWork is null or '1', and rows whose meter has no RefMeterID.
            // Starting with 1=1 lets strWhere begin with AND.
            strSql += " Where 1=1 AND ISNULL(c.IsWork,'1')='1' AND ISNULL(m.RefMeterID,0)=0 \n";
            // strWhere is appended unchanged, so it must start with AND or OR and use the aliases
            // A, B, C, D, M or BB.
            if (strWhere != null && !strWhere.Equals(""))
            {
                strSql += strWhere;
            }

            #region 某角色不能查看的关联的收费科目设置

            // NeedRoleCheck is 1 when none of the user's roles appears in System_RoleChargeItem.
            // Otherwise it is the number of the user's roles not listed there. For roles 3 and 4,
            // both listed, the result is 0. If role 4 is unlisted, the result is 1.
            string sql = " declare @count int \r\n"
                         + "set @count=1\r\n"
                         + "if exists(select * from  System_RoleChargeItem  with (nolock) where roleid in (select roleid from system_roleuser with (nolock)  where userid = @UserID))\r\n"
                         + "begin\r\n"
                         + "select @count=count(roleid) from system_roleuser  with (nolock) where userid = @UserID and RoleID not in (select RoleID from  System_RoleChargeItem with (nolock) )\r\n"
                         + "end\t\r\n"
                         + "select @count as NeedRoleCheck";


            // This check takes the user from SystemUsers.UserID, while the main batch takes it
            // from the session.
            BelleRia.Base.ParameterList parametes = new BelleRia.Base.ParameterList();
            parametes.addParameter("@UserID", SqlDbType.Int, 0, BelleRia.Ado.SystemUsers.UserID);
            System.Data.DataTable needCheck = new System.Data.DataTable();
            BelleRia.DataSource.Query(sql, parametes, needCheck);

            // A result of 0 means every role of the user is listed, so the rows are limited to
            // charge items granted to those roles. The check batch always selects exactly one row,
            // so Rows[0] exists.
            if (BelleRia.Base.PublicFuction.CNullToInt(needCheck.Rows[0][0]) == 0)
            {
                strSql += " and C.ID in (select ChargeItemID from System_RoleChargeItem  with (nolock) where roleid in (select roleid from system_roleuser  with (nolock) where userid = " + BelleRia.Ado.SystemUsers.UserID + ")) \n";
            }

            #endregion
            strSql += " Order By D.OrderID ";
            System.Data.DataTable dt = new System.Data.DataTable();
            // No parameters are passed because every value is already written into the text.
            BelleRia.DataSource.Query(strSql, null, dt);
            return dt;
        }

        /// <summary>
        /// 批量新增房间收费设置
        /// </summary>
        /// <param name="IntoHouseChargeStandardString"></param>
        /// <param name="HouseID"></param>
        /// <returns></returns>
        public string add(string IntoHouseChargeStandardString, int HouseID)
        {
            string strRemark = string.Empty;
            // The temp table holds the parsed entries. This method always inserts PaidCustomerID
            // as null.
            string strSql = @" 
 Create Table #ChargeHouseTemp(
  ChargeID BigInt,
  BeginDate DateTime,
  EndDate DateTime,
  IsCustomer int,
  Remark varchar(200),
  PaidCustomerID varchar(200)
 ) 
  
";

            strSql += @" --IsCustomer： 1 租户承担， 0 业主承担  
";

            // Entries are separated by '—' and fields by '︱'. Each entry needs six fields: house,
            // charge ID, begin date, IsCustomer, end date and remark. A trailing '—' produces an
            // empty entry with one field, which returns "-2".
            string[] sArray = IntoHouseChargeStandardString.Split('—');
            foreach (string i in sArray)
            {
                string[] sArray2 = i.Split('︱');
                // Only SQL text has been built at this point, so returning early changes nothing
                // in the database.
                if (sArray2.Length != 6)
                {
                    return "-2";
                }
                string sHouseStr = string.Empty;
                string sChargeID = string.Empty;
                string sBeginDate = string.Empty;
                string sIsCustomer = string.Empty;
                string sEndDate = string.Empty;

                try
                {
                    sHouseStr = BelleRia.Base.PublicFuction.CStrToInt(sArray2[0]).ToString();
                    // The charge ID is parsed as an int and the begin date is re-formatted, so
                    // only converted values reach the SQL text.
                    sChargeID = BelleRia.Base.PublicFuction.CStrToInt(sArray2[1]).ToString();
                    sBeginDate = BelleRia.Base.PublicFuction.CStrToDate(sArray2[2]).ToShortDateString();
                    sIsCustomer = "0";
                    // IsCustomer accepts "0", "1" or "2". Any other value becomes "0".
                    switch (sArray2[3])
                    {
                        case "2":
                            sIsCustomer = "2";
                            break;
                        case "1":
                            sIsCustomer = "1";
                            break;
                        case "0":
                            sIsCustomer = "0";
                            break;
                        default:
                            sIsCustomer = "0";
                            break;
                    }

                    // An empty end date becomes the token NULL, which selects the first insert
                    // form below. The remark is wrapped in quotes with single quotes doubled, or
                    // becomes NULL when empty.
                    sEndDate = sArray2[4].ToString().Equals("") ? "NULL" : BelleRia.Base.PublicFuction.CNullToDate(sArray2[4]).ToShortDateString();
                    strRemark = sArray2[5].ToString().Equals("") ? "NULL" : "'" + (BelleRia.Base.PublicFuction.CNullToStr(sArray2[5])).ToString().Replace("'", "''") + "'";
                }
                catch
                {
                    // Any conversion error in the entry returns "-3".
                    return "-3";
                }
                // The two insert forms differ only in whether EndDate is a quoted date or null.
                if (sEndDate == "NULL")
                {
                    strSql += @" Insert Into #ChargeHouseTemp(ChargeID,BeginDate,IsCustomer,Remark,PaidCustomerID,EndDate)"
                    + @"values(" + sChargeID + ",'" + sBeginDate + @"'," + sIsCustomer + ",null," + strRemark + @", null ) 
";
                }
                else
                {
                    strSql += @" Insert Into #ChargeHouseTemp(ChargeID,BeginDate,IsCustomer,Remark,PaidCustomerID,EndDate)"
                    + @"values(" + sChargeID + ",'" + sBeginDate + @"'," + sIsCustomer + ",null," + strRemark + @",'" + sEndDate + @"') 
";
                }
            }
            // A negative HouseID is checked only after every entry has parsed, so format errors
            // are reported first.
            if (HouseID < 0)
            {
                return "-4";
            }
            // @HouseID goes through convert(int) and back to varchar, so the LIKE patterns below
            // see plain digits.
            strSql += @" Declare @UserID bigint 
 set @UserID=" + HttpContext.Current.Session["UserID"].ToString() + @" 
 Declare @HouseID varchar(200) 
 set @HouseID=convert(varchar(200),convert(int,'" + HouseID.ToString() + "')) " + @"
  
	 select DISTINCT a.HouseID Into #SetHouseRoomID
	 from Crm_roominfo a WITH(NOLOCK) 
	 left join CRM_HouseInfo y WITH(NOLOCK) on a.HouseID = y.ID 
";
            // When the session UserID is not "1", houses are limited to those related to the user
            // through crm_operatorhouse ancestor paths, and to rooms whose sixth roomstatus
            // character is 0. For user "1", every non-deleted room is taken.
            if (!HttpContext.Current.Session["UserID"].ToString().Equals("1"))
            {
                strSql += @" left join crm_operatorhouse x WITH(NOLOCK) on x.AncestorID like '%|'+convert(varchar(20),y.id)+'|%' 
 or y.AncestorID + convert(varchar(20),y.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%' or @UserID=1
 where 1 = 1 and substring(a.roomstatus,6,1) = 0 
 and x.operatorcode = @UserID
";
            }
            else
            {
                strSql += " Where 1=1 AND ISNULL(a.IsDelete,0)=0 ";
            }
            // Matches houses whose ancestor path plus own ID contains |HouseID|. The path "|1|5|"
            // plus "12|" gives "|1|5|12|", which matches HouseID 1, 5 or 12.
            if (HouseID > 0)
            {
                strSql += @"  and (y.ancestorid + convert(varchar(20),y.id ) + '|'  like  '%|'+@HouseID+'|%' )
";
            }
            // Every selected house is cross-joined with every entry, so 3 houses and 2 entries
            // give 6 rows. Each row also carries its ChargeItemID. Rows whose house already has a
            // standard for the same charge item become updates, and a listing of old and new
            // charges is selected for logging. The same match fills the customer-update table, and
            // unmatched rows become inserts. Updated standards get the new charge and dates, and
            // their payer rows are deleted and rebuilt with Rate 1. The payer is chosen in this
            // order: IsCustomer 2 gives type 3, IsCustomer 1 with an active rent gives the renter
            // as type 2, a sales record gives type 1, and anything else gives type 3.
            strSql += @"order by A.HouseID 
 
 Select A.*,B.*,C.ChargeItemID Into #AddSetChargeRoom From #SetHouseRoomID A Left Join #ChargeHouseTemp B On 1=1
 Left Join Wygl_Charge_ChargeStandard C  with (nolock) on B.ChargeID=C.ID
 
 Drop Table #SetHouseRoomID
 
 
 
 Declare @UpdateRowsCount int,@InertRowsCount int

 Select @UpdateRowsCount=0, @InertRowsCount=0
 
 Select A.*,B.ID Into #UpdateHouseChargeStandard  From #AddSetChargeRoom A 
 Left Join (Select A.*,B.ChargeItemID From  Wygl_Charge_HouseChargeStandard A WITH(NOLOCK)
 Left Join Wygl_Charge_ChargeStandard B  with (nolock) on A.ChargeID=B.ID ) B ON A.HouseID=B.HouseID And A.ChargeItemID=B.ChargeItemID 
 Where B.ID Is Not Null --And( A.ChargeID<>B.ChargeID OR A.BeginDate<>B.BeginDate )
select B.HouseID,C.HouseName,e.ID ChargeID,e.ChargeName,b.ChargeID BeforeChargeID,d.ChargeName BeforeChargeName
from #UpdateHouseChargeStandard a
left join Wygl_Charge_HouseChargeStandard b with(nolock) on b.ID=a.ID
left join CRM_HouseInfo c with(nolock) on C.ID=B.HouseID
left join Wygl_Charge_ChargeStandard d with(nolock) on d.ID=b.ChargeID
left join (select b.ID,b.ChargeName from #ChargeHouseTemp a 
			left join  Wygl_Charge_ChargeStandard  b with(nolock) on b.ID=a.ChargeID) e on 1=1 
 Drop Table #ChargeHouseTemp  --费用标准发生和开始时间变化时进行调整
 --以下用于收费对象设置,只修改费用标准发生变化时的房间,不删除费用标准没有变化的收费对象承担比率
 Select A.*,B.ID Into #UpdateHouseChargeCustomerStandard  From #AddSetChargeRoom A 
 Left Join (Select A.*,B.ChargeItemID From  Wygl_Charge_HouseChargeStandard A WITH(NOLOCK)
 Left Join Wygl_Charge_ChargeStandard B  with (nolock) on A.ChargeID=B.ID ) B ON A.HouseID=B.HouseID And A.ChargeItemID=B.ChargeItemID 
 Where B.ID Is Not Null -- And A.ChargeID<>B.ChargeID 
 
 Select A.*,B.ID Into #InsertHouseChargeStandard From #AddSetChargeRoom A 
 Left Join (Select A.*,B.ChargeItemID From Wygl_Charge_HouseChargeStandard A WITH(NOLOCK)
 Left Join Wygl_Charge_ChargeStandard B  with (nolock) on A.ChargeID=B.ID ) B ON A.HouseID=B.HouseID And A.ChargeItemID=B.ChargeItemID
 Where B.ID Is Null
 
 Drop Table #AddSetChargeRoom
 
 Update Wygl_Charge_HouseChargeStandard 
 Set ChargeID=B.ChargeID, BeginDate=B.BeginDate,EndDate=B.EndDate
 From Wygl_Charge_HouseChargeStandard A, #UpdateHouseChargeStandard B
 Where A.ID=B.ID
 
 Delete Wygl_Charge_HouseChargeStandardCustomer Where HouseChargeID IN(Select ID From #UpdateHouseChargeCustomerStandard)
 
 Insert Into Wygl_Charge_HouseChargeStandardCustomer (HouseChargeID,CustomerID,Rate,PaidCustomerType)
 Select A.ID,Case 
  When A.IsCustomer=2 Then A.PaidCustomerID
  When A.IsCustomer=1 And C.RentCustomerID Is Not Null  Then C.RentCustomerID
  When B.CustomerID IS NOT NULL Then B.CustomerID
  Else isnull(A.PaidCustomerID,0)
  End As CustomerID ,
  1 As Rate ,
	 Case 
  When A.IsCustomer=2 Then '3'
  When A.IsCustomer=1 And C.RentCustomerID Is Not Null Then '2'
  When B.CustomerID IS NOT NULL Then '1'
  Else '3' end As PaidCustomerType
 From #UpdateHouseChargeCustomerStandard A
  Left Join Wygl_Tenement_Sales B WITH(NOLOCK) On A.HouseID=B.HouseID And B.TenementStatus IN ('1')
  Left Join Wygl_Tenement_RentMaster C WITH(NOLOCK) On A.HouseID=C.HouseID And C.IsCeased IN (1)
 --Where B.CustomerID Is Not Null 
";
            // @MaxID is read before inserting. Joining on HouseID and ChargeID with ID > @MaxID
            // then finds only the new rows, so each of them gets a payer row chosen by the same
            // rules as the updates.
            strSql += @" Declare @MaxID BigInt
 Select @MaxID=IsNull(Max(ID),0) From Wygl_Charge_HouseChargeStandard
 
 Insert Into Wygl_Charge_HouseChargeStandard (HouseID,ChargeID,BeginDate,EndDate)
 Select HouseID,ChargeID,BeginDate,EndDate From #InsertHouseChargeStandard WITH(NOLOCK)
 
 
 Insert Into Wygl_Charge_HouseChargeStandardCustomer (HouseChargeID,CustomerID,Rate,PaidCustomerType)
 Select A1.ID,Case 
  When A.IsCustomer=2 Then A.PaidCustomerID
  When A.IsCustomer=1 And C.RentCustomerID Is Not Null  Then C.RentCustomerID
  When B.CustomerID IS NOT NULL Then B.CustomerID
  Else isnull(A.PaidCustomerID,0)
  End As CustomerID ,
  1 As Rate ,
	 Case 
  When A.IsCustomer=2 Then '3'
  When A.IsCustomer=1 And C.RentCustomerID Is Not Null  Then '2'
  When B.CustomerID IS NOT NULL Then '1'
  Else '3' end As PaidCustomerType
  From #InsertHouseChargeStandard A
  Left Join Wygl_Charge_HouseChargeStandard A1 WITH(NOLOCK) ON A.HouseID=A1.HouseID And A.ChargeID=A1.ChargeID
  Left Join Wygl_Tenement_Sales B WITH(NOLOCK) On A.HouseID=B.HouseID And B.TenementStatus IN ('1')
  Left Join Wygl_Tenement_RentMaster C WITH(NOLOCK) On A.HouseID=C.HouseID And C.IsCeased IN (1)
 Where A1.ID>@MaxID
 --And B.CustomerID Is Not Null
";
            // The assignment SELECTs return nothing, so the final SELECT is the second result set
            // after the update listing.
            strSql += @"  
 Select @UpdateRowsCount=Count(*) From #UpdateHouseChargeStandard
 Select @InertRowsCount=Count(*) From #InsertHouseChargeStandard
 Drop Table #UpdateHouseChargeStandard
 Drop Table #UpdateHouseChargeCustomerStandard
 Drop Table #InsertHouseChargeStandard
  
  
 Select @UpdateRowsCount As UpdateRowsCount,@InertRowsCount As InertRowsCount 
 ";

            DataSet ds = new DataSet();
            // The DataSet holds the result sets in order: Tables[0] is the update listing and
            // Tables[1] is the counts.
            BelleRia.DataSource.Query(strSql, ds);
            DataTable dt = ds.Tables[0];
            DataTable dt2 = ds.Tables[1];
            // If the counts row is missing, "-5" is returned and nothing is logged.
            if (dt2.Rows.Count < 1)
            {
                return "-5";
            }

            //保存日志
            string log;
            // Writes one operation-log entry for each updated house and charge pair in the
            // listing.
            foreach (DataRow dr in dt.Rows)
            {
                log = string.Format("修改房间收费设置:  [HouseID]:[{0}]   [HouseName]:[{1}]   收费设置由[ChargeID]:[{4}]   [ChargeName]:[{5}]修改为[ChargeID]:[{2}]   [ChargeName]:[{3}]",
                dr["HouseID"],
                dr["HouseName"],
                dr["ChargeID"],
                dr["ChargeName"],
                dr["BeforeChargeID"],
                dr["BeforeChargeName"]);
                new BelleRia.Ado.SystemOperationLog().add(BelleRia.Ado.SystemUsers.UserID.ToString(), log, "", "", 0);
            }

            // Returns "updated|inserted", for example "3|5".
            return dt2.Rows[0][0].ToString() + "|" + dt2.Rows[0][1].ToString();
        }

        /// <summary>
        /// 修改房间收费设置
        /// </summary>
        /// <param name="IntoHouseChargeStandardString"></param>
        /// <param name="CIDS"></param>
        /// <returns></returns>
        public string edit(string IntoHouseChargeStandardString, string CIDS)
        {
            string strRemark = string.Empty;
            string strValue = "";
            string strValue2 = "";
            int j = 0;
            int j2 = 0;
            string HouseID = string.Empty;
            string ChargeID = string.Empty;
            string BeginDate = string.Empty;
            string Remark = string.Empty;
            string EndDate = string.Empty;
            string PaidCustomerID = string.Empty;
            string PaidCustomerType = "0";
            // Holds the house name of the row currently being processed, for comparison with the
            // housename field.
            string housename2 = "";
            string sqlstr = "";
            // The entry has the same six '︱' fields as in add, but there is no length check here,
            // so fewer than six fields throws IndexOutOfRangeException.
            string[] sArray = IntoHouseChargeStandardString.Split('︱');
            HouseID = BelleRia.Base.PublicFuction.CStrToInt(sArray[0]).ToString();
            ChargeID = BelleRia.Base.PublicFuction.CStrToInt(sArray[1]).ToString();
            // Begin and end dates stay as raw text. Their quotes are doubled where they are put
            // into SQL.
            BeginDate = sArray[2].ToString();
            PaidCustomerType = "0";
            // PaidCustomerID is what gets written to the PaidCustomerType column: input 2 gives
            // "3", input 1 gives "2", and 0 or anything else gives "1".
            switch (sArray[3])
            {
                case "2":
                    PaidCustomerType = "2";
                    PaidCustomerID = "3";
                    break;
                case "1":
                    PaidCustomerType = "1";
                    PaidCustomerID = "2";
                    break;
                case "0":
                    PaidCustomerType = "0";
                    PaidCustomerID = "1";
                    break;
                default:
                    PaidCustomerType = "0";
                    PaidCustomerID = "1";
                    break;
            }

            EndDate = sArray[4].ToString();
            // The remark field is written into the CustomerID column of the payer rows below.
            Remark = sArray[5].ToString().Equals("") ? "" : (BelleRia.Base.PublicFuction.CNullToStr(sArray[5])).ToString();
            string rid = "";
            rid = CIDS;
            // CIDS is a comma-separated list of standard IDs, and each one is handled on its own.
            string[] sArray2 = rid.Split(',');

            string sqlstring = "";
            int i = 0;
            for (; i < sArray2.Length; i++)
            {

                string je = "0";
                // A non-numeric ID becomes "0".
                sqlstring = ToSqlId(sArray2[i]);

                DataTable dr = new DataTable();
                // Loads the current row joined to its payer rows. Its values are used as the
                // "before" side of the log.
                string sqlstr2 = @"select c.HouseName,d.ChargeName, a.*,b.* from Wygl_Charge_HouseChargeStandard a with(nolock)
                                left join Wygl_Charge_HouseChargeStandardCustomer b with(nolock) on a.ID=b.HouseChargeID 
                                left join Wygl_Charge_ChargeStandard d with(nolock) on d.ID=a.ChargeID
                                left join CRM_HouseInfo c on a.HouseID=c.ID
                                where a.ID=" + sqlstring + " ";

                BelleRia.DataSource.Query(sqlstr2, null, dr);

                // Rows[0] requires the ID to exist. An unknown ID throws here.
                housename2 = dr.Rows[0][0].ToString();
                DataTable dr2 = new DataTable();
                // Looks for another standard in the same house that already uses the target
                // charge. If one exists, this ID is skipped and counted in j2.
                string sqlstr5 = "select c.HouseName,d.ChargeName, a.*,b.* from Wygl_Charge_HouseChargeStandard a with(nolock)\r\n" +
                                 "                                left join Wygl_Charge_HouseChargeStandardCustomer b with(nolock) on a.ID=b.HouseChargeID \r\n" +
                                 "                                left join Wygl_Charge_ChargeStandard d with(nolock) on d.ID=a.ChargeID\r\n" +
                                 "                                left join CRM_HouseInfo c on a.HouseID=c.ID\r\n" +
                                 "                                where a.HouseID=(select HouseID from Wygl_Charge_HouseChargeStandard with(nolock) where ID=" + sqlstring + ") and a.ID<>" + sqlstring + " and a.ChargeID='" + ChargeID + "'";
                BelleRia.DataSource.Query(sqlstr5, null, dr2);
                if (dr2.Rows.Count > 0)
                {
                    j2 = j2 + 1;
                    strValue2 = j2.ToString();
                    je = "-1";
                }

                if (je == "0")
                {


                    // Runs the update for the first ID, or when this row's house name differs from
                    // the last updated one. For IDs 10 and 11 in the same house, only 10 is
                    // updated, and 11 is counted nowhere.
                    if (j == 0 || (j >= 1 && housename != housename2))
                    {
                        sqlstr += @" Update Wygl_Charge_HouseChargeStandard  
 Set ChargeID='" + ChargeID + @"',
";
                        // An empty BeginDate is written as null rather than as an empty string.
                        if (!string.IsNullOrEmpty(BeginDate))
                        {
                            sqlstr += @" BeginDate='" + BeginDate.Replace("'", "''") + @"',
";
                        }
                        else
                        {
                            sqlstr += @" BeginDate=null,
";
                        }
                        if (!string.IsNullOrEmpty(EndDate))
                        {
                            sqlstr += @" EndDate='" + EndDate.Replace("'", "''") + @"'
";
                        }
                        else
                        {
                            sqlstr += @" EndDate=null 
";
                        }

                        // Updates every payer row of this standard: the CustomerID comes from the
                        // remark field, the type from the mapping above, and the remark is
                        // cleared.
                        sqlstr += @" Where ID=" + sqlstring + @" 
 update Wygl_Charge_HouseChargeStandardCustomer 
  set CustomerID='" + Remark.Replace("'", "''") + "',PaidCustomerType='" + PaidCustomerID + @"',remark=''
where HouseChargeID=" + sqlstring + @" 
";

                        // sqlstr is appended to and never reset, so each Execute also resends the
                        // statements built for earlier IDs.
                        BelleRia.Base.ReturnCode ret = BelleRia.DataSource.Execute(sqlstr, null);
                        // A negative return code throws with the summary text, which ends the
                        // loop.
                        if (ret.Code < 0)
                        {
                            throw new Exception(ret.Summary);
                        }
                        j = j + 1;
                        strValue = j.ToString();
                        // Stored on the instance, so the comparison above carries over to the next
                        // ID and to later calls.
                        housename = dr.Rows[0]["HouseName"].ToString();
                        #region 保存日志
                        //保存日志
                        string log;
                        log = "修改[HouseID]:[" + dr.Rows[0]["HouseID"] + "][HouseName]:[" + dr.Rows[0]["HouseName"] + "]的收费设置:";
                        // Only fields whose old text differs from the new text are logged. The
                        // comparison is on text, so the same date in another format still counts
                        // as a change.
                        if (dr.Rows[0]["ChargeID"].ToString() != ChargeID)
                        {
                            log += "收费对象[ChargeID]由:[" + dr.Rows[0]["ChargeID"] + "]修改为[" + ChargeID + "]；";
                        }
                        if (dr.Rows[0]["BeginDate"].ToString() != BeginDate)
                        {
                            log += "开始时间[BeginDate]由:[" + dr.Rows[0]["BeginDate"] + "]修改为[" + BeginDate + "]；";
                        }
                        if (dr.Rows[0]["EndDate"].ToString() != EndDate)
                        {
                            log += "结束时间[EndDate]由:[" + dr.Rows[0]["EndDate"] + "]修改为[" + EndDate + "]；";
                        }
                        if (dr.Rows[0]["CustomerID"].ToString() != Remark)
                        {
                            log += "客户ID[CustomerID]由:[" + dr.Rows[0]["CustomerID"] + "]修改为[" + Remark + "]；";
                        }
                        if (dr.Rows[0]["PaidCustomerType"].ToString() != PaidCustomerID)
                        {
                            log += "缴费对象类型[PaidCustomerType]由:[" + dr.Rows[0]["PaidCustomerType"] + "]修改为[" + PaidCustomerID + "]；";
                        }
                        new BelleRia.Ado.SystemOperationLog().add(BelleRia.Ado.SystemUsers.UserID.ToString(), log, "", "", 0);
                        #endregion
                    }
                }
            }
            // Returns "updated_skipped", for example "2_1". A part is empty when its count stayed
            // 0, as in "_1".
            strRemark = strValue + "_" + strValue2;
            return strRemark.ToString();
        }
        #region 开始时间，结束时间，费用标准的修改
        /// <summary>
        /// 新增 备注
        /// </summary>
        /// <param name="HouseID"></param>
        /// <param name="ChargeID"></param>
        /// <param name="BeginDate"></param>
        /// <param name="Remark"></param>
        /// <returns></returns>
        public int add(string HouseID, string ChargeID, string BeginDate, string Remark)
        {
            // Adds @Remark only when it is not null, then submits an Add on the bound table with
            // save logging.
            if (Remark != null) base.Parameters.addParameter("@Remark", Remark);
            return base.submit(OperatorType.Add, LoggerType.Save);
        }
        /// <summary>
        /// 更新 开始时间，备注
        /// </summary>
        /// <param name="HouseID"></param>
        /// <param name="ChargeID"></param>
        /// <param name="BeginDate"></param>
        /// <param name="Remark"></param>
        /// <param name="ID"></param>
        /// <returns></returns>
        public int update(string HouseID, string ChargeID, string BeginDate, string Remark, string ID)
        {
            // A null Remark or BeginDate leaves that parameter out. The row is chosen by its
            // numeric ID, and a non-numeric ID becomes 0.
            if (Remark != null) base.Parameters.addParameter("@Remark", Remark);
            if (BeginDate != null) base.Parameters.addParameter("@BeginDate", BeginDate);
            base.Parameters.addConditions("AND", "ID=" + ToSqlId(ID));
            return base.submit(OperatorType.Update, LoggerType.Save);
        }
        /// <summary>
        /// 更新 结束时间，备注
        /// </summary>
        /// <param name="HouseID"></param>
        /// <param name="ChargeID"></param>
        /// <param name="EndDate"></param>
        /// <param name="Remark"></param>
        /// <param name="ID"></param>
        /// <returns></returns>
        public int update2(string HouseID, string ChargeID, string EndDate, string Remark, string ID)
        {
            if (Remark != null) base.Parameters.addParameter("@Remark", Remark);
            // EndDate is passed only when it is not null or empty.
            if (BelleRia.Base.PublicFuction.CNullToStr(EndDate) != "") base.Parameters.addParameter("@EndDate", EndDate);
            base.Parameters.addConditions("AND", "ID=" + ToSqlId(ID));
            return base.submit(OperatorType.Update, LoggerType.Save);
        }
        #endregion
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public int delete(string ID)
        {
            // Deletes by numeric ID through the base pipeline. A non-numeric ID becomes 0.
            base.Parameters.addConditions("AND", "ID=" + ToSqlId(ID));
            return base.submit(OperatorType.Delete);
        }

        /// <summary>
        /// 批量删除房间收费设置
        /// </summary>
        public int delAll(string ID)
        {
            // The cleaned ID list is put into dynamic SQL as an IN list. The first Exec returns
            // the count. The second deletes the payer rows before the standards, because the payer
            // rows are found through the standard IDs.
            string sql = @" Declare @ID varchar(1000)  
 Set @ID='" + ToSqlIdList(ID) + "' " + @" 
 Declare @ExecStr varchar(8000) 
 Set @ExecStr='Select Count(*) As Count From Wygl_Charge_HouseChargeStandard WITH(NOLOCK) Where ID In ('+@ID+') ' 
 Exec(@ExecStr) 
 Set @ExecStr=' Delete Wygl_Charge_HouseChargeStandardCustomer Where HouseChargeID IN ('+@ID+') ' 
 Set @ExecStr=@ExecStr+' Delete Wygl_Charge_HouseChargeStandard Where ID In ('+@ID+') ' 
 Exec(@ExecStr) 
 ";

            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(sql, null, dt);
            // If the count row is missing, -2 is returned.
            if (dt.Rows.Count < 1)
            {
                return -2;
            }
            // The log entry holds the full SQL text.
            new BelleRia.Ado.SystemOperationLog().add(BelleRia.Ado.SystemUsers.UserID.ToString(), "删除房间收费设置:" + sql, "", "30350515", "删除房间收费设置", 0);
            // The count is taken before deleting, so it is the number of standards that matched.
            return BelleRia.Base.PublicFuction.CNullToInt(dt.Rows[0][0]);
        }

        /// <summary>
        /// 批量删除房间收费设置
        /// </summary>
        public int delAll(string strWhere, int HouseID)
        {
            string strSql = string.Empty;
            if (HouseID < 0) HouseID = 0;
            // Selects the matching standard IDs with the same joins as findChargeHouse, but
            // without its role, IsWork and meter filters. The text is later used three times as a
            // subquery.
            strSql += @" Select distinct isnull(A.ID,0) 
 From Wygl_Charge_HouseChargeStandard A WITH(NOLOCK) 
 Left Join Wygl_Charge_ChargeStandard B WITH(NOLOCK) On A.ChargeID=B.ID  
 Left Join Wygl_Charge_ChargeItem C WITH(NOLOCK) On B.ChargeItemID=C.ID 
 Left Join Wygl_Charge_HouseMeter M WITH(NOLOCK) On IsNull(A.MeterID,0)=M.ID 
 Left Join System_ParamValue BB WITH(NOLOCK) On BB.ParamTypeID=30350000 And C.ChargeItemTypeID=BB.ParamValue 
 Left Join CRM_HouseInfo D WITH(NOLOCK) On A.HouseID=D.ID 
 Where 1=1 
";
            if (HouseID > 0)
            {
                // @HouseID is declared by the outer batch built below, before this subquery runs.
                strSql += @" And (D.ancestorid + convert(varchar(20),D.id ) + '|'  like  '%|'+@HouseID+'|%' ) 
";
            }
            // strWhere is appended unchanged and may use the aliases A, B, C, D, M or BB, and
            // @UserID.
            if (strWhere != null && !strWhere.Equals(""))
            {
                strSql += strWhere;
            }

            // Counts first, then deletes the payer rows while the standards still exist, then the
            // standards. In the reverse order, the payer subquery would find no IDs.
            string sql = @" Declare @HouseID varchar(200) " +
                         @"
 Set @HouseID='" + HouseID + "' " + @" 
 Declare @UserID BigInt " + @" 
 Set @UserID=" + HttpContext.Current.Session["UserID"].ToString() + @" " + @" 
 Select Count(*) As Count From Wygl_Charge_HouseChargeStandard WITH(NOLOCK) Where ID In (" + strSql + @") 
 Delete Wygl_Charge_HouseChargeStandardCustomer Where HouseChargeID IN (" + strSql + @")
 Delete Wygl_Charge_HouseChargeStandard Where ID In (" + strSql + @") " + @" 
 ";

            System.Data.DataTable dt = new System.Data.DataTable();
            BelleRia.DataSource.Query(sql, null, dt);
            if (dt.Rows.Count < 1)
            {
                return -2;
            }
            new BelleRia.Ado.SystemOperationLog().add(BelleRia.Ado.SystemUsers.UserID.ToString(), "全部删除房间收费设置:" + sql, "", "30350515", "全部删除房间收费设置", 0);
            // Returns the count of matched standards, or -2 if no count row came back.
            return BelleRia.Base.PublicFuction.CNullToInt(dt.Rows[0][0]);
        }

        /// <summary>
        /// 根据表ID查询房间收费设置
        /// </summary>
        public DataTable GetHouseChargeIDByMeterID(string MeterID, int HouseID)
        {
            // Reuses findChargeHouse with an extra filter on the meter's ID, so all of its role
            // and subtree rules still apply.
            return this.findChargeHouse(" and M.ID=" + ToSqlId(MeterID), HouseID);
        }

        /// <summary>
        /// Returns the parsed long as text, or "0". For example, " 42 " gives "42", and null or
        /// "abc" gives "0".
        /// </summary>
        private static string ToSqlId(string value)
        {
            long id;
            if (value != null && long.TryParse(value.Trim(), out id))
            {
                return id.ToString();
            }
            return "0";
        }

        /// <summary>
        /// Keeps only the parts that parse as long. For example, "1, x,3" gives "1,3", and null
        /// gives an empty string.
        /// </summary>
        private static string ToSqlIdList(string values)
        {
            List<string> ids = new List<string>();
            foreach (string part in (values ?? "").Split(','))
            {
                long id;
                if (long.TryParse(part.Trim(), out id))
                {
                    ids.Add(id.ToString());
                }
            }
            return string.Join(",", ids.ToArray());
        }
    }
}
