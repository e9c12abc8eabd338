/*
 * Looks up, validates, creates, changes and deletes rows of Wygl_Charge_ChargeItem, and some write
 * paths keep a linked System_Menu row in step. The lookup methods build one SELECT text that joins
 * System_ParamValue for display names, appends a caller-supplied condition fragment after "Where
 * 1=1", and orders by the ChargeItem column. Two findChargeItem overloads first ask the database
 * whether the roles of SystemUsers.UserID have any charge item rights, and if they do, they narrow
 * the result to those items. The add and update methods fill the inherited Parameters collection
 * and then call submit; the overloads that take menu arguments write System_Menu first, so the
 * item row can carry or follow its MenuID. ToIdList rewrites comma-separated id text as plain
 * integers before that text is joined into SQL conditions.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;

using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;



namespace WyglClass.Charge
{
    /// <summary>
    /// dataCharge 的摘要说明。
    /// </summary>
    public class ChargeItem : BelleRia.BusinessBase
    {
        /// <summary>
        /// Passes the same table name that the hand-written queries below read, so the inherited
        /// submit calls work on this table.
        /// </summary>
        public ChargeItem()
            : base("Wygl_Charge_ChargeItem")
        {
        }

        //用于费用接口的收费内容查找
        public DataTable findChargeItem(string strWhere)
        {
            // The batch always selects exactly one row. NeedRoleCheck is 1 when none of the user's
            // roles has any row in System_RoleChargeItem, and 0 when at least one does. So 0 means
            // rights are configured and the list must be narrowed.
            string qsql = @" declare @count int 
set @count=1
if exists(select * from  System_RoleChargeItem  with (nolock) where roleid in (select roleid from system_roleuser  with (nolock) where userid = @UserID))
begin
select @count=0
end	
select @count as NeedRoleCheck";
            ParameterList pList = new ParameterList();
            pList.addParameter("@UserID", SqlDbType.Int, 0, SystemUsers.UserID);
            DataTable dtRes = new DataTable();
            DataSource.Query(qsql, pList, dtRes);  
            // Rows[0] exists because the batch always returns one row. Example: if the user's role
            // has rights rows for items 12 and 15, the value is 0 and only those items are kept.
            // If the user has no rights rows at all, the value is 1, no filter is added, and every
            // item can be returned.
            if(PublicFuction.CNullToInt(dtRes.Rows[0][0])==0)
            {
                // The rights filter is appended after the caller's fragment, so that fragment must
                // be a complete run of "and ..." terms with nothing left open. The trailing
                // newline makes sure the text added next starts on a fresh line.
                strWhere =  strWhere+" and a.ID in (select ChargeItemID from System_RoleChargeItem where roleid in (select roleid from system_roleuser where userid = " + SystemUsers.UserID+ ")) \n";
            }

            // The left joins keep items that have no matching parameter value, with null name
            // columns. Each ParamTypeID constant picks which parameter list a join reads.
            // ChargeItemName2 is the name followed by the tax rate in brackets, with a null rate
            // treated as 0. ChargeItemName3 adds '[停用]' only when IsWork is set to something other
            // than '1', so a null IsWork counts as '1'.
            string strSql = @" Select A.*,B.ParamValueName As ChargeItemTypeName,C.ParamValueName As MeterTypeName, 
 D.ParamValueName as ChargeItemClassName,E.ParamValueName as ChargeItemInTypeName,ISNULL(u1.UserName,'') AS OperatorUserName, 
 a.ChargeItemName+'['+CONVERT(VARCHAR,isnull(a.TaxRate,0))+']' AS ChargeItemName2,  case when isnull(a.IsWork,'1')!='1' then a.ChargeItemName+'[停用]' else  a.ChargeItemName end as ChargeItemName3  From Wygl_Charge_ChargeItem A  with (nolock) 
 Left Join System_ParamValue B  with (nolock) On B.ParamTypeID=30350000 And A.ChargeItemTypeID=B.ParamValue 
 Left Join System_ParamValue C  with (nolock) On C.ParamTypeID=30350001 And A.MeterTypeID=C.ParamValue 
 Left Join System_ParamValue D  with (nolock) On D.ParamTypeID=30350019 And A.ChargeItemClassID=D.ParamValue 
 Left Join System_ParamValue E  with (nolock) On E.ParamTypeID=30350020 And A.ChargeItemInTypeID=E.ParamValue 
 LEFT JOIN dbo.System_Users u1  with (nolock) ON u1.UserID = A.OperatorUserID 
 Where 1=1 
";
            // A null or empty fragment leaves only "Where 1=1", which matches every row.
            if (strWhere != null && !strWhere.Equals(""))
            {
                strSql += strWhere;
            }
            strSql += " Order By A.ChargeItem ";
            DataTable dtRet = new DataTable();
            // No parameter list is passed, because every value is already written into the text.
            DataSource.Query(strSql, null, dtRet);
            return dtRet;


        }

        //用于住宅、车位的收费标准维护
        public DataTable findChargeItem(string strWhere, string HouseIDs)
        {
            // This is the same one-row rights probe as in the single-argument overload. Its result
            // decides whether the rights filter is appended below.
            string qsql = @" declare @count int 
set @count=1
if exists(select * from  System_RoleChargeItem  with (nolock) where roleid in (select roleid from system_roleuser  with (nolock) where userid = @UserID))
begin
select @count=0
end	
select @count as NeedRoleCheck";
            ParameterList pList = new ParameterList();
            pList.addParameter("@UserID", SqlDbType.Int, 0, SystemUsers.UserID);
            DataTable dtRes = new DataTable();
            DataSource.Query(qsql, pList, dtRes);  
            if(PublicFuction.CNullToInt(dtRes.Rows[0][0])==0)
            {
                strWhere =  strWhere+" and a.ID in (select ChargeItemID from System_RoleChargeItem  with (nolock) where roleid in (select roleid from system_roleuser  with (nolock) where userid = " + SystemUsers.UserID+ ")) \n";
            }
            // The recursive House CTE starts from the given houses and climbs through ParentID,
            // adding one row per ancestor. For example, if house 105 has parent 10 and house 10
            // has parent 0, it yields (10,105) and (0,10). An item qualifies when it has a charge
            // standard on any listed house or any of its ancestors, matched on either column of a
            // CTE row. DISTINCT folds the repeats that arise when several standards or ancestors
            // hit the same item. HouseIDs goes through ToIdList first, so a non-numeric part
            // throws before any query runs.
            string strSql = @" With House As (Select ParentID,ID From CRM_HouseInfo with (nolock)  Where ID IN(" + ToIdList(HouseIDs) +
                            ")	Union All  Select A.ParentID,A.ID From CRM_HouseInfo A   with (nolock) Inner Join House B On B.ParentID=A.ID ) " +
                            @" Select distinct A.*,B.ParamValueName As ChargeItemTypeName,C.ParamValueName As MeterTypeName, 
 D.ParamValueName as ChargeItemClassName,E.ParamValueName as ChargeItemInTypeName,ISNULL(u1.UserName,'') AS OperatorUserName, 
 a.ChargeItemName+'['+CONVERT(VARCHAR,isnull(a.TaxRate,0))+']' AS ChargeItemName2,  case when isnull(a.IsWork,'1')!='1' then a.ChargeItemName+'[停用]' else  a.ChargeItemName end as ChargeItemName3  From Wygl_Charge_ChargeItem A  with (nolock) 
 inner join  Wygl_Charge_ChargeStandard  cs  with (nolock) on A.ID=cs.ChargeItemID   inner join House h on (h.ParentID=cs.HouseID or h.ID=cs.HouseID )   Left Join System_ParamValue B  with (nolock) On B.ParamTypeID=30350000 And A.ChargeItemTypeID=B.ParamValue 
 Left Join System_ParamValue C  with (nolock) On C.ParamTypeID=30350001 And A.MeterTypeID=C.ParamValue 
 Left Join System_ParamValue D  with (nolock) On D.ParamTypeID=30350019 And A.ChargeItemClassID=D.ParamValue 
 Left Join System_ParamValue E  with (nolock) On E.ParamTypeID=30350020 And A.ChargeItemInTypeID=E.ParamValue 
 LEFT JOIN dbo.System_Users  u1 with (nolock) ON u1.UserID = A.OperatorUserID 
 Where 1=1 
";
            // The caller's fragment, plus any rights filter, is added the same way as in the other
            // overload and can use the aliases A, cs and h.
            if (strWhere != null && !strWhere.Equals(""))
            {
                strSql += strWhere;
            }
            strSql += " Order By A.ChargeItem ";
            DataTable dtRet = new DataTable();
            DataSource.Query(strSql, null, dtRet);
            return dtRet;
        }
        //不带权限
        public DataTable findChargeItemAll(string strWhere)
        {
            // This variant has no rights probe and no computed name columns, so every item that
            // matches the fragment is returned whatever the user's roles.
            string strSql = @" Select A.*,B.ParamValueName As ChargeItemTypeName,C.ParamValueName As MeterTypeName, 
 D.ParamValueName as ChargeItemClassName,E.ParamValueName as ChargeItemInTypeName,ISNULL(u1.UserName,'') AS OperatorUserName 
 From Wygl_Charge_ChargeItem A  with (nolock) 
 Left Join System_ParamValue B  with (nolock)  On B.ParamTypeID=30350000 And A.ChargeItemTypeID=B.ParamValue 
 Left Join System_ParamValue C  with (nolock)  On C.ParamTypeID=30350001 And A.MeterTypeID=C.ParamValue 
 Left Join System_ParamValue D  with (nolock) On D.ParamTypeID=30350019 And A.ChargeItemClassID=D.ParamValue 
 Left Join System_ParamValue E  with (nolock) On E.ParamTypeID=30350020 And A.ChargeItemInTypeID=E.ParamValue 
 LEFT JOIN dbo.System_Users u1  with (nolock) ON u1.UserID = A.OperatorUserID 
 Where 1=1 
";

            if (strWhere != null && !strWhere.Equals(""))
            {
                strSql += strWhere;
            }
            strSql += " Order By A.ChargeItem ";
            DataTable dtRet = new DataTable();
            DataSource.Query(strSql, null, dtRet);
            return dtRet;


        }

        //用于IC卡技术服务费等的收费内容查找
        public DataTable findChargeItem2(string strWhere, string HouseID)
        {
            // The ChargeStandard join sits entirely in the ON clause, so it never removes items.
            // It only pairs an item with executing standards on the top-level house (ParentID=0)
            // whose ID is the given house itself or appears as '|id|' inside the house's
            // AncestorID; for example, '|3|17|' matches top-level house 3. An item paired with
            // several such standards appears once per match. The fragment may test d columns to
            // narrow the list on the join.
            string strSql = @" Select A.*,B.ParamValueName As ChargeItemTypeName,C.ParamValueName As MeterTypeName From Wygl_Charge_ChargeItem A  with (nolock) 
 Left Join System_ParamValue B  with (nolock) On B.ParamTypeID=30350000 And A.ChargeItemTypeID=B.ParamValue 
 Left Join System_ParamValue C  with (nolock) On C.ParamTypeID=30350001 And A.MeterTypeID=C.ParamValue 
 LEFT JOIN Wygl_Charge_ChargeStandard d  with (nolock) ON d.[ChargeItemID]=a.id 
And d.HouseID IN 
( 
Select A.ID from CRM_HouseInfo A  with (nolock) 
Left join CRM_HouseInfo b  with (nolock) on b.AncestorID like +'%|'+convert(varchar(20),a.ID)+'|%' OR A.ID=B.ID 
Where a.ParentID=0  And  B.ID=@HouseID 
) 
And d.IsExecuting=1 
 Where 1=1 
";
            if (strWhere != null && !strWhere.Equals(""))
            {
                strSql += strWhere;
            }
            strSql += " Order By A.ChargeItem ";

            // HouseID is bound as VarChar(50) and compared with numeric IDs in SQL. A null value
            // goes through CNullToStr first.
            ParameterList pList = new ParameterList();
            pList.addParameter("@HouseID", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(HouseID));
            DataTable dtRet = new DataTable();
            DataSource.Query(strSql, pList, dtRet);
            return dtRet;
        }


        //收费内容名称重复警告
        public bool testChargeItem(string ChargeItem, string OldChargeItem)
        {
            // Returns true when another row already uses the code. Any failure in building or
            // running the query also lands in the catch and returns true, so a failed check is
            // treated like a duplicate.
            try
            {
                string strSql = " Select Count(*) From Wygl_Charge_ChargeItem  with (nolock) ";
                // With an empty ChargeItem, no Where clause is added and every row is counted, so
                // any existing row gives true.
                if (ChargeItem != null && !ChargeItem.Equals(""))
                {
                    // The code is passed through CStrToSqlStr and then placed inside quotes in the
                    // text, not bound as a parameter.
                    strSql += " Where ChargeItem In ('" + PublicFuction.CStrToSqlStr(ChargeItem) + "') ";
                }
                if (OldChargeItem != null && !OldChargeItem.Equals(""))
                {
                    // This excludes the record's current code so that an edit does not count the
                    // row being edited. Example: editing "A01" while keeping "A01" gives In
                    // ('A01') And Not In ('A01'), a count of 0, and false.
                    strSql += " And ChargeItem Not In ('" + PublicFuction.CStrToSqlStr(OldChargeItem) + "') ";
                }
                DataTable dtRet = new DataTable();
                DataSource.Query(strSql, null, dtRet);
                if (PublicFuction.CNullToInt(dtRet.Rows[0][0]) > 0)
                {
                    return true;
                }
                return false;

            }
            catch
            {
                return true;

            }
        }
        /// <summary>
        /// This is the full add without a menu. The int class and in-type IDs are written as text,
        /// and IsNoNc and IsNoDzBill are passed through CNullToInt before being turned back into
        /// text.
        /// </summary>
        public int add(string ChargeItem, string ChargeItemName, string ChargeItemTypeID, string MeterTypeID, string Remark, int ChargeItemClassID, int ChargeItemInTypeID, string BillPrintType, string ChargeItemAccountKind, string IsWork, decimal TaxRate,
            string CW_Code, string CW_Name, string GoodsTaxNo, string ChargeItemBusiness, string ChargeItemBusinessID, string IsNoNc, string IsNoDzBill)
        {

            Parameters.addParameter("@ChargeItem", ChargeItem);
            Parameters.addParameter("@ChargeItemName", ChargeItemName);
            Parameters.addParameter("@ChargeItemTypeID", ChargeItemTypeID);

            Parameters.addParameter("@ChargeItemClassID", ChargeItemClassID.ToString());
            Parameters.addParameter("@ChargeItemInTypeID", ChargeItemInTypeID.ToString());
            Parameters.addParameter("@BillPrintType", BillPrintType.ToString());
            // The operator is always taken from the current SystemUsers.UserID, not from the
            // caller.
            Parameters.addParameter("@OperatorUserID", SystemUsers.UserID.ToString());
            Parameters.addParameter("@ChargeItemAccountKind", ChargeItemAccountKind);
            Parameters.addParameter("@CW_Code", PublicFuction.CNullToStr(CW_Code));
            Parameters.addParameter("@CW_Name", PublicFuction.CNullToStr(CW_Name));
            Parameters.addParameter("@GoodsTaxNo", GoodsTaxNo);
            Parameters.addParameter("@ChargeItemBusiness", ChargeItemBusiness);
            Parameters.addParameter("@ChargeItemBusinessID", ChargeItemBusinessID);
            Parameters.addParameter("@IsNoNc", PublicFuction.CNullToInt(IsNoNc).ToString());
            Parameters.addParameter("@IsNoDzBill", PublicFuction.CNullToInt(IsNoDzBill).ToString());
            // An empty IsWork leaves out the @IsWork parameter altogether instead of passing an
            // empty string.
            if (!string.IsNullOrEmpty(IsWork))
            {
                Parameters.addParameter("@IsWork", IsWork);
            }
            // decimal.ToString() uses the current culture, so the decimal separator in this text
            // follows the thread's culture settings.
            Parameters.addParameter("@TaxRate", TaxRate.ToString());
            // Only null leaves out MeterTypeID or Remark. An empty string is still passed as a
            // value.
            if (MeterTypeID != null)
                Parameters.addParameter("@MeterTypeID", MeterTypeID);
            if (Remark != null)
                Parameters.addParameter("@Remark", Remark);
            return this.submit(OperatorType.Add, LoggerType.Manager);
        }
        /// <summary>
        /// 新增，不含菜单
        /// </summary>
        /// <param name="ChargeItem"></param>
        /// <param name="ChargeItemName"></param>
        /// <param name="ChargeItemTypeID"></param>
        /// <param name="MeterTypeID"></param>
        /// <param name="Remark"></param>
        /// <param name="ChargeItemClassID"></param>
        /// <param name="ChargeItemInTypeID"></param>
        /// <param name="BillPrintType"></param>
        /// <param name="ChargeItemAccountKind"></param>
        /// <returns></returns>
        public int add(string ChargeItem, string ChargeItemName, string ChargeItemTypeID, string MeterTypeID, string Remark, int ChargeItemClassID, int ChargeItemInTypeID, string BillPrintType, string ChargeItemAccountKind)
        {
            // The defaults are: IsWork empty, so it is not passed; TaxRate 0; CW_Code, CW_Name,
            // GoodsTaxNo and ChargeItemBusiness empty; and ChargeItemBusinessID, IsNoNc and
            // IsNoDzBill set to "0".
            return add(ChargeItem, ChargeItemName, ChargeItemTypeID, MeterTypeID, Remark, ChargeItemClassID, ChargeItemInTypeID, BillPrintType, ChargeItemAccountKind, "", new decimal(0), "", "", "", "", "0","0","0");
        }
        /// <summary>
        /// This minimal add writes BillType and passes no class, in-type, operator, tax or finance
        /// fields. Note that BillType comes before Remark here, while the matching update overload
        /// takes BillType before ID.
        /// </summary>
        public int add(string ChargeItem, string ChargeItemName, string ChargeItemTypeID, string MeterTypeID, string BillType, string Remark)
        {
            Parameters.addParameter("@ChargeItem", ChargeItem);
            Parameters.addParameter("@ChargeItemName", ChargeItemName);
            Parameters.addParameter("@ChargeItemTypeID", ChargeItemTypeID);


            if (MeterTypeID != null)
                Parameters.addParameter("@MeterTypeID", MeterTypeID);
            Parameters.addParameter("@BillType", BillType);
            if (Remark != null)
                Parameters.addParameter("@Remark", Remark);
            return this.submit(OperatorType.Add, LoggerType.Manager);
        }

        /// <summary>
        /// 新增包含菜单
        /// </summary>
        /// <param name="ChargeItemAccountKind">科目管理类型</param>
        /// <returns></returns>
        public int add(string ChargeItem, string ChargeItemName, string ChargeItemTypeID, string MeterTypeID, string Remark, string MenuName, string FatherMenuID, string ChargeItemClassID, string ChargeItemInTypeID, string BillPrintType, string ChargeItemAccountKind, string IsWork, decimal TaxRate,
            string CW_Code, string CW_Name, string GoodsTaxNo, string ChargeItemBusiness, string ChargeItemBusinessID, string IsNoNc, string IsNoDzBill)
        {
            // Every menu created for a charge item points at the same fixed page URL.
            string URL = "";
                    URL = "charge/ChargePay/ActuralPaymentIndex.aspx";

            ParameterList pList = new ParameterList();
            pList.addParameter("@MenuName", SqlDbType.VarChar, 100, MenuName);
            pList.addParameter("@FatherMenuID", SqlDbType.VarChar, 100, FatherMenuID);
            pList.addParameter("@URL", SqlDbType.VarChar, 200, URL);
            // The user ID is read from the session, not from SystemUsers. If the session has no
            // "UserID" entry, the ToString call throws.
            pList.addParameter("@UserID", SqlDbType.Int, 0, HttpContext.Current.Session["UserID"].ToString());

            // A negative return code stops the add before any charge item parameters are queued.
            // The procedure's Summary becomes the exception message.
            ReturnCode ret = DataSource.RunProc("System_AddSelfDefineMenuForChargeItem", pList);
            if (ret.Code < 0)
            {
                throw new Exception(ret.Summary);
            }

            // This takes the newest System_Menu row by id as the menu the procedure just created.
            // It relies on no other menu being inserted between the procedure call and this read.
            string sql3 = "SELECT TOP 1 * FROM [System_Menu]  with (nolock) ORDER BY id desc \r\n";
            DataTable dt = new DataTable();
            DataSource.Query(sql3, null, dt);
            string id = dt.Rows[0]["MenuID"].ToString();

            // From here on, the steps match the non-menu add, except that class and in-type arrive
            // as text and are passed without conversion.
            Parameters.addParameter("@ChargeItem", ChargeItem);
            Parameters.addParameter("@ChargeItemName", ChargeItemName);
            Parameters.addParameter("@ChargeItemTypeID", ChargeItemTypeID);

            Parameters.addParameter("@ChargeItemClassID", ChargeItemClassID);
            Parameters.addParameter("@ChargeItemInTypeID", ChargeItemInTypeID);
            Parameters.addParameter("@BillPrintType", BillPrintType);
            Parameters.addParameter("@ChargeItemAccountKind", ChargeItemAccountKind);
            Parameters.addParameter("@GoodsTaxNo", GoodsTaxNo);
            Parameters.addParameter("@ChargeItemBusiness", ChargeItemBusiness);
            Parameters.addParameter("@ChargeItemBusinessID", ChargeItemBusinessID);
            Parameters.addParameter("@OperatorUserID", SystemUsers.UserID.ToString());
            Parameters.addParameter("@IsNoNc", PublicFuction.CNullToInt(IsNoNc).ToString());
            Parameters.addParameter("@IsNoDzBill", PublicFuction.CNullToInt(IsNoDzBill).ToString());
            if (!string.IsNullOrEmpty(IsWork))
            {
                Parameters.addParameter("@IsWork", IsWork);
            }
            Parameters.addParameter("@TaxRate", TaxRate.ToString());
            if (MeterTypeID != null)
                Parameters.addParameter("@MeterTypeID", MeterTypeID);
            if (Remark != null)
                Parameters.addParameter("@Remark", Remark);
            // Storing MenuID on the item lets the menu-aware updates, and delAll, find this menu
            // through Wygl_Charge_ChargeItem.menuid later.
            Parameters.addParameter("@MenuID", id);
            Parameters.addParameter("@CW_Code", PublicFuction.CNullToStr(CW_Code));
            Parameters.addParameter("@CW_Name", PublicFuction.CNullToStr(CW_Name));

            return this.submit(OperatorType.Add, LoggerType.Manager);
        }
        public int add(string ChargeItem, string ChargeItemName, string ChargeItemTypeID, string MeterTypeID, string Remark, string MenuName, string FatherMenuID, string ChargeItemClassID, string ChargeItemInTypeID, string BillPrintType, string ChargeItemAccountKind)
        {
            // This uses the same defaults as the non-menu short overload, and it still creates a
            // menu through the full menu add.
            return add(ChargeItem, ChargeItemName, ChargeItemTypeID, MeterTypeID, Remark, MenuName, FatherMenuID, ChargeItemClassID, ChargeItemInTypeID, BillPrintType, ChargeItemAccountKind, "", new decimal(0), "", "", "", "", "0","0","0");
        }
        /// <summary>
        /// This is the update without a menu. Unlike add, it passes no operator, finance or
        /// business fields.
        /// </summary>
        public int update(string ChargeItem, string ChargeItemName, string ChargeItemTypeID, string MeterTypeID, string Remark, string ID, int ChargeItemClassID, int ChargeItemInTypeID, string BillPrintType, string ChargeItemAccountKind, string IsWork, decimal TaxRate)
        {
            Parameters.addParameter("@ChargeItem", ChargeItem);
            Parameters.addParameter("@ChargeItemName", ChargeItemName);
            Parameters.addParameter("@ChargeItemTypeID", ChargeItemTypeID);

            Parameters.addParameter("@ChargeItemClassID", ChargeItemClassID.ToString());
            Parameters.addParameter("@ChargeItemInTypeID", ChargeItemInTypeID.ToString());
            Parameters.addParameter("@BillPrintType", BillPrintType.ToString());
            Parameters.addParameter("@ChargeItemAccountKind", ChargeItemAccountKind);
            if (!string.IsNullOrEmpty(IsWork))
            {
                Parameters.addParameter("@IsWork", IsWork);
            }
            Parameters.addParameter("@TaxRate", TaxRate.ToString());

            // MeterTypeID is kept only when ChargeItemTypeID is "2"; any other type stores "0".
            // Example: type "1" with meter "5" stores 0. ChargeItemTypeID must not be null when
            // MeterTypeID is non-null, or Equals throws.
            if (MeterTypeID != null && ChargeItemTypeID.Equals("2"))
            {
                Parameters.addParameter("@MeterTypeID", MeterTypeID);
            }
            else
            {
                Parameters.addParameter("@MeterTypeID", "0");
            }
            if (Remark != null)
                Parameters.addParameter("@Remark", Remark);
            // ToIdList makes sure the ID text is a plain integer before it is joined into the
            // condition. For example, " 12" becomes "ID=12".
            Parameters.addConditions("AND", "ID=" + ToIdList(ID));
            return this.submit(OperatorType.Update, LoggerType.Manager);
        }
        /// <summary>
        /// 修改，不含菜单
        /// </summary>
        /// <returns></returns>
        public int update(string ChargeItem, string ChargeItemName, string ChargeItemTypeID, string MeterTypeID, string Remark, string ID, int ChargeItemClassID, int ChargeItemInTypeID, string BillPrintType, string ChargeItemAccountKind)
        {
            // Like the add shortcut, this passes an empty IsWork, so @IsWork is left out, and a
            // zero tax rate.
            return update(ChargeItem, ChargeItemName, ChargeItemTypeID, MeterTypeID, Remark, ID, ChargeItemClassID, ChargeItemInTypeID, BillPrintType, ChargeItemAccountKind, "", new decimal(0));
        }
        /// <summary>
        /// 更新，包含菜单
        /// </summary>
        /// <returns></returns>
        public int update(string ChargeItem, string ChargeItemName, string ChargeItemTypeID, string MeterTypeID, string Remark, string ID, string MenuName, string FatherMenuID, string ChargeItemClassID, string ChargeItemInTypeID, string BillPrintType, string ChargeItemAccountKind, string IsWork, decimal TaxRate)
        {
            // The menu is renamed and re-parented through the item's stored menuid before the item
            // itself is touched. A negative code throws, so the item update never runs after a
            // failed menu write.
            string execSql = "UPDATE System_Menu SET MenuName=@MenuName,FatherMenuID=@FatherMenuID WHERE [MenuID]=(select menuid from Wygl_Charge_ChargeItem where ID=@ID) \r\n";
            ParameterList pList = new ParameterList();
            pList.addParameter("@MenuName", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(MenuName));
            pList.addParameter("@FatherMenuID", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(FatherMenuID));
            pList.addParameter("@ID", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(ID));
            ReturnCode ret = DataSource.Execute(execSql, pList);
            if (ret.Code < 0)
            {
                throw new Exception(ret.Summary);
            }

            // The remaining steps match the int-typed update, with class and in-type passed as the
            // given text.
            Parameters.addParameter("@ChargeItem", ChargeItem);
            Parameters.addParameter("@ChargeItemName", ChargeItemName);
            Parameters.addParameter("@ChargeItemTypeID", ChargeItemTypeID);

            Parameters.addParameter("@ChargeItemClassID", ChargeItemClassID);
            Parameters.addParameter("@ChargeItemInTypeID", ChargeItemInTypeID);
            Parameters.addParameter("@BillPrintType", BillPrintType);
            Parameters.addParameter("@ChargeItemAccountKind", ChargeItemAccountKind);
            if (!string.IsNullOrEmpty(IsWork))
            {
                Parameters.addParameter("@IsWork", IsWork);
            }
            Parameters.addParameter("@TaxRate", TaxRate.ToString());

            if (MeterTypeID != null && ChargeItemTypeID.Equals("2"))
            {
                Parameters.addParameter("@MeterTypeID", MeterTypeID);
            }
            else
            {
                Parameters.addParameter("@MeterTypeID", "0");
            }
            if (Remark != null)
                Parameters.addParameter("@Remark", Remark);
            Parameters.addConditions("AND", "ID=" + ToIdList(ID));
            return this.submit(OperatorType.Update, LoggerType.Manager);
        }
        public int update(string ChargeItem, string ChargeItemName, string ChargeItemTypeID, string MeterTypeID, string Remark, string ID, string MenuName, string FatherMenuID, string ChargeItemClassID, string ChargeItemInTypeID, string BillPrintType, string ChargeItemAccountKind)
        {
            // This forwards an empty IsWork and a zero tax rate to the menu-aware update.
            return update(ChargeItem, ChargeItemName, ChargeItemTypeID, MeterTypeID, Remark, ID, MenuName, FatherMenuID, ChargeItemClassID, ChargeItemInTypeID, BillPrintType, ChargeItemAccountKind, "", new decimal(0));
        }
        /// <summary>
        /// Mind the argument order: BillType comes before ID here. The meter rule is the same as in
        /// the other updates, and only BillType and the basic fields are written.
        /// </summary>
        public int update(string ChargeItem, string ChargeItemName, string ChargeItemTypeID, string MeterTypeID, string Remark, string BillType, string ID)
        {
            Parameters.addParameter("@ChargeItem", ChargeItem);
            Parameters.addParameter("@ChargeItemName", ChargeItemName);
            Parameters.addParameter("@ChargeItemTypeID", ChargeItemTypeID);

            if (MeterTypeID != null && ChargeItemTypeID.Equals("2"))
            {
                Parameters.addParameter("@MeterTypeID", MeterTypeID);
            }
            else
            {
                Parameters.addParameter("@MeterTypeID", "0");
            }
            Parameters.addParameter("@BillType", BillType);
            if (Remark != null)
                Parameters.addParameter("@Remark", Remark);
            Parameters.addConditions("AND", "ID=" + ToIdList(ID));
            return this.submit(OperatorType.Update, LoggerType.Manager);
        }


        /// <summary>
        /// This deletes only the item row through submit. Its menu and rights rows are left as they
        /// are; delAll is the path that removes them too.
        /// </summary>
        public int delete(string ID)
        {
            Parameters.addConditions("AND", "ID=" + ToIdList(ID));
            return this.submit(OperatorType.Delete);
        }

        /// <summary>
        /// 删除多个收费内容 20090418
        /// </summary>
        /// <param name="ID">移除ID</param>
        /// <returns></returns>
        public int delAll(string ID)
        {
            // @ID holds the normalised id list, up to 1000 characters. The three statements run in
            // a fixed order: rights first, then menus, then items. The first two find their
            // MenuIDs by reading Wygl_Charge_ChargeItem, so they must run while the item rows
            // still exist. Each statement also carries the ChargeStandard NOT IN condition built
            // from the same list.
            string strSql = " Declare @ID varchar(1000)  \n";
            // Example: "3, 7" becomes "3,7", so the statements expand to IN (3,7). A non-numeric
            // part makes ToIdList throw before any SQL runs.
            strSql += " Set @ID='" + PublicFuction.CStrToSqlStr(ToIdList(ID)) + "' \n ";
            strSql += " Declare @ExecStr varchar(8000) \n ";
            strSql += " Set @ExecStr='DELETE FROM System_RoleRight WHERE [MenuID] IN(SELECT menuid FROM [Wygl_Charge_ChargeItem] WHERE id IN ('+@ID+') ' \n  ";
            strSql += " Set @ExecStr=@ExecStr+ ' And ID NOT IN ( Select ID From Wygl_Charge_ChargeStandard Where ChargeItemID IN ('+@ID+') ) )' \n  ";
            strSql += " Set @ExecStr=@ExecStr+ 'DELETE FROM System_Menu WHERE [MenuID] IN(SELECT menuid FROM [Wygl_Charge_ChargeItem] WHERE id IN ('+@ID+') ' \n  ";
            strSql += " Set @ExecStr=@ExecStr+ ' And ID NOT IN ( Select ID From Wygl_Charge_ChargeStandard Where ChargeItemID IN ('+@ID+') ) )' \n  ";
            strSql += " Set @ExecStr=@ExecStr+ 'Delete Wygl_Charge_ChargeItem Where ID In ('+@ID+') ' \n  ";
            strSql += " Set @ExecStr=@ExecStr+ ' And ID NOT IN ( Select ID From Wygl_Charge_ChargeStandard Where ChargeItemID IN ('+@ID+') ) ' \n  ";
            // All three statements run as one dynamic batch through Exec.
            strSql += " Exec(@ExecStr) \n  ";
            ReturnCode ret = DataSource.Execute(strSql);
            // Only the numeric code is returned. The Summary text of the result is dropped.
            return ret.Code;
        }


        /// <summary>
        /// Returns the menu's name together with its parent's ID and name. Because of the left
        /// join, a menu without a matching parent row gets null parent columns.
        /// </summary>
        public DataTable GetItemMenu(string MenuID)
        {
            string strSql = @"SELECT a.[MenuName],b.[MenuID] AS FatherMenuID,b.[MenuName] AS FatherMenuName FROM [System_Menu] a  with (nolock) 
LEFT JOIN [System_Menu] b  with (nolock) ON a.[FatherMenuID]=b.[MenuID] where a.MenuID=@MenuID 
";

            ParameterList pList = new ParameterList();
            pList.addParameter("@MenuID", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(MenuID));
            DataTable dtRet = new DataTable();
            DataSource.Query(strSql, pList, dtRet);
            return dtRet;
        }


        /// <summary>
        /// 配置上一区域的收费规则(用于自建户新建区域销售合同上一楼座默认收费标准) 20090722
        /// </summary>
        /// <param name="fromHouseId">上级区域ID</param>
        /// <param name="toHouseId">本区域ID</param>
        /// <returns></returns>
        public ReturnCode CopyPrecinctStandard(long fromHouseId, long toHouseId)
        {
            // Both house IDs are bound as BigInt and passed to the copy procedure, which fills
            // dtRet.
            ParameterList pList = new ParameterList();
            pList.addParameter("@FromHouseID", SqlDbType.BigInt, 0, fromHouseId);
            pList.addParameter("@ToHouseID", SqlDbType.BigInt, 0, toHouseId);
            DataTable dtRet = new DataTable();
            ReturnCode ret = DataSource.RunProc("Charge_ChargeStandard_Copy", pList, dtRet);
            // When the procedure returns at least one row, its first column replaces the Summary.
            // Otherwise the Summary from RunProc is kept.
            if (dtRet != null && dtRet.Rows.Count > 0)
            {
                ret.Summary = PublicFuction.CNullToStr(dtRet.Rows[0][0]);
            }
            return ret;
        }


        /// <summary>
        /// 更新，包含菜单
        /// </summary>
        /// <returns></returns>
        public int update(string ChargeItem, string ChargeItemName, string ChargeItemTypeID, string MeterTypeID, string Remark, string ID, string MenuName, string FatherMenuID
            , string ChargeItemClassID, string ChargeItemInTypeID, string BillPrintType, string ChargeItemAccountKind, string IsWork, decimal TaxRate
              , string GoodsTaxNo, string CW_Code, string CW_Name, string ChargeItemBusiness, string ChargeItemBusinessID, string IsNoNc, string IsNoDzBill)
        {
            // This is the fullest menu-aware update. Note that it takes GoodsTaxNo before CW_Code
            // and CW_Name, while the full adds take CW_Code, CW_Name and then GoodsTaxNo.
            // Positional callers must follow each signature's order. As with the shorter menu
            // update, a failed menu write throws before the item is changed.
            string execSql = "UPDATE System_Menu SET MenuName=@MenuName,FatherMenuID=@FatherMenuID WHERE [MenuID]=(select menuid from Wygl_Charge_ChargeItem where ID=@ID) \r\n";
            ParameterList pList = new ParameterList();
            pList.addParameter("@MenuName", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(MenuName));
            pList.addParameter("@FatherMenuID", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(FatherMenuID));
            pList.addParameter("@ID", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(ID));
            ReturnCode ret = DataSource.Execute(execSql, pList);
            if (ret.Code < 0)
            {
                throw new Exception(ret.Summary);
            }

            Parameters.addParameter("@ChargeItem", ChargeItem);
            Parameters.addParameter("@ChargeItemName", ChargeItemName);
            Parameters.addParameter("@ChargeItemTypeID", ChargeItemTypeID);

            Parameters.addParameter("@ChargeItemClassID", ChargeItemClassID);
            Parameters.addParameter("@ChargeItemInTypeID", ChargeItemInTypeID);
            Parameters.addParameter("@BillPrintType", BillPrintType);
            Parameters.addParameter("@ChargeItemAccountKind", ChargeItemAccountKind);
            Parameters.addParameter("@GoodsTaxNo", GoodsTaxNo);
            Parameters.addParameter("@CW_Code", PublicFuction.CNullToStr(CW_Code));
            Parameters.addParameter("@CW_Name", PublicFuction.CNullToStr(CW_Name));
            // The business fields go through CNullToStr here, while the full add passes them as
            // given.
            Parameters.addParameter("@ChargeItemBusiness", PublicFuction.CNullToStr(ChargeItemBusiness));
            Parameters.addParameter("@ChargeItemBusinessID", PublicFuction.CNullToStr(ChargeItemBusinessID));
            Parameters.addParameter("@IsNoNc", PublicFuction.CNullToInt(IsNoNc).ToString());
            Parameters.addParameter("@IsNoDzBill", PublicFuction.CNullToInt(IsNoDzBill).ToString());
            if (!string.IsNullOrEmpty(IsWork))
            {
                Parameters.addParameter("@IsWork", IsWork);
            }
            Parameters.addParameter("@TaxRate", TaxRate.ToString());

            if (MeterTypeID != null && ChargeItemTypeID.Equals("2"))
            {
                Parameters.addParameter("@MeterTypeID", MeterTypeID);
            }
            else
            {
                Parameters.addParameter("@MeterTypeID", "0");
            }
            if (Remark != null)
                Parameters.addParameter("@Remark", Remark);
            Parameters.addConditions("AND", "ID=" + ToIdList(ID));
            return this.submit(OperatorType.Update, LoggerType.Manager);
        }

        /// <summary>
        /// 修改，不含菜单
        /// </summary>
        /// <returns></returns>
        public int update(string ChargeItem, string ChargeItemName, string ChargeItemTypeID, string MeterTypeID, string Remark, string ID, int ChargeItemClassID, int ChargeItemInTypeID, string BillPrintType, string ChargeItemAccountKind,
            string IsWork, decimal TaxRate, string GoodsTaxNo, string CW_Code, string CW_Name, string ChargeItemBusiness, string ChargeItemBusinessID, string IsNoNc, string IsNoDzBill)
        {
            // This is the fullest non-menu update. Class and in-type are ints turned into text,
            // and the argument order matches the full menu update, with GoodsTaxNo before CW_Code.
            Parameters.addParameter("@ChargeItem", ChargeItem);
            Parameters.addParameter("@ChargeItemName", ChargeItemName);
            Parameters.addParameter("@ChargeItemTypeID", ChargeItemTypeID);

            Parameters.addParameter("@ChargeItemClassID", ChargeItemClassID.ToString());
            Parameters.addParameter("@ChargeItemInTypeID", ChargeItemInTypeID.ToString());
            Parameters.addParameter("@BillPrintType", BillPrintType.ToString());
            Parameters.addParameter("@ChargeItemAccountKind", ChargeItemAccountKind);
            Parameters.addParameter("@GoodsTaxNo", GoodsTaxNo);
            Parameters.addParameter("@CW_Code", PublicFuction.CNullToStr(CW_Code));
            Parameters.addParameter("@CW_Name", PublicFuction.CNullToStr(CW_Name));
            Parameters.addParameter("@ChargeItemBusiness", PublicFuction.CNullToStr(ChargeItemBusiness));
            Parameters.addParameter("@ChargeItemBusinessID", PublicFuction.CNullToStr(ChargeItemBusinessID));
            Parameters.addParameter("@IsNoNc", PublicFuction.CNullToInt(IsNoNc).ToString());
            Parameters.addParameter("@IsNoDzBill", PublicFuction.CNullToInt(IsNoDzBill).ToString());
            if (!string.IsNullOrEmpty(IsWork))
            {
                Parameters.addParameter("@IsWork", IsWork);
            }
            Parameters.addParameter("@TaxRate", TaxRate.ToString());

            // The meter rule is the same as in the other updates: a meter is kept only for type
            // "2", and "0" is stored otherwise.
            if (MeterTypeID != null && ChargeItemTypeID.Equals("2"))
            {
                Parameters.addParameter("@MeterTypeID", MeterTypeID);
            }
            else
            {
                Parameters.addParameter("@MeterTypeID", "0");
            }
            if (Remark != null)
                Parameters.addParameter("@Remark", Remark);
            Parameters.addConditions("AND", "ID=" + ToIdList(ID));
            return this.submit(OperatorType.Update, LoggerType.Manager);
        }

        /// <summary>
        /// Returns null or empty input unchanged. Otherwise each comma-separated part is trimmed,
        /// and an empty part stays empty. Every other part must parse as a long, with an optional
        /// leading sign, under the invariant culture, and is printed back out. Example: " 12,
        /// +5,,007" becomes "12,5,,7". "5a" throws FormatException, and a value beyond the long
        /// range throws OverflowException. The output therefore holds only digits, minus signs and
        /// commas.
        /// </summary>
        private static string ToIdList(string ids)
        {
            if (string.IsNullOrEmpty(ids))
            {
                return ids;
            }
            string[] parts = ids.Split(',');
            for (int i = 0; i < parts.Length; i++)
            {
                string part = parts[i].Trim();
                parts[i] = part.Length == 0 ? part : long.Parse(part, System.Globalization.NumberStyles.AllowLeadingSign, System.Globalization.CultureInfo.InvariantCulture).ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            return string.Join(",", parts);
        }


        /// <summary>
        /// 收费项-收费标准树
        /// </summary>
        /// <param name="chargeItemTypeID">收费类型ID</param>
        /// <param name="type">type:0,收费类型树 1：收费标准树</param>
        public DataTable GetChargeItemTree(long chargeItemTypeID, int type)
        {
            ParameterList ph = new ParameterList();
            ph.addParameter("@ChargeItemTypeID", System.Data.SqlDbType.BigInt, 0, chargeItemTypeID);
            ph.addParameter("@Type", System.Data.SqlDbType.Int, 0, type);
            DataTable dt = new DataTable();
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            // Type 0 builds the category level of the tree. The two fixed rows '0' and '-1' get
            // the largest OrderId values, so they always sort after every listed category. UNION
            // also drops duplicate rows.
            if (type == 0)
            {
                strSql.AppendLine(" SELECT a.ChargeItemTypeID,a.ChargeItemTypeName FROM (");
                strSql.AppendLine(" SELECT ParamValue AS ChargeItemTypeID,ParamValueName AS ChargeItemTypeName,OrderId FROM System_ParamValue with (nolock) WHERE ParamTypeID='30350020' ");
                strSql.AppendLine(" UNION");
                strSql.AppendLine(" SELECT '0' AS Value,'其他' AS ValueName,999999998");
                strSql.AppendLine(" UNION");
                strSql.AppendLine(" SELECT '-1' AS Value,'已停用' AS ValueName,999999999");
                strSql.AppendLine(") a ORDER BY OrderId ");
            }
            else
            {
                // chargeItemTypeID is a long, so its printed digits are what goes into the text.
                // Category 0 also collects items whose ChargeItemInTypeID has no matching
                // parameter row, because ISNULL turns the missing b.ParamValue into 0.
                string where = " AND ISNULL(b.ParamValue,0)=" + chargeItemTypeID;
                // The -1 node lists items with IsWork 0, and a null IsWork counts as 1. The other
                // nodes do not exclude such items, so a disabled item appears both under its
                // category and under -1.
                if (chargeItemTypeID == -1)
                {
                    where = " AND ISNULL(a.IsWork,1)=0 ";
                }
                strSql.AppendLine("SELECT a.ID AS ChargeItemID,a.ChargeItemName FROM dbo.Wygl_Charge_ChargeItem a with (nolock) ");
                strSql.AppendLine("LEFT JOIN dbo.System_ParamValue b  with (nolock) ON b.ParamValue=a.ChargeItemInTypeID AND b.ParamTypeID='30350020'");
                strSql.AppendLine("WHERE 1=1 " + where);
                // Items are sorted by their category's OrderId first and then by code.
                strSql.AppendLine("ORDER BY b.OrderId,a.ChargeItem");
            }
            DataSource.Query(strSql.ToString(), null, dt);
            return dt;
        }
    }
}
