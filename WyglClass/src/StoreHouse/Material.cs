/*
 * Reads and writes material records in SH_Material, along with their supplier price rows, stock
 * balances, generated codes and barcode images. Most queries build one SQL string, add "Where 1=1"
 * and the caller's raw filter fragment, sort by material code and fill a new DataTable through
 * DataSource. Several methods return only the first row's stock figure as a string. The writes run
 * barcode and code lookups first and return -1000 or -3 before anything is sent. Updates that
 * carry supplier prices run as a single script inside one transaction, so the material row and its
 * supplier rows are saved or rolled back together.
 */
using System;
using System.Linq;
using System.Data;
using BelleRia;
using BelleRia.Base;
using BelleRia.Tools;
using System.IO;
namespace WyglClass.StoreHouse
{
    public partial class Material : BusinessBase
    {
        /// <summary>
        /// Hands the SH_Material name to BusinessBase. The first add and update overloads work only
        /// through the inherited Parameters and submit members, so they depend on this binding.
        /// </summary>
        public Material()
            : base("SH_Material")
        {
        }

        /// <summary>
        /// 获取物料信息
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public DataTable QueryMaterial(string strWhere)
        {
            #region 
            // Every material is listed with display columns. CreateDate is formatted with style
            // 120. AmountLow and AmountHigh are cast to float so stored trailing decimal zeros
            // disappear. Unit and cost-method names come from System_ParamValue, matched on
            // ParamValueID converted to text and limited to parameter types 1060 and 3050. The
            // CASE expressions turn IsDisable and IsCheck into labels, and any IsCheck value other
            // than '0', '1' or '2' gets the first label. The last derived table uses FOR XML
            // PATH('') to join all of a material's suppliers into one "Name(price);Name(price);"
            // string. DISTINCT keeps it to one row per material, so materials without suppliers
            // get a null CompanyName and are not duplicated.
            string strSql = @" Select distinct a.*,CONVERT(VARCHAR(20),a.CreateDate,120) CreateDateTime,cast(a.AmountLow as float) AmountLowNoDec,a1.ParamValueName UnitName,a2.ParamValueName CostArithmeticName, 
 b.AncestorName AncestorClassName,b.ClassName,'' as MaterialLeftAmount,cast(a.AmountHigh as float) AmountHighNoDec, su.UserName,
 case when a.IsDisable=1 then '停用' else '启用' end as DisableName ,
 case when a.IsCheck='0' then '未审核' when a.IsCheck='1' then '已审核' when a.IsCheck='2' then '审核中' else '未审核' end as CheckName,
 c.CompanyName From SH_Material a   with (nolock) 
 Left join System_ParamValue a1   with (nolock) on a.Unit=convert(varchar(20),a1.ParamValueID) and A1.ParamTypeID = 1060 
 Left join System_ParamValue a2   with (nolock) on a.CostArithmetic=convert(varchar(20),a2.ParamValueID) and A2.ParamTypeID = 3050
 Left Join SH_MaterialClass b   with (nolock) on a.MaterialClassID=b.ID 
  left Join System_Users su with(nolock) on a.CreateUserID=su.UserID 
 left join (select distinct u.MaterialID,(Select c.CompanyName+'('+convert(varchar,a.Price)+');'  From  SH_MaterialPurveyCompany a   with (nolock) inner join CRM_PurveyCompany c   with (nolock) on c.ID=A.PurveyID  Where a.MaterialID=U.MaterialID FOR XML PATH('') ) As  CompanyName  from SH_MaterialPurveyCompany u   with (nolock) ) c on c.MaterialID=A.ID ";
            #endregion

            // "1=1" lets every caller fragment start with " and ..." whether or not other
            // conditions exist. A fragment therefore needs its own leading space and connective.
            strSql += " Where 1=1 ";
            // A null fragment adds no filter. The text is appended exactly as given, so it may
            // only refer to the aliases declared above (a, a1, a2, b, su, c).
            if (strWhere != null)
            {
                strSql += strWhere;
            }
            // The ORDER BY is always appended after the fragment, so a fragment must not add its
            // own ORDER BY or GROUP BY.
            strSql += " Order By A.MaterialCode ";
            DataTable dt = new DataTable();
            // No parameter list is passed, so all filtering comes from the literal text of
            // strWhere.
            DataSource.Query(strSql, null, dt);
            return dt;
        }

        /// <summary>
        /// 获取物料信息
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public DataTable QueryMaterial1(string strWhere)
        {
            #region 
            // Same shape as QueryMaterial(string), with two differences. There is no creator-name
            // join. The supplier derived table uses two separate TOP 1 lookups per material, so
            // CompanyName holds at most one "Name(price);" entry and PurveyID exposes one supplier
            // ID for the row. Materials without any SH_MaterialPurveyCompany row still appear,
            // with both columns null.
            string strSql = @" Select distinct a.*,CONVERT(VARCHAR(20),a.CreateDate,120) CreateDateTime,cast(a.AmountLow as float) AmountLowNoDec,a1.ParamValueName UnitName,a2.ParamValueName CostArithmeticName, 
 b.AncestorName AncestorClassName,b.ClassName,'' as MaterialLeftAmount,cast(a.AmountHigh as float) AmountHighNoDec, 
 case when a.IsDisable=1 then '停用' else '启用' end as DisableName ,
 case when a.IsCheck='0' then '未审核' when a.IsCheck='1' then '已审核' when a.IsCheck='2' then '审核中' else '未审核' end as CheckName,
 c.CompanyName,C.PurveyID From SH_Material a   with (nolock) 
 Left join System_ParamValue a1   with (nolock) on a.Unit=convert(varchar(20),a1.ParamValueID) and A1.ParamTypeID = 1060 
 Left join System_ParamValue a2   with (nolock) on a.CostArithmetic=convert(varchar(20),a2.ParamValueID) and A2.ParamTypeID = 3050
 Left Join SH_MaterialClass b   with (nolock) on a.MaterialClassID=b.ID 
 left join (select distinct (Select top 1  PurveyID From  SH_MaterialPurveyCompany a   with (nolock)
inner join CRM_PurveyCompany c   with (nolock) on c.ID=A.PurveyID  Where a.MaterialID=U.MaterialID )As  PurveyID,u.MaterialID,(Select top 1 c.CompanyName+'('+convert(varchar,a.Price)+');'  From  SH_MaterialPurveyCompany a   with (nolock) inner join CRM_PurveyCompany c   with (nolock) on c.ID=A.PurveyID  Where a.MaterialID=U.MaterialID FOR XML PATH('') ) As  CompanyName  from SH_MaterialPurveyCompany u   with (nolock) ) c on c.MaterialID=A.ID ";
            #endregion

            strSql += " Where 1=1 ";
            if (strWhere != null)
            {
                strSql += strWhere;
            }
            strSql += " Order By A.MaterialCode ";
            DataTable dt = new DataTable();
            // Runs without parameters, exactly like the first overload.
            DataSource.Query(strSql, null, dt);
            return dt;
        }

