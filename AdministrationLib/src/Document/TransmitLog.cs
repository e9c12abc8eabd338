/*
 * Tracks which users a record has been circulated to, in Office_TransmitLog, following the same
 * pattern as the read log. queryLog takes the intended audience from Office_RelateUser and
 * left-joins each user's first circulation entry. QueryLog pages that data through a stored
 * procedure. add writes at most one entry per user and record for the current user.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace AdministrationLib.Document
{
    /// <summary>
    ///文件传阅日志
    /// </summary>
    public class TransmitLog : BelleRia.BusinessBase
    {
        /// <summary>
        /// Binds the base class to Office_TransmitLog.
        /// </summary>
        public TransmitLog()
            : base("Office_TransmitLog")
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
            // Doubles single quotes and removes line breaks so the value stays inside a quoted
            // literal.
            return value.Replace("'", "''").Replace("\r", "").Replace("\n", "");
        }

        /// <summary>
        /// 查询传阅阅情况
        /// </summary>
        /// <returns></returns>
        public DataTable queryLog(string RelateID, string TableName, string Flag)
        {
            // @TableName is varchar(20), so it is cut to 20 characters and matched as a prefix. A
            // non-numeric RelateID makes the bigint assignment fail. The union lists active users
            // with an account: all of them for a TypeID 0 row, plus users chosen by ID (1),
            // department (2) or post (3), each kept once. The self-join keeps each user's entry
            // with no smaller ID, which is the first circulation: IDs 4 and 6 leave 4.
            string sql = " \r\nDeclare @RelateID bigint ,@TableName varchar(20) \r\nSet @RelateID='" + SqlText(RelateID) +
                "' \r\nSet @TableName='" + SqlText(TableName) + "' \r\ndeclare @Temp table(TypeID char(2),CID bigint) " +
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
                "\r\nSelect A.TransmitUserID,A.TransmitDate From Office_TransmitLog A WITH(NOLOCK)  " +
                "\r\nLeft Join Office_TransmitLog B WITH(NOLOCK) On  \r\nA.DataTable=B.DataTable And A.CID=B.CID  " +
                "\r\nAnd A.TransmitUserID=B.TransmitUserID And A.ID>B.ID \r\nWhere  " +
                "\r\nA.CID = @RelateID \r\nAnd A.DataTable = @TableName \r\nAnd B.ID Is Null \r\n) B On A.UserID=B.TransmitUserID " +
                "\r\nLeft Join System_Department D WITH(NOLOCK) On  A.DepartmentID =D.DepartmentID " +
                "\r\n left join system_paramvalue e WITH(NOLOCK) on A.post = e.paramvalue and e.paramtypeid = '30' \r\n left join system_paramvalue f WITH(NOLOCK) on A.GradeLevel = f.paramvalue and f.paramtypeid = '1040051170' \r\n left join system_paramvalue g WITH(NOLOCK) on A.SalaryLevel = g.paramvalue and g.paramtypeid = '27' " +
                "\r\n Where 1=1 \r\n";
            // Flag "1" keeps only users with an entry and "2" only users without one. Other values
            // return everyone.
            switch (Flag)
            {
                case "1":
                    sql += " And B.TransmitUserID Is Not Null \r\n";
                    break;
                case "2":
                    sql += " And B.TransmitUserID Is Null \r\n";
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
        /// The procedure must return the total count in the first cell of its first result set and
        /// the page in its second result set, or the indexing throws.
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
            BelleRia.DataSource.RunProc("Proc_OfficeTransmitLog_Query", pl, dataset);
            AllTotalCount = BelleRia.Base.PublicFuction.CNullToInt64(dataset.Tables[0].Rows[0][0]);
            return dataset.Tables[1];
        }

        /// <summary>
        /// 添加文件传阅日志
        /// </summary>
        /// <param name="DataTable"></param>
        /// <param name="CID"></param>
        /// <returns></returns>
        public Int64 add(string DataTable, string CID)
        {
            BelleRia.Base.ReturnCode rc = new BelleRia.Base.ReturnCode();
            // SQL runs only when the current user ID is positive. Otherwise the Code of a freshly
            // made ReturnCode is returned.
            if (BelleRia.Ado.SystemUsers.UserID > 0)
            {
                // Lines starting with -- are SQL comments, so the IF guards only the insert.
                // Repeated calls therefore keep the first TransmitDate for each user, table and
                // CID.
                string sql = "Declare @UserID bigint \nSet @UserID=" + BelleRia.Ado.SystemUsers.UserID + "\n" +
    "IF Not exists ( Select * From Office_TransmitLog \n Where DataTable='" + SqlText(DataTable) + " ' And CID='" + SqlText(CID) + "' And TransmitUserID=@UserID )\n " +
    "--Begin \n" +
    " --Update Office_TransmitLog Set TransmitDate=GetDate() Where ID IN(Select Max(ID) From Office_TransmitLog  \n " +
    "-- Where DataTable='" + SqlText(DataTable) + " ' And CID='" + SqlText(CID) + "' And TransmitUserID=" + BelleRia.Ado.SystemUsers.UserID + " \n" +
    " --) \n --End \n --Else \n Begin \n" +
    "\tInsert Into Office_TransmitLog(DataTable,CID,TransmitUserID,TransmitDate) \n Values('" + SqlText(DataTable) + "','" + SqlText(CID) + "',@UserID,GetDate()) \n End \n";
                rc = BelleRia.DataSource.Execute(sql, null);
            }
            return rc.Code;
        }
    }
}
