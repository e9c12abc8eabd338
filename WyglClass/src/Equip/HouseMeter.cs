/*
 * Reads and writes house meter records in Wygl_Equip_HouseMeter, building T-SQL text and running
 * it through the inherited DataSource. The listing queries limit rows to a house subtree, found by
 * a recursive CTE over CRM_HouseInfo.ParentID. That subtree starts either from a given house or,
 * for any user other than ID 1, from the houses linked to the current operator. Caller filter text
 * is appended to these queries unchanged. Batch add sends one script that uses temp tables to
 * expand meter templates across many houses, numbers the new meters, adds charge standard rows and
 * optional _2/_3 sub meters, and returns how many meters it created. Single add and update read
 * "Item" XML into the shared Parameters, rearrange OrderID numbering within the meter type, call
 * submit, and then run Equip_Calc_UpdateHouseEquipStandard. Results are integer codes, where 100
 * means success and each negative value marks the step or field that failed.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;

namespace WyglClass.Equip
{
    #region 房间仪表类

    /// <summary>
	///	Wygl_Equip_HouseMeter 仪表档案表
	/// </summary>
	public class HouseMeter : BusinessBase
	{
		/// <summary>
		/// The table name given to the base class is the table that submit writes to when add,
		/// update and delete run.
		/// </summary>
		public HouseMeter():base("Wygl_Equip_HouseMeter")
		{
		}
		#region 查询房间台帐列表
        /// <summary>
        /// 查询仪表列表
        /// </summary>
        /// <param name="strWhere">查询条件</param>
        /// <param name="HouseID">房间ID</param>
        /// <param name="PageSize">每页的记录数</param>
        /// <param name="PageIndex">当前页数</param>
        /// <param name="Count">总记录数</param>
        /// <returns></returns>
        public DataTable queryHouseMeter(string strWhere, int HouseID, int PageSize, int PageIndex, out int Count)
        {
            // PageIndex counts from 1. For example, PageSize 20 and PageIndex 3 give rows 41 to
            // 60, and PageIndex 1 gives rows 1 to 20.
            int StartIndex = PageSize * (PageIndex - 1) + 1;
            int EndIndex = PageSize * (PageIndex);

            // NewQueryTable receives the single-cell total count, and ResultTable receives the
            // requested page.
            DataTable NewQueryTable = new DataTable();
            DataTable ResultTable = new DataTable();
            try
            {
                //声明公共查询数据
                StringBuilder SqlWhere = new StringBuilder();
                string sql = string.Empty;
                string sql2 = string.Empty;

                // The current user ID decides the house scope when no house is given.
                long UserID = SystemUsers.UserID;
                // For a positive HouseID, the CTE anchor is that one house. The recursive member
                // then adds every house whose ParentID is already in cte, so cte ends up holding
                // the house and all of its descendants.
                if (HouseID > 0)
                {
                    SqlWhere.AppendLine(";with cte as (");
                    SqlWhere.AppendLine("     select ID from CRM_HouseInfo with(nolock) where ID=@HouseID");
                    SqlWhere.AppendLine("     union all");
                    SqlWhere.AppendLine("     select a.ID from CRM_HouseInfo a with(nolock)");
                    SqlWhere.AppendLine("     inner join cte b on a.ParentID=b.ID");
                    SqlWhere.AppendLine(")");
                    SqlWhere.AppendLine("");
                }
                else
                {
                    // A zero or negative HouseID becomes 0, so the @HouseID declaration always
                    // gets a non-negative number.
                    HouseID = 0;
                    // For any user other than ID 1, the anchor is every house listed for that
                    // operator in crm_operatorhouse, plus all their descendants. For user ID 1
                    // with no house, no CTE is written and no house restriction is applied.
                    if (UserID != 1)
                    {
                        SqlWhere.AppendLine(";with cte as (");
                        SqlWhere.AppendLine("     select ID from CRM_HouseInfo with(nolock) where ID in(select houseID from crm_operatorhouse WITH(NOLOCK) where OperatorCode=@UserID)");
                        SqlWhere.AppendLine("     union all");
                        SqlWhere.AppendLine("     select a.ID from CRM_HouseInfo a with(nolock)");
                        SqlWhere.AppendLine("     inner join cte b on a.ParentID=b.ID");
                        SqlWhere.AppendLine(")");
                        SqlWhere.AppendLine("");
                    }
                }

                // The variable declarations must come before the CTE text because the CTE reads
                // @HouseID and @UserID. The leading semicolon in ";with" ends the preceding Set
                // statement, which T-SQL requires before WITH. The inner join to CRM_HouseInfo
                // drops meters whose house row is missing. The self join on PrimaryMeterID
                // supplies the primary meter's number, and MeterIDPlus appends it in parentheses
                // when present, so 'W01' with primary 'W00' becomes 'W01 (主表:W00)'.
                sql = @"Declare @HouseID varchar(200) 
Set @HouseID='" + HouseID.ToString() + @"' 
Declare @UserID BigInt 
Set @UserID=" + UserID + @" 
" + SqlWhere.ToString() + @"
select count(0) from ( Select ROW_NUMBER() OVER(ORDER BY a.ID) AS RowID,A.*,Case 
When A.IsUsing=1 Then '启用' 
When A.IsUsing=0 Then '停用' 
Else '停用' End As IsUsingName , 
B.ChargeName,B.Price,D.HouseName,BB.ParamValueName As MeterTypeName,A1.MeterID PrimaryMeterName ,case when len(isnull(A1.MeterID,''))>0 then A.MeterID+' (主表:'+A1.MeterID+')' else A.MeterID   end  MeterIDPlus 
from Wygl_Equip_HouseMeter A WITH(NOLOCK) 
inner Join CRM_HouseInfo D WITH(NOLOCK) On A.HouseID=D.ID 
Left Join System_ParamValue BB WITH(NOLOCK) On BB.ParamTypeID=30350001 And A.MeterTypeID=BB.ParamValue 
Left Join Wygl_Charge_ChargeStandard B WITH(NOLOCK) On A.ChargeID=B.ID 
Left Join Wygl_Equip_HouseMeter A1 WITH(NOLOCK) On A.PrimaryMeterID=A1.ID  
Where 1=1 
";
                // This is the same select as the count query, with d.OrderStr added so the final
                // page can be sorted by house order.
                sql2 = @"Declare @HouseID varchar(200) 
Set @HouseID='" + HouseID.ToString() + @"' 
Declare @UserID BigInt 
Set @UserID=" + UserID + @" 
" + SqlWhere.ToString() + @"
select * from ( Select ROW_NUMBER() OVER(ORDER BY a.ID) AS RowID,A.*,Case 
When A.IsUsing=1 Then '启用' 
When A.IsUsing=0 Then '停用' 
Else '停用' End As IsUsingName , 
B.ChargeName,B.Price,D.HouseName,BB.ParamValueName As MeterTypeName,A1.MeterID PrimaryMeterName ,case when len(isnull(A1.MeterID,''))>0 then A.MeterID+' (主表:'+A1.MeterID+')' else A.MeterID   end  MeterIDPlus,d.OrderStr  
from Wygl_Equip_HouseMeter A WITH(NOLOCK) 
inner Join CRM_HouseInfo D WITH(NOLOCK) On A.HouseID=D.ID 
Left Join System_ParamValue BB WITH(NOLOCK) On BB.ParamTypeID=30350001 And A.MeterTypeID=BB.ParamValue 
Left Join Wygl_Charge_ChargeStandard B WITH(NOLOCK) On A.ChargeID=B.ID 
Left Join Wygl_Equip_HouseMeter A1 WITH(NOLOCK) On A.PrimaryMeterID=A1.ID  
Where 1=1 
";
                // This condition must match the one that decided whether the CTE was written. If
                // the cte reference is added without the definition, the query fails, and if it is
                // left out while the definition is written, the scope is silently dropped.
                if (HouseID > 0 || UserID != 1)
                {
                    sql2 += "and d.ID in(select ID from cte) \r\n";
                    sql += "and d.ID in(select ID from cte) \r\n";
                }



                // Rows with a nonzero RefMeterID are the _2/_3 copies that batch add creates, so
                // both lists show only the meters they were copied from.
                sql2 += " AND ISNULL(A.RefMeterID,0)=0 \r\n ";
                sql += " AND ISNULL(A.RefMeterID,0)=0 \r\n ";


                // strWhere is appended verbatim, so it must start with its own AND and use this
                // query's aliases (A, B, D, BB, A1). GetHouseMeterByIdList, for example, passes "
                // AND A.ID IN (...)".
                if (strWhere != null && !strWhere.Equals(""))
                {
                    sql2 += strWhere;
                    sql += strWhere;
                }
                // The count query only needs the derived table closed and aliased; it has no row
                // range.
                sql += " ) t ";

                // RowID is numbered in meter ID order, so the page is chosen by ID first and only
                // then sorted by house order, meter type and OrderID. For example, page 2 of size
                // 20 holds the 21st to 40th meters by ID, re-sorted.
                sql2 += @") t where t.RowID BETWEEN " + StartIndex + " AND " + EndIndex + " Order By OrderStr,MeterTypeID,OrderID";
                DataSource.Query(sql, null, NewQueryTable);
                // The count query always returns one row, so Rows[0] exists whenever the query
                // succeeded.
                Count = PublicFuction.CNullToInt(NewQueryTable.Rows[0][0]);
                DataSource.Query(sql2, null, ResultTable);
                return ResultTable;
            }
            catch
            {
                // Any failure in building or running either query gives a count of 0 and the page
                // table as it stands, which is empty unless the second query had already filled
                // it.
                Count = 0;
                return ResultTable;
            }
        }

        /// <summary>
        /// 查询仪表列表
        /// </summary>
        /// <param name="strWhere">查询条件</param>
        /// <param name="HouseID">房间ID</param>
        /// <returns></returns>
        public DataTable queryHouseMeter(string strWhere, int HouseID)
		{
			// MeterID 0 keeps the house scope join in the unpaged query.
			return queryHouseMeter(strWhere,HouseID,0L);
		}

		/// <summary>
		/// 查询仪表列表
		/// </summary>
		/// <param name="strWhere">查询条件</param>
		/// <param name="HouseID">房间ID</param>
		/// <returns></returns>
		public DataTable queryHouseMeter(string strWhere,int HouseID,long MeterID)
		{
			// This is the unpaged variant. It builds the same CTE but applies the scope with an
			// inner join on cte rather than an IN filter, and it returns every matching meter in a
			// single ordered table.
			DataTable dataTable = new DataTable();
			try
			{
                StringBuilder SqlWhere = new StringBuilder();
                string sql = string.Empty;

                long UserID = SystemUsers.UserID;
                if (HouseID > 0)
                {
                    SqlWhere.AppendLine(";with cte as (");
                    SqlWhere.AppendLine("     select ID from CRM_HouseInfo with(nolock) where ID=@HouseID");
                    SqlWhere.AppendLine("     union all");
                    SqlWhere.AppendLine("     select a.ID from CRM_HouseInfo a with(nolock)");
                    SqlWhere.AppendLine("     inner join cte b on a.ParentID=b.ID");
                    SqlWhere.AppendLine(")");
                    SqlWhere.AppendLine("");
                }
                else
                {
                    HouseID = 0;
                    if (UserID != 1)
                    {
                        SqlWhere.AppendLine(";with cte as (");
                        SqlWhere.AppendLine("     select ID from CRM_HouseInfo with(nolock) where ID in(select houseID from crm_operatorhouse WITH(NOLOCK) where OperatorCode=@UserID)");
                        SqlWhere.AppendLine("     union all");
                        SqlWhere.AppendLine("     select a.ID from CRM_HouseInfo a with(nolock)");
                        SqlWhere.AppendLine("     inner join cte b on a.ParentID=b.ID");
                        SqlWhere.AppendLine(")");
                        SqlWhere.AppendLine("");
                    }
                }

                sql += @"Declare @HouseID varchar(200) 
Set @HouseID='" + HouseID.ToString() + @"' 
Declare @UserID BigInt 
Set @UserID=" + UserID + @" 
" + SqlWhere.ToString() + @"
Select A.*,Case 
When A.IsUsing=1 Then '启用' 
When A.IsUsing=0 Then '停用' 
Else '停用' End As IsUsingName , 
B.ChargeName,B.Price,D.HouseName,BB.ParamValueName As MeterTypeName,A1.MeterID PrimaryMeterName ,case when len(isnull(A1.MeterID,''))>0 then A.MeterID+' (主表:'+A1.MeterID+')' else A.MeterID   end  MeterIDPlus 
from Wygl_Equip_HouseMeter A WITH(NOLOCK) 
inner Join CRM_HouseInfo D WITH(NOLOCK) On A.HouseID=D.ID 
";
                // MeterID only decides whether the scope join is added; its value is never written
                // into the SQL, so narrowing to particular meters has to come through strWhere.
                if (MeterID == 0)
                {
                    if (HouseID > 0 || UserID != 1)
                    {
                        // The join has to sit between the CRM_HouseInfo join and the left joins
                        // that follow, which is why the SELECT text is assembled in two pieces
                        // around it.
                        sql += "inner join cte cc on cc.ID=a.HouseID \r\n";
                    }
                }

                sql  +=@"Left Join System_ParamValue BB WITH(NOLOCK) On BB.ParamTypeID=30350001 And A.MeterTypeID=BB.ParamValue 
Left Join Wygl_Charge_ChargeStandard B WITH(NOLOCK) On A.ChargeID=B.ID 
Left Join Wygl_Equip_HouseMeter A1 WITH(NOLOCK) On A.PrimaryMeterID=A1.ID  
Where 1=1 
";
                // This excludes _2/_3 copies in the same way the paged query does.
                sql += " AND ISNULL(A.RefMeterID,0)=0 \r\n";
                if (strWhere != null && !strWhere.Equals(""))
                {
                    sql += strWhere;
                }
				// The sort matches the paged query, so both lists show meters in the same
				// sequence.
				sql += " Order By D.OrderStr,A.MeterTypeID,A.OrderID";

				DataSource.Query(sql,null,dataTable);
				return dataTable;
			}
			catch
			{
				// On failure the caller gets an empty table, or a partly filled one, rather than
				// an exception.
				return dataTable;
			}
		}
		#endregion

		#region 获取房间列表
		/// <summary>
		/// 获取房间列表
		/// </summary>
		/// <param name="strWhere">查询条件</param>
		/// <param name="HouseID">房间ID</param>
		/// <returns></returns>
		public DataTable QueryHouseInfo(string strWhere,int HouseID)
		{
			// Lists houses in scope with IsRoomName, which is set from whether a Crm_RoomInfo row
			// exists for the house. It uses the same CTE rules as the meter queries.
			DataTable dataTable = new DataTable();
			try
			{
                StringBuilder SqlWhere = new StringBuilder();
                string sql = string.Empty;

                long UserID = SystemUsers.UserID;
                if (HouseID > 0)
                {
                    SqlWhere.AppendLine(";with cte as (");
                    SqlWhere.AppendLine("     select ID from CRM_HouseInfo with(nolock) where ID=@HouseID");
                    SqlWhere.AppendLine("     union all");
                    SqlWhere.AppendLine("     select a.ID from CRM_HouseInfo a with(nolock)");
                    SqlWhere.AppendLine("     inner join cte b on a.ParentID=b.ID");
                    SqlWhere.AppendLine(")");
                    SqlWhere.AppendLine("");
                }
                else
                {
                    HouseID = 0;
                    if (UserID != 1)
                    {
                        SqlWhere.AppendLine(";with cte as (");
                        SqlWhere.AppendLine("     select ID from CRM_HouseInfo with(nolock) where ID in(select houseID from crm_operatorhouse WITH(NOLOCK) where OperatorCode=@UserID)");
                        SqlWhere.AppendLine("     union all");
                        SqlWhere.AppendLine("     select a.ID from CRM_HouseInfo a with(nolock)");
                        SqlWhere.AppendLine("     inner join cte b on a.ParentID=b.ID");
                        SqlWhere.AppendLine(")");
                        SqlWhere.AppendLine("");
                    }
                }

                sql+=@" Declare @HouseID varchar(200) 
 Set @HouseID='" + HouseID.ToString() + @"' 
 Declare @UserID BigInt 
 Set @UserID=" + UserID + @" 
" + SqlWhere.ToString() + @" Select A.*,Case When B.ID Is Not Null Then '是' Else '否' End As IsRoomName 
 From Crm_HouseInfo A with(nolock)
 Left Join Crm_RoomInfo B with(nolock) On A.ID=B.HouseID 
 Where 1=1 ";
                // This keeps houses whose room record has 0 as the sixth character of roomstatus,
                // and houses with no room record at all.
                sql += " And (substring(B.roomstatus,6,1) = 0 OR B.ID is Null) \n";
                if (HouseID > 0 || UserID != 1)
                {
                    sql += "and A.ID in(select ID from cte) \r\n";
                }
                if (strWhere != null && !strWhere.Equals(""))
                {
                    sql += strWhere;
                }
                // Houses come back in their OrderID sequence.
                sql += " Order By A.OrderID";

				DataSource.Query(sql,null,dataTable);
				return dataTable;
			}
			catch
			{
				return dataTable;
			}
		}
		#endregion

		#region 验证表号是否有重复
		/// <summary>
		/// Returns true when another meter already uses this meter number, and also returns true
		/// whenever the check itself throws, so callers treat a failed check as a duplicate.
		/// </summary>
		public bool testMeterID(string MeterID,string OldID)
		{
			try
			{
				// Count(ID) always yields one row, which the check below reads.
				string sql=" Select Count(ID) From Wygl_Equip_HouseMeter WITH(NOLOCK) ";
				if(MeterID!=null && !MeterID.Equals(""))
				{
					// With a single quoted value, IN works as an equality test on the trimmed,
					// escaped meter number.
					sql+=" Where MeterID In ('"+PublicFuction.CStrToSqlStr(MeterID.Trim())+"') ";
				}

				if(OldID!=null && !OldID.Equals(""))
				{
					// The And clause depends on the Where clause above, so it only takes effect
					// when MeterID is non-empty. Each comma-separated part of OldID is converted
					// to a number, so "12, 15" becomes "ID Not In (12,15)", which keeps the meter
					// being edited from counting as its own duplicate.
					sql+=" And ID Not In ("+string.Join(",", OldID.Trim().Split(',').Select(s => PublicFuction.CNullToInt64(s.Trim()).ToString()).ToArray())+") ";
				}
				DataTable dataTable = new DataTable();
				DataSource.Query(sql,null,dataTable);

				// Any count above zero means the number is taken.
				if(PublicFuction.CNullToInt(dataTable.Rows[0][0])>0)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			catch
			{
				return true;
			}
		}
		#endregion
        #region 根据房间的IDList查询房间信息
        /// <summary>
        /// 根据房间的IDList查询房间信息
        /// </summary>
        /// <param name="IdList">房间IDList</param>
        /// <param name="HouseID">房间ID</param>
        /// <returns></returns>
        public DataTable GetHouseMeterByIdList(string[] IdList, int HouseID)
        {
            // With a null or empty array, no query runs and an empty table comes back.
            DataTable dt = new DataTable();
            if (IdList != null && IdList.Length > 0)
            {
                string Ids = "";
                foreach (string id in IdList)
                {
                    // Every element goes through CNullToInt64 before being joined. For example,
                    // {"5","9"} builds "5,9," and the trailing comma is then removed to give
                    // "5,9".
                    Ids = Ids + PublicFuction.CNullToInt64(id).ToString() + ",";
                }
                if (Ids.Length > 0)
                    Ids = Ids.Remove(Ids.Length - 1);
                string strWhere = " AND A.ID IN (" + Ids + ")";
                // This uses the unpaged listing, so the caller's house scope and the RefMeterID
                // filter still apply on top of the ID list.
                dt = queryHouseMeter(strWhere, HouseID);
            }
            return dt;
        }
        #endregion
        #region 批量添加仪表
		#region 执行添加
		/// <summary>
		/// 添加仪表档案
		/// </summary>
		/// <param name="HouseID">房间ID</param>
		/// <param name="MeterXmlTable">仪表档案信息</param>
		/// <param name="MenuType">菜单类型,是否是水电管理页面</param>
		/// <returns>1成功</returns>
        /// 
        public int add(string HouseID, string MeterXmlTable, int MenuType)
        {
            MenuType = PublicFuction.CNullToInt(MenuType);

            // #HouseInfoTemp holds the target houses, and #HouseMeterTemp holds one meter template
            // per valid XML Item, keyed by CID. #HouseMeterTemp2 assigns an identity OrderID of 1,
            // 2, 3 and so on in insertion order, and these values become the new meters' OrderID.
            string sql = " Create Table #HouseInfoTemp( \n\tHouseID bigint \n )\n Create Table #HouseMeterTemp( \n\tCID int,\n \tMeterID\t\tvarchar(100)\t,\t--表号 \n --\tHouseID\t\tbigint\t\t,\t--房间编号\n\tMeterTypeID\tvarchar(20)\t,\t--表类型，数据字典中匹配，水表、电表、气表、油表等 \n\tChargeID\tbigint\t\t,\t--费用编号，对应Wygl_Charge_ChargeStandard表中的ID\n\tInstallDate\tdatetime\t,\t--安装日期\n\tSpecification\tvarchar(100)\t,\t--规格\n\tPosition\tvarchar(100)\t,\t--位置\n\tDynameter\tdecimal(18,2)\t,\t--倍率 \n\tBaseDegree\tdecimal(18,2)\t,\t--表底数\n\tMaxDegree\tdecimal(18,2)\t,\t--回程，最大读数\n\tMeterKindID\ttinyint default 1,\t--表性质，如1-分表、2-总表、3-公摊表,4-电力负荷表\n\tIsUsing\t\ttinyint\t\t,\t--是否在使用 1-使用状态 0-未使用\n\tRemark\t\tvarchar(250)\t--备注\t\n) \n Create Table #HouseMeterTemp2( \n \tMeterID\t\tvarchar(100)\t,\t--表号 \n \tHouseID\t\tbigint\t\t,\t--房间编号\n\tMeterTypeID\tvarchar(20)\t,\t--表类型，数据字典中匹配，水表、电表、气表、油表等 \n\tChargeID\tbigint\t\t,\t--费用编号，对应Wygl_Charge_ChargeStandard表中的ID\n\tInstallDate\tdatetime\t,\t--安装日期\n\tSpecification\tvarchar(100)\t,\t--规格\n\tPosition\tvarchar(100)\t,\t--位置\n\tDynameter\tdecimal(18,2)\t,\t--倍率 \n\tBaseDegree\tdecimal(18,2)\t,\t--表底数\n\tMaxDegree\tdecimal(18,2)\t,\t--回程，最大读数\n\tMeterKindID\ttinyint default 1,\t--表性质，如1-分表、2-总表、3-公摊表，4-电力负荷表\n\tIsUsing\t\ttinyint\t\t,\t--是否在使用 1-使用状态 0-未使用\n\tRemark\t\tvarchar(250),\t--备注\t\n\tOrderID     int identity(1,1) \n) \n";

            #region 把房间插入临时表
            // HouseID is a comma-separated list of house IDs.
            string[] aryHouseID = HouseID.Split(new char[] { ',' });
            string sqlHouseID = "";
            string sqlTemp = "";
            try
            {
                // IDs are written in IN lists of up to 100. A list is flushed after every
                // hundredth entry and at the last entry, so 250 IDs flush at i = 99, 199 and 249.
                // Because each insert selects from Crm_HouseInfo, only IDs that exist reach the
                // temp table. An empty string or a batch with no positive IDs leaves sqlHouseID
                // empty, the Substring throws, and the method returns -21.
                for (int i = 0; i < aryHouseID.Length; i++)
                {
                    if (aryHouseID[i] != "" && PublicFuction.CStrToInt(aryHouseID[i]) > 0)
                    {
                        sqlHouseID += PublicFuction.CStrToInt(aryHouseID[i]).ToString() + ",";
                    }
                    if (i % 100 == 99)
                    {
                        sqlHouseID = sqlHouseID.Substring(0, sqlHouseID.Length - 1);
                        sqlTemp += "Insert Into #HouseInfoTemp (HouseID) Select ID From Crm_HouseInfo WITH(NOLOCK) Where ID IN (" + sqlHouseID + ") \n";
                        sqlHouseID = "";
                    }
                    else if (i == aryHouseID.Length - 1)
                    {
                        sqlHouseID = sqlHouseID.Substring(0, sqlHouseID.Length - 1);
                        sqlTemp += "Insert Into #HouseInfoTemp (HouseID) Select ID From Crm_HouseInfo WITH(NOLOCK) Where ID IN (" + sqlHouseID + ") \n";
                    }
                }

            }
            catch
            {
                // -21 means the house list could not be turned into SQL.
                return -21;
            }
            sql += sqlTemp;
            #endregion
            #region 把仪表插入临时表
            // These three values are declared outside the Item loop, so after the loop they hold
            // the last Item's values. The sub meter blocks and the order lookup below use those
            // last values for the whole batch.
            string strMeterTypeID = "";
            int ChargeID2 = 0;
            int ChargeID3 = 0;
            try
            {
                XmlDocument theXmlDoc = new XmlDocument();
                theXmlDoc.LoadXml(MeterXmlTable);
                // Each Item element is one meter template that is applied to every target house.
                XmlNodeList theNodeList = theXmlDoc.GetElementsByTagName("Item");
                string sqlMeter = "";
                bool IsStop = false;
                for (int i = 0; i < theNodeList.Count; i++)
                {
                    // IsStop starts true for each Item and turns false when a required field is
                    // invalid: an empty MeterID, a MeterTypeID CID that is not positive, or a
                    // negative ChargeID. Only Items where it stays true are kept.
                    IsStop = true;
                    // CID is the Item's position, which the script later adds to the numbering so
                    // that templates sharing a prefix get distinct numbers.
                    sqlTemp = "Insert Into #HouseMeterTemp(CID,MeterID,MeterTypeID,ChargeID,InstallDate,Specification,Position,Dynameter,BaseDegree,MaxDegree,MeterKindID,IsUsing,Remark)values(" + i.ToString() + ",";
                    // MeterID, MeterTypeID and ChargeID have no local catch, so if any of those
                    // nodes is missing the outer catch returns -22 for the whole batch.
                    string MeterID = theNodeList[i].SelectSingleNode("MeterID").InnerText;
                    if (IsStop && MeterID.Length > 0)
                    {
                        sqlTemp += "'" + PublicFuction.CStrToSqlStr(MeterID) + "',";
                    }
                    else { IsStop = false; }
                    // The "//@CID" path reads a CID attribute under the MeterTypeID node, not the
                    // node's text.
                    strMeterTypeID = theNodeList[i].SelectSingleNode("MeterTypeID//@CID").InnerText;
                    if (IsStop && PublicFuction.CStrToInt(strMeterTypeID) > 0)
                    {
                        sqlTemp += "'" + PublicFuction.CStrToSqlStr(strMeterTypeID) + "',";
                    }
                    else
                    {
                        IsStop = false;
                    }
                    // A missing ChargeID2 or ChargeID3 node makes InnerText throw, and the catch
                    // turns that into 0, which skips the matching sub meter block.
                    string ChargeID = theNodeList[i].SelectSingleNode("ChargeID//@CID").InnerText;
                    try
                    {
                        ChargeID2 = PublicFuction.CNullToInt(theNodeList[i].SelectSingleNode("ChargeID2").InnerText);
                    }
                    catch
                    {
                        ChargeID2 =0;
                    }
                    try
                    {
                        ChargeID3 = PublicFuction.CNullToInt(theNodeList[i].SelectSingleNode("ChargeID3").InnerText);
                    }
                    catch
                    {
                        ChargeID3 =0;
                    }
                    // A ChargeID of 0 is accepted; only negative values reject the Item.
                    if (IsStop && PublicFuction.CStrToInt(ChargeID) >= 0)
                    {
                        sqlTemp += PublicFuction.CStrToInt(ChargeID).ToString() + ",";
                    }
                    else
                    {
                        IsStop = false;
                    }

                    try
                    {
                        string InstallDate = theNodeList[i].SelectSingleNode("InstallDate").InnerText;
                        if (!InstallDate.Equals(""))
                        {
                            // ToShortDateString uses the current culture's short date pattern, so
                            // the SQL date literal follows the server's culture. An unreadable or
                            // missing date is stored as NULL.
                            sqlTemp += "'" + PublicFuction.CStrToDate(InstallDate).ToShortDateString() + "',";
                        }
                        else
                        {
                            sqlTemp += "NULL,";
                        }
                    }
                    catch
                    {
                        sqlTemp += "NULL,";
                    }
                    try
                    {
                        // Newlines become <BR/> before the text is cut to 100 characters, so the
                        // varchar(100) column limit applies to the converted text.
                        string Specification = theNodeList[i].SelectSingleNode("Specification").InnerText.Replace("\n", "<BR/>");
                        Specification = Specification.Length > 100 ? Specification.Substring(0, 100) : Specification;
                        sqlTemp += "'" + PublicFuction.CStrToSqlStr(Specification) + "',";
                    }
                    catch
                    {
                        sqlTemp += "NULL,";
                    }
                    try
                    {
                        string Position = theNodeList[i].SelectSingleNode("Position").InnerText.Replace("\n", "<BR/>");
                        Position = Position.Length > 100 ? Position.Substring(0, 100) : Position;
                        sqlTemp += "'" + PublicFuction.CStrToSqlStr(Position) + "',";
                    }
                    catch
                    {
                        sqlTemp += "NULL,";
                    }
                    try
                    {
                        string Dynameter = theNodeList[i].SelectSingleNode("Dynameter").InnerText;
                        // A missing node gives NULL. A present value goes through CStrToDec and is
                        // written without quotes as a number.
                        sqlTemp += " " + PublicFuction.CStrToDec(Dynameter).ToString() + ",";
                    }
                    catch
                    {
                        sqlTemp += "NULL,";
                    }
                    try
                    {
                        string BaseDegree = theNodeList[i].SelectSingleNode("BaseDegree").InnerText;
                        sqlTemp += " " + PublicFuction.CStrToDec(BaseDegree).ToString() + ",";
                    }
                    catch
                    {
                        sqlTemp += "NULL,";
                    }
                    try
                    {
                        string MaxDegree = theNodeList[i].SelectSingleNode("MaxDegree").InnerText;
                        sqlTemp += " " + PublicFuction.CStrToDec(MaxDegree).ToString() + ",";
                    }
                    catch
                    {
                        sqlTemp += "NULL,";
                    }
                    try
                    {
                        // Only kinds 1 to 4 are kept, and any other value or a missing node stores
                        // 1.
                        string MeterKindID = theNodeList[i].SelectSingleNode("MeterKindID//@CID").InnerText;
                        switch (MeterKindID)
                        {
                            case "1":
                                sqlTemp += "1,";
                                break;
                            case "2":
                                sqlTemp += "2,";
                                break;
                            case "3":
                                sqlTemp += "3,";
                                break;
                            case "4":
                                sqlTemp += "4,";
                                break;
                            default:
                                sqlTemp += "1,";
                                break;
                        }
                    }
                    catch
                    {
                        sqlTemp += "1,";
                    }
                    try
                    {
                        // Only "0" stores 0; any other value, or a missing node, stores 1.
                        string IsUsing = theNodeList[i].SelectSingleNode("IsUsing//@CID").InnerText;
                        switch (IsUsing)
                        {
                            case "0":
                                sqlTemp += "0,";
                                break;
                            default:
                                sqlTemp += "1,";
                                break;
                        }
                    }
                    catch
                    {
                        sqlTemp += "1,";
                    }
                    try
                    {
                        // Remark is cut to 250 characters to fit its varchar(250) column.
                        string Remark = theNodeList[i].SelectSingleNode("Remark").InnerText.Replace("\n", "<BR/>");
                        Remark = Remark.Length > 250 ? Remark.Substring(0, 250) : Remark;
                        sqlTemp += "'" + PublicFuction.CStrToSqlStr(Remark) + "') \n";
                    }
                    catch
                    {
                        sqlTemp += "NULL) \n";
                    }
                    // Invalid Items are dropped without error, so a batch where every Item is
                    // invalid inserts no templates.
                    if (IsStop)
                    {
                        sqlMeter += sqlTemp;
                    }
                }
                sql += sqlMeter;
            }
            catch
            {
                // -22 means the XML could not be parsed or a required Item node was missing.
                return -22;
            }
            #endregion
            #region 创建副表
            string strAdd = "";
            // This block runs inside the script after the new meters exist, walking IDs from
            // @MaxID + 1 up to the highest ID present at the start of the loop. Each meter is
            // copied with "_2" appended to its number, ChargeID2 as its charge, and RefMeterID
            // pointing back to it. The source meter then records the copy in SubMeterID1. @Count1
            // is read once before the loop, so copies made inside the loop are not copied again.
            if (ChargeID2 > 0)
            {
                strAdd = @"
        set @Index1=@MaxID
        select @Count1=Max(ID) from Wygl_Equip_HouseMeter where ID>@MaxID
        while(@Index1<@Count1)
        begin
            set @Index1=@Index1+1
            INSERT INTO dbo.Wygl_Equip_HouseMeter(MeterID,HouseID,MeterTypeID,ChargeID,InstallDate,Specification,Position,Dynameter,BaseDegree,MaxDegree,MeterKindID,IsUsing,
		    Remark,OrderID,MeterName,LineName,HouseholdsNumber,LicenseNumber,MenuType,RefMeterID,Unit)
		    SELECT MeterID+'_2',HouseID,MeterTypeID,{0},InstallDate,Specification,Position,Dynameter,BaseDegree,MaxDegree,MeterKindID,IsUsing,
		    Remark,OrderID,MeterName,LineName,HouseholdsNumber,LicenseNumber,MenuType,ID,Unit
		    FROM Wygl_Equip_HouseMeter WHERE ID=@Index1
		
		    SELECT @NewMeterID = SCOPE_IDENTITY()
		
		    --更新仪表收费标准房间对象
		    EXEC Equip_Calc_UpdateHouseEquipStandardDetail @MeterID=@NewMeterID,@ChargeID={0}	
		
		    UPDATE Wygl_Equip_HouseMeter SET SubMeterID1=@NewMeterID,ChargeID2={0} WHERE ID=@Index1
            
        end
        ";
                // {0} appears only where the charge ID goes, so Format fills in ChargeID2 at every
                // use.
                strAdd = string.Format(strAdd, ChargeID2);

            }
            string strTemp = "";
            // @Count1 skips numbers ending in _2, so only the original meters get "_3" copies. For
            // example, with @MaxID 100, originals 101 to 103 and _2 copies 104 to 106, @Count1 is
            // 103 and the copies become 107 to 109, recorded in SubMeterID2.
            if (ChargeID3 > 0)
            {
                strTemp = @"
        set @Index1=@MaxID
        select @Count1=Max(ID) from Wygl_Equip_HouseMeter where ID>@MaxID and right(MeterID,2)<>'_2'
        while(@Index1<@Count1)
        begin
            set @Index1=@Index1+1
            INSERT INTO dbo.Wygl_Equip_HouseMeter(MeterID,HouseID,MeterTypeID,ChargeID,InstallDate,Specification,Position,Dynameter,BaseDegree,MaxDegree,MeterKindID,IsUsing,
		    Remark,OrderID,MeterName,LineName,HouseholdsNumber,LicenseNumber,MenuType,RefMeterID,Unit)
		    SELECT MeterID+'_3',HouseID,MeterTypeID,{0},InstallDate,Specification,Position,Dynameter,BaseDegree,MaxDegree,MeterKindID,IsUsing,
		    Remark,OrderID,MeterName,LineName,HouseholdsNumber,LicenseNumber,MenuType,ID,Unit
		    FROM Wygl_Equip_HouseMeter WHERE ID=@Index1
		
		    SELECT @NewMeterID = SCOPE_IDENTITY()
		
		    --更新仪表收费标准房间对象
		    EXEC Equip_Calc_UpdateHouseEquipStandardDetail @MeterID=@NewMeterID,@ChargeID={0}	
		
		    UPDATE Wygl_Equip_HouseMeter SET SubMeterID2=@NewMeterID,ChargeID3={0} WHERE ID=@Index1
        end";
                strTemp = string.Format(strTemp, ChargeID3);
            }

            #endregion
            string strMaxOrderID = GetMaxOrderIDByMeterType(strMeterTypeID);
            #region 生成SQL语句
            // @MaxID is the highest meter ID before any insert, and every later step finds new
            // rows with ID > @MaxID. The left join on 1=1 gives one #HouseMeter row for each house
            // and template pair. Each MeterID is "HouseID-" followed by the template text, with
            // its two brace placeholders replaced by the house ResID and the meter type ID. The
            // "{0}" token left in the template is then filled with a number.
            sql += @" Declare @MeterAddCount Int,@MaxID BigInt 
 Select @MaxID=Isnull(Max(ID),0) From Wygl_Equip_HouseMeter 
 --生成将要添加的仪表 
 Select C.CID, 
 convert(varchar(20),a.HouseID)+'-'+Replace(Replace(C.MeterID,'{房间编号}',B.ResID),'{仪表类型}',C.MeterTypeID) 
 As MeterID, 
 A.HouseID,C.MeterTypeID,C.ChargeID,C.InstallDate, 
 C.Specification,C.Position,C.Dynameter,C.BaseDegree,C.MaxDegree, 
	C.MeterKindID,C.IsUsing,C.Remark ,Convert(varchar(20),'') As MeterCount 
 Into #HouseMeter 
 From #HouseInfoTemp A  
 Left Join Crm_HouseInfo B WITH(NOLOCK) On A.HouseID=B.ID  
 Left Join #HouseMeterTemp C WITH(NOLOCK) On 1=1 
 --更新自增量编号 
 Select A.MeterID,
 --B.MeterID As B,
 --substring(Replace(B.MeterID,Replace(A.MeterID,'{0}',''),''),1,1) As MaxMeterID 
 Max(Convert(bigint,Replace(B.MeterID,Replace(A.MeterID,'{0}',''),''))) As MaxMeterID  
 Into #HouseMeter2  
  From #HouseMeter A 
 Left Join Wygl_Equip_HouseMeter B WITH(NOLOCK) On B.MeterID like Replace(A.MeterID,'{0}','')+'%'
 and ISNUMERIC(Replace(B.MeterID,Replace(A.MeterID,'{0}',''),''))=1 
 and Replace(B.MeterID,Replace(A.MeterID,'{0}',''),'')<>B.MeterID 
 Where substring(Replace(B.MeterID,Replace(A.MeterID,'{0}',''),''),1,1)>'0' 
 And substring(Replace(B.MeterID,Replace(A.MeterID,'{0}',''),''),1,1)<='9' 
 Group By A.MeterID 
 Update  #HouseMeter 
 Set MeterCount=Convert(bigint,IsNull(B.MaxMeterID,1))+A.CID , 
 MeterID=Replace(A.MeterID,'{0}',Convert(varchar(10),Convert(bigint,IsNull(B.MaxMeterID,0))+A.CID+1)) 
 
 From #HouseMeter A  
 Left Join #HouseMeter2 B  
  On A.MeterID=B.MeterID 
 --Where A.MeterID<>'{0}' 
 Insert Into #HouseMeterTemp2(  
 MeterID,HouseID,MeterTypeID,ChargeID,InstallDate, 
 Specification,Position,Dynameter,BaseDegree,MaxDegree, 
	MeterKindID,IsUsing,Remark )  
 Select MeterID,HouseID,MeterTypeID,ChargeID,InstallDate, 
 Specification,Position,Dynameter,BaseDegree,MaxDegree,MeterKindID,IsUsing,Remark From #HouseMeter 
 Insert Into Wygl_Equip_HouseMeter(  
 MeterID,HouseID,MeterTypeID,ChargeID,InstallDate, 
 Specification,Position,Dynameter,BaseDegree,MaxDegree, 
	MeterKindID,IsUsing,Remark,OrderID,MenuType )  
 Select  MeterID,HouseID,MeterTypeID,ChargeID,InstallDate, 
 Specification,Position,Dynameter,BaseDegree,MaxDegree, 
 MeterKindID,IsUsing,Remark ,OrderID," + MenuType + @" From #HouseMeterTemp2 
 update Wygl_Equip_HouseMeter set  OrderID =OrderID+5 where  ID>@MaxID 
 declare @nMeterID int  
 select @nMeterID=ID from Wygl_Equip_HouseMeter where ID>@MaxID 
 Declare @MaxHouseChargeID bigint 
 Select @MaxHouseChargeID=IsNull(Max(ID),0) From Wygl_Equip_HouseChargeStandard
 
 " + @"
"; 
// When MenuType is 1, no charge standard rows are created, so the customer step that follows has
// no new rows of its own to link.
if(MenuType!=1)
{
 sql+=" Insert Into Wygl_Equip_HouseChargeStandard (MeterID,HouseID,ChargeID,BeginDate)  \n	Select ID,HouseID,ChargeID,IsNull(InstallDate,getDate()) From  Wygl_Equip_HouseMeter WITH(NOLOCK) Where ID>@MaxID \n";
}
               // @MaxHouseChargeID was taken before the charge standard insert, so only the new
               // rows get customers. An active rent customer wins over a sales customer, and
               // PaidCustomerType is '2' or '1' to match. Because B.CustomerID must not be null,
               // houses with no matching sales row get no customer link at all. The variables used
               // by the sub meter blocks are declared here, ahead of those blocks. The final count
               // leaves out _2/_3 copies, so 3 houses with 2 templates return 6.
               sql+=@" Insert Into Wygl_Equip_HouseChargeStandardCustomer (HouseChargeID,CustomerID,Rate,PaidCustomerType) 
	 Select A.ID,Case  
	  When C.RentCustomerID Is Not Null Then C.RentCustomerID 
	  When B.CustomerID IS NOT NULL Then B.CustomerID 
	  End As CustomerID ,1 As Rate, Case  
	  When C.RentCustomerID Is Not Null Then '2' 
	  When B.CustomerID IS NOT NULL Then '1' 
	  End As PaidCustomerType 
	 From Wygl_Equip_HouseChargeStandard A WITH(NOLOCK) 
	  Left Join Wygl_Tenement_Sales B WITH(NOLOCK) On A.HouseID=B.HouseID And B.TenementStatus IN ('1') 
	  Left Join Wygl_Tenement_RentMaster C WITH(NOLOCK) On A.HouseID=C.HouseID And C.IsCeased IN (1) 
	 Where A.ID>@MaxHouseChargeID And B.CustomerID Is Not Null 
 DECLARE @NewMeterID BIGINT 
 declare @Count1 bigint 
 declare @Index1 bigint 
 " + strAdd + @" 
 " + strTemp + @" 
 Drop Table #HouseMeter 
 Drop Table #HouseInfoTemp 
 Drop Table #HouseMeterTemp 
 Drop Table #HouseMeter2 
 Drop Table #HouseMeterTemp2 
 Select IsNull(Count(*),0) From Wygl_Equip_HouseMeter WITH(NOLOCK) Where ID>@MaxID and right(MeterID,2)<>'_2' and right(MeterID,2)<>'_3'
";

            #endregion
            try
            {
                DataTable dt = new DataTable();
                DataSource.Query(sql, null, dt);
                // The returned count is the method's result; 0 means the script ran but added no
                // meters.
                return PublicFuction.CNullToInt(dt.Rows[0][0]);
            }
            catch
            {
                // -23 means the script as a whole failed to run or returned no row.
                return -23;
            }
        }
		/// <summary>
		/// 添加仪表档案
		/// </summary>
		/// <param name="MeterXmlTable">仪表档案信息</param>
		/// <returns>1成功</returns>
		public int add(string MeterXmlTable)
        {
            // Each Item is validated and submitted in turn, so when a later Item fails and returns
            // a negative code, the Items before it have already been saved. -12 is returned for
            // both a bad MeterTypeID and a bad HouseID. -34 is returned for both BaseDate and
            // Unit, and -31 for LicenseNumber and for any uncaught failure, such as a missing
            // MeterID, MeterTypeID, HouseID, ChargeID or radioOrderID node.
            try
            {
                XmlDocument theXmlDoc = new XmlDocument();

                theXmlDoc.LoadXml(MeterXmlTable);
                XmlNodeList theNodeList = theXmlDoc.GetElementsByTagName("Item");
                for (int i = 0; i < theNodeList.Count; i++)
                {
                    string MeterID = theNodeList[i].SelectSingleNode("MeterID").InnerText.Trim();
                    if (MeterID.Length > 0)
                    {
                        Parameters.addParameter("@MeterID", MeterID);
                    }
                    else
                    {
                        return -11;
                    }
                    string MeterTypeID = theNodeList[i].SelectSingleNode("MeterTypeID").InnerText;
                    if (PublicFuction.CStrToInt(MeterTypeID) > 0)
                    {
                        Parameters.addParameter("@MeterTypeID", MeterTypeID);
                    }
                    else
                    {
                        return -12;
                    }
                    string HouseID = theNodeList[i].SelectSingleNode("HouseID").InnerText;
                    if (PublicFuction.CStrToInt(HouseID) > 0)
                    {
                        Parameters.addParameter("@HouseID", HouseID);
                    }
                    else
                    {
                        return -12;
                    }
                    string ChargeID = theNodeList[i].SelectSingleNode("ChargeID").InnerText;
                    if (PublicFuction.CStrToInt(ChargeID) >= 0)
                    {
                        Parameters.addParameter("@ChargeID", ChargeID);
                    }
                    else
                    {
                        return -13;
                    }
                    long ChargeID2 = 0;
                    // ChargeID2 is added to Parameters only when it is positive, but it is always
                    // passed to the procedure, as 0 when absent.
                    if (theNodeList[i].SelectSingleNode("ChargeID2") != null)
                    {
                        ChargeID2 = PublicFuction.CNullToInt64(theNodeList[i].SelectSingleNode("ChargeID2").InnerText);
                        if (ChargeID2 > 0)
                        {
                            Parameters.addParameter("@ChargeID2", ChargeID2.ToString());
                        }
                    }
                    long ChargeID3 = 0;
                    if (theNodeList[i].SelectSingleNode("ChargeID3") != null)
                    {
                        ChargeID3 = PublicFuction.CNullToInt64(theNodeList[i].SelectSingleNode("ChargeID3").InnerText);
                        if (ChargeID3 > 0)
                        {
                            Parameters.addParameter("@ChargeID3", ChargeID3.ToString());
                        }
                    }
                    try
                    {
                        string InstallDate = theNodeList[i].SelectSingleNode("InstallDate").InnerText.Trim();
                        if (!InstallDate.Equals(""))
                        {
                            Parameters.addParameter("@InstallDate", InstallDate);
                        }
                        else
                        {
                            // An empty date is passed as null rather than as an empty string.
                            Parameters.addParameter("@InstallDate", null);
                        }
                    }
                    catch
                    {
                        return -14;
                    }
                    try
                    {
                        string BaseDate = theNodeList[i].SelectSingleNode("BaseDate").InnerText.Trim();
                        if (!BaseDate.Equals(""))
                        {
                            Parameters.addParameter("@BaseDate", BaseDate);
                        }
                        else
                        {
                            Parameters.addParameter("@BaseDate", null);
                        }
                    }
                    catch
                    {
                        return -34;
                    }
                    try
                    {
                        string Specification = theNodeList[i].SelectSingleNode("Specification").InnerText.Trim();
                        Parameters.addParameter("@Specification", Specification);
                    }
                    catch
                    {
                        return -15;
                    }
                    try
                    {
                        string Position = theNodeList[i].SelectSingleNode("Position").InnerText.Trim();
                        Parameters.addParameter("@Position", Position);
                    }
                    catch
                    {
                        return -16;
                    }
                    try
                    {
                        string Dynameter = theNodeList[i].SelectSingleNode("Dynameter").InnerText.Trim();
                        Parameters.addParameter("@Dynameter", Dynameter);
                    }
                    catch
                    {
                        return -17;
                    }
                    try
                    {
                        string BaseDegree = theNodeList[i].SelectSingleNode("BaseDegree").InnerText.Trim();
                        Parameters.addParameter("@BaseDegree", BaseDegree);
                    }
                    catch
                    {
                        return -18;
                    }
                    try
                    {
                        string MaxDegree = theNodeList[i].SelectSingleNode("MaxDegree").InnerText.Trim();
                        Parameters.addParameter("@MaxDegree", MaxDegree);
                    }
                    catch
                    {
                        return -19;
                    }
                    try
                    {
                        string MeterKindID = theNodeList[i].SelectSingleNode("MeterKindID").InnerText;
                        switch (PublicFuction.CStrToInt(MeterKindID))
                        {
                            case 1:
                                Parameters.addParameter("@MeterKindID", "1");
                                break;
                            case 2:
                                Parameters.addParameter("@MeterKindID", "2");
                                break;
                            case 3:
                                Parameters.addParameter("@MeterKindID", "3");
                                break;
                            case 4:
                                Parameters.addParameter("@MeterKindID", "4");
                                break;
                            default:
                                Parameters.addParameter("@MeterKindID", "1");
                                break;
                        }
                    }
                    catch
                    {
                        return -20;
                    }
                    try
                    {
                        string IsUsing = theNodeList[i].SelectSingleNode("IsUsing").InnerText;
                        switch (PublicFuction.CStrToInt(IsUsing))
                        {
                            case 0:
                                Parameters.addParameter("@IsUsing", "0");
                                break;
                            default:
                                Parameters.addParameter("@IsUsing", "1");
                                break;
                        }
                    }
                    catch
                    {
                        return -21;
                    }
                    try
                    {
                        string Remark = theNodeList[i].SelectSingleNode("Remark").InnerText.Trim();
                        Remark = Remark.Length > 250 ? Remark.Substring(0, 250) : Remark;
                        Parameters.addParameter("@Remark", Remark);
                    }
                    catch
                    {
                        return -22;
                    }
                    string OrderID=string.Empty;
                    try
                    {
                        OrderID = theNodeList[i].SelectSingleNode("OrderID").InnerText.Trim();
                        OrderID = OrderID.Length > 250 ? OrderID.Substring(0, 250) : OrderID;
                        Parameters.addParameter("@OrderID", OrderID);
                    }
                    catch
                    {
                        return -23;
                    }
                    string MeterName = string.Empty;
                    try
                    {
                        MeterName = theNodeList[i].SelectSingleNode("MeterName").InnerText.Trim();
                        MeterName = MeterName.Length > 100 ? MeterName.Substring(0, 100) : MeterName;
                        Parameters.addParameter("@MeterName", MeterName);
                    }
                    catch
                    {
                        return -28;
                    }
                    string LineName = string.Empty;
                    try
                    {
                        // LineName, HouseholdsNumber, LicenseNumber, MenuType, PrimaryMeterID and
                        // Unit are optional and become empty strings when missing. MeterName and
                        // OrderID have no null check, so a missing node returns that field's code.
                        LineName = theNodeList[i].SelectSingleNode("LineName") == null ? "" : theNodeList[i].SelectSingleNode("LineName").InnerText.Trim();
                        LineName = LineName.Length > 100 ? LineName.Substring(0, 100) : LineName;
                        Parameters.addParameter("@LineName", LineName);
                    }
                    catch
                    {
                        return -29;
                    }
                    string HouseholdsNumber = string.Empty;
                    try
                    {
                        HouseholdsNumber = theNodeList[i].SelectSingleNode("HouseholdsNumber") == null ? "" : theNodeList[i].SelectSingleNode("HouseholdsNumber").InnerText.Trim();
                        HouseholdsNumber = HouseholdsNumber.Length > 100 ? HouseholdsNumber.Substring(0, 100) : HouseholdsNumber;
                        Parameters.addParameter("@HouseholdsNumber", HouseholdsNumber);
                    }
                    catch
                    {
                        return -30;
                    }
                    string LicenseNumber = string.Empty;
                    try
                    {
                        LicenseNumber = theNodeList[i].SelectSingleNode("LicenseNumber") == null ? "" : theNodeList[i].SelectSingleNode("LicenseNumber").InnerText.Trim();
                        LicenseNumber = LicenseNumber.Length > 100 ? LicenseNumber.Substring(0, 100) : LicenseNumber;
                        Parameters.addParameter("@LicenseNumber", LicenseNumber);
                    }
                    catch
                    {
                        return -31;
                    }
                    string MenuType = string.Empty;
                    try
                    {
                        MenuType = theNodeList[i].SelectSingleNode("MenuType") == null ? "" : theNodeList[i].SelectSingleNode("MenuType").InnerText.Trim();
                        MenuType = MenuType.Length > 100 ? MenuType.Substring(0, 100) : MenuType;
                        Parameters.addParameter("@MenuType", MenuType);
                    }
                    catch
                    {
                        return -32;
                    }
                    string PrimaryMeterID = string.Empty;
                    try
                    {
                        PrimaryMeterID = theNodeList[i].SelectSingleNode("PrimaryMeterID") == null ? "" : theNodeList[i].SelectSingleNode("PrimaryMeterID").InnerText.Trim();

                        Parameters.addParameter("@PrimaryMeterID", PrimaryMeterID);
                    }
                    catch
                    {
                        return -33;
                    }
                    string Unit = string.Empty;
                    try
                    {
                        Unit = theNodeList[i].SelectSingleNode("Unit") == null ? "" : theNodeList[i].SelectSingleNode("Unit").InnerText.Trim();
                        Unit = Unit.Length > 100 ? Unit.Substring(0, 100) : Unit;
                        Parameters.addParameter("@Unit", Unit);
                    }
                    catch
                    {
                        return -34;
                    }
                    // radioOrderID controls how the requested OrderID is freed within the meter
                    // type. With OrderIDs 1, 2, 3 and a request for 2, "1" moves the current
                    // holder of 2 to the next free value, 4. "0" shifts every OrderID of 2 or more
                    // up by one, giving 1, 3, 4. Any other value leaves the numbering unchanged,
                    // so the number may end up shared.
                    string strRadioID = theNodeList[i].SelectSingleNode("radioOrderID").InnerText.Trim();
                    string strUpdateOrderID = "";
                    string strMaxOrderID = GetMaxOrderIDByMeterType(MeterTypeID);
                    ParameterList plOrder = new ParameterList();
                    plOrder.addParameter("@MeterTypeID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(MeterTypeID));
                    plOrder.addParameter("@OrderID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(OrderID));
                    // The renumbering runs before submit, while the new meter is not yet in the
                    // table, so it is never moved itself.
                    if (strRadioID.Equals("1"))
                    {
                        plOrder.addParameter("@MaxOrderID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(strMaxOrderID));
                        strUpdateOrderID = " update Wygl_Equip_HouseMeter set OrderID=@MaxOrderID where MeterTypeID=@MeterTypeID and OrderID=@OrderID";
                        DataSource.Execute(strUpdateOrderID, plOrder);
                    }
                    else if (strRadioID.Equals("0"))
                    {
                        //序号顺移
                        strUpdateOrderID = " update Wygl_Equip_HouseMeter set OrderID=OrderID+1 where MeterTypeID=@MeterTypeID and OrderID>=@OrderID";
                        DataSource.Execute(strUpdateOrderID, plOrder);
                    }

                    this.submit(OperatorType.add, LoggerType.Other);
                    ParameterList pl = new ParameterList();
                    pl.addParameter("@MeterID", System.Data.SqlDbType.VarChar, 100, PublicFuction.CNullToStr(MeterID));
                    pl.addParameter("@ChargeID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ChargeID));
                    pl.addParameter("@ChargeID2", System.Data.SqlDbType.BigInt, 0, ChargeID2);
                    pl.addParameter("@ChargeID3", System.Data.SqlDbType.BigInt, 0, ChargeID3);
                    // The procedure is called with the meter number string, not the new row's ID,
                    // together with all three charge IDs.
                    DataSource.RunProc("Equip_Calc_UpdateHouseEquipStandard", pl);
                }

                // 100 is returned only after every Item has been submitted and processed.
                return 100;
            }
            catch
            {
                return -31;
            }
        }
		#endregion
		#endregion

		#region 修改仪表档案
		/// <summary>
		/// 修改仪表档案
		/// </summary>
		/// <param name="MeterXmlTable">仪表档案信息</param>
		/// <returns>1成功</returns>
		public int update(string MeterXmlTable)
		{
			// This follows the same field rules as single add, but each Item must carry a positive
			// ID. The meter number is checked against every other meter before saving, giving -24
			// when taken or when the check fails. The row is targeted through an ID condition, and
			// ChargeID2 and ChargeID3 go only to the procedure.
			try
			{
				XmlDocument theXmlDoc = new XmlDocument();
				theXmlDoc.LoadXml(MeterXmlTable);
				XmlNodeList theNodeList = theXmlDoc.GetElementsByTagName("Item");
				for(int i=0;i<theNodeList.Count;i++)
				{
					string MeterID = theNodeList[i].SelectSingleNode("MeterID").InnerText.Trim();
					if(MeterID.Length > 0)
					{
						Parameters.addParameter("@MeterID",MeterID);
					}
					else
					{
						return -11;
					}
					string MeterTypeID = theNodeList[i].SelectSingleNode("MeterTypeID").InnerText;
					if(PublicFuction.CStrToInt(MeterTypeID)>0)
					{
						Parameters.addParameter("@MeterTypeID",MeterTypeID);
					}
					else
					{
						return -12;
					}
					string ChargeID = theNodeList[i].SelectSingleNode("ChargeID").InnerText;
					if(PublicFuction.CStrToInt(ChargeID)>=0)
					{
						Parameters.addParameter("@ChargeID",ChargeID);
					}
					else
					{
						return -13;
					}
                    long ChargeID2 = 0;
                    if (theNodeList[i].SelectSingleNode("ChargeID2") != null)
                    {
                        ChargeID2 = PublicFuction.CNullToInt64(theNodeList[i].SelectSingleNode("ChargeID2").InnerText);
                    }
                    long ChargeID3 = 0;
                    if (theNodeList[i].SelectSingleNode("ChargeID3") != null)
                    {
                        ChargeID3 = PublicFuction.CNullToInt64(theNodeList[i].SelectSingleNode("ChargeID3").InnerText);
                    }
					try
					{
						string InstallDate = theNodeList[i].SelectSingleNode("InstallDate").InnerText.Trim();
						if(!InstallDate.Equals(""))
						{
							Parameters.addParameter("@InstallDate",InstallDate);
						}
						else
						{
							Parameters.addParameter("@InstallDate",null);
						}
					}
					catch
					{
						return -14;
					}
                    try
                    {
                        string BaseDate = theNodeList[i].SelectSingleNode("BaseDate").InnerText.Trim();
                        if (!BaseDate.Equals(""))
                        {
                            Parameters.addParameter("@BaseDate", BaseDate);
                        }
                        else
                        {
                            Parameters.addParameter("@BaseDate", null);
                        }
                    }
                    catch
                    {
                        return -34;
                    }
					try
					{
						string Specification = theNodeList[i].SelectSingleNode("Specification").InnerText.Trim();
						Parameters.addParameter("@Specification",Specification);
					}
					catch
					{
						return -15;
					}
					try
					{
						string Position = theNodeList[i].SelectSingleNode("Position").InnerText.Trim();
						Parameters.addParameter("@Position",Position);
					}
					catch
					{
						return -16;
					}
					try
					{
						string Dynameter = theNodeList[i].SelectSingleNode("Dynameter").InnerText.Trim();
						Parameters.addParameter("@Dynameter",Dynameter);
					}
					catch
					{
						return -17;
					}
					try
					{
						string BaseDegree = theNodeList[i].SelectSingleNode("BaseDegree").InnerText.Trim();
						Parameters.addParameter("@BaseDegree",BaseDegree);
					}
					catch
					{
						return -18;
					}
					try
					{
						string MaxDegree = theNodeList[i].SelectSingleNode("MaxDegree").InnerText.Trim();
						Parameters.addParameter("@MaxDegree",MaxDegree);
					}
					catch
					{
						return -19;
					}
					try
					{
						string MeterKindID = theNodeList[i].SelectSingleNode("MeterKindID").InnerText;
						switch(PublicFuction.CStrToInt(MeterKindID))
						{
                            case 1:
                                Parameters.addParameter("@MeterKindID", "1");
                                break;
                            case 2:
                                Parameters.addParameter("@MeterKindID", "2");
                                break;
                            case 3:
                                Parameters.addParameter("@MeterKindID", "3");
                                break;
                            case 4:
                                Parameters.addParameter("@MeterKindID", "4");
                                break;
                            default:
								Parameters.addParameter("@MeterKindID","1");
								break;
						}
					}
					catch
					{
						return -20;
					}
					try
					{
						string IsUsing = theNodeList[i].SelectSingleNode("IsUsing").InnerText;
						switch(PublicFuction.CStrToInt(IsUsing))
						{
							case 0:
								Parameters.addParameter("@IsUsing","0");          
								break;
							default:
								Parameters.addParameter("@IsUsing","1");          
								break;
						}
					}
					catch
					{
						return -21;
					}
					try
					{
						string Remark = theNodeList[i].SelectSingleNode("Remark").InnerText.Trim();
                        Remark = Remark.Length > 250 ? Remark.Substring(0, 250) : Remark;
						Parameters.addParameter("@Remark",Remark);
					}
					catch
					{
                        return -22;
					}
					string ID = theNodeList[i].SelectSingleNode("ID").InnerText;
					if(PublicFuction.CStrToInt(ID)>0)
					{
						// The current ID is excluded, so keeping a meter's own number does not
						// count as a duplicate.
						if(testMeterID(MeterID,ID))
						{
							return -24;
						}
						// The numeric conversion keeps the condition text to a number.
						Parameters.addConditions("AND","ID="+PublicFuction.CNullToInt64(ID)+"");
					}
					else
					{
						return -23;
					}
					string OrderID=string.Empty;
					try
					{
						OrderID = theNodeList[i].SelectSingleNode("OrderID").InnerText.Trim();
						OrderID = OrderID.Length > 250 ? OrderID.Substring(0, 250) : OrderID;
						Parameters.addParameter("@OrderID",OrderID);
					}
					catch
					{
						return -27;
					}
					string MeterName = string.Empty;
					try
					{
						MeterName = theNodeList[i].SelectSingleNode("MeterName").InnerText.Trim();
						MeterName = MeterName.Length > 100 ? MeterName.Substring(0, 100) : MeterName;
						Parameters.addParameter("@MeterName",MeterName);
					}
					catch
					{
						return -28;
					}
					string LineName = string.Empty;
					try
					{
						LineName = theNodeList[i].SelectSingleNode("LineName") == null ? "" : theNodeList[i].SelectSingleNode("LineName").InnerText.Trim();
						LineName = LineName.Length > 100 ? LineName.Substring(0, 100) : LineName;
						Parameters.addParameter("@LineName",LineName);
					}
					catch
					{
						return -29;
					}
					string HouseholdsNumber = string.Empty;
					try
					{
						HouseholdsNumber = theNodeList[i].SelectSingleNode("HouseholdsNumber") == null ? "" : theNodeList[i].SelectSingleNode("HouseholdsNumber").InnerText.Trim();
						HouseholdsNumber = HouseholdsNumber.Length > 100 ? HouseholdsNumber.Substring(0, 100) : HouseholdsNumber;
						Parameters.addParameter("@HouseholdsNumber",HouseholdsNumber);
					}
					catch
					{
						return -30;
					}
					string LicenseNumber = string.Empty;
					try
					{
						LicenseNumber = theNodeList[i].SelectSingleNode("LicenseNumber") == null ? "" : theNodeList[i].SelectSingleNode("LicenseNumber").InnerText.Trim();
						LicenseNumber = LicenseNumber.Length > 100 ? LicenseNumber.Substring(0, 100) : LicenseNumber;
						Parameters.addParameter("@LicenseNumber",LicenseNumber);
					}
					catch
					{
						return -31;
					}
                    string PrimaryMeterID = string.Empty;
                    try
                    {
                        PrimaryMeterID = theNodeList[i].SelectSingleNode("PrimaryMeterID") == null ? "" : theNodeList[i].SelectSingleNode("PrimaryMeterID").InnerText.Trim();

                        Parameters.addParameter("@PrimaryMeterID", PrimaryMeterID);
                    }
                    catch
                    {
                        return -33;
                    }
                    string Unit = string.Empty;
                    try
                    {
                        Unit = theNodeList[i].SelectSingleNode("Unit") == null ? "" : theNodeList[i].SelectSingleNode("Unit").InnerText.Trim();
                        Unit = Unit.Length > 100 ? Unit.Substring(0, 100) : Unit;
                        Parameters.addParameter("@Unit", Unit);
                    }
                    catch
                    {
                        return -34;
                    }
                    #region 特定项目特殊处理
                    // This runs only when the company ID is 305. In that case a non-empty HouseID
                    // moves both the meter and its history rows to that house immediately, before
                    // the main update. A failure here returns -35.
                    long ComID = new SystemCompany().CompanyID;
					if (ComID == 305)
					{
						try
						{
							string HouseID = theNodeList[i].SelectSingleNode("HouseID") == null ? "" : theNodeList[i].SelectSingleNode("HouseID").InnerText.Trim();
							if (!string.IsNullOrWhiteSpace(HouseID))
							{
								string sql = "";
								sql = @"update Wygl_Equip_HouseMeter set houseID = @HouseID where ID= @ID;
                                                         update Wygl_Equip_HouseMeterHistory set houseID = @HouseID where MeterID= @ID; ";
								ParameterList plHouse = new ParameterList();
								plHouse.addParameter("@HouseID", SqlDbType.VarChar, 0, HouseID);
								plHouse.addParameter("@ID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ID));
								DataSource.Execute(sql, plHouse);
							}
						}
						catch
						{
							return -35;
						}
					}
					#endregion
					string strRadioID=theNodeList[i].SelectSingleNode("radioOrderID").InnerText.Trim();
					string strUpdateOrderID="";
					ParameterList plOrder = new ParameterList();
					plOrder.addParameter("@ID",SqlDbType.BigInt,0,PublicFuction.CNullToInt64(ID));
					plOrder.addParameter("@MeterTypeID",SqlDbType.VarChar,0,PublicFuction.CNullToStr(MeterTypeID));
					plOrder.addParameter("@OrderID",SqlDbType.VarChar,0,PublicFuction.CNullToStr(OrderID));
					// The swap reads this meter's stored OrderID before submit overwrites it and
					// hands that value to the meter that currently holds the target. Running it
					// after submit would hand over the new value instead. For example, if this
					// meter has 5 and asks for 2, the old holder of 2 gets 5.
					if (strRadioID.Equals("1"))
					{
						//序号和选中的序号对调
						strUpdateOrderID=@"declare @CurrentOrderID int
 select @CurrentOrderID=OrderID from Wygl_Equip_HouseMeter WITH(NOLOCK) where ID=@ID
 update Wygl_Equip_HouseMeter set OrderID=@CurrentOrderID where 1=1  and MeterTypeID=@MeterTypeID and OrderID=@OrderID";
						DataSource.Execute (strUpdateOrderID,plOrder);
					}
					else if (strRadioID.Equals("0"))
					{
						//序号顺移
						strUpdateOrderID=" update Wygl_Equip_HouseMeter set OrderID=OrderID+1 where MeterTypeID=@MeterTypeID and OrderID>=@OrderID";
						DataSource.Execute(strUpdateOrderID,plOrder);
					}

					this.submit(OperatorType.update, LoggerType.Other);
					try
					{
						ParameterList pl1 = new ParameterList();
						pl1.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ID));
						pl1.addParameter("@ChargeID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ChargeID));
                        pl1.addParameter("@ChargeID2", System.Data.SqlDbType.BigInt, 0, ChargeID2);
                        pl1.addParameter("@ChargeID3", System.Data.SqlDbType.BigInt, 0, ChargeID3);
						// The procedure is called with the row ID here, whereas the add path
						// passes the meter number.
						DataSource.RunProc("Equip_Calc_UpdateHouseEquipStandard", pl1);
					}
					catch
					{
						return -26;
					}
				}
				return 100;
			}
            catch(Exception ex)
			{
				// Any uncaught failure, including a missing required node, returns -31.
				return -31;
			}
		}
		#endregion

		#region 移动仪表
		/// <summary>
		/// 移动仪表
		/// </summary>
		/// <param name="MeterXmlTable">仪表档案信息</param>
		/// <param name="MeterID">仪表ID</param>
		/// <param name="HouseID">房间ID</param>
		/// <returns>1成功</returns>
		public int MoveMeter(string MeterXmlTable,string MeterID,string HouseID)
		{
			// The meter is rehoused only after update returns 100. Any other update result gives
			// -99 and leaves the house and charge links unchanged, and an exception gives -100.
			try
			{
				if(update(MeterXmlTable)==100)
				{
					return UpdatePaidCustomerAndHouseIDOfMeter(MeterID,HouseID);
				}
				else
				{
					return -99;
				}
			}
			catch
			{
				return -100;
			}
		}
		#endregion

		#region 更新仪表收费对象和房间ID
		/// <summary>
		/// 更新仪表收费对象和房间ID
		/// </summary>
		/// <param name="MeterID">仪表ID</param>
		/// <param name="HouseID">房间ID</param>
		/// <returns>1成功</returns>
		public int UpdatePaidCustomerAndHouseIDOfMeter(string MeterID,string HouseID)
		{
            // Both IDs are converted to numbers before being put into the SQL text.
            long lMeterID = PublicFuction.CNullToInt64(MeterID);
            long lHouseID = PublicFuction.CNullToInt64(HouseID);
			string sql = " DECLARE @TempID TABLE(MeterID BIGINT) \n";
			sql += " INSERT INTO @TempID(MeterID) \n";
			sql += " SELECT "+ lMeterID;
			// @TempID holds the meter and every row whose RefMeterID points to it, so its _2/_3
			// copies move with it.
			sql += " UNION SELECT ID FROM Wygl_Equip_HouseMeter WHERE RefMeterID="+ lMeterID +" \n";

            // In one transaction, the meters move to the new house, the customer links of their
            // charge standards are deleted, and those charge standards are moved and restarted
            // from the current date. Deleting the links before moving the standards means no
            // standard keeps the old house's customer.
            sql +="BEGIN TRANSACTION\r\n UPDATE [Wygl_Equip_HouseMeter] SET [HouseID]="+ lHouseID +" WHERE [ID] IN(SELECT MeterID FROM @TempID) \r\n DELETE FROM Wygl_Equip_HouseChargeStandardCustomer WHERE HouseChargeID In (select ID from Wygl_Equip_HouseChargeStandard WITH(NOLOCK) where MeterID IN(SELECT MeterID FROM @TempID)) \r\nUPDATE Wygl_Equip_HouseChargeStandard set HouseID="+ lHouseID +" ,BeginDate = getDate() WHERE ID In (select ID from Wygl_Equip_HouseChargeStandard WITH(NOLOCK) where MeterID IN(SELECT MeterID FROM @TempID) )\r\n COMMIT TRANSACTION";

			// The result is the Code of the execution result.
			return DataSource.Execute(sql,(ParameterList)null).Code;
        }
		#endregion

		#region 删除仪表
		/// <summary>
		/// 删除仪表
		/// </summary>
		/// <param name="ID">仪表档案ID</param>
		/// <returns>1成功</returns>
		public int delete(string ID)
		{
			// The numeric conversion means the condition only ever targets one ID value.
			Parameters.addConditions("AND","ID="+PublicFuction.CNullToInt64(ID));
			return this.submit(OperatorType.delete);
		}

		/// <summary>
		/// 彻底删除仪表
		/// </summary>
		/// <param name="ID">仪表档案ID</param>
		/// <returns>1成功</returns>
		public string delAll(string ID)
		{
			// Returns the first two columns of the procedure's first row, joined with "|". An
			// empty result makes Rows[0] throw, and that exception, like any other, returns
			// "-12|".
			try
			{
				ParameterList pl = new ParameterList();
				pl.addParameter("@ID",SqlDbType.VarChar,0,ID);
				DataTable dataTable = new DataTable();
				DataSource.RunProc("Equip_Calc_DeleteHouseMeter",pl,dataTable);
				if(dataTable != null)
				{
					return dataTable.Rows[0][0].ToString() + "|" + dataTable.Rows[0][1].ToString();
				}
				else
				{
					return "0|0";
				}
			}
			catch(Exception e)
			{
				return "-12|";
			}
		}
		#endregion

		#region 获取阶梯价表分类下仪表最大序号
		/// <summary>
		/// 获取分类下仪表最大序号
		/// </summary>
		/// <param name="MeterTypeID">仪表分类ID</param>
		/// <returns>1成功</returns>
		public string GetMaxOrderIDByMeterType(string MeterTypeID)
		{
			// MAX over the type always yields one row, and isnull makes an empty type start at 1.
			// For example, OrderIDs 3 and 7 give "8". "-1" means the query failed.
			string sql = "select isnull(Max(OrderID),0)+1 as OrderID from Wygl_Equip_HouseMeter WITH(NOLOCK) where MeterTypeID=@MeterTypeID";
			ParameterList pl = new ParameterList();
			pl.addParameter("@MeterTypeID",SqlDbType.VarChar,0,PublicFuction.CNullToStr(MeterTypeID));
			DataTable dataTable = new DataTable();
			try
			{
				DataSource.Query(sql,pl,dataTable);
				if(dataTable.Rows.Count>0)
				{
					return dataTable.Rows[0][0].ToString();
				}
				else
				{
					return "1";
				}
			}
			catch
			{
				return "-1";
			}
		}
		#endregion

		#region 判断阶梯价表下仪表号是否已经存在
		/// <summary>
		/// 判断阶梯价表下仪表号是否已经存在
		/// </summary>
		/// <param name="MeterTypeID">仪表分类ID</param>
		/// <param name="OrderID">阶梯价表序号</param>
		/// <returns>1成功</returns>
		public string TestIsExistsOrderID(string MeterTypeID,string OrderID)
		{
			// Returns "1" when some meter of this type already has this OrderID, "0" when none
			// does, and "-1" when the query fails.
			string sql = "select top 1 1 from Wygl_Equip_HouseMeter WITH(NOLOCK) where MeterTypeID=@MeterTypeID and OrderID=@OrderID";
			ParameterList pl = new ParameterList();
			pl.addParameter("@MeterTypeID",SqlDbType.VarChar,0,PublicFuction.CNullToStr(MeterTypeID));
			pl.addParameter("@OrderID",SqlDbType.VarChar,0,PublicFuction.CNullToStr(OrderID));
			DataTable dataTable = new DataTable();
			try
			{
				DataSource.Query(sql,pl,dataTable);
				if(dataTable.Rows.Count>0)
				{
					return "1";
				}
				else
				{
					return "0";
				}
			}
			catch
			{
				return "-1";
			}
		}
		#endregion

		#region 判断父分表是否创建子分表
		public int TestPrimaryMeterID(long PrimaryMeterID,long ID)
		{
			/*
			 * result 0 操作成功 1 父分表为子分表 2 该表已经创建子分表 3 操作失败 
			 */
			string sql = " select top 1 ID from Wygl_Equip_HouseMeter WITH(NOLOCK) where ID= "+ PrimaryMeterID +" and isnull(PrimaryMeterID,0)>0 ";
			string sql2 = " select top 1 ID from Wygl_Equip_HouseMeter WITH(NOLOCK) where PrimaryMeterID= "+ ID +" and "+ ID +"<>0";
			DataTable dataTable = new DataTable();
			DataTable dataTable2 = new DataTable();
			ReturnCode rs = new ReturnCode();
			try
			{
				DataSource.Query(sql,null,dataTable);
				DataSource.Query(sql2,null,dataTable2);
				if(PublicFuction.CNullToInt(dataTable.Rows.Count)>0)
				{
					return 1;
				}
				else if (PublicFuction.CNullToInt(dataTable2.Rows.Count)>0)
				{
					return 2;
				}
				else
				{
					return 0;
				}
			}
			catch
			{
				return 3;
			}
		}
		#endregion

		#region 批量设置仪表费用标准
		/// <summary>
		/// 批量设置仪表费用标准
		/// </summary>
		/// <param name="strWhere">条件</param>
		/// <param name="HouseID">租户ID</param>
		/// <param name="ChargeID">费用标准ID</param>
		/// <returns>1成功</returns>
		public int editMeterMore(string strWhere,long HouseID,long ChargeID)
		{
			// The filter text, charge ID and house ID are passed to
			// Equip_Calc_UpdateMeterHouseChargeID. The method returns 100 when the call completes
			// and -100 when it throws.
			try
			{
				ParameterList pl = new ParameterList();
				pl.addParameter("@StrWhere",System.Data.SqlDbType.VarChar,0,PublicFuction.CNullToStr(strWhere));
				pl.addParameter("@ChargeID",System.Data.SqlDbType.BigInt,0,PublicFuction.CNullToInt64(ChargeID));
				pl.addParameter("@HouseID",System.Data.SqlDbType.BigInt,0,PublicFuction.CNullToInt64(HouseID));
				DataSource.RunProc("Equip_Calc_UpdateMeterHouseChargeID",pl);
				return 100;
			}
			catch
			{
				return -100;
			}
		}
        #endregion

    }
    #endregion
}
