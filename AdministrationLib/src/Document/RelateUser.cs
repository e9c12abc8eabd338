/*
 * Keeps the targets linked to a record. Each Office_RelateUser row ties a record (TableName plus
 * RelateID, grouped under an RID) to a CID whose kind is set by TypeID. Readers turn these rows
 * into comma lists of IDs and names, display tables with resolved names, or the mobile numbers of
 * active users. The writers store one row per comma-separated CID. Deletes run through the base
 * class's conditional submit, or through direct SQL by ID. What a TypeID means depends on the
 * query: TypeID 3 is a role in Query but a parameter value in getRelateID.
 */
using System;
using System.Data;

namespace AdministrationLib.Document
{
    /// <summary>
    /// 相关人
    /// </summary>
    public class RelateUser : BelleRia.BusinessBase
    {
        /// <summary>
        /// Binds the base class to Office_RelateUser, the table that the parameter-based add and
        /// the del methods submit against.
        /// </summary>
        public RelateUser()
            : base("Office_RelateUser")
        { }

        /// <summary>
        /// 转义SQL字符串值
        /// </summary>
        private static string SqlText(string value)
        {
            // Null goes back as null and becomes an empty string when concatenated.
            if (value == null)
            {
                return null;
            }
            // Doubles single quotes and removes line breaks so the value fits inside a quoted SQL
            // literal: ab'c becomes ab''c.
            return value.Replace("'", "''").Replace("\r", "").Replace("\n", "");
        }

        /// <summary>
        /// 根据审批类型和审批ID 取得相关人逗号分隔字符串
        /// </summary>
        /// <param name="RID"></param>
        /// <param name="TableName"></param>
        /// <param name="TypeID"></param>
        /// <returns></returns>
        public string getRelateID(string RID, string TableName, string TypeID)
        {
            // A null TableName concatenates as empty, so it matches rows whose TableName is ''.
            // RID and TypeID filter only when they are non-empty.
            string sql = "Select * from Office_RelateUser  WITH(NOLOCK) Where TableName='" + SqlText(TableName) + "'";
            if (RID != null && !RID.Equals(""))
            {
                sql +=  " And RID='" + SqlText(RID) + "'";
            }
            if (TypeID != null && !TypeID.Equals(""))
            {
                sql +=  " And TypeID='" + SqlText(TypeID) + "'";
            }
            DataTable datatable = new DataTable();
            BelleRia.DataSource.Query(sql, null, datatable);
            System.Text.StringBuilder Sb = new System.Text.StringBuilder();
            // Joins the CIDs with commas and no trailing comma: CIDs 3 and 7 give "3,7", and no
            // rows give "". There is no ORDER BY, so the order follows the server.
            for (int i = 0; i < datatable.Rows.Count; i++)
            {
                Sb.Append(datatable.Rows[i]["CID"].ToString());
                if (i < datatable.Rows.Count - 1)
                {
                    Sb.Append(",");
                }
            }
            return Sb.ToString();
        }

