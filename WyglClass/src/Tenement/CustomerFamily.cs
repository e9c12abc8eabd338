/*
 * Maintains family records in Wygl_Tenement_CustomerFamily and keeps the linked customer rows in
 * Wygl_Tenement_CustomerInfo and relations in CRM_CustomerRelation in step with them. Insert and
 * Update build their column lists from a Hashtable of column name to value. Each then runs a batch
 * that points the family's owning customer, and in Update one related customer, at the family. The
 * two Delete overloads and DeleteRelation undo those links, and the Get methods read families,
 * members and names back as DataTables. Each public method sends one SQL batch through DataSource.
 */
using System;
using System.Data;
using System.Collections;
using System.Data.SqlClient;
using System.Text;
using BelleRia;
using BelleRia.Base;

namespace WyglClass.Tenement
{
    public class CustomerFamily 
    {
        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public ReturnCode Insert(Hashtable ht, out long id)
        {
            ReturnCode isrid;
            var iden = ht.GetEnumerator();
            var strParam = new StringBuilder();
            var strValue = new StringBuilder();
            StringBuilder tempSql = new StringBuilder();
            // Column names and values are collected in the same enumeration pass, so the nth name
            // lines up with the nth value whatever order the Hashtable yields.
            while (iden.MoveNext())
            {
                // Spaces are removed from the key and any "]" is doubled so it fits inside the
                // bracketed column name.
                strParam.Append("[" + PublicFuction.CStrToSqlStr(iden.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                // An empty value is written as SQL Null rather than an empty string literal.
                if (!iden.Value.ToString().Equals(""))
                {
                    strValue.Append("'" + PublicFuction.CStrToSqlStr(iden.Value.ToString()) + "',");
                }
                else
                {
                    strValue.Append("Null,");
                }
            }
            if (strParam.Length > 0)
            {
                tempSql.AppendLine("declare @id bigint,@customerID bigint,@customerCode varchar(50)");
                tempSql.AppendLine("Insert into Wygl_Tenement_CustomerFamily ");
                tempSql.AppendLine("(");
                // Substring drops the trailing comma left by the last Append; for example
                // "[A],[B]," becomes "[A],[B]".
                tempSql.AppendLine(strParam.ToString().Substring(0, strParam.ToString().Length - 1));
                tempSql.AppendLine(")");
                tempSql.AppendLine("values");
                tempSql.AppendLine("(");
                tempSql.AppendLine(strValue.ToString().Substring(0, strValue.ToString().Length - 1));
                tempSql.AppendLine(")");
                // SCOPE_IDENTITY returns the identity generated by this insert. The next
                // statements use it to find the customer the new family points to through its
                // customerID column. That customer gets CustomerFamilyID set to the new id and is
                // marked as household head.
                tempSql.AppendLine("select @id=SCOPE_IDENTITY()");
                tempSql.AppendLine("select @customerID=b.id,@customerCode = b.CustomerID from Wygl_Tenement_CustomerFamily a with(nolock) join Wygl_Tenement_CustomerInfo b with(nolock) on a.customerID=b.ID where a.id=@id");
                tempSql.AppendLine("update Wygl_Tenement_CustomerInfo set CustomerFamilyID=@id where id=@customerID");
                tempSql.AppendLine("update Wygl_Tenement_CustomerInfo set IsHouseHold =1 where id=@customerID");
                tempSql.AppendLine("");
                tempSql.AppendLine("select @id");
            }
            DataTable dt = new DataTable();
            isrid = DataSource.Query(tempSql.ToString(), null, dt);
            // The final "select @id" is the batch's only result set, so its first cell is the new
            // family ID.
            id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            return isrid;
        }
        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode Update(Hashtable ht, long id)
        {
            StringBuilder tempSql = new StringBuilder();
            IDictionaryEnumerator ienum = ht.GetEnumerator();
            tempSql.AppendLine("Update Wygl_Tenement_CustomerFamily Set");
            // The flag makes every assignment after the first start with a comma; i stays at 2
            // once the first key is written.
            int i = 1;
            while (ienum.MoveNext())
            {
                if (i > 1)
                {
                    tempSql.Append(",");
                }
                else
                {
                    i++;
                }
                tempSql.Append("[" + ienum.Key.ToString().Replace("]", "]]") + "]=");
                // The emptiness test trims, but a non-empty value is written untrimmed, with
                // single quotes doubled; a value of only spaces becomes Null.
                if (!ienum.Value.ToString().Trim().Equals(""))
                {
                    tempSql.Append("'" + ienum.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    tempSql.Append("Null");
                }
            }
            if (tempSql.Length > 0)
            {
                // After updating the family row, the batch re-points the owning customer at this
                // family, as Insert does.
                tempSql.AppendLine(" where ID=" + id);
                tempSql.AppendLine("declare @id bigint,@customerID bigint,@customerCode varchar(50)");
                tempSql.AppendLine("select @id=" + id);
                tempSql.AppendLine("select @customerID=b.id,@customerCode = b.CustomerID from Wygl_Tenement_CustomerFamily a with(nolock) join Wygl_Tenement_CustomerInfo b with(nolock) on a.customerID=b.ID where a.id=@id");
                tempSql.AppendLine("update Wygl_Tenement_CustomerInfo set CustomerFamilyID=@id where id=@customerID");
                tempSql.AppendLine("DECLARE @AnotherCustomerID VARCHAR(100) ");
                // It takes a customer code related to the owner whose relation has no family or
                // this family. If several rows match, only one of them ends up in
                // @AnotherCustomerID.
                tempSql.AppendLine("SELECT @AnotherCustomerID=AnotherCustomerID from CRM_CustomerRelation with(nolock) where CustomerID=@customerCode AND (CustomerFamilyID IS NULL OR CustomerFamilyID=@id)");
                // The related customer is attached only if it has no family yet (CustomerFamilyID
                // null or 0).
                tempSql.AppendLine("UPDATE Wygl_Tenement_CustomerInfo set CustomerFamilyID=@id WHERE CustomerID=@AnotherCustomerID AND ISNULL(CustomerFamilyID,0)=0");
            }
            ReturnCode isrid = DataSource.Execute(tempSql.ToString(), null);
            return isrid;
        }
        /// <summary>
        /// 根据ID删除家庭关系信息
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public ReturnCode Delete(string ids)
        {
            ReturnCode isrid = new ReturnCode();
            StringBuilder safeIds = new StringBuilder();
            // Only parts that parse as long are kept; for example "1, x,3" becomes "1,3". A null
            // argument is treated as an empty string.
            foreach (string part in (ids ?? string.Empty).Split(','))
            {
                long value;
                if (long.TryParse(part.Trim(), out value))
                {
                    if (safeIds.Length > 0)
                    {
                        safeIds.Append(",");
                    }
                    safeIds.Append(value);
                }
            }
            ids = safeIds.ToString();
            StringBuilder tempSql = new StringBuilder();
            // Members lose their family link here, but IsHouseHold and the CRM_CustomerRelation
            // rows are left as they are.
            tempSql.AppendLine("Update Wygl_Tenement_CustomerInfo set CustomerFamilyID=0 where CustomerFamilyID in (" + ids + ")");
            tempSql.AppendLine("Delete from Wygl_Tenement_CustomerFamily where id in(" + ids + ")");
            //客户关系表不能删除
            isrid = DataSource.Execute(tempSql.ToString(), null);
            return isrid;

        }
        /// <summary>
        /// 根据ID删除家庭关系信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode Delete(long id)
        {
            ReturnCode isrid = new ReturnCode();
            StringBuilder tempSql = new StringBuilder();
            tempSql.AppendLine("declare @customerCode varchar(50)");
            // The owner's customer code is read before the family row is deleted, because this
            // join needs that row to exist.
            tempSql.AppendLine("select @customerCode=a.customerID from Wygl_Tenement_CustomerInfo a with(nolock) join Wygl_Tenement_CustomerFamily b with(nolock) on a.ID=b.customerID where b.id=" + id);
            // Every customer pointing at this family is detached and has its household-head flag
            // cleared.
            tempSql.AppendLine("Update Wygl_Tenement_CustomerInfo set CustomerFamilyID=0,IsHouseHold=0 where CustomerFamilyID = " + id);
            tempSql.AppendLine("Delete from Wygl_Tenement_CustomerFamily where id =" + id);
            // Relations where the owner is on either side go if they have no family or this
            // family.
            tempSql.AppendLine("delete from CRM_CustomerRelation where (CustomerID=@customerCode or AnotherCustomerID=@customerCode) and (CustomerFamilyID IS NULL OR CustomerFamilyID=" + id + ")");
            isrid = DataSource.Execute(tempSql.ToString(), null);
            return isrid;
        }
        /// <summary>
        /// 根据条件查找
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {

            // With no sort given, newest IDs come first. Both orderby and condition are spliced
            // into the SQL text, and condition must begin with "and".
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
            DataSet ds = new DataSet();
            StringBuilder tempSql = new StringBuilder();
            tempSql.AppendLine("select * from ");
            tempSql.AppendLine("(");
            tempSql.AppendLine("	    select row_number()over (order by " + orderby + ") rowIndex,");
            tempSql.AppendLine("         a.*");
            tempSql.AppendLine("     from Wygl_Tenement_CustomerFamily a with(nolock)");
            tempSql.AppendLine("     where 1=1 " + condition);
            tempSql.AppendLine(") mail");
            // currentPage counts from zero: pageSize 20 and currentPage 0 give rows 1 to 20, and
            // currentPage 2 gives rows 41 to 60.
            tempSql.AppendLine("where mail.rowIndex between " + (pageSize * (currentPage) + 1) + " and  " + (pageSize * (currentPage + 1)));
            tempSql.AppendLine("");
            // The second statement counts all matching rows with the same condition, ignoring
            // paging. It is read from ds.Tables[1] as totalCount.
            tempSql.AppendLine("select COUNT(*) from Wygl_Tenement_CustomerFamily a with(nolock) where 1=1 " + condition);
            DataSource.Query(tempSql.ToString(), ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }
        /// <summary>
        /// 根据ID返回数据表
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public DataTable Get(long id)
        {
            DataTable dt = new DataTable();
            // Returns all columns of the family with this ID, or an empty table if there is none.
            DataSource.Query("select * from Wygl_Tenement_CustomerFamily a with(nolock) where Id=" + id, null, dt);
            return dt;
        }

        /// <summary>
        /// 根据家庭户主id查出所有家庭成员
        /// </summary>
        /// <param name="customerID">家庭户主的客户ID</param>
        /// <returns></returns>
        public DataTable GetFamilyMember(long customerID)
        {
            StringBuilder tempSql = new StringBuilder();
            tempSql.AppendLine("declare @CustomerID bigint,@CustomerCode varchar(50),@CustomerFamilyID BIGINT");
            // customerID is the CustomerInfo row ID. Its code and current family ID are looked up
            // first and drive the relation filter below.
            tempSql.AppendLine("select @CustomerID=ID,@CustomerCode=CustomerID,@CustomerFamilyID=CustomerFamilyID from Wygl_Tenement_CustomerInfo with(nolock) where ID= " + customerID);
            tempSql.AppendLine("select a.ID,a.CustomerID,a.AnotherCustomerID,a.BetweenRelation, b.ID as RealID,b.CustomerName, b.CustomerKind,c.RelationName ,");
            tempSql.AppendLine("     IsNull(d.MobilePhone,'')+' '+IsNull(d.WorkPhone,'')+' '+IsNull(d.HomePhone,'') as LinkPhone,");
            tempSql.AppendLine("     CONVERT(varchar(10), d.Birthday ,120) as Birthday,d.Gender,d.WorkUnit,d.LivingCity,d.Address,");
            tempSql.AppendLine("     e.DutyID,f.ParamValueName as DutyName ");
            tempSql.AppendLine("from CRM_CustomerRelation a with(nolock)");
            tempSql.AppendLine("	    left join Wygl_Tenement_CustomerInfo b with(nolock) on a.AnotherCustomerID = b.CustomerID");
            tempSql.AppendLine("     left join CRM_CustomerRelationSet c with(nolock) on a.BetweenRelation = c.ID");
            tempSql.AppendLine("     left join Wygl_Tenement_IndividualInfo d with(nolock) on b.id = d.customerid ");
            tempSql.AppendLine("     left join CRM_CustomerInvestigate e with(nolock) on a.AnotherCustomerID= e.CustomerID ");
            tempSql.AppendLine("     left join System_ParamValue f with(nolock) on e.DutyID=f.ParamValueID and f.ParamTypeID='1031' ");
            // Relations are taken only where the customer is on the CustomerID side and the
            // relation has this customer's family or no family.
            tempSql.AppendLine("where a.CustomerID = @CustomerCode AND (a.CustomerFamilyID=@CustomerFamilyID OR a.CustomerFamilyID IS NULL)");
            tempSql.AppendLine("");
            // UNION, not UNION ALL, so identical rows across the two halves appear once.
            tempSql.AppendLine("union");
            tempSql.AppendLine("");
            // The customer's own row gets ID 0, null relation columns and the fixed relation name
            // "户主本人". Its other columns are built the same way as the member rows: the three
            // phones joined by spaces with nulls as empty, and the birthday cut to yyyy-mm-dd by
            // style 120.
            tempSql.AppendLine("select 0,null,null,null,b.ID,b.CustomerName, b.CustomerKind,  '户主本人' RelationName ,");
            tempSql.AppendLine("     IsNull(d.MobilePhone,'')+' '+IsNull(d.WorkPhone,'')+' '+IsNull(d.HomePhone,'') as LinkPhone,");
            tempSql.AppendLine("     CONVERT(varchar(10), d.Birthday ,120) as Birthday,d.Gender,d.WorkUnit,d.LivingCity,d.Address,e.DutyID,f.ParamValueName as DutyName ");
            tempSql.AppendLine("from Wygl_Tenement_CustomerInfo b with(nolock)");
            tempSql.AppendLine("     left join Wygl_Tenement_IndividualInfo d with(nolock) on b.id = d.customerid ");
            tempSql.AppendLine("     left join CRM_CustomerInvestigate e with(nolock) on b.CustomerID= e.CustomerID ");
            tempSql.AppendLine("     left join System_ParamValue f with(nolock) on e.DutyID=f.ParamValueID and f.ParamTypeID='1031' ");
            tempSql.AppendLine("where b.ID=@CustomerID");

            DataTable dt = new DataTable();
            DataSource.Query(tempSql.ToString(), null, dt);
            return dt;
        }
        /// <summary>
        /// 根据客户ID查找家庭信息
        /// </summary>
        /// <param name="customerID"></param>
        /// <returns></returns>
        public DataTable GetFamilyInfo(long customerID)
        {
            StringBuilder tempSql = new StringBuilder();
            tempSql.AppendLine(" declare @saleID bigint ");
            // Picks the highest sales ID among this customer's main-house sales with
            // TenementStatus '1'. If none exists, @saleID is null and HouseName comes back null.
            tempSql.AppendLine(" select  @saleID=MAX(ID)  from  Wygl_Tenement_Sales m where m.TenementStatus='1' AND m.IsMainHouse=1 and  CustomerID= " + customerID);
            tempSql.AppendLine("select a.*,b.customerName,c.customerName as FamilyOwner, (select HouseName from CRM_HouseInfo  with(nolock) where ID=(select HouseID from Wygl_Tenement_Sales with(nolock) where ID=@saleID )) HouseName,e.Address HomeAddress,e.HomePhone  from Wygl_Tenement_CustomerFamily a with(nolock) ");
            tempSql.AppendLine("     left join Wygl_Tenement_CustomerInfo b with(nolock) on a.Id=b.CustomerFamilyID --本人");
            // The owner columns come through only when the owner's own CustomerFamilyID also
            // equals this family's ID.
            tempSql.AppendLine("     left join Wygl_Tenement_CustomerInfo c with(nolock) on a.CustomerID=c.ID and a.Id=c.CustomerFamilyID --家庭的户主");
            tempSql.AppendLine("     left join Wygl_Tenement_IndividualInfo e with(nolock) on e.CustomerID=c.ID ");
            // Filtering on b keeps only the family the given customer currently belongs to.
            tempSql.AppendLine("where b.id=" + customerID);
            DataTable dt = new DataTable();
            DataSource.Query(tempSql.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// 根据customerCode和anotherCustomerCode删除CRM_CustomerRelation表中的数据
        /// </summary>
        /// <param name="customerCode"></param>
        /// <param name="anotherCustomerCode"></param>
        /// <param name="familyID"></param>
        /// <returns></returns>
        public ReturnCode DeleteRelation(string customerCode, string anotherCustomerCode, long familyID)
        {
            ParameterList paramList = new ParameterList();
            // The two codes are bound as parameters, with null sent as an empty string. familyID
            // is spliced into the text.
            paramList.addParameter("@CustomerCode", SqlDbType.VarChar, 100, customerCode ?? string.Empty);
            paramList.addParameter("@AnotherCustomerCode", SqlDbType.VarChar, 100, anotherCustomerCode ?? string.Empty);
            StringBuilder tempSql = new StringBuilder();
            // Relations are removed in both directions, limited to this family or to relations
            // with no family.
            tempSql.AppendLine("delete from CRM_CustomerRelation where customerID=@CustomerCode and anotherCustomerID=@AnotherCustomerCode and (CustomerFamilyID=" + familyID + " OR CustomerFamilyID IS NULL) ");
            tempSql.AppendLine("delete from CRM_CustomerRelation where customerID=@AnotherCustomerCode and anotherCustomerID=@CustomerCode and (CustomerFamilyID=" + familyID + " OR CustomerFamilyID IS NULL) ");
            // Only the other customer is detached from the family; the customer identified by
            // customerCode keeps its CustomerFamilyID.
            tempSql.AppendLine("update Wygl_Tenement_CustomerInfo set CustomerFamilyID=0  where CustomerID=@AnotherCustomerCode and CustomerFamilyID=" + familyID);
            return DataSource.Execute(tempSql.ToString(), paramList);
        }
        /// <summary>
        /// 根据客户ID查询客户名称
        /// </summary>
        /// <param name="customerID"></param>
        /// <returns></returns>
        public string GetCustomerName(long customerID)
        {
            var tempSql = new StringBuilder();
            tempSql.AppendLine(" select a.customerName from  Wygl_Tenement_CustomerInfo a with(nolock) ");
            tempSql.AppendLine(" where a.id=" + customerID);
            var dt = new DataTable();
            DataSource.Query(tempSql.ToString(), null, dt);
            // Returns the first column of the first row, or an empty string when no customer has
            // that ID.
            if (dt.Rows.Count > 0)
                return PublicFuction.CNullToStr(dt.Rows[0][0]);
            return string.Empty;
        }
    }
}
