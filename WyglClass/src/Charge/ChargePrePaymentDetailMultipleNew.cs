/*
 * Pages prepayment detail rows from Wygl_Charge_PrePaymentDetail in two steps. When Restart is
 * true, GetBufferKeyNew runs its own key query using the accumulated WhereSql and the house and
 * developer filters, then stores the keys and the condition text in DataBuffer under the business
 * key. When Restart is false, it reads the stored keys back. BindDataNew then takes one page of
 * those IDs and loads the full rows through the data select and joins. The base where clause uses
 * alias z, which is joined only in the key query, and it binds the list to the user given to the
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Collections;
using BelleRia;
using BelleRia.Base;

namespace WyglClass.Charge
{
    /// <summary>
    /// 预收款管理类
    /// </summary>
    public class ChargePrePaymentDetailMultipleNew : BelleRia.PaginationQuery
    {
        /// <summary>
        /// Set to true by GetWhereHouseSql when a HouseID filter is applied.
        /// </summary>
        private bool IsHouse = false;
        /// <summary>
        /// SetWhereSql fills this and GetWhereHouseSql reads it, so SetWhereSql has to run first.
        /// GetBufferKeyNew calls them in that order.
        /// </summary>
        private Hashtable KeyValuePair = new Hashtable();

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="UserID">用户ID</param>
        public ChargePrePaymentDetailMultipleNew(string SessionID, string UserID)
        {
            this.UserID = UserID;
            DefineBusinessKey(SessionID + "_PRIMARYBUFFERKEY");
            DefineSelectKeySql(GetSelectKeySql());
            DefineSelectDataSql(GetSelectDataSql());
            DefineFromAndJoinSql(GetFromAndJoinSql());
            DefineWhereSql(GetWhereSql());
            DefineOrderSql(GetOrderSql());
        }

        /// <summary>
        /// 查询字段
        /// </summary>
        /// <returns></returns>
        private string GetSelectKeySql()
        {
            // The columns match the key query written out in GetBufferKeyNew.
            string strSql = "select distinct a.ID, a.CustomerID, a.HouseID, a.ChargeItemID" + "\r\n"; ;
            return strSql;
        }

        /// <summary>
        /// 查询数据
        /// </summary>
        /// <returns></returns>
        private string GetSelectDataSql()
        {
            string strSql = "select distinct a.ID, a.CustomerID, b.CustomerName, a.HouseID, isnull(c.HouseName,'') HouseName, ";
            // When a row has no charge item, ChargeItemName falls back to a fixed label.
            strSql = strSql + " a.ChargeItemID, isnull(d.ChargeItemName,'综合预收款') ChargeItemName, e.SubjectName, f.ParamValueName SquareTypeName, g.UserName,";
            strSql = strSql + " a.BeforeBalance, a.OccurBalance, a.AfterBalance, a.OperatorDate, isnull(j.BillNum,'') BillNum ,a.IsDayClosing , ";
            strSql = strSql + " a.Remark,a.IsMobileCharge,h1.HouseName AS TranHouseName,ISNULL(j.BillCode,'') AS BillCode,ISNULL(j.BillType,'') AS BillType,";
            strSql = strSql + "  ISNULL(j.IsUpload,0) AS IsUpload,i.BillUsedID,a.CalcStartDate,a.CalcEndDate " + "\r\n";
            return strSql;
        }
        /// <summary>
        /// 表名、关联关系
        /// </summary>
        /// <returns></returns>
        private string GetFromAndJoinSql()
        {
            string strSql = "from Wygl_Charge_PrePaymentDetail a with (nolock) " + "\r\n";
            strSql = strSql + "left join Wygl_Tenement_CustomerInfo b  with (nolock) on b.ID = a.CustomerID" + "\r\n";
            strSql = strSql + "left join CRM_HouseInfo c  with (nolock) on c.ID = a.HouseID" + "\r\n";
            strSql = strSql + "left join Wygl_Charge_ChargeItem d  with (nolock) on d.ID = a.ChargeItemID" + "\r\n";
            strSql = strSql + "left join Wygl_Charge_SysSubject e  with (nolock) on e.SubjectCode = a.SubjectCode" + "\r\n";

            strSql = strSql + "left join System_ParamValue f  with (nolock) on f.ParamTypeID = '30350002' and f.ParamValue = a.SquareTypeID" + "\r\n";

            strSql = strSql + "left join System_Users g  with (nolock) on g.UserID = a.UserID" + "\r\n";
            // h, i and j lead from the prepayment to its bill-detail link, then to the bill
            // detail, then to the bill. That gives BillNum, BillCode, BillType and IsUpload, with
            // isnull defaults when no bill exists.
            strSql = strSql + "LEFT JOIN [Bill_BillDetailBusiness] h  with (nolock) ON h.[TableName] = 'Wygl_Charge_PrePaymentDetail' AND h.[BusinessID] = a.[ID]" + "\r\n";
            strSql = strSql + "LEFT JOIN [Bill_BillUsedDetail] i  with (nolock) ON i.[ID] = h.[BillDetailID]" + "\r\n";
            strSql = strSql + "LEFT JOIN [Bill_BillUsed] j  with (nolock) ON j.[ID] = i.[BillUsedID]" + "\r\n";
            // t is the prepayment named by TransID. Its house name comes out as TranHouseName.
            strSql = strSql + "LEFT JOIN Wygl_Charge_PrePaymentDetail t  with (nolock) ON t.ID = a.TransID" + "\r\n";
            strSql = strSql + "LEFT JOIN dbo.CRM_HouseInfo h1  with (nolock) ON h1.ID = t.HouseID" + "\r\n";
            return strSql;
        }
        /// <summary>
        /// 总体的查询条件
        /// </summary>
        /// <returns></returns>
        private string GetWhereSql()
        {
            // UserID goes into the SQL unquoted. Alias z exists only in GetBufferKeyNew's key
            // query, so this clause works only there.
            string strSql = "where isnull(a.IsCanceled,0) = 0 and z.OperatorCode = " + this.UserID + "" + "\r\n";

            return strSql;
        }
        /// <summary>
        /// 排序语句
        /// </summary>
        /// <returns></returns>
        private string GetOrderSql()
        {
            return "order by a.CustomerID, a.HouseID, a.ChargeItemID";
        }
        /// <summary>
        /// 查询条件
        /// </summary>
        /// <param name="BindCondition"></param>
        public override void SetWhereSql(string BindCondition)
        {
            // Appends the standard fragment to WhereSql and fills KeyValuePair for
            // GetWhereHouseSql.
            WhereSql += PaginationQuery.GetStandardWhereSql(BindCondition, out KeyValuePair);
            DefineWhereSql(WhereSql);
        }

        private string GetWhereHouseSql()
        {
            string addWhere = "";

            if (KeyValuePair.ContainsKey("HouseID"))
            {
                IsHouse = true;
                // Matches the house subtree. For example, a house at path '|1|5|' with ID 12 gives
                // '|1|5|12|', which matches HouseID 5 or 12.
                addWhere += " and y.AncestorID + convert(varchar(10),y.ID) + '|' like '%|" + KeyValuePair["HouseID"].ToString().Replace("'", "''") + "|%'";
            }
            //根据发票类型查询预收款
            if (KeyValuePair.ContainsKey("IsDevelopers"))
            {
                // isnull makes a null IsDevelopers count as 0.
                addWhere += " and  isnull(a.IsDevelopers,0)=" + PublicFuction.CNullToInt(KeyValuePair["IsDevelopers"]);
            }
            return addWhere;
        }
        /// <summary>
        /// 查询数据，返回DataTable对象
        /// </summary>
        /// <param name="CurrPage"></param>
        /// <param name="PageRows"></param>
        /// <param name="BindCondition"></param>
        /// <returns></returns>
        public DataTable BindDataNew(bool Restart, int CurrPage, int PageRows, string BindCondition, out int TotalCount)
        {
            // Restart true rebuilds the key set from BindCondition; false reuses the stored keys.
            DataTable tempTable = GetBufferKeyNew(Restart, BindCondition);				//获取主表关键字缓存或者临时表
            // The total is the number of buffered keys, not the number of rows on this page.
            TotalCount = tempTable.Rows.Count; 
            // GetStringArray's result goes inside "a.ID in (...)", so it has to be a comma list of
            // the page's IDs.
            string whereSql = "where a.ID in (" + GetStringArray(tempTable, CurrPage, PageRows) + ")" + "\r\n";				//where条件语句
            // This query uses its own where clause, so the filters apply only through the buffered
            // keys.
            string strSql = SelectDataSql + FromAndJoinSql + whereSql + OrderSql;			//获取数据表的字符串
            DataTable DataTable = new DataTable();
            
            ReturnCode _returnCode = DataSource.Query(strSql, null, DataTable);
            // A ReturnCode with Code of zero or less counts as failure and is thrown with its
            // Summary.
            if (_returnCode.Code <= 0)
                throw new System.Exception(_returnCode.Summary); 
            return DataTable;
        }
        /// <summary>
        /// 获取主键数据集，应用程序通过Restart来决定是重建主键集还是使用数据缓存中的数据
        /// </summary>
        /// <param name="Restart">是否重建主键集</param>
        /// <param name="BindCondition">组合条件</param>
        /// <returns></returns>
        public DataTable GetBufferKeyNew(bool Restart, string BindCondition)
        {
            DataTable tempTable = new DataTable();
            if (Restart)
            {
                SetWhereSql(BindCondition);
                // This key query joins y and z itself because WhereSql and GetWhereHouseSql refer
                // to those aliases.
                string strSql = "select distinct a.ID, a.CustomerID, a.HouseID, a.ChargeItemID" + "\r\n"
                    + "from Wygl_Charge_PrePaymentDetail a with (nolock) " + "\r\n"
                    + "left join Wygl_Tenement_CustomerInfo b  with (nolock) on b.ID = a.CustomerID" + "\r\n"
                    + "left join Wygl_Charge_ChargeItem c  with (nolock) on c.ID = a.ChargeItemID" + "\r\n"
                    + "left join CRM_HouseInfo y  with (nolock) on y.ID = a.HouseID" + "\r\n"
                    + "left join CRM_OperatorHouse z  with (nolock) on z.AncestorID like '%|' + convert(varchar(20),y.ID) + '|%' or y.AncestorID + convert(varchar(20),y.ID) + '|' like + '%|' + convert(varchar(20),z.HouseID) + '|%'" + "\r\n"
                    + WhereSql
                    + GetWhereHouseSql();
                strSql += OrderSql;


                ReturnCode _returnCode = DataSource.Query(strSql, null, tempTable);
                if (_returnCode.Code <= 0)
                    throw new System.Exception(_returnCode.Summary);
                // Stores the keys under BusinessKey and the condition text under BusinessKey plus
                // "_CONDITION", so later calls with Restart false can read them back.
                DataBuffer.Instance.SetData(BusinessKey, tempTable);
                DataBuffer.Instance.SetData(BusinessKey + "_CONDITION", SelectKeySql + FromAndJoinSql + WhereSql);
            }
            else
            {
                // The "as" cast gives null when the stored entry is missing or is not a DataTable.
                tempTable = DataBuffer.Instance.GetData(BusinessKey) as DataTable;
            }
            return tempTable;
        }
        
    }
}