        public string getRelateID(string RID, string TableName, string TypeID,out string RelateName)
        {
            string sql = string.Empty;
            // TypeID picks the lookup for RelateName: "1" gives the user name, "2" the department
            // name, and "3" the parameter value name under type '30'. Any other value, null
            // included, gives an empty name.
            switch (TypeID)
            {
                case "1":
                    sql+=" Select A.*,U.UserName As RelateName from Office_RelateUser A  WITH(NOLOCK) \nLeft Join System_Users U  WITH(NOLOCK) on A.CID=U.UserID \n";
                    break;
                case "2":
                    sql+=" Select A.*,D.DepartmentName As RelateName from Office_RelateUser A WITH(NOLOCK)  \nLeft Join System_Department D  WITH(NOLOCK) on A.CID=D.DepartmentID \n";
                    break;
                case "3":
                    sql+=" Select A.*,F.ParamValueName As RelateName from Office_RelateUser A WITH(NOLOCK)  \nLeft Join System_ParamValue F  WITH(NOLOCK) on A.CID=F.ParamValue and F.ParamTypeID='30' \n";
                    break;
                default:
                    sql+=" Select A.*,'' As RelateName from Office_RelateUser A WITH(NOLOCK)  \n";
                    break;
            }
            // The TableName, RID and TypeID filters follow the same rules as in the overload
            // above.
            sql +=  " Where A.TableName='" + SqlText(TableName) + "'";
            if (RID != null && !RID.Equals(""))
            {
                sql += " And A.RID='" + SqlText(RID) + "'";
            }
            if (TypeID != null && !TypeID.Equals(""))
            {
                sql += " And A.TypeID='" + SqlText(TypeID) + "'";
            }
            DataTable datatable = new DataTable();
            BelleRia.DataSource.Query(sql, null, datatable);
            System.Text.StringBuilder Sb = new System.Text.StringBuilder();
            System.Text.StringBuilder Name = new System.Text.StringBuilder();
            // Names are appended alongside the IDs so positions line up. A CID with no match adds
            // an empty name, so IDs "3,7" can pair with names "X,".
            for (int i = 0; i < datatable.Rows.Count; i++)
            {
                Sb.Append(datatable.Rows[i]["CID"].ToString());
                Name.Append(datatable.Rows[i]["RelateName"].ToString());
                if (i < datatable.Rows.Count - 1)
                {
                    Sb.Append(",");
                    Name.Append(",");
                }
            }
            RelateName = Name.ToString();
            return Sb.ToString();
        }

