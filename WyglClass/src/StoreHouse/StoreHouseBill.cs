/*
 * Reads and writes storehouse in/out bills. It builds SQL text against SH_StoreHouseBill, its
 * detail rows, material balances and lookup tables, runs it through DataSource, and returns
 * DataTables or single values. The list queries start from a "Where 1=1" base so that caller-built
 * condition fragments can be appended as raw text. Department scoping comes either from the web
 * session or from the user's permission row. Scalar helpers total amounts and balances per bill,
 * material code and batch, and the add overloads parse '&'-separated detail strings into
 * StoreHouseBillDetailEntity objects before passing them to addBill.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Web;
using BelleRia;
using BelleRia.Base;
using System.Data.SqlClient;
using WyglClass.StoreHouse.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.GZip;


namespace WyglClass.StoreHouse
{
    public partial class StoreHouseBill : BusinessBase
    {
        /// <summary>
        /// Passes the table name "SH_StoreHouseBill" to BusinessBase, the same table the queries
        /// below read as alias a.
        /// </summary>
        public StoreHouseBill() : base("SH_StoreHouseBill") { }

        /// <summary>
        /// Returns the ManageDepartmentsID text from the user's System_UserPermission row only when
        /// exactly one row matches. With zero or several rows it returns the literal "''", so a
        /// caller splicing it into IN(...) gets IN(''). A single row holding NULL gives "" through
        /// DBNull.ToString().
        /// </summary>
        private string QueryUserManageDepartmentsID(string UserID)
        {
             string strSql = "SELECT * FROM System_UserPermission   with (nolock) WHERE UserID=@UserID";
             ParameterList parameters = new ParameterList();
             parameters.addParameter("@UserID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(UserID));
             DataTable dt = new DataTable();
             DataSource.Query(strSql, parameters, dt);
             if (dt.Rows.Count == 1)
                 return dt.Rows[0]["ManageDepartmentsID"].ToString();
             else
                 return "''";
        }

        /// <summary>
        /// Delegates with Type 0, so the session's department scope is always applied by this
        /// overload.
        /// </summary>
        public DataTable Query(string strWhere)
        {
            return Query(strWhere, 0);
        }

        /// <summary>
        /// Type=0 查询管理范围内数据
        /// Type=1 查询出库单查询的数据
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public DataTable Query(string strWhere,int Type)
        {
            // DISTINCT covers the whole select list, not just a.ID; it folds the repeated rows
            // that the joins to detail rows l and materials m produce for a bill with several
            // lines. l, m, h and i add no output columns, but conditions in strWhere can refer to
            // them. SHManageUserName and SHManageAccount come back empty; GetSHManagerAccountName
            // resolves a comma-joined manager ID list into names and accounts. DrawUserName falls
            // back to a.DrawUName when DrawUserID matches no user, and IsCheck values 1, 2 and 3
            // map to approved, under review and rejected, with anything else shown as not
            // reviewed.
            string strSql = " SELECT DISTINCT(a.ID),a.*,c.SHManageUserID,'' SHManageUserName,'' as SHManageAccount,para.[ParamValueName] AS BillType,b.BillNo as BuyBillNo,c.StoreHouseName, d.StoreHouseCode as InStoreHouseCode,d.StoreHouseName as InStoreHouseName,e.SubjectName as BusinessName,sd.AncestorName as DrawDepartmentName,share.AncestorName AS ShareDeptName,  f.UserName as InOutUserName,case when g.UserName is null then a.DrawUName else g.UserName end as DrawUserName,a.PurveyCompanyName CompanyName,g.Account as DrawUserAccount, j.UserName as UpdateUserName,k.UserName as CheckUserName,n.UserName as LossCheckUserName,  Q.ServicesID,P.BusinessID,  cos.AncestorName as CostDeparmetName,  CASE WHEN a.IsCheck='1' then '已审核' WHEN a.IsCheck='2' then '审核中' WHEN a.IsCheck='3' then '拒绝' else '未审核' end IsCheckDes  FROM SH_StoreHouseBill a with (nolock)  LEFT JOIN SH_MaterialApplyBuyBill b  with (nolock) ON a.BuyBillID=b.ID  LEFT JOIN SH_StoreHouse c with (nolock) ON a.StoreHouseID=c.ID  LEFT JOIN SH_StoreHouse d with (nolock) ON a.InStoreHouseID=d.ID  LEFT JOIN Wygl_Charge_SysSubject e with (nolock) ON a.BusinessFlag=e.SubjectCode  LEFT JOIN System_Users f with (nolock) ON a.InOutUserID=f.UserID  LEFT JOIN System_Users g with (nolock) ON a.DrawUserID=g.UserID  LEFT JOIN System_Department sd with (nolock) ON a.DrawDepartmentID=sd.DepartmentID  LEFT JOIN System_Department share with (nolock) ON a.ShareDeptID=share.DepartmentID  LEFT JOIN CRM_PurveyCompany h with (nolock) ON a.PurveyID=h.ID  LEFT JOIN System_Users i with (nolock) ON a.CreateUserID=i.UserID  LEFT JOIN System_Users j with (nolock) ON a.UpdateUserID=j.UserID  LEFT JOIN System_Users k with (nolock) ON a.CheckUserID=k.UserID  LEFT JOIN SH_StoreHouseBillDetail l with (nolock) ON a.ID=l.StoreHouseBillID  LEFT JOIN SH_Material m with (nolock) ON l.MaterialID=m.ID  LEFT JOIN System_Users n with (nolock) ON a.LossCheckUserID=n.UserID  LEFT JOIN [Wygl_Charge_Business_RefDetail] P  with (nolock) ON A.ID=P.ReferID AND P.BusinessTableName='SR_Services' AND P.ReferTableName='SH_StoreHouseBill'  LEFT JOIN [SR_Services] Q with (nolock) ON P.BusinessID=Q.ID  LEFT JOIN System_Department cos with (nolock) ON a.CostDeparmetID=cos.DepartmentID  LEFT JOIN [System_ParamValue] para ON (a.BillType=para.ParamValue AND para.ParamTypeID=30350005) Where 1=1 \n";
            // Stays null unless the department filter below is added; the query then runs without
            // parameters.
            ParameterList parameters = null;
            // Only Type 0 applies the department scope; any other value, including the documented
            // 1, skips it and returns bills from every department.
            if (Type == 0)
            {
                // Reading HttpContext.Current.Session needs a live request with session state;
                // outside a request HttpContext.Current is null and this line throws.
                string ManageDepartmentsID = PublicFuction.CNullToStr(HttpContext.Current.Session["ManageDepartmentsID"]);
                // An empty or missing session value adds no filter, so the query is not scoped at
                // all in that case.
                if (!string.IsNullOrEmpty(ManageDepartmentsID))
                {
                    parameters = new ParameterList();
                    parameters.addParameter("@ManageDepartmentsID", SqlDbType.NVarChar, 4000, ManageDepartmentsID);
                    // Keeps a bill when either its source storehouse (c) or its target storehouse
                    // (d) belongs to one of the comma-separated departments. For example, "3,8"
                    // keeps a transfer from department 5 into department 8.
                    strSql += @" And (C.DepartmentID IN(SELECT F1 FROM dbo.f_splitstr(@ManageDepartmentsID,',')) OR D.DepartmentID IN(SELECT F1 FROM dbo.f_splitstr(@ManageDepartmentsID,',')) )
";
                }
            }
            
            // The fragment is appended verbatim after "1=1" or the department clause, so it must
            // itself begin with a connector such as " AND ".
            if (strWhere != null)
            {
                strSql +=  strWhere  ;
            }
            // Newest movement date first.
            strSql += " Order By A.InOutOpdate DESC";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, parameters, dt);
            return dt;
        }
        /// <summary>
        /// 获取仓库管理员账号和姓名
        /// </summary>
        /// <param name="shmanagerid">仓库管理员ID（,相连）</param>
        /// <returns></returns>
        public DataTable GetSHManagerAccountName(string shmanagerid)
        {
           
            // Each STUFF(... FOR XML PATH('')) builds a comma-joined list and strips its leading
            // comma: users named A and B give ",A,B" and then "A,B". Names and accounts are cut to
            // 20 characters by CONVERT(varchar(20)). The query always returns one row; when no ID
            // matches, both columns are NULL.
            string strSql = "select STUFF((select ',' + CONVERT(varchar(20),UserName) from System_Users where UserID in (SELECT F1 FROM dbo.f_splitstr(@SHManagerIDs,',')) for xml path('')),1,1,'') as Username  ,STUFF((select ',' + CONVERT(varchar(20),Account) from System_Users where UserID in (SELECT F1 FROM dbo.f_splitstr(@SHManagerIDs,',')) for xml path('')),1,1,'') as Account ";
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@SHManagerIDs", SqlDbType.NVarChar, 4000, PublicFuction.CNullToStr(shmanagerid));
            DataTable dt = new DataTable();
            DataSource.Query(strSql, parameters, dt);
            return dt;
        }

        /// <summary>
        /// 同时查询调库出库跟入库单
        /// </summary>
        /// <param name="strWhere1"></param>
        /// <param name="strWhere2"></param>
        /// <returns></returns>
        public DataTable QueryMoveBill(string strWhere1,string strWhere2)
        {
            // The first half of the UNION reads bills with BusinessFlag '9008' and takes the
            // move-out name from StoreHouseID (c) and the move-in name from InStoreHouseID (d).
            string strSql = " (SELECT DISTINCT(a.ID),a.*,b.BillNo as BuyBillNo,c.StoreHouseName as MoveOutStoreHouseName,d.StoreHouseName as MoveInStoreHouseName,e.SubjectName as BusinessName, f.UserName as InOutUserName,g.UserName as DrawUserName,h.CompanyName,j.UserName as UpdateUserName,  k.UserName CheckUserName,  CASE WHEN a.IsCheck='1' then '已审核' WHEN a.IsCheck='2' then '审核中' WHEN a.IsCheck='3' then '拒绝' else '未审核' end IsCheckDes  FROM SH_StoreHouseBill a   with (nolock)  LEFT JOIN SH_MaterialApplyBuyBill b   with (nolock) ON a.BuyBillID=b.ID  LEFT JOIN SH_StoreHouse c   with (nolock) ON a.StoreHouseID=c.ID  LEFT JOIN SH_StoreHouse d   with (nolock) ON a.InStoreHouseID=d.ID  LEFT JOIN Wygl_Charge_SysSubject e   with (nolock) ON a.BusinessFlag=e.SubjectCode  LEFT JOIN System_Users f   with (nolock) ON a.InOutUserID=f.UserID  LEFT JOIN System_Users g   with (nolock) ON a.DrawUserID=g.UserID  LEFT JOIN CRM_PurveyCompany h   with (nolock) ON a.PurveyID=h.ID  LEFT JOIN System_Users i   with (nolock) ON a.CreateUserID=i.UserID  LEFT JOIN System_Users j   with (nolock) ON a.UpdateUserID=j.UserID  LEFT JOIN System_Users k   with (nolock) ON a.CheckUserID=k.UserID  LEFT JOIN SH_StoreHouseBillDetail l   with (nolock) ON a.ID=l.StoreHouseBillID  LEFT JOIN SH_Material m   with (nolock) ON l.MaterialID=m.ID ";
            strSql += " Where 1=1 AND a.BusinessFlag='9008'";
            // Throws if the session has no UserID, because ToString is called on the session value
            // directly.
            string userID = HttpContext.Current.Session["UserID"].ToString();
            // Scope here comes from the user's permission row, not from the session's
            // ManageDepartmentsID that Query uses.
            string deptIDs = QueryUserManageDepartmentsID(userID);
            // An empty string adds no scope; the "''" returned for a missing or duplicate
            // permission row is not empty, so it yields IN('') and restricts both halves.
            if (deptIDs != null && deptIDs.Length > 0)
                strSql = strSql + " AND ( C.DepartmentID IN(" + deptIDs + ") OR  D.DepartmentID IN(" + deptIDs + "))";
            // strWhere1 narrows only the '9008' half; it is appended after the scope clause and
            // before that half's closing parenthesis.
            if (strWhere1 != null)
            {
                strSql +=  strWhere1 ;
            }
            strSql += ") ";
            // UNION, rather than UNION ALL, also removes rows that are identical across the two
            // halves.
            strSql += "UNION "+"\r\n";
            // Same select as the first half, but the name columns are swapped: move-out comes from
            // d (InStoreHouseID) and move-in from c (StoreHouseID).
            strSql += " (SELECT DISTINCT(a.ID),a.*,b.BillNo as BuyBillNo,d.StoreHouseName as MoveOutStoreHouseName,c.StoreHouseName as MoveInStoreHouseName,e.SubjectName as BusinessName, f.UserName as InOutUserName,g.UserName as DrawUserName,h.CompanyName,j.UserName as UpdateUserName,  k.UserName CheckUserName,  CASE WHEN a.IsCheck='1' then '已审核' WHEN a.IsCheck='2' then '审核中' WHEN a.IsCheck='3' then '拒绝' else '未审核' end IsCheckDes  FROM SH_StoreHouseBill a   with (nolock)  LEFT JOIN SH_MaterialApplyBuyBill b   with (nolock) ON a.BuyBillID=b.ID  LEFT JOIN SH_StoreHouse c   with (nolock) ON a.StoreHouseID=c.ID  LEFT JOIN SH_StoreHouse d   with (nolock) ON a.InStoreHouseID=d.ID  LEFT JOIN Wygl_Charge_SysSubject e  with (nolock)  ON a.BusinessFlag=e.SubjectCode  LEFT JOIN System_Users f  with (nolock)  ON a.InOutUserID=f.UserID  LEFT JOIN System_Users g   with (nolock) ON a.DrawUserID=g.UserID  LEFT JOIN CRM_PurveyCompany h   with (nolock) ON a.PurveyID=h.ID  LEFT JOIN System_Users i   with (nolock) ON a.CreateUserID=i.UserID  LEFT JOIN System_Users j  with (nolock)  ON a.UpdateUserID=j.UserID  LEFT JOIN System_Users k   with (nolock) ON a.CheckUserID=k.UserID  LEFT JOIN SH_StoreHouseBillDetail l   with (nolock) ON a.ID=l.StoreHouseBillID  LEFT JOIN SH_Material m   with (nolock) ON l.MaterialID=m.ID ";
            strSql += " Where 1=1 AND a.BusinessFlag='9009'";
            if (deptIDs != null && deptIDs.Length > 0)
                strSql = strSql + " AND  (C.DepartmentID IN(" + deptIDs + ") OR  D.DepartmentID IN(" + deptIDs + "))";
            // strWhere2 applies only to the '9009' half.
            if (strWhere2 != null)
            {
                strSql += strWhere2;
            }
            strSql += ") ";
            DataTable dt = new DataTable();
            // No ORDER BY is added, so row order is whatever the server returns.
            DataSource.Query(strSql, null, dt);
            return dt;
        }

        /// <summary>
        /// 查询出入库明细
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public DataTable QueryDetail(string strWhere)
        {
            // YAmount is the batch's stock in the bill's storehouse minus its frozen amount, with
            // a NULL freeze counted as 0. IsBackflush is 1 when another detail row names this row
            // in BackflushDetailId. SLBillNo takes the BillNo of a '9015' bill whose number equals
            // this row's BatchNo, and otherwise the row's own bill number. DISTINCT folds the
            // duplicates that several matching a2 rows would produce. The para and para2 joins add
            // no columns; strWhere can filter on them.
            string strSql = "SELECT distinct a.*,(AAA.Amount-isnull(FreezeAmount,0)) as YAmount,CAST(a.Amount As float) fAmount,b.MaterialCode,b.MaterialName,b.Spec,b.Unit,c.ID as CostCheckItemID,'(' + c.ItemCode +')' + c.ItemName as ItemCodeName,d.UserID, \r\n case when d.UserName is null then a.DrawUserName else  d.UserName end as UserName, b.Brand, e.CompanyName AS PurveyCompanyName,case when  isnull(a2.BackflushDetailId,0) >0 then 1 else 0 end as IsBackflush --是否回冲 \r\n,p.ParamValueName As UnitName,CASE WHEN bb.ID IS NOT NULL THEN bb.BillNo ELSE s.BillNo END AS SLBillNo FROM SH_StoreHouseBillDetail a with (nolock)  \r\n left join SH_StoreHouseBill s with (nolock) on a.storeHouseBillID=s.ID  LEFT JOIN SH_Material b  with (nolock)  ON a.MaterialID=b.ID \r\nLEFT JOIN SH_MaterialCostCheckItem c   with (nolock) ON a.CostCheckItemID = c.ID \r\nLEFT JOIN System_Users d   with (nolock) ON a.DrawUserID = d.UserID \r\nleft join SH_StoreHouseBillDetail a2   with (nolock) on a.ID=a2.BackflushDetailId \r\n LEFT JOIN System_ParamValue p  with (nolock)  ON p.ParamTypeID='1060' and p.ParamValueID=b.Unit  \r\n LEFT JOIN SH_StoreHouseBill bb WITH(NOLOCK) ON bb.BusinessFlag='9015' AND bb.BillNo=a.BatchNo \r\n LEFT JOIN System_ParamValue para WITH(NOLOCK) ON a2.Application=convert(varchar(20),para.ParamValueID) AND para.ParamTypeID = '30506230' \r\n LEFT JOIN System_ParamValue para2 WITH(NOLOCK) ON a2.TaxRate=convert(varchar(20),para2.ParamValueID) AND para2.ParamTypeID = '30506235' \r\n LEFT JOIN  SH_MaterialBalance AAA with (nolock) ON AAA.StoreHouseID=S.StoreHouseID and AAA.MaterialID= a.MaterialID and AAA.BatchNo=a.BatchNo \r\n LEFT JOIN dbo.CRM_PurveyCompany e  with (nolock)  ON e.ID = a.PurveyID ";
            strSql += " Where 1=1 ";
            if (strWhere != null)
            {
                strSql +=  strWhere ;
            }
            // Keeps detail lines in their entry order (OrderID), with ID breaking ties.
            strSql += " Order By A.OrderID,A.ID ";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            return dt;
        }

        /// <summary>
        /// 根据维修记录，查询出入库明细
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public DataTable QueryDetailByService(string strWhere)
        {
            // Returns each distinct material and draw-user pair from detail rows whose bill is
            // tied to a service record through Wygl_Charge_Business_RefDetail.
            string strSql = @"SELECT distinct a.MaterialID,b.MaterialCode,b.MaterialName,b.Spec,b.Unit,d.UserID,d.UserName 
FROM SH_StoreHouseBillDetail a    with (nolock) 
LEFT JOIN SH_Material b   with (nolock) ON a.MaterialID=b.ID 
LEFT JOIN SH_MaterialCostCheckItem c   with (nolock) ON a.CostCheckItemID = c.ID 
LEFT JOIN System_Users d   with (nolock) ON a.DrawUserID = d.UserID 
left join SH_StoreHouseBillDetail a2   with (nolock) on a.ID=a2.BackflushDetailId 
LEFT JOIN dbo.CRM_PurveyCompany e   with (nolock) ON e.ID = a.PurveyID 
LEFT JOIN dbo.SH_StoreHouseBill f   with (nolock)  ON f.ID = a.StoreHouseBillID 
LEFT JOIN Wygl_Charge_Business_RefDetail cb   with (nolock) ON cb.ReferID = A.StoreHouseBillID 
";
            // Filtering on cb's columns in WHERE drops every detail row without a matching
            // reference row, so that LEFT JOIN behaves like an inner join. Only bills with one of
            // the five listed BusinessFlag codes count.
            strSql += @" Where 1=1 AND cb.ReferTableName='SH_StoreHouseBill' AND cb.BusinessTableName='SR_Services' 
                    AND f.BusinessFlag IN ('9005','9006','9007','9016','9017')";
            if (strWhere != null)
            {
                strSql += strWhere;
            }
            strSql += " Order By a.MaterialID,b.MaterialCode ";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            return dt;
        }


        /// <summary>
        /// Delegates to StoreHouse.QueryStoreHouse with an empty condition string.
        /// </summary>
        public DataTable QueryStoreHouseName()
        {
            StoreHouse t = new StoreHouse();
            return t.QueryStoreHouse("");
        }
        /// <summary>
        /// Lists every supplier's ID and name, ordered by ID.
        /// </summary>
        public DataTable QueryPurveyName()
        {
            string strSql = @"SELECT ID,CompanyName FROM CRM_PurveyCompany a  with (nolock) ";
            strSql += " Order By A.ID ";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            return dt;
        }
        /// <summary>
        /// Returns the subject rows whose ParentID is 90, ordered by SubjectCode; Query joins these
        /// by SubjectCode to name a bill's BusinessFlag.
        /// </summary>
        public DataTable QueryBusnissFlag()
        {
            string strSql = @"SELECT * FROM Wygl_Charge_SysSubject A  with (nolock)  WHERE  A.ParentID=90";
            strSql += " Order By A.SubjectCode ";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            return dt;
        }

        /// <summary>
        /// Returns the usable stock of one batch in one storehouse: Amount less FreezeAmount, or
        /// the whole Amount when nothing is frozen. For example, Amount 10 with FreezeAmount 4
        /// gives 6.
        /// </summary>
        public decimal QueryMaterialAmount(string StoreHouseID, string MaterialCode, string Batch)
        {
            string strSql = "SELECT CASE WHEN FreezeAmount IS NULL THEN Amount ELSE Amount-FreezeAmount END as Amount  FROM SH_MaterialBalance A   with (nolock) LEFT JOIN SH_Material B  with (nolock)  ON A.MaterialID=B.ID WHERE A.StoreHouseID=@StoreHouseID AND B.MaterialCode=@MaterialCode AND BatchNo=@BatchNo \n";
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@StoreHouseID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(StoreHouseID));
            parameters.addParameter("@MaterialCode", SqlDbType.NVarChar, 4000, PublicFuction.CNullToStr(MaterialCode));
            parameters.addParameter("@BatchNo", SqlDbType.NVarChar, 4000, PublicFuction.CNullToStr(Batch));
            DataTable dt = new DataTable();
            DataSource.Query(strSql, parameters, dt);
            // With several matching rows only the first is used; with none the result is 0. The
            // cast needs a non-null decimal in the column.
            if (dt.Rows.Count>0)
                return (decimal)dt.Rows[0]["Amount"];
            else
                return 0;
        }

        /// <summary>
        /// 获取详细物资列表中具体物资数量之和,如果为空返回0
        /// </summary>
        /// <param name="StoreHouseBillID"></param>
        /// <param name="MaterialCode"></param>
        /// <returns></returns>
        public string GetMaterialAmount(string StoreHouseBillID, string MaterialCode)
        {
            // Adds Amount over every detail line of one bill with the given material code, across
            // all batches.
            string strSql = "select sum(A.amount)  from   SH_StoreHouseBillDetail A  with (nolock)  LEFT JOIN SH_Material B    with (nolock) ON A.MaterialID=B.ID where storeHOuseBillID=@StoreHouseBillID and B.MaterialCode=@MaterialCode";
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@StoreHouseBillID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(StoreHouseBillID));
            parameters.addParameter("@MaterialCode", SqlDbType.NVarChar, 4000, PublicFuction.CNullToStr(MaterialCode));
            DataTable dt = new DataTable();
            DataSource.Query(strSql, parameters, dt);
            // SUM always returns one row and is NULL when no line matches, which becomes "0".
            // Lines of 2 and 3.5 give the text of 5.5.
            return (dt.Rows[0][0] == null || dt.Rows[0][0] == DBNull.Value) ? "0" : dt.Rows[0][0].ToString(); 
        }

        /// <summary>
        /// Returns the summed Amount column from GetMaterialByBatch as text, or "0" when there is
        /// no row or the sum is NULL.
        /// </summary>
        public string GetMaterialAmountByBatch(string StoreHouseBillID, string MaterialCode,string Batch)
        {
            DataTable dt = GetMaterialByBatch(StoreHouseBillID, MaterialCode, Batch);
            return (dt.Rows.Count == 0 || dt.Rows[0][0] == null || dt.Rows[0][0] == DBNull.Value) ? "0" : dt.Rows[0][0].ToString(); 
        }


        /// <summary>
        /// Sums Amount and Balance over the bill's lines for one material code and batch. The query
        /// always yields a single row, with NULLs when nothing matches.
        /// </summary>
        public DataTable GetMaterialByBatch(string StoreHouseBillID, string MaterialCode, string Batch)
        {
            string strSql = "select sum(A.amount) as Amount,sum(Balance) as Balance from   SH_StoreHouseBillDetail A  with (nolock)  LEFT JOIN SH_Material B    with (nolock) ON A.MaterialID=B.ID where storeHOuseBillID=@StoreHouseBillID and B.MaterialCode=@MaterialCode AND BatchNo=@BatchNo \n";
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@StoreHouseBillID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(StoreHouseBillID));
            parameters.addParameter("@MaterialCode", SqlDbType.NVarChar, 4000, PublicFuction.CNullToStr(MaterialCode));
            parameters.addParameter("@BatchNo", SqlDbType.NVarChar, 4000, PublicFuction.CNullToStr(Batch));
            DataTable dt = new DataTable();
            DataSource.Query(strSql, parameters, dt);
            return dt;
        }

        /// <summary>
        /// 根据明细id查询
        /// </summary>
        /// <param name="StoreHouseBillID"></param>
        /// <param name="MaterialCode"></param>
        /// <param name="Batch"></param>
        /// <param name="DetialID"></param>
        /// <returns></returns>
        public DataTable GetMaterialByDetialID(string StoreHouseBillID, string MaterialCode, string Batch, string DetialID)
        {
            // A DetialID that is not numeric leaves DtID at 0, which skips the extra filter below.
            long DtID = 0;
            long.TryParse(DetialID, out DtID);
            string strSql = "select sum(A.amount) as Amount,sum(Balance) as Balance from   SH_StoreHouseBillDetail A  with (nolock)  LEFT JOIN SH_Material B    with (nolock) ON A.MaterialID=B.ID where storeHOuseBillID=@StoreHouseBillID and B.MaterialCode=@MaterialCode AND BatchNo=@BatchNo \n";
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@StoreHouseBillID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(StoreHouseBillID));
            parameters.addParameter("@MaterialCode", SqlDbType.NVarChar, 4000, PublicFuction.CNullToStr(MaterialCode));
            parameters.addParameter("@BatchNo", SqlDbType.NVarChar, 4000, PublicFuction.CNullToStr(Batch));
            // Only a positive id narrows the sums to lines whose FromDetialID equals it; otherwise
            // the result is the same as GetMaterialByBatch. DtID is a long, so only digits reach
            // the SQL text.
            if (DtID > 0)
            {
                strSql += " and a.FromDetialID=" + DtID;
            }
            DataTable dt = new DataTable();
            DataSource.Query(strSql, parameters, dt);
            return dt;
        }

        /// <summary>
        /// Returns the Balance of the first balance row for the storehouse, material code and
        /// batch, or 0 when there is none; the cast needs a non-null decimal.
        /// </summary>
        public decimal QueryMaterialBalance(string StoreHouseID, string MaterialCode, string Batch)
        {
            string strSql = "SELECT Balance FROM SH_MaterialBalance A  with (nolock)  LEFT JOIN SH_Material B  with (nolock)  ON A.MaterialID=B.ID WHERE A.StoreHouseID=@StoreHouseID AND B.MaterialCode=@MaterialCode AND BatchNo=@BatchNo \n";
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@StoreHouseID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(StoreHouseID));
            parameters.addParameter("@MaterialCode", SqlDbType.NVarChar, 4000, PublicFuction.CNullToStr(MaterialCode));
            parameters.addParameter("@BatchNo", SqlDbType.NVarChar, 4000, PublicFuction.CNullToStr(Batch));
            DataTable dt = new DataTable();
            DataSource.Query(strSql, parameters, dt);
            if (dt.Rows.Count > 0)
                return (decimal)dt.Rows[0]["Balance"];
            else
                return 0;
        }


        /// <summary>
        /// True as soon as any bill, in any storehouse, already carries this BillNo.
        /// </summary>
        private bool IsExistBillNo(string BillNo)
        {
            string strSql = "SELECT 1 FROM SH_StoreHouseBill A   with (nolock) WHERE  A.BillNo=@BillNo \n";
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@BillNo", SqlDbType.NVarChar, 4000, PublicFuction.CNullToStr(BillNo));
            DataTable dt = new DataTable();
            DataSource.Query(strSql, parameters, dt);
            if (dt.Rows.Count > 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// 45	（协议开关）业务单据（出入库单）直接输入协议编号 /业务单据（出入库单）自动生成协议编号{系统开关-业务单据（出入库单）协议编号}
        /// </summary>
        /// <returns>True-直接维护；False-系统生成</returns>
        public static bool IsStoreHouseBillNoEditable()
        {
            string strSql = @" SELECT * FROM [System_ParamValue]   with (nolock) WHERE [ParamTypeID]=90100525";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            if (dt.Rows.Count > 0 && dt.Rows[0]["ParamValue"].ToString() == "1")
                return true;
            else
                return false;
        }

        /// <summary>
        /// AvailableAmount is NULL when FreezeAmount is NULL, because SQL arithmetic with NULL
        /// gives NULL. AvailableBalance subtracts the balances on unchecked (isCheck=0) detail
        /// lines of bills flagged 9005, 9006 or 9007 for the same batch and material code. For
        /// example, Balance 100 with pending lines of 30 and 20 gives 50.
        /// </summary>
        public DataTable QueryMaterialBatch(string strWhere, string Order)
        {
            string strSql = @"SELECT a.*,a.Amount-a.FreezeAmount as AvailableAmount,b.MaterialCode,b.MaterialName,b.Spec,b.Unit,
a.Balance-(  select isnull(sum(isnull(balance,0)),0) from SH_StoreHouseBillDetail X
                 left join SH_StoreHouseBill y  on x.storeHouseBillID=y.ID 
                 left join SH_Material z on x.MaterialID=z.ID
             where  y.businessFlag in(9005,9006,9007)  and y.isCheck=0
                 and x.BatchNo=a.BatchNo	   and z.MaterialCode=b.MaterialCode
         ) 
as AvailableBalance 
FROM [SH_MaterialBalance] a   with (nolock) LEFT JOIN [SH_Material] b   with (nolock) ON a.MaterialID=b.ID";
            // Keeps batches with no frozen amount or with some amount still free; a batch whose
            // frozen amount equals its amount is dropped.
            strSql += " Where (1=1) AND ((a.FreezeAmount IS NULL) OR (a.Amount-a.FreezeAmount>0)) ";
            if (strWhere != null)
            {
                strSql +=  strWhere ;
            }
            // Order is appended right after "Order By A.ID ", so it should be a direction such as
            // "DESC" or an empty string.
            strSql += " Order By A.ID " + Order;
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            return dt;
        }



        /// <summary>
        /// 查询物资库存
        /// </summary>
        /// <param name="MaterialCode"></param>
        /// <param name="StoreHouseID"></param>
        /// <returns></returns>
        public DataTable QueryMaterialBatch2(string MaterialCode, string StoreHouseID)
        {
            // Both overloads run the same Wygl_SH_GetMaterialBatchs procedure. This one sends only
            // @MaterialCode and @StoreHouseID, so it relies on the procedure accepting calls
            // without @MaterialID and @BillID.
            DataTable dt = new DataTable();
            ParameterList parameters = new ParameterList();
            // The code is sent as VarChar(50), unlike the NVarChar(4000) used elsewhere in this
            // class.
            parameters.addParameter("@MaterialCode",
            SqlDbType.VarChar, 50, MaterialCode);
            parameters.addParameter("@StoreHouseID",
            SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(StoreHouseID));
            DataSource.RunProc("Wygl_SH_GetMaterialBatchs", parameters, dt);
            return dt;
        }

        /// <summary>
        /// 查询物资库存（按物资ID；BillID 为当前单据ID，0 表示无）
        /// </summary>
        public DataTable QueryMaterialBatch2(string MaterialCode, string StoreHouseID, string MaterialID, long BillID)
        {
            // Adds @MaterialID and @BillID to the procedure call; BillID is passed through
            // unchanged, with 0 meaning no current bill.
            DataTable dt = new DataTable();
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@MaterialCode", SqlDbType.VarChar, 50, MaterialCode);
            parameters.addParameter("@StoreHouseID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(StoreHouseID));
            parameters.addParameter("@MaterialID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(MaterialID));
            parameters.addParameter("@BillID", SqlDbType.BigInt, 8, BillID);
            DataSource.RunProc("Wygl_SH_GetMaterialBatchs", parameters, dt);
            return dt;
        }

        #region Add

        /// <summary>
        /// Forwards to the full overload with BillSource 0 and IsProductDate "". Because "" is not
        /// "0", field 13 of each detail string is read as ValidDate and ProductDate stays empty.
        /// </summary>
        public int @add(string BillNo, 
            bool IsManuCode,string BuyBillID, 
            string InOutOpDate, string BalanceDate, 
            string InvoiceDate, string sBillType, 
            string Flag, string StoreHouseID, 
            string PurveyID, string PurveyCompanyName, 
            string IsEstimated,string InOutUserID, 
            string CreateUserID, string UpdateUserID,
            string Remark, string InvoiceNo,
            string[] BillDetails, string ManuBillNo,
            long FileID, string TableName1, string BusinessID)
        {
            return @add(BillNo, IsManuCode, BuyBillID, InOutOpDate, BalanceDate, InvoiceDate,
                sBillType, Flag, StoreHouseID, PurveyID, PurveyCompanyName, IsEstimated, InOutUserID,
                CreateUserID, UpdateUserID, Remark, InvoiceNo, BillDetails, ManuBillNo, FileID, TableName1,
                BusinessID, 0, "");
        }

        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="BillNo"></param>
        /// <param name="BuyBillID"></param>
        /// <param name="InOutOpDate"></param>
        /// <param name="BalanceDate"></param>
        /// <param name="InvoiceDate"></param>
        /// <param name="sBillType"></param>
        /// <param name="Flag"></param>
        /// <param name="StoreHouseID"></param>
        /// <param name="PurveyID"></param>
        /// <param name="IsEstimated"></param>
        /// <param name="InOutUserID"></param>
        /// <param name="CreateUserID"></param>
        /// <param name="UpdateUserID"></param>
        /// <param name="Remark"></param>
        /// <param name="InvoiceNo"></param>
        /// <param name="BillDetails"></param>
        /// <returns>0 物资出入库单新增失败;1 添加成功;2 添加成功，但出现物资库存不足</returns>
        public int @add(string BillNo, 
            bool IsManuCode,string BuyBillID, 
            string InOutOpDate, string BalanceDate, 
            string InvoiceDate, string sBillType, 
            string Flag, string StoreHouseID, 
            string PurveyID, string PurveyCompanyName, 
            string IsEstimated,string InOutUserID, 
            string CreateUserID, string UpdateUserID,
            string Remark, string InvoiceNo,
            string[] BillDetails, string ManuBillNo,
            long FileID, string TableName1, string BusinessID, 
            int BillSource, string IsProductDate)
        {
            // Each detail string holds '&'-separated fields in a fixed order: apply-buy detail ID,
            // material, batch, price, amount, balance, untaxed amount, tax rate, application,
            // remark, supplier, supplier ID and supplier phone, followed by the date fields. A
            // null array gives an empty list.
            List<StoreHouseBillDetailEntity> list = new List<StoreHouseBillDetailEntity>();
            if (BillDetails != null)
            {
                int i = 0;
                foreach (String str in BillDetails)
                {
                    i++;
                    // A string with fewer fields than read here throws IndexOutOfRangeException. A
                    // '&' inside any field, such as a remark, shifts every later field.
                    string ApplyBuyBillDetailID = str.Split('&')[0];
                    // The value from field 1 is stored into MaterialCode below.
                    string MaterialID = str.Split('&')[1];

                    string BatchNo = str.Split('&')[2];

                    string Price = str.Split('&')[3];
                    string Amount = str.Split('&')[4];
                    string Balance = str.Split('&')[5];
                    string NoTaxAmount = str.Split('&')[6];
                    string TaxRate = str.Split('&')[7];
                    string Application = str.Split('&')[8];
                    string Remark1 = str.Split('&')[9];
                    string Purvey = str.Split('&')[10];
                    int Purveyid = PublicFuction.CNullToInt(str.Split('&')[11]);
                    string  PurveyPhone = str.Split('&')[12];
                    string ProductDate = "";
                    string ValidDate = "";
                    // IsProductDate "0" means two date fields follow (production date at 13, valid
                    // date at 14); any other value means a single field, 13, read as the valid
                    // date.
                    if (IsProductDate == "0")
                    {
                        ProductDate = str.Split('&')[13];
                        ValidDate = str.Split('&')[14];
                    }
                    else
                    {
                        ValidDate = str.Split('&')[13];
                    }
                    StoreHouseBillDetailEntity sbdEntity = new StoreHouseBillDetailEntity();
                    sbdEntity.ApplyBuyBillDetailID = PublicFuction.CNullToInt64(ApplyBuyBillDetailID);
                    sbdEntity.MaterialCode = MaterialID;
                    sbdEntity.BatchNo = BatchNo;
                    sbdEntity.Price =PublicFuction.CNullToDec(Price);
                    sbdEntity.Amount = PublicFuction.CNullToDec(Amount);
                    sbdEntity.Balance = PublicFuction.CNullToDec(Balance);
                    sbdEntity.NoTaxAmount = PublicFuction.CNullToDec(NoTaxAmount);
                    sbdEntity.TaxRate = TaxRate;
                    sbdEntity.Application = Application;
                    sbdEntity.Remark = Remark1;
                    sbdEntity.Purvey = Purvey;
                    sbdEntity.PurveyID = PublicFuction.CNullToInt(Purveyid);
                    sbdEntity.PurveyPhone = PurveyPhone;
                    sbdEntity.ProductDate = PublicFuction.CNullToDate(ProductDate);
                    sbdEntity.ValidDate = PublicFuction.CNullToDate(ValidDate);
                    
                    list.Add(sbdEntity);
                }
            }

            // The fourth argument is 0 only when BuyBillID is exactly "0"; "" or any other ID
            // gives 1. FileID is this method's own parameter, so whatever addBill writes back
            // through ref never reaches this method's caller.
            ReturnCode result = addBill(BillNo,
                IsManuCode,BuyBillID,
                BuyBillID == "0"?0:1, 
                InOutOpDate, BalanceDate, 
                InvoiceDate, sBillType, 
                Flag, StoreHouseID,
                PurveyID, PurveyCompanyName, 
                IsEstimated,InOutUserID,
                CreateUserID , UpdateUserID , 
                Remark ,InvoiceNo,
                list, ManuBillNo,0,
                ref FileID, TableName1, BusinessID, BillSource);
            return result.Code;

        }
        #endregion
    }
}
