/*
 * Reads and writes customer audit records through the shared DataSource, either by calling named
 * stored procedures or by building SELECT text with a caller-supplied filter appended. Paged lists
 * come from GetListByQuery, which calls the private GetByQuery procedure wrapper and then turns
 * each row into an entity with ConvertEntity. GetEntity follows the same row-to-entity path for a
 * single ID read by Get. Audit and Save only forward their arguments as procedure parameters and
 * hand back the procedure's ReturnCode. The public GetBy methods return raw DataTables of
 * customer, house, family and car audit rows, each joined to lookup tables for display names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BelleRia;
using BelleRia.Base;
using System.Data;

namespace WyglClass.Tenement
{
    /// <summary>
    /// 确认客户-电话确认
    /// </summary>
    public class CustomerInfo_Phone
    {
        /// <summary>
        /// Loads the row for id through Get and maps it with ConvertEntity; if the query finds no
        /// row, indexing Rows[0] throws rather than returning null.
        /// </summary>
        public CustomerInfo_PhoneEntity GetEntity(long id)
        {
            DataTable dt = this.Get(id);
            CustomerInfo_PhoneEntity entity = ConvertEntity(dt.Rows[0]);
            return entity;
        }

        /// <summary>
        /// Asks the paging procedure for one page and maps every returned row to an entity, keeping
        /// the result order. totalCount is the overall match count read from the procedure's second
        /// result set, not the size of the returned list. An empty page yields an empty list.
        /// </summary>
        public List<CustomerInfo_PhoneEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount) 
        {
            DataTable dt = this.GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            List<CustomerInfo_PhoneEntity> entityList = new List<CustomerInfo_PhoneEntity>();
            CustomerInfo_PhoneEntity entity;

            foreach (DataRow row in dt.Rows)
            {
                entity = ConvertEntity(row);
                entityList.Add(entity);
            }
            return entityList;
        }


        /// <summary>
        /// Passes the record ID, the acting user and type straight to the audit procedure; the
        /// meaning of each type value is decided there, and the outcome comes back only as the
        /// ReturnCode.
        /// </summary>
        public ReturnCode Audit(long ID, long userID, int type)
        {
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@ID", SqlDbType.BigInt, 8, ID);
            parameterList.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            parameterList.addParameter("@Type", SqlDbType.Int, 8, type);

            ReturnCode rc = DataSource.RunProc("Wygl_Tenement_CustomerInfo_Phone_Audit", parameterList);
            return rc;
        }

        /// <summary>
        /// Sends the customer data and the four lists as text parameters declared at 500 and 4000
        /// characters; the procedure does the parsing and saving, and its ReturnCode is returned
        /// unchanged.
        /// </summary>
        public ReturnCode Save(long ID, long userID, string customerInfo, string houseList, string familyList, string carList, string warehouseList)
        {
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@ID", SqlDbType.BigInt, 8, ID);
            parameterList.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            parameterList.addParameter("@CustomerInfo", SqlDbType.NVarChar, 500, customerInfo);
            parameterList.addParameter("@HouseList", SqlDbType.NVarChar, 4000, houseList);
            parameterList.addParameter("@FamilyList", SqlDbType.NVarChar, 4000, familyList);
            parameterList.addParameter("@CarList", SqlDbType.NVarChar, 4000, carList);
            parameterList.addParameter("@WarehouseList", SqlDbType.NVarChar, 4000, warehouseList);

            ReturnCode rc = DataSource.RunProc("Wygl_Tenement_CustomerInfo_Phone_Save", parameterList);
            return rc;
        }

        #region 获取

        /// <summary>
        /// 获取
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public DataTable GetByQuery(string condition)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("SELECT t1.*,t2.ParamValueName NationalityName, t3.ParamValueName EthnicGroupName,t4.ParamValueName IsMarriageName, ");
            strSql.AppendLine("t5.ParamValueName EduLevelName,t6.ParamValueName IDTypeName,t7.HouseName as itemName,");
            // Gender 0 and 1 map to two fixed labels; any other value, null included, gives an
            // empty GenderName.
            strSql.AppendLine("CASE t1.Gender WHEN 0 THEN '女' WHEN 1 THEN '男' ELSE '' END AS GenderName ");
            strSql.AppendLine("FROM Wygl_Tenement_CustomerInfoAudit AS t1 WITH(NOLOCK) ");
            // Each lookup is a LEFT JOIN limited to one ParamTypeID, so a record with no matching
            // parameter value is still returned, with a null name column.
            strSql.AppendLine("LEFT JOIN  System_ParamValue AS t2 WITH(NOLOCK) ON t1.Nationality=t2.ParamValue AND t2.ParamTypeID = '45' ");
            strSql.AppendLine("LEFT JOIN  System_ParamValue AS t3 WITH(NOLOCK) ON t1.EthnicGroup=t3.ParamValue AND t3.ParamTypeID = '10400502' ");
            strSql.AppendLine("LEFT JOIN  System_ParamValue AS t4 WITH(NOLOCK) ON t1.IsMarriage=t4.ParamValue AND t4.ParamTypeID = '7' ");
            strSql.AppendLine("LEFT JOIN  System_ParamValue AS t5 WITH(NOLOCK) ON t1.EduLevel=t5.ParamValue AND t5.ParamTypeID = '30250201' ");
            strSql.AppendLine("LEFT JOIN  System_ParamValue AS t6 WITH(NOLOCK) ON t1.IDType=t6.ParamValue AND t6.ParamTypeID = '1003' ");
            strSql.AppendLine("LEFT JOIN  CRM_HouseInfo AS t7 WITH(NOLOCK) ON t1.ItemID=t7.ID ");
            // condition is appended right after "where 1=1 ", so it must begin with a connector,
            // e.g. " AND t1.ItemID=5"; an empty string returns every row.
            strSql.AppendLine("where 1=1 "+condition);
            strSql.AppendLine("");
            DataSet ds = new DataSet();
            DataSource.Query(strSql.ToString(), ds);
            return ds.Tables[0];
        }


        /// <summary>
        /// 获取
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public DataTable GetByHouse(string condition, int type)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("SELECT t2.HouseName,t1.HouseID FROM Wygl_Tenement_HouseAudit AS t1 WITH(NOLOCK) ");
            strSql.AppendLine("LEFT JOIN  dbo.CRM_HouseInfo AS t2 WITH(NOLOCK) ON t1.HouseID=t2.ID ");
            // type is written inside quotes against HouseType, so type 2 produces
            // "t1.HouseType='2'"; condition follows it and also needs a leading AND.
            strSql.AppendLine("where 1=1 and t1.HouseType='"+type+"'  "+condition);
            strSql.AppendLine("");
            DataSet ds = new DataSet();
            DataSource.Query(strSql.ToString(), ds);
            return ds.Tables[0];
        }
        /// <summary>
        /// 获取
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public DataTable GetByFamily(string condition)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("SELECT t1.CustomerFamilyName,t2.ParamValueName AS BetweenRelationName,t1.LinkPhone,t1.Gender,t1.BetweenRelation, ");
            strSql.AppendLine("CASE t1.Gender WHEN 0 THEN '女' WHEN 1 THEN '男' ELSE '' END AS GenderName,t1.IsAge60 ");
            strSql.AppendLine("FROM Wygl_Tenement_FamilyAudit AS t1 WITH(NOLOCK) ");
            strSql.AppendLine("LEFT JOIN  System_ParamValue AS t2 WITH(NOLOCK) ON t1.BetweenRelation=t2.ParamValue AND t2.ParamTypeID = '251105' ");
            strSql.AppendLine("where 1=1 "+condition);
            strSql.AppendLine("");
            DataSet ds = new DataSet();
            DataSource.Query(strSql.ToString(), ds);
            return ds.Tables[0];
        }

        /// <summary>
        /// 获取
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public DataTable GetByCar(string condition)
        {
            StringBuilder strSql = new StringBuilder();
            // Car rows get their parking space name by joining CRM_HouseInfo on ParkingSpaceID and
            // their colour name from the parameter lookup; both stay null when there is no match.
            strSql.AppendLine("SELECT t3.HouseName,t2.ParamValueName AS AutoColorName,t1.CarBrand,t1.CarSeries,t1.AutoID,t1.AutoColorID,t1.ParkingSpaceID ");
            strSql.AppendLine("FROM Wygl_Tenement_CarAudit AS t1 WITH(NOLOCK) ");
            strSql.AppendLine("LEFT JOIN  System_ParamValue AS t2 WITH(NOLOCK) ON t1.AutoColorID=t2.ParamValue AND t2.ParamTypeID = '30250000' ");
            strSql.AppendLine("LEFT JOIN CRM_HouseInfo AS t3 WITH(NOLOCK) ON t3.ID=t1.ParkingSpaceID ");
            strSql.AppendLine("where 1=1 "+condition);
            strSql.AppendLine("");
            DataSet ds = new DataSet();
            DataSource.Query(strSql.ToString(), ds);
            return ds.Tables[0];
        }
        #endregion


        #region private method



        /// <summary>
        /// Reads Wygl_Tenement_CustomerInfo_PDA with operator and auditor names joined from
        /// System_Users. Because id is a long, it is written into the WHERE clause as a plain
        /// number, e.g. "where a.Id=42".
        /// </summary>
        private DataTable Get(long id)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("select a.*,a5.UserName as OpUserName,a7.UserName as AuditUserName from Wygl_Tenement_CustomerInfo_PDA a ");
            strSql.AppendLine("          left join System_Users a5 on a.OpUserID=a5.UserID ");
            strSql.AppendLine("          left join System_Users a7 on a.AuditUserID=a7.UserID ");
            strSql.AppendLine("where a.Id="+id);


            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// Copies fixed columns by name, so the row must contain every one of them or the indexer
        /// throws. CustomerAuditID and AuditState go through long.Parse and int.Parse, which throw
        /// on a null column because DBNull converts to an empty string. AuditDate alone is checked
        /// for that and keeps its default value when empty.
        /// </summary>
        private CustomerInfo_PhoneEntity ConvertEntity(DataRow dr)
        {
            CustomerInfo_PhoneEntity entity = new CustomerInfo_PhoneEntity();
            entity.CustomerName = dr["CustomerName"].ToString();
            entity.MobilePhone = dr["MobilePhone"].ToString();
            entity.IDNumber = dr["IDNumber"].ToString();
            entity.Gender = dr["Gender"].ToString();
            entity.GenderName = dr["GenderName"].ToString();
            entity.LinkMan = dr["LinkMan"].ToString();
            entity.HurryPhone = dr["HurryPhone"].ToString();
            entity.AuditStateName = dr["AuditStateName"].ToString();
            entity.AuditerName = dr["AuditerName"].ToString();
            entity.CustomerAuditID = long.Parse(dr["CustomerAuditID"].ToString());
            entity.AuditState = int.Parse(dr["AuditState"].ToString());
            if (dr["AuditDate"].ToString() != "")
            {
                entity.AuditDate = DateTime.Parse(dr["AuditDate"].ToString());
            }
            return entity;
        }

        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            parameterList.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            parameterList.addParameter("@Condition", SqlDbType.NVarChar, -1, condition);
            parameterList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Wygl_Tenement_CustomerInfo_Phone_GetByQuery", parameterList, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            DataTable resTable = ds.Tables[0];
            return resTable;
        }

        /// <summary>
        /// Same call with the total count thrown away.
        /// </summary>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            int totalCount = 0;
            return GetByQuery(pageSize,currentPage,condition,orderby,out totalCount);
        }

        /// <summary>
        /// Uses a separate count procedure and reads the first cell of its first result set.
        /// </summary>
        private int GetByQueryCount(string condition)
        {
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@Condition", SqlDbType.NVarChar, -1, condition);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Wygl_Tenement_CustomerInfo_PDA_GetByQueryCount", parameterList, ds);
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }
        #endregion
    }
}