        /// <summary>
        /// 根据审批类型和审批ID 取得相关人手机号码
        /// </summary>
        /// <param name="RelateID"></param>
        /// <param name="TableName"></param>
        /// <returns></returns>
        public DataTable getRelateUserMobile(string RelateID,string TableName)
        {
            // Returns active users (UserStatus '1') with a non-empty MobilePhone. A TypeID 0 row
            // whose CID is 0 brings in every user. TypeID 1 CIDs are user IDs, TypeID 2 CIDs are
            // department IDs, and TypeID 3 CIDs are role IDs whose members come from System_Roles.
            // TableName is matched as a prefix, and the UNION keeps each user once.
            string sql = "Select UserID,MobilePhone From System_Users A WITH(NOLOCK) \nWhere MobilePhone<>'' And UserStatus='1' And A.UserID IN(" +
                "\n      Select UserID From System_Users  WITH(NOLOCK) Where 0 IN(" +
                "\n          Select CID From Office_RelateUser  WITH(NOLOCK) Where RelateID='" + SqlText(RelateID)+"' And TypeID=0 And TableName like '"+SqlText(TableName)+"%'\n      ) " +
                "\n      UNION\n      Select UserID From System_Users  WITH(NOLOCK) Where UserID IN(" +
                "\n          Select CID From Office_RelateUser  WITH(NOLOCK) Where RelateID='" + SqlText(RelateID)+"' And TypeID=1 And TableName like '"+SqlText(TableName)+"%'\n      " +
                ") \n      UNION \n      Select UserID From System_Users  WITH(NOLOCK) Where DepartmentID IN(" +
                "\n          Select CID From Office_RelateUser  WITH(NOLOCK) Where RelateID='" + SqlText(RelateID)+"' And TypeID=2 And TableName like '"+SqlText(TableName)+"%'\n      " +
                ") \n      UNION \n      Select UserID From System_Roles  WITH(NOLOCK) Where RoleID IN(" +
                "\n          Select CID From Office_RelateUser  WITH(NOLOCK) Where RelateID='" + SqlText(RelateID)+"' And TypeID=3 And TableName like '"+SqlText(TableName)+"%'\n      " +
                ") \n)\n";
            DataTable datatable = new DataTable();
            BelleRia.DataSource.Query(sql, null, datatable);
            return datatable;
        } 
            /// <summary>
        /// 查阅相关人
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable Query(string Condition,string TableName)
        {

            // Each left join carries its own TypeID test, so only the lookup for the row's type
            // returns values. The CASE then picks that name and a type label, and TypeIDs outside
            // 1 to 5 get the all-users label. For user rows, the department and business name come
            // from the user's own record.
            System.Text.StringBuilder sql1 = new System.Text.StringBuilder();
            sql1.Append("Select A.*,\n");
            sql1.Append("Case \n");
            sql1.Append("When A.TypeID=1 Then U.UserName\n");
            sql1.Append("When A.TypeID=2 Then D.DepartmentName\n");
            sql1.Append("When A.TypeID=3 Then R.RoleName\n");
            sql1.Append("When A.TypeID=4 Then P.ParamValueName\n");
            sql1.Append("When A.TypeID=5 Then P1.ParamValueName\n");
            sql1.Append("Else '所有人'\n");
            sql1.Append("End As RelateName,\n");
            sql1.Append("Case \n");
            sql1.Append("When A.TypeID=1 Then '员工'\n");
            sql1.Append("When A.TypeID=2 Then '部门'\n");
            sql1.Append("When A.TypeID=3 Then '角色'\n");
            sql1.Append("When A.TypeID=4 Then '岗位'\n");
            sql1.Append("When A.TypeID=5 Then '职位'\n");
            sql1.Append("Else '所有人'\n");
            sql1.Append("End As TypeName,\n");
            sql1.Append("UD.DepartmentName ,UD.AncestorName,UP1.ParamValueName BusinessName \n");
            sql1.Append("From Office_RelateUser A WITH(NOLOCK) \n");
            sql1.Append("Left Join System_Users U  WITH(NOLOCK) On A.TypeID=1 And CID=U.UserID\n");
            sql1.Append("Left Join System_Department UD  WITH(NOLOCK) On U.DepartmentID=UD.DepartmentID\n");
            sql1.Append("Left Join System_ParamValue UP1  WITH(NOLOCK) On U.Business=UP1.ParamValue And  UP1.ParamTypeID='10400501'\n");
            sql1.Append("Left Join System_Department D  WITH(NOLOCK) On A.TypeID=2 And CID=D.DepartmentID\n");
            sql1.Append("Left Join System_Roles R  WITH(NOLOCK) On A.TypeID=3 And A.CID=R.RoleID\n");
            sql1.Append("Left Join System_ParamValue P  WITH(NOLOCK) On A.TypeID=4 And P.ParamTypeID=30 And A.CID=P.ParamValue\n");
            sql1.Append("Left Join System_ParamValue P1  WITH(NOLOCK) On A.TypeID=5 And P1.ParamTypeID='10400501' And A.CID=P1.ParamValue\n");
            sql1.Append("Where 1=1 \n");
            // When TableName is given it must match exactly. Condition is appended as is, so it
            // must begin with " And".
            if (TableName != null)
                sql1.Append(" And A.TableName='" + SqlText(TableName) + "' \n");

            if (Condition != null)
                sql1.Append(Condition);
            // Orders by TypeID, then department order, business order and user order, with ID last
            // to break ties.
            sql1.Append(" Order By A.TypeID,UD.OrderStr,UP1.OrderID,U.OrderID,A.ID");
            DataTable datatable = new DataTable();
            BelleRia.DataSource.Query(sql1.ToString(), null, datatable);
            return datatable;
        }

