/*
 * Reads and writes the mappings between billing data and accounting subjects through the BelleRia
 * data layer, and supplies the lookup lists those mappings are built from. Most lookups fill a new
 * DataTable from one query or stored procedure and throw an Exception carrying ReturnCode.Summary
 * when Code is negative. The save methods take '§'-separated records whose fields are split by
 * '￡', bind every value as a numbered parameter, and send the delete or reset step plus all
 * per-record statements as one batch in a single Execute call. SaveK3MapInfo calls SetK3MapIsSplit
 * after its batch so the split flag is set on the rows it has just written. GetBudgetSubject and
 * GetMainServerBPMDB decrypt a connection string read by GetMainServer before querying another
 * server.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;
using BelleRia.Base;
using Newtonsoft.Json;
using System.Data.SqlClient;
using ICSharpCode.SharpZipLib.Core;

namespace WyglClass.Charge
{
	/// <summary>
	/// 金蝶接口提供的服务
	/// </summary>
	public class FinancialInterfaceHelp
	{
		public FinancialInterfaceHelp()
		{
		}

		/// <summary>
		/// 获取已授权项目
		/// </summary>
		/// <param name="UserId">登录用户</param>
		/// <returns></returns>
		public DataTable GetGrantedPrecincts(string UserId, string UserName)
		{
			DataTable dt = new DataTable();
            string sqlStr = string.Empty;
            // The name is lower-cased before comparing, so "Admin" or "ADMIN" also sees every
            // record with ParentID = 0; any other user only sees the ones linked to their operator
            // code. A null UserName throws NullReferenceException here.
            if (UserName.ToLower().Equals("admin"))
            {
                sqlStr = "select ID ResID, ResName from CRM_HouseInfo  with (nolock) where ParentID = 0";
            }
            else
            {
                sqlStr = "select ID ResID, ResName from CRM_HouseInfo  with (nolock) where ParentID = 0 and ID in (select HouseID from CRM_OperatorHouse  with (nolock) where OperatorCode = @UserId)";
            }
			// @UserId is bound in both branches; the admin query simply never references it.
			ParameterList pl = new ParameterList();
			pl.addParameter("@UserId", SqlDbType.VarChar, 50, UserId);
			BelleRia.Base.ReturnCode ret = BelleRia.DataSource.Query(sqlStr, pl, dt);
			// A negative ReturnCode.Code marks failure, and its Summary becomes the exception
			// message; the other lookups below follow the same rule.
			if (ret.Code < 0)
				throw new Exception(ret.Summary);
			return dt;
		}

		/// <summary>
		/// 获取科目信息
		/// </summary>
		/// <returns></returns>
		public DataTable GetSubjectItems()
		{
			DataTable dt = new DataTable();
			// A code qualifies only with six characters starting with "30": for example 300101 is
			// returned, while 3001 and 30010101 are not.
			string sqlStr = "select SubjectCode, SubjectName, IsDebit from Wygl_Charge_SysSubject with (nolock)  where SubjectCode like '30%' and len(SubjectCode) = 6 order by SubjectCode";
			BelleRia.Base.ReturnCode ret = BelleRia.DataSource.Query(sqlStr, null, dt);
			if (ret.Code < 0)
				throw new Exception(ret.Summary);
			return dt;
		}

		/// <summary>
		/// 获取费用项目
		/// </summary>
		/// <returns></returns>
		public DataTable GetChargeItems()
		{
			DataTable dt = new DataTable();
			string sqlStr = "select ID ChargeItemID, ChargeItemName, ChargeItemTypeID from Wygl_Charge_ChargeItem  with (nolock) order by ChargeItemTypeID, ID";
			BelleRia.Base.ReturnCode ret = BelleRia.DataSource.Query(sqlStr, null, dt);
			if (ret.Code < 0)
				throw new Exception(ret.Summary);
			return dt;
		}

		/// <summary>
		/// 获取存款类型
		/// </summary>
		/// <returns></returns>
		public DataTable GetDepositTypes()
		{
			DataTable dt = new DataTable();
			// ParamValueID is aliased to ChargeItemID so deposit types fit the same columns as
			// GetChargeItems; GetChargeItemName looks them up by that same ID for business types 3
			// and 8.
			string sqlStr = "select ParamValueID ChargeItemID, ParamValueName ChargeItemName from System_ParamValue with (nolock)  where ParamTypeID = '30350004' order by ParamValueID";
			BelleRia.Base.ReturnCode ret = BelleRia.DataSource.Query(sqlStr, null, dt);
			if (ret.Code < 0)
				throw new Exception(ret.Summary);
			return dt;
		}

		/// <summary>
		/// 获取计费面积类型
		/// </summary>
		/// <returns></returns>
		public DataTable GetSquareTypes()
		{
			DataTable dt = new DataTable();
			// Unlike GetDepositTypes, the ID column here is ParamValue rather than ParamValueID,
			// while the ordering still follows ParamValueID.
			string sqlStr = "select ParamValue SquareTypeID, ParamValueName SquareTypeName from System_ParamValue  with (nolock) where ParamTypeID = '30350002' order by ParamValueID";
			BelleRia.Base.ReturnCode ret = BelleRia.DataSource.Query(sqlStr, null, dt);
			if (ret.Code < 0)
				throw new Exception(ret.Summary);
			return dt;
		}

		/// <summary>
		/// 获取收费标准
		/// </summary>
		/// <returns></returns>
		public DataTable GetCharges()
		{
			DataTable dt = new DataTable();
			string sqlStr = "select ID ChargeID, ChargeName, ChargeItemID from Wygl_Charge_ChargeStandard  with (nolock) order by ChargeItemID";
			BelleRia.Base.ReturnCode ret = BelleRia.DataSource.Query(sqlStr, null, dt);
			if (ret.Code < 0)
				throw new Exception(ret.Summary);
			return dt;
		}

		/// <summary>
		/// 保存映射信息
		/// </summary>
		/// <param name="BusinessType">业务类型</param>
		/// <param name="ChargeItemArray">费用项目ID数组</param>
		/// <param name="SubjectCode">科目编码</param>
		/// <param name="ItemInfo">明细设置信息</param>
		public void SaveMapInfo(string BusinessType, string ChargeItemArray, string SubjectCode, string ItemInfo)
		{
			StringBuilder strSQL = new StringBuilder();
			ParameterList pl = new ParameterList();
			pl.addParameter("@BusinessType", SqlDbType.VarChar, 50, BusinessType);
			pl.addParameter("@SubjectCode", SqlDbType.VarChar, 50, SubjectCode);
			string[] ChargeItemIDs = ChargeItemArray.Split(new char[1] { ',' });
			// For "11,12" this binds @ChargeItemID_0 = 11 and @ChargeItemID_1 = 12 and returns
			// "@ChargeItemID_0,@ChargeItemID_1" for the IN list.
			string chargeItemList = AddListParameters(pl, "@ChargeItemID_", ChargeItemIDs);
			// The delete comes first in the batch, so saving again replaces the rows for this
			// business type, subject and set of charge items instead of adding duplicates.
			string sqlStr = "delete from Wygl_Charge_UfidaMap where BusinessType = @BusinessType and ChargeItemID in (" + chargeItemList + ") and SubjectCode = @SubjectCode";
			strSQL.Append(sqlStr).Append("\r\n");

			// With an empty ItemInfo only the delete runs, which clears the mapping for the chosen
			// charge items.
			if (ItemInfo.Length > 0)
			{
				// Empty records, such as the one after a trailing '§', are skipped.
				string[] Records = ItemInfo.Split(new char[1] { '§' }, StringSplitOptions.RemoveEmptyEntries);
				int recordIndex = 0;
				foreach (string Record in Records)
				{
					//24400￡认/预收账款-×××项目￡借￡2203-800104-005§
					string[] Codes = Record.Split(new char[1] { '￡' });
					// Each record needs at least four '￡' fields, or indexing throws
					// IndexOutOfRangeException; fields past the fourth are ignored.
					string SquareTypeID = Codes[0];		//面积类型
					string VoucherType = Codes[1];		//凭证类型
					string DebitCode = Codes[2];		//借方
					string CreditCode = Codes[3];		//贷方

					// The suffix is the record's index, so each record's values are bound once and
					// shared by the insert for every charge item. For example, two records and
					// charge items "11,12,13" give one delete and six inserts that use
					// @SquareTypeID_0 and @SquareTypeID_1.
					string suffix = "_" + recordIndex;
					pl.addParameter("@SquareTypeID" + suffix, SqlDbType.VarChar, 50, SquareTypeID);
					pl.addParameter("@VoucherType" + suffix, SqlDbType.VarChar, 0, VoucherType);
					pl.addParameter("@DebitCode" + suffix, SqlDbType.VarChar, 0, DebitCode);
					pl.addParameter("@CreditCode" + suffix, SqlDbType.VarChar, 0, CreditCode);
					recordIndex++;

					for (int j = 0; j < ChargeItemIDs.Length; j++)
					{
						// The j here matches the index that AddListParameters used, so
						// @ChargeItemID_j names the j-th ID of ChargeItemArray.
						sqlStr = "insert into Wygl_Charge_UfidaMap (BusinessType, ChargeItemID, SubjectCode, SquareTypeID, VoucherType, DebitCode, CreditCode) values (@BusinessType,@ChargeItemID_" + j + ",@SubjectCode,@SquareTypeID" + suffix + ",@VoucherType" + suffix + ",@DebitCode" + suffix + ",@CreditCode" + suffix + ")";
						strSQL.Append(sqlStr).Append("\r\n");
					}
				}
			}

			// The delete and all inserts travel in one call; a negative Code throws before the
			// method returns.
			BelleRia.Base.ReturnCode ret = BelleRia.DataSource.Execute(strSQL.ToString(), pl);
			if (ret.Code < 0)
				throw new Exception(ret.Summary);
		}

        /// <summary>
        /// 保存预算科目对应信息
        /// </summary>
        /// <param name="BusinessType">业务类型</param>
        /// <param name="PrecinctID">项目ID</param>
        /// <param name="ItemInfo">明细设置信息(集合或成本数据)</param>
        /// <param name="ClearItemInfo">清除预存费用项目</param>
        public void SaveBudgetMapInfo(string BusinessType, string PrecinctID, string ItemInfo, string ClearItemInfo)
        {
            StringBuilder strSQL = new StringBuilder();
            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            // The raw ItemInfo and ClearItemInfo strings go to the stored procedure unparsed, and
            // BusinessType is converted by PublicFuction.CNullToByte to fit the TinyInt parameter.
            pl.addParameter("@BusinessType", SqlDbType.TinyInt, 0, PublicFuction.CNullToByte(BusinessType));
            pl.addParameter("@DepartmentID", SqlDbType.VarChar, 50, PrecinctID);
            pl.addParameter("@ItemInfo", SqlDbType.VarChar, 0, ItemInfo);
            pl.addParameter("@ClearItemInfo", SqlDbType.VarChar, 0, ClearItemInfo);
            // The current user comes from BelleRia.Ado.SystemUsers.UserID rather than from an
            // argument.
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, BelleRia.Ado.SystemUsers.UserID);
            ReturnCode ret = BelleRia.DataSource.RunProc("Charge_UFIDA_SaveBudgetMapInfo", pl, dt);
            if (ret.Code < 0)
                throw new Exception(ret.Summary);
        }
		
		/// <summary>
		/// 保存金蝶信息
		/// </summary>
		/// <param name="BusinessType">业务ID</param>
		/// <param name="ChargeItemArray">费用项目数组</param>
		/// <param name="PrecinctID">项目ID</param>
		/// <param name="ItemInfo">明细设置信息</param>
		public void SaveK3MapInfo(string BusinessType, string ChargeItemArray, string PrecinctID, string ItemInfo)
		{
			StringBuilder strSQL = new StringBuilder();
			ParameterList pl = new ParameterList();
			pl.addParameter("@BusinessType", SqlDbType.VarChar, 50, BusinessType);
			pl.addParameter("@PrecinctID", SqlDbType.VarChar, 50, PrecinctID);
			string[] ChargeItemIDs = ChargeItemArray.Split(new char[1] { ',' });
			string chargeItemList = AddListParameters(pl, "@ChargeItemID_", ChargeItemIDs);
			string sqlStr = "delete from Wygl_Charge_K3Map where BusinessType = @BusinessType and ChargeItemID in (" + chargeItemList + ") and PrecinctID = @PrecinctID";
            // For business types above 6 the delete drops the PrecinctID filter. For example, type
            // "7" removes the chosen charge items' rows for every precinct, while the inserts
            // below still write @PrecinctID.
            if (PublicFuction.CNullToInt(BusinessType) > 6)
            {
                sqlStr = "delete from Wygl_Charge_K3Map where BusinessType = @BusinessType and ChargeItemID in (" + chargeItemList + ") ";
            }
			strSQL.Append(sqlStr).Append("\r\n");

			if (ItemInfo.Length > 0)
			{
				// Empty pieces, such as the one after a trailing '§', are skipped.
				string[] Records = ItemInfo.Split(new char[1] { '§' }, StringSplitOptions.RemoveEmptyEntries);
				int recordIndex = 0;
				foreach (string Record in Records)
				{ 
					string[] Codes = Record.Split(new char[1] { '￡' });	
					// Each record must have at least six '￡' fields; the sixth is read
					// unconditionally.
					string SquareTypeID = Codes[0];		//面积类型
					string IsPre = Codes[1];			//预收预存
					string DebitCode = Codes[2];		//借方
					string CreditCode = Codes[3];		//贷方
                    string BankAccountValue = Codes[4];	//银行账号代码
                    // An empty sixth field is stored as "0" in QuarterCode; SetK3MapIsSplit treats
                    // only a QuarterCode other than 0 as split.
                    string DepartmentID =  string.IsNullOrEmpty(Codes[5])?"0":Codes[5];	//部门ID
					string suffix = "_" + recordIndex;
					pl.addParameter("@SquareTypeID" + suffix, SqlDbType.VarChar, 50, SquareTypeID);
					pl.addParameter("@IsPre" + suffix, SqlDbType.VarChar, 50, IsPre);
					pl.addParameter("@DebitCode" + suffix, SqlDbType.VarChar, 0, DebitCode);
					pl.addParameter("@CreditCode" + suffix, SqlDbType.VarChar, 0, CreditCode);
					pl.addParameter("@BankAccountValue" + suffix, SqlDbType.VarChar, 0, BankAccountValue);
					pl.addParameter("@QuarterCode" + suffix, SqlDbType.VarChar, 0, DepartmentID);
					recordIndex++;
					for (int j = 0; j < ChargeItemIDs.Length; j++)
					{
						sqlStr = "insert into Wygl_Charge_K3Map (BusinessType, ChargeItemID, PrecinctID, SquareTypeID, IsPre, DebitCode, CreditCode,BankAccountValue,QuarterCode) values (@BusinessType,@ChargeItemID_" + j + ",@PrecinctID,@SquareTypeID" + suffix + ",@IsPre" + suffix + ",@DebitCode" + suffix + ",@CreditCode" + suffix + ",@BankAccountValue" + suffix + ",@QuarterCode" + suffix + ")";
						strSQL.Append(sqlStr).Append("\r\n");
					}
				}
			}

			BelleRia.Base.ReturnCode ret = BelleRia.DataSource.Execute(strSQL.ToString(), pl);
			if (ret.Code < 0)
				throw new Exception(ret.Summary);

			// This must run after the Execute above, so the IsSplit update can see the rows that
			// the batch just inserted.
			SetK3MapIsSplit(BusinessType, ChargeItemArray, PrecinctID);
		}

		/// <summary>
		/// 检查并设置拆分费用项目 
		/// </summary>
		/// <param name="BusinessType">业务类型</param>
		/// <param name="ChargeItemArray">费用项目IDS</param>
		/// <param name="PrecinctID">项目ID</param>
		public void SetK3MapIsSplit(string BusinessType, string ChargeItemArray, string PrecinctID)
		{
			StringBuilder strSQL = new StringBuilder();
			// A null or empty ChargeItemArray builds and runs nothing.
			if (!string.IsNullOrEmpty(ChargeItemArray))
			{
				ParameterList pl = new ParameterList();
				pl.addParameter("@PrecinctID", SqlDbType.VarChar, 50, PrecinctID);
				pl.addParameter("@BusinessType", SqlDbType.VarChar, 50, BusinessType);
				string[] ChargeItemIDs = ChargeItemArray.Split(new char[1] { ',' });
				// The returned name list is not needed here, because each statement names its
				// @ChargeItemID_i parameter directly by index.
				AddListParameters(pl, "@ChargeItemID_", ChargeItemIDs);
				for (int i = 0; i < ChargeItemIDs.Length; i++)
				{
					// Each charge item gets its own IF EXISTS … BEGIN UPDATE … END block, so
					// "11,12" produces two blocks using @ChargeItemID_0 and @ChargeItemID_1. The
					// update only ever sets IsSplit to 1, and rows whose QuarterCode is 0 keep
					// whatever IsSplit they already had.
					strSQL.Append("IF EXISTS(\r\n");
					strSQL.Append("SELECT * FROM Wygl_Charge_K3Map \r\n");
					strSQL.AppendFormat("WHERE PrecinctID = @PrecinctID AND BusinessType = @BusinessType AND ChargeItemID = @ChargeItemID_{0} AND QuarterCode != 0\r\n", i);
					strSQL.Append(")\r\n");
					strSQL.Append("BEGIN\r\n");
					//存在则更新为拆分
					strSQL.Append("UPDATE Wygl_Charge_K3Map SET IsSplit = 1\r\n");
					strSQL.AppendFormat("WHERE PrecinctID = @PrecinctID AND BusinessType = @BusinessType AND ChargeItemID = @ChargeItemID_{0} AND QuarterCode != 0 \r\n", i);
					strSQL.Append("END\r\n");
				}
				BelleRia.DataSource.Execute(strSQL.ToString(), pl);
			}
		}

		/// <summary>
		/// 保存金蝶科目映射关系
		/// </summary>
		/// <param name="DepartmentArray">部门ID数组</param>
		/// <param name="ItemInfo">映射信息数据</param>
		public void SaveK3MapInfo2(string DepartmentArray,  string ItemInfo)
		{
			StringBuilder strSQL = new StringBuilder();
			ParameterList pl = new ParameterList();
			// Each entry of DepartmentArray becomes a @DepartmentID_i parameter for the reset and
			// the per-record updates.
			string[] BudgetDepartmentIDs = DepartmentArray.Split(new char[1] { ',' });//部门
			string departmentList = AddListParameters(pl, "@DepartmentID_", BudgetDepartmentIDs);
			// This reset clears DebitCode, CreditCode and IsDebit for every listed department
			// first, so any salary row left out of ItemInfo ends up blank; IsRed is not reset.
			string sqlStr = "update Wygl_Charge_K3Map2 set DebitCode = '', CreditCode = '', IsDebit = 0 where DepartmentID in (" + departmentList + ")";			
			strSQL.Append(sqlStr).Append("\r\n");

			// Only existing rows are updated; no salary and department pair is inserted, so a pair
			// without a row stays absent.
			if (ItemInfo.Length > 0)
			{
				string[] Records = ItemInfo.Split(new char[1] { '§' }, StringSplitOptions.RemoveEmptyEntries);
				int recordIndex = 0;
                
				foreach (string Record in Records)
				{
					//工资科目ID￡借￡贷￡IsDebit￡IsRed§
                    string[] Codes = Record.Split(new char[1] { '￡' });
                    // Each record needs at least five '￡' fields, or indexing throws
                    // IndexOutOfRangeException.
                    string SalaryID = Codes[0];	//工资科目ID
					string DebitCode = Codes[1];	//借
					string CreditCode = Codes[2];		//贷
                    string IsDebit = Codes[3];//方向
                    string IsRed = Codes[4];//冲红贷
					
					string suffix = "_" + recordIndex;
					pl.addParameter("@SalaryID" + suffix, SqlDbType.VarChar, 0, SalaryID);
					pl.addParameter("@DebitCode" + suffix, SqlDbType.VarChar, 0, DebitCode);
					pl.addParameter("@CreditCode" + suffix, SqlDbType.VarChar, 0, CreditCode);
					pl.addParameter("@IsDebit" + suffix, SqlDbType.VarChar, 50, IsDebit);
					pl.addParameter("@IsRed" + suffix, SqlDbType.VarChar, 50, IsRed);
					recordIndex++;
					
					// Two departments and three salary records give one reset followed by six
					// updates, each matched on DepartmentID and SalaryID.
					for (int j = 0; j < BudgetDepartmentIDs.Length; j++)
					{
						sqlStr = "update Wygl_Charge_K3Map2 set DebitCode = @DebitCode" + suffix + ", CreditCode = @CreditCode" + suffix + ", IsDebit = @IsDebit" + suffix + ", IsRed = @IsRed" + suffix + " where DepartmentID = @DepartmentID_" + j + " and SalaryID = @SalaryID" + suffix;
						strSQL.Append(sqlStr).Append("\r\n");
					}
				}
			}

			BelleRia.Base.ReturnCode ret = BelleRia.DataSource.Execute(strSQL.ToString(), pl);
			if (ret.Code < 0)
				throw new Exception(ret.Summary);
		}

		/// <summary>
		/// 获取映射数据
		/// </summary>
		/// <returns></returns>
		public DataTable GetMapInfo()
		{
			DataTable dt = new DataTable();
			// Left joins keep mappings whose debit or credit code has no subject row; DebitName or
			// CreditName is then null.
			string sqlStr = @"select a.BusinessType, a.ChargeItemID, a.SubjectCode, a.SquareTypeID, a.VoucherType, a.DebitCode, b.SubjectName DebitName, a.CreditCode, c.SubjectName CreditName
from Wygl_Charge_UfidaMap a with (nolock) 
left join Wygl_Charge_UfidaSubject b  with (nolock) on b.SubjectCode = a.DebitCode
left join Wygl_Charge_UfidaSubject c  with (nolock) on c.SubjectCode = a.CreditCode";
			BelleRia.Base.ReturnCode ret = BelleRia.DataSource.Query(sqlStr, null, dt);
			if (ret.Code < 0)
				throw new Exception(ret.Summary);
			return dt;
		}

		/// <summary>
		/// 获取映射数据
		/// </summary>
		/// <returns></returns>
		public DataTable GetK3MapInfo()
		{
			DataTable dt = new DataTable();
			// QuarterCode and IsSplit come back alongside the codes, so callers can see the values
			// written by SaveK3MapInfo and SetK3MapIsSplit.
			string sqlStr = @"select a.BusinessType, a.ChargeItemID, a.PrecinctID, a.SquareTypeID, a.IsPre, a.DebitCode,a.BankAccountValue, b.SubjectName DebitName, a.CreditCode, c.SubjectName CreditName,a.QuarterCode,a.IsSplit,a.SubjectCode,a.DepartmentID 
from Wygl_Charge_K3Map a with (nolock) 
left join Wygl_Charge_K3Subject b with (nolock)  on b.SubjectCode = a.DebitCode
left join Wygl_Charge_K3Subject c  with (nolock) on c.SubjectCode = a.CreditCode";
			BelleRia.Base.ReturnCode ret = BelleRia.DataSource.Query(sqlStr, null, dt);
			if (ret.Code < 0)
				throw new Exception(ret.Summary);
			return dt;
		}

		/// <summary>
		/// 获取工资科目对应相关数据
		/// </summary>
		/// <returns></returns>
		public DataTable GetK3MapInfo2(string DepartmentID)
		{
			DataTable dt = new DataTable();
			// Names are joined in from both subject codes and from HR_SalarySet, and each may be
			// null when no matching row exists.
			string sqlStr = @"select a.SalaryID, d.SalaryName, a.DebitCode, b.SubjectName DebitName, a.CreditCode, c.SubjectName CreditName, a.IsDebit,a.IsRed 
from Wygl_Charge_K3Map2 a with (nolock) 
left join Wygl_Charge_K3Subject b  with (nolock) on b.SubjectCode = a.DebitCode
left join Wygl_Charge_K3Subject c  with (nolock) on c.SubjectCode = a.CreditCode
left join HR_SalarySet d  with (nolock) on d.SalaryID = a.SalaryID
where a.DepartmentID = @DepartmentID";
			ParameterList pl = new ParameterList();
			pl.addParameter("@DepartmentID", SqlDbType.VarChar, 50, DepartmentID);
			BelleRia.Base.ReturnCode ret = BelleRia.DataSource.Query(sqlStr, pl, dt);
			if (ret.Code < 0)
				throw new Exception(ret.Summary);
			return dt;
		}

		/// <summary>
		/// 获取项目名称
		/// </summary>
		/// <param name="PrecinctID">项目ID</param>
		/// <returns></returns>
		public string GetPrecinctName(string PrecinctID)
		{
			string strRet = string.Empty;
			string sqlStr = "select HouseName from CRM_HouseInfo  with (nolock) where ID = @PrecinctID";
			ParameterList pl = new ParameterList();
			pl.addParameter("@PrecinctID", SqlDbType.VarChar, 50, PrecinctID);
			DataTable dt = new DataTable();
			BelleRia.DataSource.Query(sqlStr, pl, dt);
			// The ReturnCode is not examined; the first column of the first row is returned, or an
			// empty string when nothing is found.
			if (dt.Rows.Count > 0)
			{
				strRet = dt.Rows[0][0].ToString();
			}
			return strRet;
		}

		/// <summary>
		/// 获取费用项目名称
		/// </summary>
		/// <param name="BusinessType">业务类型</param>
		/// <param name="ChargeItemID">费用项目ID</param>
		/// <returns></returns>
		public string GetChargeItemName(string BusinessType, string ChargeItemID)
		{
			string strRet = string.Empty;
			string sqlStr = string.Empty;
			// The business type decides which table an ID refers to: types 1, 2, 4, 6 and 7 read
			// charge items, types 3 and 8 read deposit types, and type 5 reads subjects.
			if (BusinessType.Equals("1") || BusinessType.Equals("2") || BusinessType.Equals("4") || BusinessType.Equals("6") || BusinessType.Equals("7"))
			{
				sqlStr = "select ChargeItemName from Wygl_Charge_ChargeItem  with (nolock) where ID = @ChargeItemID";
			}
			else if (BusinessType.Equals("3") || BusinessType.Equals("8"))
			{
				// Deposit types are matched on ParamValueID, which GetDepositTypes returns as
				// ChargeItemID.
				sqlStr = "select ParamValueName ChargeItemName from System_ParamValue  with (nolock) where ParamTypeID = '30350004' and ParamValueID = @ChargeItemID";
			}
			else if (BusinessType.Equals("5"))
			{
				// For type 5 the ID passed in is a subject code from the same table that
				// GetSubjectItems reads.
				sqlStr = "select SubjectName as ChargeItemName from Wygl_Charge_SysSubject  with (nolock) where SubjectCode = @ChargeItemID";
			}
			ParameterList pl = new ParameterList();
			pl.addParameter("@ChargeItemID", SqlDbType.VarChar, 50, ChargeItemID);
			DataTable dt = new DataTable();
			BelleRia.DataSource.Query(sqlStr, pl, dt);
			if (dt.Rows.Count > 0)
			{
				strRet = dt.Rows[0][0].ToString();
			}
			return strRet;
		}

		/// <summary>
		/// 获取导出数据
		/// </summary>
		/// <param name="QueryCondition">查询条件</param>
		/// <returns></returns>
		public DataTable GetExportData(string QueryCondition)
		{
			DataTable dt = new DataTable();
			Hashtable hsCondition = new Hashtable();
			// The expected form is key￡value pieces joined by '§', with the keys gathering,
			// precinct, beginDate and endDate. A piece without '￡', including an empty one after a
			// trailing '§', throws IndexOutOfRangeException; a repeated key makes Hashtable.Add
			// throw ArgumentException; and a missing key throws NullReferenceException at its
			// ToString below.
			string[] CArray = QueryCondition.Split(new char[1] { '§' });
			foreach (string item in CArray)
			{
				string[] CItem = item.Split(new char[1] { '￡' });
				string key = CItem[0];
				string val = CItem[1];
				hsCondition.Add(key, val);
			}
			string gathering = hsCondition["gathering"].ToString();
			string precinct = hsCondition["precinct"].ToString();
			string beginDate = hsCondition["beginDate"].ToString();
			string endDate = hsCondition["endDate"].ToString();

			ParameterList pl = new ParameterList();
			pl.addParameter("@businessArray", SqlDbType.VarChar, 20, gathering);
			pl.addParameter("@beginDate", SqlDbType.VarChar, 10, beginDate);
			pl.addParameter("@endDate", SqlDbType.VarChar, 10, endDate);
			pl.addParameter("@precinctArray", SqlDbType.VarChar, 100, precinct);
			// The split values go to Charge_BusinessType_Export unchanged, so gathering and
			// precinct reach the procedure as comma-free strings only if the caller built them
			// that way.
			ReturnCode ret = BelleRia.DataSource.RunProc("Charge_BusinessType_Export", pl, dt);
			if (ret.Code < 0)
				throw new Exception(ret.Summary);
			return dt;
		}

		/// <summary>
		/// 获取授权项目下的部门集合清单
		/// </summary>
		/// <returns></returns>
		public DataTable GetDepartments(string UserID)
		{
			DataTable dt = new DataTable();
			ParameterList pl = new ParameterList();
			pl.addParameter("@UserID", SqlDbType.Int, 0, UserID);
			// This is the same procedure that GetStoreHouse runs to restrict storehouses, but here
			// UserID is bound as Int while GetStoreHouse binds it as VarChar.
			ReturnCode ret = BelleRia.DataSource.RunProc("System_UserGetDepartments", pl, dt);
			if (ret.Code < 0)
				throw new Exception(ret.Summary);
			return dt;
		}

		/// <summary>
		/// 获取授权项目下的仓库集合清单
		/// </summary>
		/// <returns></returns>
		public DataTable GetStoreHouse(string UserID)
		{
			DataTable dt = new DataTable();
			// The temp table captures the DepartmentID and DepartmentName rows from
			// System_UserGetDepartments so they can filter SH_StoreHouse, and it is dropped at the
			// end of the same batch.
			string sqlStr = @"CREATE TABLE #temp (DepartmentID VARCHAR(20),DepartmentName VARCHAR(400)) 
INSERT INTO #temp 
EXEC System_UserGetDepartments @userid=@UserID 
SELECT * FROM [SH_StoreHouse] WHERE [DepartmentID] IN  (SELECT DepartmentID FROM [#temp]) 
DROP TABLE [#temp] 
";

			ParameterList pl = new ParameterList();
			pl.addParameter("@UserID", SqlDbType.VarChar, 50, UserID);
			ReturnCode ret = BelleRia.DataSource.Query(sqlStr, pl, dt);

			if (ret.Code < 0)
				throw new Exception(ret.Summary);
			return dt;
		}


		/// <summary>
		/// 获取财务项目
		/// </summary>
		/// <returns></returns>
		public DataTable GetBudgetSubject()
		{
			// Passing "0" as the parent code returns the top-level subjects.
			return GetBudgetSubject("0");
		}

		/// <summary>
		/// 获取主服务器
		/// </summary>
		/// <returns></returns>
		public string GetMainServer()
		{
			string strCS = string.Empty;
			// The ParamValue of the first matching row is returned, or an empty string when none
			// matches; a failed query also leaves it empty because the ReturnCode is ignored.
			string sqlStr = "SELECT * FROM dbo.System_ParamValue  with (nolock) WHERE ParamTypeID = 90100585 AND ParamValueName = '主服务器'";
			DataTable dt = new DataTable();
			BelleRia.DataSource.Query(sqlStr, null, dt);
			if (dt != null && dt.Rows.Count > 0)
			{
				strCS = PublicFuction.CNullToStr(dt.Rows[0]["ParamValue"]);
			}
			return strCS;
		}

        /// <summary>
        /// 获取BPM数据库连接字符串
        /// </summary>
        /// <returns></returns>
        public string GetMainServerBPMDB()
        {
            string BPMstrCs = string.Empty;
            // This takes two steps: it decrypts the connection string stored by GetMainServer,
            // then reads another encrypted ParamValue on that server and returns it decrypted.
            string CSS = BelleRia.Base.PublicFuction.Decrypt(GetMainServer());
            SqlConnection sqlMainCon = new SqlConnection(CSS);
           string  sqlStr = "SELECT * FROM dbo.System_ParamValue  with (nolock) WHERE ParamTypeID = '100801' AND ParamValueName = 'BPMDB数据库访问'";
            DataTable tabBPM = new DataTable();
            BelleRia.DataSource.Query(sqlMainCon, sqlStr, null, tabBPM);
            if (tabBPM != null && tabBPM.Rows.Count > 0)
            {
                BPMstrCs = PublicFuction.CNullToStr(tabBPM.Rows[0]["ParamValue"]);
            }
            return BelleRia.Base.PublicFuction.Decrypt(BPMstrCs);
        }

		/// <summary>
		/// 获取下级预算科目
		/// </summary>
		/// <param name="pid">上级科目编码</param>
		/// <returns></returns>
		public DataTable GetBudgetSubject(string pid)
		{
			string CS = GetMainServer();
			string sqlStr = "SELECT * FROM Wygl_Charge_UfidaSubject with (nolock)  WHERE ParentCode = @ParentCode AND Direction = 1";
			ParameterList pl = new ParameterList();
			pl.addParameter("@ParentCode", SqlDbType.VarChar, 50, pid);

			DataTable dt = new DataTable();
			// When no main server is configured, the query runs on the default data source;
			// otherwise it runs on a connection built from the decrypted string.
			if (string.IsNullOrEmpty(CS))
			{
				BelleRia.DataSource.Query(sqlStr, pl, dt);
			}
			else
			{
				SqlConnection costone = new SqlConnection(PublicFuction.Decrypt(CS));
				BelleRia.DataSource.Query(costone, sqlStr, pl, dt);
			}
			return dt;
		}

		/// <summary>
		/// 获取银行科目
		/// </summary>
		/// <returns></returns>
		public DataTable GetBankSubject()
		{
			// This returns one fixed root row with HasChildren forced to 1, matching the
			// HasChildren column that GetBankSubject(string) computes for the lower levels.
			string sqlStr = "SELECT *,1 AS HasChildren FROM Wygl_Charge_K3Subject  with (nolock) WHERE SubjectType = '资产' AND SubjectCode = '1002'";

			DataTable dt = new DataTable();
			BelleRia.DataSource.Query(sqlStr, null, dt);
			return dt;
		}

		/// <summary>
		/// 保存银行账号映射
		/// </summary>
		public BelleRia.Base.ReturnCode SaveBankMap(long precinctID, string mapData)
		{
			ParameterList pl = new ParameterList();
			// MapData is handed to the procedure whole as NVarChar. The ReturnCode is returned
			// rather than thrown, so callers must check Code themselves.
			pl.addParameter("@PrecinctID", SqlDbType.BigInt, 0, precinctID);
			pl.addParameter("@MapData", SqlDbType.NVarChar, 0, mapData);
			pl.addParameter("@UserID", SqlDbType.BigInt, 0, BelleRia.Ado.SystemUsers.UserID);

			DataTable dt = new DataTable();
			BelleRia.Base.ReturnCode ret = BelleRia.DataSource.RunProc("Charge_K3_SaveBankMap", pl, dt);
			return ret;
		}

		/// <summary>
		/// 获取银行账号映射
		/// </summary>
		/// <param name="precinctID">项目ID</param>
		/// <returns></returns>
		public DataTable GetBankMap(long precinctID)
		{
			// precinctID is a long, so only its digits are formatted into the statement.
			string sqlStr = string.Format("SELECT * FROM Wygl_Charge_K3BankMap with (nolock)  WHERE PrecinctID = {0}", precinctID);
			DataTable dt = new DataTable();
			BelleRia.DataSource.Query(sqlStr, null, dt);
			return dt;
		}

		/// <summary>
		/// 获取财务科目
		/// </summary>
		/// <param name="subjectCode"></param>
		/// <returns></returns>
		public DataTable GetBankSubject(string subjectCode)
		{
			StringBuilder sqlStr = new StringBuilder();
			sqlStr.Append("declare @SubjectCode varchar(50)\r\n");
			// The incoming @Code is copied into a local @SubjectCode that the rest of the batch
			// uses.
			sqlStr.Append("set @SubjectCode = @Code\r\n");
			sqlStr.Append("select a.SubjectCode, a.SubjectName, count(b.ID) HasChildren\r\n");
			sqlStr.Append("from Wygl_Charge_K3Subject a with (nolock) \r\n");
			// HasChildren counts the rows two or three characters deeper than each child. For code
			// "1002", a child "100201" has HasChildren = 2 when "10020101" and "100201001" exist.
			sqlStr.Append("left join Wygl_Charge_K3Subject b  with (nolock) on b.SubjectCode like a.SubjectCode + '%' and (len(b.SubjectCode) = len(a.SubjectCode) + 2 or len(b.SubjectCode) = len(a.SubjectCode) + 3)\r\n");
			// Children are the codes that start with the given code and are two or three
			// characters longer; for "1002" this includes "100201" and "1002001" but not
			// "10020101".
			sqlStr.Append("where a.SubjectCode like @SubjectCode + '%' and (len(a.SubjectCode) = len(@SubjectCode) + 2 or len(a.SubjectCode) = len(@SubjectCode) + 3) \r\n");
			sqlStr.Append("group by a.SubjectCode, a.SubjectName\r\n");
			sqlStr.Append("order by a.SubjectCode\r\n");

			ParameterList pl = new ParameterList();
			pl.addParameter("@Code", SqlDbType.VarChar, 50, subjectCode);
			DataTable dt = new DataTable();
			BelleRia.DataSource.Query(sqlStr.ToString(), pl, dt);
			return dt;
		}

		/// <summary>
		/// 复制科目关系
		/// </summary>
		/// <param name="businessType"></param>
		/// <param name="fromId"></param>
		/// <param name="toIds"></param>
		/// <returns></returns>
		public ReturnCode CopySubjectRelation(string businessType, string fromId, string toIds)
		{
			DataTable dt = new DataTable();
			ParameterList pl = new ParameterList();
			// businessType is passed as a string for a BigInt parameter, leaving the conversion to
			// the parameter layer.
			pl.addParameter("@BusinessType", SqlDbType.BigInt, 0, businessType);
			pl.addParameter("@FromID", SqlDbType.VarChar, 20, fromId);
			pl.addParameter("@ToIDS", SqlDbType.VarChar, 0, toIds);
			pl.addParameter("@UserID", SqlDbType.BigInt, 0, BelleRia.Ado.SystemUsers.UserID);

			ReturnCode ret = BelleRia.DataSource.RunProc("Charge_UFIDA_CopySubjectRelation", pl, dt);
			// When the procedure returns a row, its first cell replaces Summary, so callers read
			// the procedure's message from ret.Summary.
			if (dt != null && dt.Rows.Count > 0)
			{
				ret.Summary = PublicFuction.CNullToStr(dt.Rows[0][0]);
			}
			return ret;
		}
		/// <summary>
		/// 复制银行账号
		/// </summary>
		/// <param name="businessType"></param>
		/// <param name="fromId"></param>
		/// <param name="toIds"></param>
		/// <returns></returns>
		public ReturnCode CopyBankRelation(string businessType, string fromId, string toIds)
		{
			DataTable dt = new DataTable();
			ParameterList pl = new ParameterList();
			pl.addParameter("@BusinessType", SqlDbType.BigInt, 0, businessType);
			pl.addParameter("@FromID", SqlDbType.VarChar, 20, fromId);
			pl.addParameter("@ToIDS", SqlDbType.VarChar, 0, toIds);
			pl.addParameter("@UserID", SqlDbType.BigInt, 0, BelleRia.Ado.SystemUsers.UserID);

			// Same pattern as CopySubjectRelation: the first cell of any result row replaces
			// ret.Summary.
			ReturnCode ret = BelleRia.DataSource.RunProc("Charge_UFIDA_CopyBankRelation", pl, dt);
			if (dt != null && dt.Rows.Count > 0)
			{
				ret.Summary = PublicFuction.CNullToStr(dt.Rows[0][0]);
			}
			return ret;
		}

		private static string AddListParameters(ParameterList pl, string prefix, string[] values)
		{
			StringBuilder names = new StringBuilder();
			for (int i = 0; i < values.Length; i++)
			{
				string name = prefix + i;
				pl.addParameter(name, SqlDbType.VarChar, 50, values[i]);
				if (i > 0)
					names.Append(",");
				names.Append(name);
			}
			return names.ToString();
		}

		/// <summary>
		/// Returns null for a null or empty condition. Otherwise it splits on '§', skips empty
		/// pieces, and splits each piece on '∝' into key and value; a repeated key keeps its last
		/// value, and a piece without '∝' throws IndexOutOfRangeException.
		/// </summary>
		protected Dictionary<string, string> ConditionToDict(string condition)
		{
			Dictionary<string, string> ret = null;
			if (!string.IsNullOrEmpty(condition))
			{
				ret = new Dictionary<string, string>();
				string[] arrStr = condition.Split(new char[] { '§' });
				for (int i = 0; i < arrStr.Length; i++)
				{
					if (!string.IsNullOrEmpty(arrStr[i]))
					{
						string[] onstrs = arrStr[i].Split(new char[] { '∝' });
						ret[onstrs[0]] = onstrs[1];
					}
				}
			}
			return ret;
		}
	}
}
