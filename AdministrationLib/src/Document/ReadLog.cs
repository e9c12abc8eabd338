/*
 * Records and reports which users have read a record, using the Office_ReadLog table that the
 * constructor binds the base class to. The read-status queries first work out who should read a
 * record from the Office_RelateUser rows. They then attach each of those users' read entries. add
 * writes an entry for the session user and, on success, marks that user's matching mobile push
 * messages as read. Most methods build SQL text with values passed through SqlText, while the
 * paged and count queries run stored procedures.
 */
using System;
using System.Data;

namespace AdministrationLib.Document
{
    /// <summary>
    /// 文件阅读日志
    /// </summary>
    public class ReadLog : BelleRia.BusinessBase 
    {
        /// <summary>
        /// Binds the base class to Office_ReadLog, which is the table that delete's conditional
        /// submit works on.
        /// </summary>
        public ReadLog()
            : base("Office_ReadLog")
        { }

        /// <summary>
        /// 转义SQL字符串值
        /// </summary>
        private static string SqlText(string value)
        {
            // Null goes back as null, and C# concatenation turns it into an empty string, so the
            // SQL literal ends up compared with ''.
            if (value == null)
            {
                return null;
            }
            // Doubles single quotes so the value stays inside a quoted SQL literal, and removes
            // line breaks: ab'c becomes ab''c.
            return value.Replace("'", "''").Replace("\r", "").Replace("\n", "");
        }

            /// <summary>
        /// 查阅阅读日志
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable queryReadLog(string Condition)
        {
            // Condition is appended as is after "Where 1=1", so the caller must start it with "
            // And ...". A null Condition returns every entry. ReadUserName is null when no user
            // matches the entry's ReadUserID.
            string sql = "Select A.*,U.UserName As ReadUserName From Office_ReadLog A WITH(NOLOCK) \n " + 
                "Left Join System_Users U WITH(NOLOCK) On A.ReadUserID=U.UserID \n Where 1=1 \n";
            if (Condition != null)
            {
                sql += Condition;
            }
            // Newest entries come first, by descending ID.
            sql += " Order By A.ID Desc \n";
            DataTable datatable = new DataTable();
            BelleRia.DataSource.Query(sql, null, datatable);
            return datatable;
        }