        /// <summary>
        /// 查阅相关人
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable QueryLike(string Condition, string TableName)
        {

            // Builds the same query as Query, except that TableName is matched as a prefix.
            System.Text.StringBuilder sql1 = new System.Text.StringBuilder();
            sql1.Append("Select A.*,\n");
            sql1.Append("Case \n");
            sql1.Append("When A.TypeID=1 Then U.UserName\n");
            sql1.Append("When A.TypeID=2 Then D.DepartmentName\n");
            sql1.Append("When A.TypeID=3 Then R.RoleName\n");
            sql1.Append("When A.TypeID=4 Then P.ParamValueName\n");
            sql1.Append("When A.TypeID=5 Then P1.ParamValueName\n");
            sql1.Append("Else '所有人'\n");
            sql1.Append("End As RelateName,\n");
            sql1.Append("Case \n");
            sql1.Append("When A.TypeID=1 Then '员工'\n");
            sql1.Append("When A.TypeID=2 Then '部门'\n");
            sql1.Append("When A.TypeID=3 Then '角色'\n");
            sql1.Append("When A.TypeID=4 Then '岗位'\n");
            sql1.Append("When A.TypeID=5 Then '职位'\n");
            sql1.Append("Else '所有人'\n");
            sql1.Append("End As TypeName,\n");
            sql1.Append("UD.DepartmentName ,UD.AncestorName,UP1.ParamValueName BusinessName \n");
            sql1.Append("From Office_RelateUser A WITH(NOLOCK) \n");
            sql1.Append("Left Join System_Users U  WITH(NOLOCK) On A.TypeID=1 And CID=U.UserID\n");
            sql1.Append("Left Join System_Department UD WITH(NOLOCK)  On U.DepartmentID=UD.DepartmentID\n");
            sql1.Append("Left Join System_ParamValue UP1 WITH(NOLOCK)  On U.Business=UP1.ParamValue And  UP1.ParamTypeID='10400501'\n");
            sql1.Append("Left Join System_Department D WITH(NOLOCK)  On A.TypeID=2 And CID=D.DepartmentID\n");
            sql1.Append("Left Join System_Roles R  WITH(NOLOCK) On A.TypeID=3 And A.CID=R.RoleID\n");
            sql1.Append("Left Join System_ParamValue P  WITH(NOLOCK) On A.TypeID=4 And P.ParamTypeID=30 And A.CID=P.ParamValue\n");
            sql1.Append("Left Join System_ParamValue P1 WITH(NOLOCK)  On A.TypeID=5 And P1.ParamTypeID='10400501' And A.CID=P1.ParamValue\n");
            sql1.Append("Where 1=1 \n");
            // With this prefix match, 'Office_Doc' matches Office_Document and any other name that
            // starts that way.
            if (TableName != null)
                sql1.Append(" And A.TableName like '" + SqlText(TableName) + "%' \n");

            if (Condition != null)
                sql1.Append(Condition);
            sql1.Append(" Order By A.TypeID,UD.OrderStr,UP1.OrderID,U.OrderID,A.ID");
            DataTable datatable = new DataTable();
            BelleRia.DataSource.Query(sql1.ToString(), null, datatable);
            return datatable;
        }

        /// <summary>
        /// 获取相关人名字
        /// </summary>
        /// <param name="RID"></param>
        /// <param name="TypeID"></param>
        /// <returns></returns>
        public DataTable getRelateName(string RID, string TypeID, string RelateID, string TableName)
        {

            // TypeID 8 is looked up by ParamValueID under a fixed parameter type, and TypeID 51 by
            // training class ID. TypeIDs other than 1, 2, 3, 8 and 51 get the all-users label.
            // TableName is always applied, with null acting as ''.
            string sql = "Select A.*,\n" +
                "Case \n" +
                "When A.TypeID=1 Then U.UserName\n" +
                "When A.TypeID=2 Then D.DepartmentName\n" +
                "When A.TypeID=3 Then R.RoleName\n" +
                "When A.TypeID=8 Then p.ParamValueName\n" +
                "When A.TypeID=51 Then t.TrainingClassName \n" +
                "Else '所有人'\n" +
                "End As RelateName\n" +
                "from Office_RelateUser A WITH(NOLOCK) \n" +
                "Left Join System_Users U  WITH(NOLOCK) On A.TypeID=1 And CID=U.UserID\n" +
                "Left Join System_Department D  WITH(NOLOCK) On A.TypeID=2 And CID=D.DepartmentID\n" +
                "Left Join System_Roles R  WITH(NOLOCK) On A.TypeID=3 And A.CID=R.RoleID\n" +
                "Left Join System_ParamValue p  WITH(NOLOCK) On A.TypeID=8 And A.CID=p.ParamValueID and p.ParamTypeID = '1040051170'\n" +
                "left Join Register_TrainingClass T  WITH(NOLOCK) on A.TypeID=51 and A.CID=T.ID\n" +
                "Where  TableName='" + SqlText(TableName) + "' \n";

            // RID, TypeID and RelateID each narrow the result only when non-empty.
            if (RID != null && !RID.Equals(""))
            {
                sql += " And A.RID='" + SqlText(RID) + "'";
            }
            if (TypeID != null && !TypeID.Equals(""))
            {
                sql += " And A.TypeID='" + SqlText(TypeID) + "'";
            }
            if (RelateID != null && !RelateID.Equals(""))
            {
                sql += " And A.RelateID='" + SqlText(RelateID) + "'";
            }
            // Rows are grouped by type and then ordered by target ID.
            sql += "\n Order By A.TypeID,A.CID \n";
            DataTable datatable = new DataTable();
            BelleRia.DataSource.Query(sql, null, datatable);
            return datatable;
        }