        /// <summary>
        /// 获取物料信息,价格根据供应商获取
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public DataTable QueryMaterialPurveyPrice(string strWhere, string DepartmentID)
        {
            // The department is bound as a parameter and not concatenated, so only strWhere below
            // is raw text.
            ParameterList paras = new ParameterList();
            paras.addParameter("@DepartmentID", SqlDbType.NVarChar, -1, PublicFuction.CNullToStr(DepartmentID));
            #region sql
            // First the script reads the department's BelongsCityID. If the department is missing
            // or has no city, the variable stays '', @MPurveyCompany stays empty, and the inner
            // join below removes every supplier row. Otherwise the recursive CTE climbs
            // System_Area from that city through ParentAreaCode, collecting the city and all its
            // ancestors. Suppliers whose comma-separated SupplyRangeID contains any of those
            // codes, or is empty, and that have at least one material price row go into
            // @MPurveyCompany. Example: city C with parent P gives {C, P}. A supplier with range
            // "P,Q" matches, because ",P," is found in ",P,Q,". The added commas stop a code from
            // matching inside a longer one.
            string strSql = @" DECLARE @BelongsCityID VARCHAR(20)='' 
 DECLARE @MPurveyCompany TABLE(ID BIGINT) 
 SELECT @BelongsCityID=ISNULL(BelongsCityID,'') FROM  System_Department WHERE DepartmentID=@DepartmentID 
 IF @BelongsCityID<>'' BEGIN
     WITH DEPTS AS(SELECT a.AreaCode,a.AreaName,a.ParentAreaCode FROM System_Area a   with (nolock) WHERE a.AreaCode = @BelongsCityID 
     UNION ALL SELECT b.AreaCode,b.AreaName,b.ParentAreaCode FROM System_Area b   with (nolock) , DEPTS c 
   WHERE b.AreaCode = c.ParentAreaCode)
   
     INSERT INTO @MPurveyCompany(ID) 
     select DISTINCT a.ID 
     from CRM_PurveyCompany A 
	 LEFT JOIN DEPTS B ON 1=1
     left join SH_MaterialPurveyCompany sh on sh.PurveyID=A.ID 
     WHERE (CHARINDEX(','+ B.AreaCode +',',','+ A.SupplyRangeID +',') > 0 OR ISNULL(A.SupplyRangeID,'')='') AND sh.ID IS NOT NULL 
 END 
 Select a.*,CONVERT(VARCHAR(20),a.CreateDate,120) CreateDateTime,cast(a.AmountLow as float) AmountLowNoDec,a1.ParamValueName UnitName,a2.ParamValueName CostArithmeticName, 
 b.AncestorName AncestorClassName,b.ClassName,'' as MaterialLeftAmount,cast(a.AmountHigh as float) AmountHighNoDec, 
 ISNULL(sh.Price,0) PurveyPrice,ISNULL(c.CompanyName,'') CompanyName,c.ID AS PurveyID,PurveyID
  From SH_Material a   with (nolock) 
 Left join System_ParamValue a1   with (nolock) on a.Unit=convert(varchar(20),a1.ParamValueID) and A1.ParamTypeID = 1060
 Left join System_ParamValue a2   with (nolock) on a.CostArithmetic=convert(varchar(20),a2.ParamValueID) and A2.ParamTypeID = 3050
 Left Join SH_MaterialClass b   with (nolock) on a.MaterialClassID=b.ID 
 Left Join (  
      SELECT * FROM ( 
         SELECT ROW_NUMBER() Over(partition  BY A.MaterialID Order By (CASE WHEN B.GroupName = '集采' THEN 1 WHEN  B.GroupName = '合供' THEN 2 ELSE 3 END ), 
         (CASE WHEN B.GroupName = '集采' THEN A.ID ELSE ISNULL(A.Price,0) END),A.ID) RowIndex, 
         A.* 
         FROM SH_MaterialPurveyCompany A   with (nolock) 
         left join CRM_PurveyCompany c   with (nolock) on c.ID=A.PurveyID  
         LEFT JOIN CRM_PurveyCompanyGroup B   with (nolock) ON C.GroupID = B.GroupID 
         INNER JOIN @MPurveyCompany D   ON A.PurveyID=D.ID   
        where convert(varchar(10),ISNULL(ExpiryDate,'1900-01-01'),120)='1900-01-01' or convert(varchar(10),ISNULL(ExpiryDate,GETDATE()),120)>=convert(varchar(10),GETDATE(),120)   )T 
 ) sh on sh.MaterialID=A.ID 
 left join CRM_PurveyCompany c   with (nolock) on c.ID=sh.PurveyID  
";
            #endregion

            // Requiring sh.MaterialID keeps only materials that have at least one eligible,
            // unexpired supplier price. With an empty supplier set, the result is an empty table.
            strSql += " Where 1=1 and sh.MaterialID is not null";
            if (strWhere != null)
            {
                strSql += strWhere;
            }
            strSql += " Order By A.MaterialCode ";
            DataTable dt = new DataTable();
            // Unlike the earlier overloads, this query needs paras because the script reads
            // @DepartmentID.
            DataSource.Query(strSql, paras, dt);
            return dt;
        }

        /// <summary>
        /// 根据明细id查询物料信息
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public DataTable QueryMaterialByIDs(string ids)
        {
            // The ID string is passed to the stored procedure as a single NVARCHAR(MAX) value
            // without null normalization. How it is split is up to SH_Material_GetByIDs.
            ParameterList paras = new ParameterList();
            paras.addParameter("@IDs", SqlDbType.NVarChar, -1, ids);
            DataTable dt = new DataTable();
            DataSource.RunProc("SH_Material_GetByIDs", paras, dt);
            return dt;
        }

        /// <summary>
        /// 获取物料信息
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public DataTable QueryMaterial(string strWhere,string StoreHouseID)
        {
            // Available stock is limited to one storehouse, which is why the storehouse is bound
            // as a parameter and not left to strWhere.
            ParameterList paras = new ParameterList();
            paras.addParameter("@StoreHouseID", SqlDbType.NVarChar, -1, PublicFuction.CNullToStr(StoreHouseID));
            // MaterialLeftAmount is the sum of Amount-FreezeAmount over the storehouse's balance
            // rows for each material. It goes through FLOAT so trailing zeros drop, and is wrapped
            // in brackets. Example: rows of 10 minus 2 frozen and 5.5 minus 0 give "[13.5]", and
            // no rows give "[0]". A row with a null FreezeAmount adds nothing, because its
            // difference is null and SUM skips nulls. The unit here is matched on ParamValue, not
            // on ParamValueID as in the first overloads.
            string strSql = @" Select a.*,a1.ParamValueName UnitName,
 b.AncestorName AncestorClassName,b.ClassName,'[' + CONVERT(VARCHAR,convert(FLOAT,ISNULL(c.MaterialLeftAmount,0))) + ']' as MaterialLeftAmount 
 From SH_Material a   with (nolock) 
 Left join System_ParamValue a1   with (nolock) on a.Unit=a1.ParamValue and A1.ParamTypeID = 1060
 Left Join SH_MaterialClass b   with (nolock) on a.MaterialClassID=b.ID 
 left join (SELECT SUM(Amount-FreezeAmount) AS MaterialLeftAmount,MaterialID,StoreHouseID FROM [SH_MaterialBalance]   with (nolock) WHERE StoreHouseID=@StoreHouseID GROUP BY [MaterialID],StoreHouseID) c on a.ID = c.MaterialID 
";

            // The line break after "1=1" separates the fixed text from the caller's fragment.
            strSql += " Where 1=1 \r\n";
            if (strWhere != null)
            {
                strSql += strWhere;
            }
            strSql += " Order By A.MaterialCode ";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, paras, dt);
            return dt;
        }