        /// <summary>
        /// 查询阅读情况
        /// </summary>
        /// <returns></returns>
        public DataTable queryLog(string RelateID,string TableName,string Flag)
        {
            // @TableName is varchar(20), so a longer name is cut to 20 characters and then matched
            // as a prefix through LIKE. @RelateID is bigint, so a non-numeric RelateID makes the
            // batch fail. The union selects active users with a non-empty Account: all of them
            // when a TypeID 0 row exists, plus users listed by ID (1), department (2) or post (3).
            // UNION keeps each user once. The self-join keeps the entry with no smaller ID per
            // user, which is the first read: IDs 5 and 9 leave only 5.
            string sql =" \r\nDeclare @RelateID bigint ,@TableName varchar(20) \r\nSet @RelateID='"+SqlText(RelateID)+"' \r\nSet @TableName='"+SqlText(TableName)+"' \r\ndeclare @Temp table(TypeID char(2),CID bigint) " +
                "\r\ninsert into @Temp(TypeID,CID) \r\nselect TypeID,CID from Office_RelateUser WITH(NOLOCK) \r\nwhere RelateID = @RelateID AND TableName LIKE '' + @TableName + '%' " +
                "\r\nSelect A.*,D.DepartmentName,D.AncestorName,B.*,f.ParamValueName From ( \r\nSelect distinct U.UserID,U.UserName,U.DepartmentID,U.post,U.GradeLevel,U.SalaryLevel,U.OrderID,U.workDate\r\nFrom System_Users U WITH(NOLOCK),@Temp A " +
                "\r\nWhere A.TypeID=0 And u.UserStatus=1 and IsNull(U.Account,'')<>'' \r\nunion " +
                "\r\nSelect U.UserID,U.UserName,U.DepartmentID,U.post,U.GradeLevel,U.SalaryLevel,U.OrderID,U.workDate\r\nFrom System_Users U WITH(NOLOCK) " +
                "\r\nWhere U.UserID in( select A.CID from @Temp A where A.TypeID=1) And u.UserStatus=1 and IsNull(U.Account,'')<>''" +
                "\r\nUnion \r\nSelect U.UserID,U.UserName,U.DepartmentID,U.post,U.GradeLevel,U.SalaryLevel,U.OrderID,U.workDate " +
                "\r\nFrom System_Users U WITH(NOLOCK),@Temp A " +
                "\r\nWhere U.DepartmentID in( select A.CID from @Temp A where A.TypeID=2)  And u.UserStatus=1 and IsNull(U.Account,'')<>''" +
                "\r\nUnion " +
                "\r\nSelect U.UserID,U.UserName,U.DepartmentID,U.post,U.GradeLevel,U.SalaryLevel,U.OrderID,U.workDate\r\nFrom System_Users U WITH(NOLOCK) \r\nwhere U.Post in(select A.CID from @Temp A Where A.TypeID=3) And u.UserStatus=1 and IsNull(U.Account,'')<>'' \r\n) A " +
                "\r\nLeft Join ( " +
                "\r\nSelect A.ReadUserID,A.ReadDate From Office_ReadLog A WITH(NOLOCK)  " +
                "\r\nLeft Join Office_ReadLog B WITH(NOLOCK) On  \r\nA.DataTable=B.DataTable And A.CID=B.CID  " +
                "\r\nAnd A.ReadUserID=B.ReadUserID And A.ID>B.ID \r\nWhere  " +
                "\r\nA.CID = @RelateID \r\nAnd A.DataTable = @TableName \r\nAnd B.ID Is Null \r\n) B On A.UserID=B.ReadUserID " +
                "\r\nLeft Join System_Department D WITH(NOLOCK) On  A.DepartmentID =D.DepartmentID " +
                "\r\n left join system_paramvalue e WITH(NOLOCK) on A.post = e.paramvalue and e.paramtypeid = '30' \r\n left join system_paramvalue f WITH(NOLOCK) on A.GradeLevel = f.paramvalue and f.paramtypeid = '1040051170' \r\n left join system_paramvalue g WITH(NOLOCK) on A.SalaryLevel = g.paramvalue and g.paramtypeid = '27' " +
                "\r\n Where 1=1 \r\n";
            // Flag "1" keeps only users with a read entry and "2" only users without one. Any
            // other value, null included, returns everyone.
            switch (Flag)
            {
                case "1":
                    sql += " And B.ReadUserID Is Not Null \r\n";
                    break;
                case "2":
                    sql += " And B.ReadUserID Is Null \r\n";
                    break;
            }
            // Sorts by department order, then by the post, grade and salary parameter orders, then
            // by user order, work date and UserID.
            sql += " Order By D.OrderStr,e.orderId,f.OrderID,g.OrderID,A.OrderID,A.workDate,A.UserID \r\n";
            DataTable datatable = new DataTable();
            BelleRia.DataSource.Query(sql, null, datatable);
            return datatable;
        }

        /// <summary>
        /// Paged form. The procedure must put the total count in the first cell of its first result
        /// set and the page rows in its second result set. An empty first result set, or a missing
        /// second one, makes the indexing below throw.
        /// </summary>
        public DataTable QueryLog(string RelateID, string TableName, string Flag, int PageSize, int PageNum, out long AllTotalCount)
        {
            DataSet dataset = new DataSet();
            BelleRia.Base.ParameterList pl = new BelleRia.Base.ParameterList();
            pl.addParameter("@RelateID", RelateID);
            pl.addParameter("@TableName", TableName);
            pl.addParameter("@Flag", Flag);
            pl.addParameter("@PageSize", System.Data.SqlDbType.Int, 0, PageSize);
            pl.addParameter("@PageNum", System.Data.SqlDbType.Int, 0, PageNum);
            BelleRia.DataSource.RunProc("Proc_OfficeReadLog_Query", pl, dataset);
            AllTotalCount = BelleRia.Base.PublicFuction.CNullToInt64(dataset.Tables[0].Rows[0][0]);
            return dataset.Tables[1];
        }