        public long getMaxID()
        {
            // Gives the next RID: one more than the largest in the table, or 1 when the table is
            // empty, through IsNull. An aggregate with no GROUP BY returns a single row, so the
            // fallback below only covers a missing result.
            string sql = "Select isNull(Max(RID),0)+1 from Office_RelateUser ";
            DataTable datatable = new DataTable();
            BelleRia.DataSource.Query(sql, null, datatable);
            if (datatable.Rows != null && datatable.Rows.Count > 0)
            {
                return BelleRia.Base.PublicFuction.CNullToInt64(datatable.Rows[0][0]);
            }
            return 1;

        }

        /// <summary>
        /// 添加相关人
        /// </summary>
        /// <param name="RID"></param>
        /// <param name="TableName"></param>
        /// <param name="RelateID"></param>
        /// <param name="TypeID"></param>
        /// <param name="CID"></param>
        /// <returns></returns>
        public long add(string RID, string TableName, string RelateID, string TypeID, string CID)
        {
            try
            {
                // Strips quotes and splits on commas. A null CID throws here and is caught below
                // as -100.
                string[] sArray = CID.Replace("'", "").Split(',');
                for (int i = 0; i < sArray.Length; i++)
                {
                    // Every piece shares RID, TableName, RelateID and TypeID, and only @CID
                    // changes. Each piece is a separate Add, so a failure partway leaves the
                    // earlier rows in place and returns -100. An empty piece, as in "5,,8", is
                    // still submitted.
                    Parameters.addParameter("@RID", RID);
                    if (TableName != null) Parameters.addParameter("@TableName", TableName);
                    if (RelateID != null) Parameters.addParameter("@RelateID", RelateID);
                    if (TypeID != null) Parameters.addParameter("@TypeID", TypeID);
                    if (CID != null) Parameters.addParameter("@CID", sArray[i]);
                    this.submit(BelleRia.BusinessBase.OperatorType.Add, BelleRia.BusinessBase.LoggerType.Branch);
                }
                // 100 means every piece was submitted without an exception.
                return 100;
            }
            catch
            {
                return -100;
            }
        }

        /// <summary>
        /// 添加相关人
        /// </summary>
        /// <returns></returns>
        public BelleRia.Base.ReturnCode add(string TableName, string RelateID, string TypeID, string CID)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // The creator recorded is the current SystemUsers.UserID, written into the SQL as a
            // number.
            string UserID = BelleRia.Ado.SystemUsers.UserID.ToString();
            // Removing quotes before splitting turns '5','8' into the pieces 5 and 8. A null CID
            // throws.
            string[] sArray = CID.Replace("'", "").Split(',');
            TableName = SqlText(TableName);
            RelateID = SqlText(RelateID);
            TypeID = SqlText(TypeID);

            // The whole batch runs in one transaction. A record keeps a single RID. If the record
            // already has rows, @RID takes the RID from one of them. Otherwise it is the table's
            // largest RID plus one.
            sb.Append("Begin Transaction \nDeclare @RID bigint \nSet @RID=1 \nIF Not Exists(Select * From Office_RelateUser" +
                " Where TableName='" + TableName + "' And RelateID='" + RelateID + "') \n  Begin \n" +
                "      Select @RID=IsNull(Max(RID),0)+1 From Office_RelateUser \n  End \n" +
                "Else \n  Begin \n      Select @RID=RID From Office_RelateUser " +
                " Where TableName='" + TableName + "' And RelateID='" + RelateID + "' \n  End \n");