        /// <summary>
        /// 获取物料信息
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public DataTable QueryMaterial(string strWhere, string StoreHouseID,int showExist)
        {
            ParameterList paras = new ParameterList();
            paras.addParameter("@StoreHouseID", SqlDbType.NVarChar, -1, PublicFuction.CNullToStr(StoreHouseID));
            // The sh and cp supplier joins add no output columns. They exist so that strWhere can
            // filter on supplier fields. Because one material can have several supplier rows,
            // DISTINCT folds the resulting duplicates back to one row per material.
            string strSql = @" Select distinct a.*,a1.ParamValueName UnitName,
 b.AncestorName AncestorClassName,b.ClassName,'[' + CONVERT(VARCHAR,convert(FLOAT,ISNULL(c.MaterialLeftAmount,0))) + ']' as MaterialLeftAmount 
  From SH_Material a   with (nolock) 
 Left join System_ParamValue a1   with (nolock) on a.Unit=a1.ParamValue and A1.ParamTypeID = 1060
 Left Join SH_MaterialClass b  with (nolock)  on a.MaterialClassID=b.ID 
 left join SH_MaterialPurveyCompany sh   with (nolock) on sh.MaterialID=A.ID 
 left join CRM_PurveyCompany cp   with (nolock) on cp.ID=sh.PurveyID  
 left join (SELECT SUM(Amount-FreezeAmount) AS MaterialLeftAmount,MaterialID,StoreHouseID FROM [SH_MaterialBalance]   with (nolock) WHERE StoreHouseID=@StoreHouseID GROUP BY [MaterialID],StoreHouseID) c on a.ID = c.MaterialID 
";

            strSql += " Where 1=1 \r\n";
            // showExist equal to 1 keeps only materials with positive available stock in this
            // storehouse. Materials without balance rows have a null sum and are dropped too. Any
            // other value applies no stock filter.
            if (showExist == 1)
            {
                strSql += " and c.MaterialLeftAmount>0 \r\n";
            }
            if (strWhere != null)
            {
                strSql += strWhere;
            }
            strSql += " Order By A.MaterialCode ";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, paras, dt);
            return dt;
        }


        /// <summary>
        /// 获取物料信息
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public string QueryMaterialLeftAmount(string strWhere,string StoreHouseID)
        {
            ParameterList paras = new ParameterList();
            paras.addParameter("@StoreHouseID", SqlDbType.NVarChar, -1, PublicFuction.CNullToStr(StoreHouseID));
            // Only the first row's figure is returned. strWhere is expected to narrow the result
            // to one material, and if it matches several, the one with the lowest MaterialCode
            // wins. The value is cast to FLOAT, so 12.00 comes back as "12".
            string strSql = @" Select a.*,
 b.ClassName,CAST(ISNULL(c.MaterialLeftAmount,0) AS FLOAT) as MaterialLeftAmount 
 From SH_Material a   with (nolock) 
 Left Join SH_MaterialClass b   with (nolock) on a.MaterialClassID=b.ID 
 left join (SELECT SUM(Amount-FreezeAmount) AS MaterialLeftAmount,MaterialID,StoreHouseID FROM [SH_MaterialBalance]   with (nolock) WHERE StoreHouseID=@StoreHouseID GROUP BY [MaterialID],StoreHouseID) c on a.ID = c.MaterialID 
";

            strSql += " Where 1=1 \r\n";
            if (strWhere != null)
            {
                strSql += strWhere;
            }
            strSql += " Order By A.MaterialCode ";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, paras, dt);
            // "0" is returned only when no material matches. A matched material with no balance
            // gets 0 from ISNULL.
            if (dt != null && dt.Rows.Count > 0)
            {
                return dt.Rows[0]["MaterialLeftAmount"].ToString();
            }
            else
                return "0";
        }


        /// <summary>
        /// 获取物料信息
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public string QueryMaterialLeftAmountWithBatchNo(string strWhere, string StoreHouseID,string BatchNo)
        {
            ParameterList paras = new ParameterList();
            paras.addParameter("@StoreHouseID", SqlDbType.NVarChar, -1, PublicFuction.CNullToStr(StoreHouseID));
            paras.addParameter("@BatchNo", SqlDbType.NVarChar, -1, PublicFuction.CNullToStr(BatchNo));
            // The same per-storehouse sum, limited further to one batch. It is not cast to FLOAT,
            // so the string follows the stored column type and may show its decimal places.
            string strSql = @" Select a.*,
 b.ClassName,ISNULL(c.MaterialLeftAmount,0) as MaterialLeftAmount 
 From SH_Material a   with (nolock) 
 Left Join SH_MaterialClass b   with (nolock) on a.MaterialClassID=b.ID 
 left join (SELECT SUM(Amount-FreezeAmount) AS MaterialLeftAmount,MaterialID,StoreHouseID FROM [SH_MaterialBalance]   with (nolock) WHERE StoreHouseID=@StoreHouseID AND BatchNo=@BatchNo GROUP BY [MaterialID],StoreHouseID,BatchNo) c on a.ID = c.MaterialID 
";

            strSql += " Where 1=1 \r\n";
            if (strWhere != null)
            {
                strSql += strWhere;
            }
            strSql += " Order By A.MaterialCode ";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, paras, dt);
            // As in QueryMaterialLeftAmount, the first matching material's figure is returned, and
            // "0" when no material row matches.
            if (dt != null && dt.Rows.Count > 0)
            {
                return dt.Rows[0]["MaterialLeftAmount"].ToString();
            }
            else
                return "0";
        }


        /// <summary>
        /// 获取物料信息根据批次
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public DataTable QueryMaterialLeftWithBatchNo(string MaterialCode, string StoreHouseID, string BatchNo)
        {
            ParameterList paras = new ParameterList();
            paras.addParameter("@MaterialCode", SqlDbType.NVarChar, -1, PublicFuction.CNullToStr(MaterialCode));
            paras.addParameter("@StoreHouseID", SqlDbType.NVarChar, -1, PublicFuction.CNullToStr(StoreHouseID));
            paras.addParameter("@BatchNo", SqlDbType.NVarChar, -1, PublicFuction.CNullToStr(BatchNo));
            // Within one storehouse and batch, MaterialLeftAmount sums Amount minus FreezeAmount,
            // with a null freeze treated as 0. LeftBalance is the batch's total balance minus the
            // balance already on bill details with business flag 9005, 9006 or 9007 and isCheck 0
            // for the same batch, material code and storehouse. Example: balances totalling 300
            // and such details totalling 120 give LeftBalance 180. A material with no balance row
            // for the batch gets 0 stock and a null LeftBalance.
            string strSql = @" Select a.*,
 b.ClassName,ISNULL(c.MaterialLeftAmount,0) as MaterialLeftAmount,c.LeftBalance 
 From SH_Material a   with (nolock) 
 Left Join SH_MaterialClass b   with (nolock) on a.MaterialClassID=b.ID 
 left join (SELECT SUM(Amount-isnull(FreezeAmount,0)) AS MaterialLeftAmount,MaterialID,StoreHouseID, 
               isnull(sum(balance),0)-(select isnull(sum(balance),0) from SH_StoreHouseBillDetail a    with (nolock) 
               left join SH_StoreHouseBill b   with (nolock)  on a.storeHouseBillID=b.ID  left join SH_Material c   with (nolock) on a.MaterialID=c.ID  
            WHERE    a.BatchNo=@BatchNo    and c.MaterialCode=@MaterialCode  AND b.StoreHouseID=@StoreHouseID 
                   and b.businessFlag in(9005,9006,9007)  and b.isCheck=0		   )  
as LeftBalance 
FROM [SH_MaterialBalance]   with (nolock) WHERE StoreHouseID=@StoreHouseID AND BatchNo=@BatchNo GROUP BY [MaterialID],StoreHouseID,BatchNo) c on a.ID = c.MaterialID 
";

            strSql += " Where 1=1 \r\n";
            // The material is filtered through the bound @MaterialCode and not through a caller
            // fragment, so this method accepts no strWhere.
            strSql += " and a.MaterialCode=@MaterialCode";
            strSql += " Order By A.MaterialCode ";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, paras, dt);
            return dt;
        }


        /// <summary>
        /// 获取物料信息根据批次
        /// </summary>
        /// fromDetialID 是指出库明细回填到入库明细的 的ID
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public DataTable QueryMaterialLeftWithBatchNo2(string MaterialCode, string StoreHouseID, string BatchNo,string fromDetialID)
        {// fromDetialID 是指出库明细回填到入库明细的 的ID 
            // The detail-row path is used only when fromDetialID parses to a positive number and
            // at least one of code, storehouse or batch is empty. Example: "57" with an empty
            // BatchNo reads detail 57. "57" with all three filled, "0", or "abc" all fall back to
            // the batch query.
            long fromDetialIDInt = 0;
             if (long.TryParse(fromDetialID, out fromDetialIDInt))
             {
                 if (fromDetialIDInt > 0 && (string.IsNullOrEmpty(MaterialCode) || string.IsNullOrEmpty(StoreHouseID) || string.IsNullOrEmpty(BatchNo)))
                 {
                     // For a single detail row, MaterialLeftAmount is its Amount minus UseAmount
                     // plus RedAmount. UseAmount sums the details whose FromDetialID points to
                     // this row, in bills with the listed flags and IsCheck at most 2, where null
                     // counts as 0. RedAmount sums details in flag-9011 bills whose
                     // BackflushDetailId points to this row. Balance is worked out the same way.
                     // Example: Amount 100, used 30 and red 5 give 75. The result carries no
                     // material columns, so callers that may take either path can rely only on
                     // MaterialLeftAmount and LeftBalance.
                     string queryUseSql = @" select Amount,balance,isnull(b.UseAmount,0) as UseAmount,isnull(b.UseBalance,0) as UseBalance,
Amount-isnull(b.UseAmount,0)+ISNULL(RedAmount,0)  as MaterialLeftAmount,  
balance-isnull(b.UseBalance,0)+ISNULL(RedBalance,0) as LeftBalance 
 from SH_StoreHouseBillDetail	a	  with (nolock)  
 left join (    
    select sum(m.Amount) RedAmount,sum(m.Balance) RedBalance,m.BackflushDetailId from SH_StoreHouseBillDetail m   with (nolock) 
       join SH_StoreHouseBill n   with (nolock) on m.StoreHouseBillID=n.ID 
    where n.BusinessFlag in ('9011')--红字入库的（去抵消）
    group by BackflushDetailId ) a2 on a.ID=a2.BackflushDetailId
    left join (---出库 
               select isnull(sum(Amount),0) as UseAmount,isnull(sum(Balance),0) as UseBalance,FromDetialID 
               from SH_StoreHouseBillDetail  with (nolock)  where FromDetialID=" + fromDetialID + @" 
                   and storeHouseBillID In(select ID from SH_StoreHouseBill   with (nolock) where businessFlag in(9005,9006,9007,9008,9010,9016,9017)  
              and isnull(IsCheck,0)<=2  ) group by FromDetialID 
             ) b  on  a.ID=b.FromDetialID 
   where  a.ID=" + fromDetialID + @" 
";

                     DataTable dtRet = new DataTable();
                     // An unknown detail ID gives an empty table, not a zero row.
                     DataSource.Query(queryUseSql, null, dtRet);
                     return dtRet;
                 }
                 else
                 {
                     return QueryMaterialLeftWithBatchNo(MaterialCode, StoreHouseID, BatchNo);
                 }
             }
             else
             {
                 return QueryMaterialLeftWithBatchNo(MaterialCode, StoreHouseID, BatchNo);
             }
            
            
        }

        /// <summary>
        /// Returns true if any material already has this code, whatever its ID. The first add
        /// overload uses it to reject duplicates with -3. The update methods do not call it.
        /// </summary>
        private bool IsExistBillNo(string MaterialCode)
        {
            ParameterList paras = new ParameterList();
            paras.addParameter("@MaterialCode", SqlDbType.NVarChar, -1, PublicFuction.CNullToStr(MaterialCode));
            string strSql = @"SELECT 1 FROM SH_Material A  with (nolock)  WHERE  A.MaterialCode=@MaterialCode " + "\n";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, paras, dt);

            if (dt.Rows.Count > 0)
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// An empty barcode is never treated as a conflict, so any number of materials may leave it
        /// blank. ID excludes the row being edited, so an update can keep its own barcode; the add
        /// methods pass "" here.
        /// </summary>
        private bool IsExistBarCode(string MaterialBarCode,string ID)
        {
            if (MaterialBarCode != "")
            {
                ParameterList paras = new ParameterList();
                paras.addParameter("@MaterialBarCode", SqlDbType.NVarChar, -1, PublicFuction.CNullToStr(MaterialBarCode));
                paras.addParameter("@ID", SqlDbType.NVarChar, -1, PublicFuction.CNullToStr(ID));
                string strSql = @"SELECT 1 FROM SH_Material A  with (nolock)  WHERE  A.MaterialBarCode=@MaterialBarCode and A.ID <> @ID " + "\n";
                DataTable dt = new DataTable();
                DataSource.Query(strSql, paras, dt);

                if (dt.Rows.Count > 0)
                {
                    return true;
                }
            }
            return false;
        }

        public static string GetNewMaterialCode(string MaterialClassID)
        {
            ParameterList paras = new ParameterList();
            // The class ID text is bound as a BigInt, so it has to be a valid integer string for
            // the query to run.
            paras.addParameter("@MaterialClassID", SqlDbType.BigInt, 8, MaterialClassID);
            string strSql = @"declare @Prefix varchar(50),@Length int,@MaxMaterialCodeID BIGINT " + "\n";
            strSql += @" select @Prefix=Prefix,@Length=Length from System_CodeRole WITH(NOLOCK) where CodeTypeID = '305015' " + "\n ";
            strSql += @" SELECT @Prefix=ISNULL(@Prefix,'') ";
            strSql += @" if @Length is null set @Length=4 ";
            strSql += " declare @Code nvarchar(50) " +
            @" select @Code=b.Code from SH_MaterialClass b with (nolock) where b.ID=@MaterialClassID " +
            @" set @Code=ISNULL(@Code,'0000') " +
            @" SELECT @MaxMaterialCodeID=MAX(convert(bigint,REVERSE(SUBSTRING(REVERSE(A.MaterialCode),1,CHARINDEX(@Prefix,REVERSE(A.MaterialCode)) - 1))))   FROM SH_Material a with (nolock) where a.MaterialClassID=@MaterialClassID and charindex(@Prefix,A.MaterialCode)>0   and ISNUMERIC(REVERSE(SUBSTRING(REVERSE(A.MaterialCode),1,CHARINDEX(@Prefix,REVERSE(A.MaterialCode)) - 1)))>0 " +
            @" SELECT @Code+ @Prefix + right('0000000000'+ CONVERT(varchar(10),(isnull(@MaxMaterialCodeID,0)+1)),@Length) as  MaxMaterialCode";

            DataTable dt = new DataTable();
            DataSource.Query(strSql, paras, dt);
            // The literal fallback applies only when the script returns no row or a null code.
            if (dt.Rows.Count > 0 && !(dt.Rows[0]["MaxMaterialCode"] is System.DBNull))
            {
                return dt.Rows[0]["MaxMaterialCode"].ToString();
            }
            else
            {
                return "0000.0001";
            }
        }

        /// <summary>
        /// The checks run in order, barcode first and then code, and either one returns before any
        /// parameter is added, so a rejected call leaves Parameters untouched. Null or empty
        /// optional text fields become null parameters. AmountLow defaults to "0". Package and
        /// MinOrder are left out entirely when empty, and Remark only when null. The return value
        /// is whatever submit reports for the insert.
        /// </summary>
        public int add(string MaterialCode, bool IsManuCode, string MaterialName, string MaterialClassID,
            string Spec, string Unit, string CostArithmetic, string RefPrice, string MaterialType,
            string CreateUserID, 
            string UpdateUserID, string Remark, string AmountLow,string MaterialBarCode,string FileID,string brand,string package,string minorder)
        {
            // "" as the ID means no row is excluded from the barcode check.
            if (IsExistBarCode(MaterialBarCode, "") == true)
            {
                return -1000;
            }

            if (IsExistBillNo(MaterialCode))
            {
                return -3;
            }
                
                Parameters.addParameter("@MaterialCode", MaterialCode);
                Parameters.addParameter("@MaterialName", MaterialName);
                Parameters.addParameter("@MaterialClassID", MaterialClassID);
                if (Spec != null && !Spec.Equals(""))
                {
                    Parameters.addParameter("@Spec", Spec);
                }
                else
                {
                    Parameters.addParameter("@Spec", null);
                }
                if (Unit != null && !Unit.Equals(""))
                {
                    Parameters.addParameter("@Unit", Unit);
                }
                else
                {
                    Parameters.addParameter("@Unit", null);
                }
                if (CostArithmetic != null && !CostArithmetic.Equals(""))
                {
                    Parameters.addParameter("@CostArithmetic", CostArithmetic);
                }
                else
                {
                    Parameters.addParameter("@CostArithmetic", null);
                }
                if (MaterialType != null && !MaterialType.Equals(""))
                {
                    Parameters.addParameter("@MaterialType", MaterialType);
                }
                else
                {
                    Parameters.addParameter("@MaterialType", null);
                }
                if (RefPrice != null && !RefPrice.Equals(""))
                {
                    Parameters.addParameter("@RefPrice", RefPrice);
                }
                else
                {
                    Parameters.addParameter("@RefPrice", null);
                }
                if (!string.IsNullOrEmpty(AmountLow))
                {
                    Parameters.addParameter("@AmountLow", AmountLow);
                }
                else
                {
                    Parameters.addParameter("@AmountLow", "0");
                }
                if (!string.IsNullOrEmpty(package))
                {
                    Parameters.addParameter("@Package", package);
                }
                if (!string.IsNullOrEmpty(minorder))
                {
                    Parameters.addParameter("@MinOrder", minorder);
                }
                
                Parameters.addParameter("@CreateUserID", CreateUserID);
                Parameters.addParameter("@UpdateUserID", UpdateUserID);
                Parameters.addParameter("@MaterialBarCode",MaterialBarCode);
                Parameters.addParameter("@FileID", FileID);
                Parameters.addParameter("@Brand", brand);
                if (Remark != null) Parameters.addParameter("@Remark", Remark);
                // The string fields and the parsed conditions are all carried by the inherited
                // Parameters, which submit consumes for the insert.
                return submit(OperatorType.Add, LoggerType.Add);
           
        }

        /// <summary>
        /// Only barcode uniqueness is checked, with the material's own ID excluded. The material
        /// code is not checked against other rows here, so a changed code can duplicate an existing
        /// one. Field handling matches add, with UpdateDate passed in by the caller.
        /// </summary>
        public int update(string ID, string MaterialCode, string MaterialName, string MaterialClassID, 
            string Spec, string Unit, string CostArithmetic, string RefPrice,string MaterialType,
            string UpdateUserID, string UpdateDate, string Remark, string AmountLow, 
            string MaterialBarCode,string FileID,string Brand,string package,string minorder)
        {
            if (IsExistBarCode(MaterialBarCode, ID) == true)
            {
                return -1000;
            }
                Parameters.addParameter("@MaterialCode", MaterialCode);
                Parameters.addParameter("@MaterialName", MaterialName);
                Parameters.addParameter("@MaterialClassID", MaterialClassID);
                if (Spec != null && !Spec.Equals(""))
                {
                    Parameters.addParameter("@Spec", Spec);
                }
                else
                {
                    Parameters.addParameter("@Spec", null);
                }
                if (Unit != null && !Unit.Equals(""))
                {
                    Parameters.addParameter("@Unit", Unit);
                }
                else
                {
                    Parameters.addParameter("@Unit", null);
                }
                if (CostArithmetic != null && !CostArithmetic.Equals(""))
                {
                    Parameters.addParameter("@CostArithmetic", CostArithmetic);
                }
                else
                {
                    Parameters.addParameter("@CostArithmetic", null);
                }
                if (MaterialType != null && !MaterialType.Equals(""))
                {
                    Parameters.addParameter("@MaterialType", MaterialType);
                }
                else
                {
                    Parameters.addParameter("@MaterialType", null);
                }
                if (RefPrice != null && !RefPrice.Equals(""))
                {
                    Parameters.addParameter("@RefPrice", RefPrice);
                }
                else
                {
                    Parameters.addParameter("@RefPrice", null);
                }
                if (!string.IsNullOrEmpty(AmountLow))
                {
                    Parameters.addParameter("@AmountLow", AmountLow);
                }
                else
                {
                    Parameters.addParameter("@AmountLow", "0");
                }
                if (!string.IsNullOrEmpty(package))
                {
                    Parameters.addParameter("@Package", package);
                }
                if (!string.IsNullOrEmpty(minorder))
                {
                    Parameters.addParameter("@MinOrder", minorder);
                }
                Parameters.addParameter("@UpdateUserID", UpdateUserID);
                Parameters.addParameter("@UpdateDate", UpdateDate);
                Parameters.addParameter("@MaterialBarCode", MaterialBarCode);
                Parameters.addParameter("@FileID", FileID);
                Parameters.addParameter("@Brand", Brand);
                if (Remark != null) Parameters.addParameter("@Remark", Remark);
                long idValue;
                // An ID that does not parse leaves idValue at 0, so the edit is limited to "ID=0".
                // The condition is built from the parsed number, not the raw text.
                long.TryParse(PublicFuction.CNullToStr(ID).Trim(), out idValue);
                Parameters.addConditions("AND", "ID=" + idValue.ToString());
                return submit(OperatorType.Edit, LoggerType.Add);
           
        }

        /// <summary>
        /// Deletes a comma-separated list of IDs and returns how many rows were actually removed.
        /// </summary>
        public int delete(string ID)
        {
            ParameterList paras = new ParameterList();
            string idList = "";
            int index = 0;
            // Entries that do not parse as numbers are skipped, and each valid one gets its own
            // BigInt parameter. Example: "5, x,9" binds @ID0=5 and @ID1=9, and idList becomes
            // "@ID0,@ID1".
            foreach (string item in PublicFuction.CNullToStr(ID).Split(','))
            {
                long idValue;
                if (!long.TryParse(item.Trim(), out idValue))
                {
                    continue;
                }
                paras.addParameter("@ID" + index, SqlDbType.BigInt, 8, idValue.ToString());
                idList += (index > 0 ? "," : "") + "@ID" + index;
                index++;
            }
            // With no valid ID the database is never contacted and 0 is returned.
            if (index == 0)
            {
                return 0;
            }

            #region 删除数据
            // The rows are counted before and after the DELETE, and the script returns the
            // difference. A repeated ID such as "5,5" matches one row, so it counts once, and rows
            // that could not be deleted are not counted.
            string strSql = @" declare @count int " +
            " Select @count= Count(*) From SH_Material   with (nolock) Where ID IN( " + idList + @") " +
            @" Delete SH_Material Where  ID IN( " + idList + @") 
 ";
            strSql += " Select @count=@count-Count(*)  From SH_Material Where ID IN( " + idList + @")" + "\n";
            strSql += " SELECT @count";

            #endregion

            DataTable dt = new DataTable();
            DataSource.Query(strSql, paras, dt);
            // The script always ends with SELECT @count, so one row is expected here.
            return BelleRia.Base.PublicFuction.CNullToInt(dt.Rows[0][0]);

        }


        public string QueryMaterialLeftAmountByApply(string strWhere, string deparmentID)
        {
            ParameterList paras = new ParameterList();
            paras.addParameter("@DepartmentID", SqlDbType.NVarChar, -1, PublicFuction.CNullToStr(deparmentID));
            string strSql = @" Select a.*,
 b.ClassName,CAST(ISNULL(c.MaterialLeftAmount,0) AS FLOAT) as MaterialLeftAmount 
 From SH_Material a   with (nolock) 
 Left Join SH_MaterialClass b   with (nolock) on a.MaterialClassID=b.ID 
 left join ( 
     SELECT SUM(Amount-FreezeAmount) AS MaterialLeftAmount,MaterialID FROM SH_MaterialBalance d   with (nolock) 
     LEFT JOIN dbo.SH_StoreHouse e ON d.StoreHouseID = e.ID  
     WHERE e.DepartmentID IN (@DepartmentID)  
     GROUP BY d.MaterialID 
  ) c on a.ID = c.MaterialID 
";

            strSql += " Where 1=1 \r\n";
            if (strWhere != null)
            {
                strSql += strWhere;
            }
            strSql += " Order By A.MaterialCode ";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, paras, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                return dt.Rows[0]["MaterialLeftAmount"].ToString();
            }
            else
                return "0";
        }


        /// <summary>
        /// 演示版本（有采购供应商）新增物料
        /// </summary>
        public int add(string MaterialCode, bool IsManuCode, string MaterialName, string MaterialClassID,
           string Spec, string Unit, string CostArithmetic, string RefPrice, string MaterialType,
           string CreateUserID,
           string UpdateUserID, string Remark, string AmountLow, string MaterialBarCode, string FileID, string brand, string package, string minorder, string[] PurveyPrice, string AmountHigh, string IsDisable)
        {
            // This overload writes the material and its supplier prices with one direct SQL
            // script, not through submit.
            int intR = 0;
            #region 校验
            if (IsExistBarCode(MaterialBarCode, "") == true)
            {
                return -1000;
            }

            if (IsExistBillNo(MaterialCode))
            {
                return -3;
            }
            #endregion

            // A blank barcode is replaced by the material code. This happens after the barcode
            // check, which ran on the blank value.
            if (string.IsNullOrEmpty(MaterialBarCode))
            {
                MaterialBarCode = MaterialCode;
            }

            #region 参数设置 是否自动上架
            string AutoDockStockAfterCheck = "";
            // System parameter "3050201535" is read with a default of "1". A value of 1 makes the
            // insert store 0 in ischeck, and any other value stores 1.
            if (PublicFuction.CNullToInt(new BelleRia.Ado.SystemParamValue().getParamValue("3050201535", "1")) == 1)
            {
                AutoDockStockAfterCheck = "0";
            }
            else
            {
                AutoDockStockAfterCheck = "1";
            }

            #endregion

            // Every field is bound as NVARCHAR(MAX) after null normalization. AmountLow and
            // AmountHigh default to "0", and SQL Server converts the values to the column types
            // when inserting.
            ParameterList paras = new ParameterList();
            paras.addParameter("@MaterialCode", SqlDbType.NVarChar, -1, PublicFuction.CNullToStr(MaterialCode));
            paras.addParameter("@MaterialName", SqlDbType.NVarChar, -1, PublicFuction.CNullToStr(MaterialName));
            paras.addParameter("@MaterialClassID", SqlDbType.NVarChar, -1, PublicFuction.CNullToStr(MaterialClassID));
            paras.addParameter("@Spec", SqlDbType.NVarChar, -1, PublicFuction.CNullToStr(Spec));
            paras.addParameter("@Unit", SqlDbType.NVarChar, -1, PublicFuction.CNullToStr(Unit));
            paras.addParameter("@CostArithmetic", SqlDbType.NVarChar, -1, PublicFuction.CNullToStr(CostArithmetic));
            paras.addParameter("@RefPrice", SqlDbType.NVarChar, -1, PublicFuction.CNullToStr(RefPrice));
            paras.addParameter("@CreateUserID", SqlDbType.NVarChar, -1, PublicFuction.CNullToStr(CreateUserID));
            paras.addParameter("@UpdateUserID", SqlDbType.NVarChar, -1, PublicFuction.CNullToStr(UpdateUserID));
            paras.addParameter("@Remark", SqlDbType.NVarChar, -1, PublicFuction.CNullToStr(Remark));
            paras.addParameter("@AmountLow", SqlDbType.NVarChar, -1, string.IsNullOrEmpty(AmountLow) ? "0" : AmountLow);
            paras.addParameter("@MaterialType", SqlDbType.NVarChar, -1, PublicFuction.CNullToStr(MaterialType));
            paras.addParameter("@MaterialBarCode", SqlDbType.NVarChar, -1, PublicFuction.CNullToStr(MaterialBarCode));
            paras.addParameter("@FileID", SqlDbType.NVarChar, -1, PublicFuction.CNullToStr(FileID));
            paras.addParameter("@Brand", SqlDbType.NVarChar, -1, PublicFuction.CNullToStr(brand));
            paras.addParameter("@Package", SqlDbType.NVarChar, -1, PublicFuction.CNullToStr(package));
            paras.addParameter("@MinOrder", SqlDbType.NVarChar, -1, PublicFuction.CNullToStr(minorder));
            paras.addParameter("@AmountHigh", SqlDbType.NVarChar, -1, string.IsNullOrEmpty(AmountHigh) ? "0" : AmountHigh);
            paras.addParameter("@IsDisable", SqlDbType.NVarChar, -1, PublicFuction.CNullToStr(IsDisable));

            string strSql = "";
            #region sql
            // The ischeck value is placed straight into VALUES, but it can only be one of the two
            // literals set above.
            strSql +=
        @"INSERT INTO dbo.SH_Material( MaterialCode ,MaterialName ,MaterialClassID ,Spec ,Unit ,CostArithmetic ,RefPrice ,
                      CreateUserID ,UpdateUserID ,Remark ,AmountLow ,MaterialType ,
                      MaterialBarCode ,FileID ,Brand ,Package ,MinOrder,AmountHigh,IsDisable,ischeck) 
                    VALUES(@MaterialCode,@MaterialName,@MaterialClassID,@Spec,@Unit,@CostArithmetic,@RefPrice,@CreateUserID,@UpdateUserID,@Remark,@AmountLow,@MaterialType,@MaterialBarCode,@FileID,@Brand,@Package,@MinOrder,@AmountHigh,@IsDisable," + AutoDockStockAfterCheck + @") " + "\n";


            //material id
            strSql += "declare @MaterialID bigint \r\n";

            //供应商
            string strDtl = "";
            // Each entry is "supplierID&expiry&price". The expiry is normalized to yyyy-MM-dd, and
            // each entry binds its own indexed parameters. Example: entry 0 with "12&…&8.5" binds
            // @PurveyID0="12" and @Price0="8.5". An entry with fewer than three parts throws
            // before the script is sent.
            if (PurveyPrice != null)
            {
                // The new ID is found again by material code. This depends on the code being
                // unique, which IsExistBillNo enforced above. When PurveyPrice is null,
                // @MaterialID is declared but never set.
                strDtl += @" SELECT @MaterialID=ID FROM Sh_Material WHERE MaterialCode=@MaterialCode";
                int index = 0;
                foreach (string info in PurveyPrice)
                {
                    string Purveyid = info.Split('&')[0];
                    string ExpiryDate = PublicFuction.CNullToDate(info.Split('&')[1], "yyyy-MM-dd");
                    string price = info.Split('&')[2];
                    paras.addParameter("@PurveyID" + index, SqlDbType.NVarChar, -1, PublicFuction.CNullToStr(Purveyid));
                    paras.addParameter("@Price" + index, SqlDbType.NVarChar, -1, PublicFuction.CNullToStr(price));
                    paras.addParameter("@ExpiryDate" + index, SqlDbType.NVarChar, -1, PublicFuction.CNullToStr(ExpiryDate));
                    strDtl += " INSERT INTO SH_MaterialPurveyCompany(PurveyID,MaterialID,Price,ExpiryDate)  VALUES(@PurveyID" + index + ",@MaterialID,@Price" + index + ",@ExpiryDate" + index + ")";
                    index++;
                }
            }
            strSql += strDtl;
            #endregion

            // XACT_ABORT with an explicit transaction means that any failing statement, such as a
            // bad price conversion, rolls back the material insert along with the supplier rows.
            strSql = "SET XACT_ABORT ON " + "\r\n" + "BEGIN TRANSACTION " + "\r\n"
                       + strSql + @" " + "\r\nCOMMIT TRANSACTION";

                // Only the Code of the execution result is returned to the caller.
                intR = DataSource.Execute(strSql, paras).Code;
            return intR;
        }


        /// <summary>
        /// 演示版本（有采购供应商）修改物料
        /// </summary>
        public int Update(string ID, string MaterialCode, bool IsManuCode, string MaterialName, string MaterialClassID,
            string Spec, string Unit, string CostArithmetic, string RefPrice, string MaterialType,
            string CreateUserID,
            string UpdateUserID, string Remark, string AmountLow, string MaterialBarCode, string FileID, string brand, string package, string minorder, string[] PurveyPrice, string AmountHigh, string IsDisable)
        {
            // Only the barcode is checked, with this ID excluded. Each field is overwritten,
            // CreateUserID included. The supplier list is replaced as a whole, not merged.
            int intR = 0;

            #region 校验
            if (IsExistBarCode(MaterialBarCode, ID) == true)
            {
                return -1000;
            }
            #endregion

            if (string.IsNullOrEmpty(MaterialBarCode))
            {
                MaterialBarCode = MaterialCode;
            }

            ParameterList paras = new ParameterList();
            paras.addParameter("@ID", SqlDbType.NVarChar, -1, PublicFuction.CNullToStr(ID));
            paras.addParameter("@MaterialCode", SqlDbType.NVarChar, -1, PublicFuction.CNullToStr(MaterialCode));
            paras.addParameter("@MaterialName", SqlDbType.NVarChar, -1, PublicFuction.CNullToStr(MaterialName));
            paras.addParameter("@MaterialClassID", SqlDbType.NVarChar, -1, PublicFuction.CNullToStr(MaterialClassID));
            paras.addParameter("@Spec", SqlDbType.NVarChar, -1, PublicFuction.CNullToStr(Spec));
            paras.addParameter("@Unit", SqlDbType.NVarChar, -1, PublicFuction.CNullToStr(Unit));
            paras.addParameter("@CostArithmetic", SqlDbType.NVarChar, -1, PublicFuction.CNullToStr(CostArithmetic));
            paras.addParameter("@RefPrice", SqlDbType.NVarChar, -1, PublicFuction.CNullToStr(RefPrice));
            paras.addParameter("@CreateUserID", SqlDbType.NVarChar, -1, PublicFuction.CNullToStr(CreateUserID));
            paras.addParameter("@UpdateUserID", SqlDbType.NVarChar, -1, PublicFuction.CNullToStr(UpdateUserID));
            paras.addParameter("@Remark", SqlDbType.NVarChar, -1, PublicFuction.CNullToStr(Remark));
            paras.addParameter("@AmountLow", SqlDbType.NVarChar, -1, string.IsNullOrEmpty(AmountLow) ? "0" : AmountLow);
            paras.addParameter("@MaterialType", SqlDbType.NVarChar, -1, PublicFuction.CNullToStr(MaterialType));
            paras.addParameter("@MaterialBarCode", SqlDbType.NVarChar, -1, PublicFuction.CNullToStr(MaterialBarCode));
            paras.addParameter("@FileID", SqlDbType.NVarChar, -1, PublicFuction.CNullToStr(FileID));
            paras.addParameter("@Brand", SqlDbType.NVarChar, -1, PublicFuction.CNullToStr(brand));
            paras.addParameter("@Package", SqlDbType.NVarChar, -1, PublicFuction.CNullToStr(package));
            paras.addParameter("@MinOrder", SqlDbType.NVarChar, -1, PublicFuction.CNullToStr(minorder));
            paras.addParameter("@AmountHigh", SqlDbType.NVarChar, -1, string.IsNullOrEmpty(AmountHigh) ? "0" : AmountHigh);
            paras.addParameter("@IsDisable", SqlDbType.NVarChar, -1, PublicFuction.CNullToStr(IsDisable));

            #region sql
            // UpdateDate is written as text from the application server's clock, not from the
            // database clock.
            string strSql = @"Update SH_Material set MaterialCode=@MaterialCode,MaterialName=@MaterialName,MaterialClassID=@MaterialClassID,Spec=@Spec,Unit=@Unit,CostArithmetic=@CostArithmetic,RefPrice=@RefPrice,CreateUserID=@CreateUserID,UpdateUserID=@UpdateUserID,UpdateDate='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + @"',Remark=@Remark,AmountLow=@AmountLow,MaterialType=@MaterialType"
                         + @",MaterialBarCode=@MaterialBarCode,FileID=@FileID,Brand=@Brand,Package=@Package,MinOrder=@MinOrder,AmountHigh=@AmountHigh, IsDisable=@IsDisable  where ID=@ID";

            //供应商
            strSql += " DELETE FROM SH_MaterialPurveyCompany WHERE MaterialID = @ID \r\n";
            // The supplier rows are deleted and then inserted again from the array. A null or
            // empty array therefore leaves the material with no supplier prices. Entry format and
            // parameters match the add overload, except that rows link to @ID directly.
            string strDtl = "";

            if (PurveyPrice != null)
            {
                int index = 0;
                foreach (string info in PurveyPrice)
                {
                    string Purveyid = info.Split('&')[0];
                    string ExpiryDate = PublicFuction.CNullToDate(info.Split('&')[1], "yyyy-MM-dd");
                    string price = info.Split('&')[2];
                    paras.addParameter("@PurveyID" + index, SqlDbType.NVarChar, -1, PublicFuction.CNullToStr(Purveyid));
                    paras.addParameter("@Price" + index, SqlDbType.NVarChar, -1, PublicFuction.CNullToStr(price));
                    paras.addParameter("@ExpiryDate" + index, SqlDbType.NVarChar, -1, PublicFuction.CNullToStr(ExpiryDate));
                    strDtl += " INSERT INTO SH_MaterialPurveyCompany(PurveyID,MaterialID,Price,ExpiryDate)  VALUES(@PurveyID" + index + ",@ID,@Price" + index + ",@ExpiryDate" + index + ")";
                    index++;
                }
            }
            strSql += strDtl;
            #endregion

            // The material update, the delete and the inserts commit together or roll back
            // together.
            strSql = "SET XACT_ABORT ON " + "\r\n" + "BEGIN TRANSACTION " + "\r\n"
                       + strSql + @" " + "\r\nCOMMIT TRANSACTION";
                intR = DataSource.Execute(strSql, paras).Code;
            return intR;
        }

        /// <summary>
        /// 获取物料供应商信息
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public DataTable QueryMaterialPurvey(string strWhere)
        {

            // Lists supplier price rows with the supplier name and material code. strWhere filters
            // on the aliases a, b and c, and the rows are ordered by material code.
            string strSql = @" Select a.*,b.CompanyName as PurveyCompanyName,c.MaterialCode 
 From SH_MaterialPurveyCompany a   with (nolock) 
 left join CRM_PurveyCompany b   with (nolock) on b.ID = a.PurveyID 
 left join SH_Material c   with (nolock) on a.MaterialID = c.ID 
";

            strSql += " Where 1=1 \r\n";
            if (strWhere != null)
            {
                strSql += strWhere;
            }
            strSql += " Order By c.MaterialCode ";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            return dt;
        }

        /// <summary>
        /// Returns one material's price from the supplier with the given company name, as a
        /// decimal(18,2) string. When IsDepCity is "1" and no such supplier row exists, the price
        /// is 0. Otherwise it falls back to the material's RefPrice. An unknown code returns "0". A
        /// null RefPrice gives an empty string, because DBNull converts to "". If several rows
        /// match, the first one is used.
        /// </summary>
        public string QueryMaterialPurveyPrice(string MaterialCode, string CompanyName,string IsDepCity)
        {
            ParameterList paras = new ParameterList();
            paras.addParameter("@CompanyName", SqlDbType.NVarChar, -1, PublicFuction.CNullToStr(CompanyName));
            paras.addParameter("@MaterialCode", SqlDbType.NVarChar, -1, PublicFuction.CNullToStr(MaterialCode));
            string sql = "";
            if (IsDepCity == "1")
            {//部门的城市属性是否生效
                sql = @" Select a.*,d.CompanyName as PurveyCompanyName,  cast(case when isnull(d.ID,0) > 0 then d.Price else 0 end as decimal(18,2)) As Price " + @"
 From SH_Material  a   with (nolock) 
 left join ( 
         SELECT c.*,b.CompanyName FROM SH_MaterialPurveyCompany c  with (nolock)  
         left join CRM_PurveyCompany b   with (nolock) on b.ID = C.PurveyID " + @"
         WHERE B.CompanyName = @CompanyName)d ON d.MaterialID = A.ID  
 where 1=1 and A.MaterialCode = @MaterialCode ";
            }
            else
            {
                sql = @" Select a.*,d.CompanyName as PurveyCompanyName,  cast(case when isnull(d.ID,0) > 0 then d.Price else A.RefPrice end as decimal(18,2)) As Price " + @"
 From SH_Material  a   with (nolock) 
 left join ( 
         SELECT c.*,b.CompanyName FROM SH_MaterialPurveyCompany c   with (nolock) 
         left join CRM_PurveyCompany b   with (nolock) on b.ID = C.PurveyID " + @"
         WHERE B.CompanyName = @CompanyName)d ON d.MaterialID = A.ID  
 where 1=1 and A.MaterialCode = @MaterialCode ";
            }
            sql += " Order By a.MaterialCode ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, paras, dt);
            string s = "0";
            if (dt.Rows.Count > 0)
            {
                s = dt.Rows[0]["price"].ToString();
            }
            return s;
        }


        /// <summary>
        /// 查询物料当前库存
        /// </summary>
        /// <param name="MaterialID"></param>
        /// <returns></returns>
        public string QueryMaterialLeftAmount(string MaterialID)
        {
            // Sums available stock for the material over every storehouse. An aggregate without
            // GROUP BY always gives exactly one row. When there are no balance rows, that row
            // holds NULL and the result is whatever CNullToStr makes of it.
            ParameterList paras = new ParameterList();
            paras.addParameter("@MaterialID", SqlDbType.NVarChar, -1, PublicFuction.CNullToStr(MaterialID));
            string sql = " SELECT SUM(Amount-FreezeAmount) AS MaterialLeftAmount FROM [SH_MaterialBalance]   with (nolock)  where MaterialID=@MaterialID";
            DataTable dt = new DataTable();
            DataSource.Query(sql, paras, dt);
            if (dt.Rows.Count > 0)
            {
                return PublicFuction.CNullToStr(dt.Rows[0][0]);
            }
            else
                return "0";
 
        }

        /// <summary>
        /// 验证物料是否有在库房
        /// </summary>
        /// <param name="MaterialID"></param>
        /// <returns></returns>
        public string QueryStoreHouseBillOut(string MaterialID)
        {
            // Returns the BillNo of the first unchecked bill (IsCheck=0) with one of the listed
            // business flags that contains this material, or "" when there is none. Callers can
            // treat a non-empty result as a block.
            ParameterList paras = new ParameterList();
            paras.addParameter("@MaterialID", SqlDbType.NVarChar, -1, PublicFuction.CNullToStr(MaterialID));
            string sql = @" select a.BillNo from  SH_StoreHouseBillDetail d   with (nolock) ,  SH_StoreHouseBill a   with (nolock) where d.StoreHouseBillID=a.ID  and  d.MaterialID=@MaterialID  and a.IsCheck=0 
   and  (a.BusinessFlag='9001' OR a.BusinessFlag='9002' OR a.BusinessFlag='9003' 
   OR a.BusinessFlag='9004' OR a.BusinessFlag='9011' OR a.BusinessFlag='9012' 
   OR a.BusinessFlag='9020' OR a.BusinessFlag='9021' ) ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, paras, dt);
            if (dt.Rows.Count > 0)
            {
                return PublicFuction.CNullToStr(dt.Rows[0][0]);
            }
            else
                return "";

        }

        /// <summary>
        /// Makes sure upload/BarCode/Material exists under the application base folder, translating
        /// the URL-style path to backslashes. It then encodes the barcode text as a Code 128 image
        /// and saves it as "&lt;barcode&gt;.jpg". The barcode text is returned, not the path, so
        /// callers build the client URL from the same folder and name.
        /// </summary>
        public string GenerateMaterialQRCode(string materialBarCode)
        {
            string clientDirectory = "/upload/BarCode/Material/";
            string serverDirectory = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + clientDirectory.Replace("/", "\\");
            DirectoryInfo dirInfo = new DirectoryInfo(serverDirectory);
            if (!dirInfo.Exists)
            {
                dirInfo.Create();
            }
            BarCode barCode = new BarCode();
            System.Drawing.Image image = null;
            // The file name is the barcode text itself, so codes with characters that are not
            // valid in file names cannot be saved.
            string filePath = serverDirectory + string.Format("{0}.jpg", materialBarCode);
            image = barCode.EncodeCODE128(materialBarCode);
            image.Save(filePath, System.Drawing.Imaging.ImageFormat.Jpeg);
            serverDirectory = null;
            return materialBarCode;
        }
    }
}