        /// <summary>
        /// 添加文件阅读日志
        /// </summary>
        /// <param name="DataTable"></param>
        /// <param name="CID"></param>
        /// <returns></returns>
        public Int64 add(string DataTable, string CID)
        {
            // The user ID is read from the web session and written into the SQL as a number. If
            // the session has no UserID, ToString throws. Lines starting with -- are SQL comments,
            // so the IF guards only the Begin...End insert: one entry per user, table and CID,
            // written on the first read only. The second insert runs on every call. It logs each
            // Office_Comment row of the Office_Document with this CID that the user has no comment
            // entry for yet.
            string sql = "Declare @UserID bigint \nSet @UserID="+(System.Web.HttpContext.Current.Session["UserID"].ToString())+"\n" +
                "IF Not exists ( Select * From Office_ReadLog \n Where DataTable='" + SqlText(DataTable) + " ' And CID='" + SqlText(CID) + "' And ReadUserID=@UserID )\n " +
                "--Begin \n" +
                " --Update Office_ReadLog Set ReadDate=GetDate() Where ID IN(Select Max(ID) From Office_ReadLog  \n " +
                "-- Where DataTable='" + SqlText(DataTable) + " ' And CID='" + SqlText(CID) + "' And ReadUserID=" + (System.Web.HttpContext.Current.Session["UserID"].ToString()) + " \n" +
                " --) \n --End \n --Else \n Begin \n"+
                "\tInsert Into Office_ReadLog(DataTable,CID,ReadUserID,ReadDate) \n Values('" + SqlText(DataTable) + "','" + SqlText(CID) + "',@UserID,GetDate()) \n End \n"+
                "\tInsert Into Office_ReadLog(DataTable,CID,ReadUserID,ReadDate) \nSelect 'Office_Comment', ID,@UserID,GetDate() From Office_Comment Where TableName='Office_Document' And CID='" + SqlText(CID) +"' \nAnd  ID Not IN(Select CID From Office_ReadLog Where DataTable='Office_Comment' And ReadUserID=@UserID ) \n"; 
            BelleRia.Base.ReturnCode rc = BelleRia.DataSource.Execute(sql, null);
            // Push messages are updated only when the batch returns a code of zero or more. rc is
            // then replaced by the result of the push call.
            if (rc.Code > -1)
            {
                int businessKindValue = this.GetBusinessKindValue(DataTable);
                // A kind of -1 means the table has no push messages to mark.
                if (businessKindValue > -1)
                {
                    // Uses SystemUsers.UserID rather than the session value used in the SQL. CID
                    // is converted to a number through CNullToInt64.
                    rc = new BelleRia.Ado.SystemMobileMessagePush().SetPushMsgRead(businessKindValue, BelleRia.Base.PublicFuction.CNullToInt64(CID), BelleRia.Ado.SystemUsers.UserID);
                }
            }
            return rc.Code;
        }

        /// <summary>
        /// Maps case-insensitively: "WEB_Resource" gives 1, "Office_Document" gives 13 and any
        /// other name gives -1. A null DataTable throws on ToLower.
        /// </summary>
        private int GetBusinessKindValue(string DataTable)
        {
            int kind = -1;
            switch (DataTable.ToLower())
            {
                case "web_resource":
                    kind = 1;
                    break;
                case "office_document":
                    kind = 13;
                    break;
            }
            return kind;
        }

        /// <summary>
        /// 删除日志
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public int delete(string Id)
        {
            // Adds an Id condition to the base-class parameters and submits a Delete against
            // Office_ReadLog, returning submit's result.
            Parameters.addConditions("AND", "Id='" + SqlText(Id) + "'");
            return submit(BelleRia.BusinessBase.OperatorType.Delete);
        }

        /// <summary>
        /// 添加点击量
        /// </summary>
        /// <param name="ID"></param>
        public void AddHits(Int64 ID)
        {
            // A NULL Hits counts as 0, so the first hit stores 1. ID is numeric and needs no
            // quoting.
            string sql = " Update WEB_Resource Set Hits=IsNull(Hits,0)+1 Where ID="+ID;
            BelleRia.DataSource.Execute(sql, null);
        }

        /// <summary>
        /// The hashtable entries become the procedure parameters.
        /// </summary>
        public DataTable QueryReadCount(System.Collections.Hashtable ht, out Int64 AllTotalCount)
        {
            DataSet dataset = new DataSet();
            BelleRia.Base.ParameterList pl = BelleRia.Base.PublicFunction.Hashtable2PlNoTrans(ht);
            BelleRia.DataSource.RunProc("Proc_DocReadCount", pl, dataset);
            // AllTotalCount is the row count of the returned table, so it always equals the number
            // of rows handed back.
            AllTotalCount = BelleRia.Base.PublicFuction.CNullToInt64(dataset.Tables[0].Rows.Count);
            return dataset.Tables[0];
        }

    }
}