            for (int i = 0; i < sArray.Length; i++)
            {
                // Empty pieces are skipped, and a row is inserted only when that exact TableName,
                // RelateID, TypeID and CID is absent, so repeated calls add nothing twice: "5,,8"
                // with 5 already present inserts only 8.
                if (sArray[i] != "")
                {
                    sb.Append("IF Not Exists(Select * From Office_RelateUser Where TableName='" + TableName + "' And RelateID='" + RelateID + "'" + " And TypeID='" + TypeID + "' And CID='" + sArray[i] + "' ) \n  Begin \n      " +
                        "Insert Into Office_RelateUser(RID,TableName,RelateID,TypeID,CID,CreateUserID) \n          " +
                        "Values(@RID,'" + TableName + "','" + RelateID + "','" + TypeID + "','" + sArray[i] + "'," + UserID + ") \n  End \n");
                }
            }
            sb.Append("Commit Transaction");
            // Returns the ReturnCode from executing the batch.
            return BelleRia.DataSource.Execute(sb.ToString(),null);
        }

        /// <summary>
        /// 删除相关人
        /// </summary>
        /// <param name="RID"></param>
        /// <returns></returns>
        public int delRID(string RID)
        {
            // Removes every row under this RID through the base class's conditional submit.
            Parameters.addConditions("AND", "RID='" + SqlText(RID) + "'");
            return this.submit(BelleRia.BusinessBase.OperatorType.Delete, BelleRia.BusinessBase.LoggerType.Branch);
        }

        /// <summary>
        /// 删除相关人
        /// </summary>
        /// <param name="RID"></param>
        /// <returns></returns>
        public int DelCID(string RelateID, string TableName, string TypeID, string CID)
        {
            // The four conditions are joined with AND, so this removes one target of one type from
            // one record.
            Parameters.addConditions("AND", "RelateID='" + SqlText(RelateID) + "'");
            Parameters.addConditions("AND", "TableName='" + SqlText(TableName) + "'");
            Parameters.addConditions("AND", "TypeID='" + SqlText(TypeID) + "'");
            Parameters.addConditions("AND", "CID='" + SqlText(CID) + "'");
            return this.submit(BelleRia.BusinessBase.OperatorType.Delete, BelleRia.BusinessBase.LoggerType.Branch);
        }

        /// <summary>
        /// 根据表名和相关ID删除相关人
        /// </summary>
        /// <param name="RelateID"></param>
        /// <param name="TableName"></param>
        /// <returns></returns>
        public int delRelateID(string RelateID, string TableName)
        {
            // Removes every target of the record in the given table.
            Parameters.addConditions("AND", "RelateID='" + SqlText(RelateID) + "'");
            Parameters.addConditions("AND", "TableName='" + SqlText(TableName) + "'");
            return this.submit(BelleRia.BusinessBase.OperatorType.Delete, BelleRia.BusinessBase.LoggerType.Branch);
        }

        /// <summary>
        /// 删除相关人
        /// </summary>
        /// <param name="RID"></param>
        /// <returns></returns>
        public int delRelateID(string RelateID)
        {
            // There is no TableName condition, so rows with this RelateID are removed from every
            // table.
            Parameters.addConditions("AND", "RelateID='" + SqlText(RelateID) + "'");
            return this.submit(BelleRia.BusinessBase.OperatorType.Delete, BelleRia.BusinessBase.LoggerType.Branch);
        }

        /// <summary>
        /// 按ID删除员工
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public BelleRia.Base.ReturnCode Del(Int64 ID)
        {
            // ID is numeric and written into the SQL directly, and the statement removes the rows
            // whose ID equals it.
            string strSql = "Delete Office_RelateUser Where ID=" + ID;
            return BelleRia.DataSource.Execute(strSql, null);
        }

        /// <summary>
        /// 删除相关人
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public int delete(string Id)
        {
            // Adds an Id condition and submits a Delete through the base class.
            Parameters.addConditions("AND", "Id='" + SqlText(Id) + "'");
            return submit(BelleRia.BusinessBase.OperatorType.Delete);
        }

    }
}
