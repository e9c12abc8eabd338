/*
 * Reads and writes rows of the System_UpgradeLog table through DataSource, each method building
 * one SQL batch with a ParameterList and then either executing it or filling a DataTable. Add
 * creates a record, or overwrites the descriptive columns of the row whose ID equals SID. The
 * Update overloads then record step, success flag and error text, found by ID or by GID. The Query
 * overloads look rows up by GID, by ID, by company and system, by a caller-supplied filter, or as
 * the single active reminder. Delete removes a comma-separated set of IDs.
 */
using System;
using System.Collections.Generic;
using BelleRia.Base;
using System.Linq;
using System.Data;
using System.Web;

namespace BelleRia.Ado
{
    /// <summary>
    /// The table name is passed to BusinessBase, but every method below also names the table in its
    /// own SQL text.
    /// </summary>
    public class SystemUpgradeLog : BusinessBase
    {
        public SystemUpgradeLog()
            : base("System_UpgradeLog")
        {

        }

        /// <summary>
        /// SID decides the branch. When no row has ID equal to SID, a row is inserted with
        /// IsReminded 0, OperatorDate and CreateDate set to server time, and OperatorUser stored as
        /// CreateUserID too. Otherwise the existing row is overwritten, except CompanyID, GID,
        /// IsUpgradeSuccess and UpgradeTime, which keep their stored values.
        /// </summary>
        public ReturnCode Add(int RemindType,
                              string VersionID,
                              int SystemID,
                              string UpgradeContent,
                              string OperatorUser,
                              int CompanyID,
                              string GID,
                              int CurrUpgradeStep,
                              int IsUpgradeSuccess,
                              int UpgradeTime,
                              string RemindMessage,
                              string estimateUPDate,
                              out Int64 ID,
                              string estimateEndUPDate="" ,long SID=0)

        {
            // The out parameter is set first so it holds 0 whenever the batch returns no row.
            ID = 0;

            string sql = @"IF NOT EXISTS (select 1 from System_UpgradeLog with(nolock) where ID=@ID)
BEGIN
Insert Into System_UpgradeLog (RemindType,VersionID,SystemID,UpgradeContent,OperatorDate,CreateDate,CreateUserID,OperatorUser,CompanyID,GID,CurrUpgradeStep,IsUpgradeSuccess,UpgradeTime,RemindMessage,IsReminded,estimateUPDate,estimateEndUPDate)
 values(@RemindType,@VersionID,@SystemID,@UpgradeContent,getdate(),getdate(),@OperatorUser,@OperatorUser,@CompanyID,@GID,@CurrUpgradeStep,@IsUpgradeSuccess,@UpgradeTime,@RemindMessage,0,@estimateUPDate,@estimateEndUPDate)
 END
 ELSE 
 BEGIN
 update System_UpgradeLog set 
 RemindType=@RemindType,
 VersionID=@VersionID,
 SystemID=@SystemID,
 UpgradeContent=@UpgradeContent,
 OperatorUser=@OperatorUser,
 CurrUpgradeStep=@CurrUpgradeStep,
 RemindMessage=@RemindMessage,
 estimateUPDate=@estimateUPDate,
 estimateEndUPDate=@estimateEndUPDate 
 where ID=@ID
 END
";
            // SCOPE_IDENTITY only reports an identity created by an insert in this batch. On the
            // update branch nothing is inserted, so it yields NULL and ID becomes whatever
            // CNullToInt64 makes of that.
            sql += " select SCOPE_IDENTITY() as  ID ";
            ParameterList pl = new ParameterList();
            pl.addParameter("@RemindType", SqlDbType.Int, 0, RemindType);
            pl.addParameter("@VersionID", SqlDbType.NVarChar, 20, VersionID);
            pl.addParameter("@SystemID", SqlDbType.Int, 0, SystemID);
            // Each "\r\n" pair is stored as "<br />", while a lone "\n" is left as it is.
            // UpgradeContent must not be null or Replace throws before any SQL runs.
            pl.addParameter("@UpgradeContent", SqlDbType.Text, 10000, UpgradeContent.Replace("\r\n", "<br />"));
            pl.addParameter("@OperatorUser", SqlDbType.NVarChar, 20, OperatorUser);
            pl.addParameter("@CompanyID", SqlDbType.Int, 0, CompanyID);
            // GID must not be null, because ToString is called on it.
            pl.addParameter("@GID", SqlDbType.VarChar, 128, GID.ToString());
            pl.addParameter("@CurrUpgradeStep", SqlDbType.Int, 0, CurrUpgradeStep);
            pl.addParameter("@IsUpgradeSuccess", SqlDbType.Int, 0, IsUpgradeSuccess);
            pl.addParameter("@UpgradeTime", SqlDbType.Int, 0, UpgradeTime);
            // @ID is bound from SID, not from the out ID, and it selects the insert or update
            // branch in the SQL above.
            pl.addParameter("@ID", SqlDbType.Int, 0, SID);
            // A date that converts to DateTime.MinValue is sent as null, because DateTime.MinValue
            // lies before the earliest value SQL Server's datetime type can hold.
            if (PublicFuction.CNullToDate(estimateUPDate) == DateTime.MinValue)
                pl.addParameter("@estimateUPDate", SqlDbType.DateTime, 50, null);
            else
                pl.addParameter("@estimateUPDate", SqlDbType.DateTime, 50, PublicFuction.CNullToDate(estimateUPDate));

            if (PublicFuction.CNullToDate(estimateEndUPDate) == DateTime.MinValue)
                pl.addParameter("@estimateEndUPDate", SqlDbType.DateTime, 50, null);
            else
                pl.addParameter("@estimateEndUPDate", SqlDbType.DateTime, 50, PublicFuction.CNullToDate(estimateEndUPDate));

            // RemindMessage gets the same "\r\n" to "<br />" rewrite and must also be non-null.
            pl.addParameter("@RemindMessage", SqlDbType.NVarChar, 4000, RemindMessage.Replace("\r\n", "<br />"));

            DataTable dt = new DataTable();
            // Query is used rather than Execute because the batch ends with a select that returns
            // the new ID. The return code is passed back as it is.
            ReturnCode code = DataSource.Query(sql, pl, dt);
            if (dt.Rows.Count > 0)
            {
                ID = PublicFuction.CNullToInt64(dt.Rows[0]["ID"]);
            }

            return code;
        }



        /// <summary>
        /// Records the progress of one row found by its ID and leaves all other columns untouched.
        /// </summary>
        public ReturnCode Update(Int64 id,
                              int CurrUpgradeStep,
                              int IsUpgradeSuccess,
                              string UpgradeErrorInfo)
        {
            string sql = "update System_UpgradeLog set CurrUpgradeStep=@CurrUpgradeStep,IsUpgradeSuccess=@IsUpgradeSuccess,UpgradeErrorInfo=@UpgradeErrorInfo where ID=@ID";

            ParameterList pl = new ParameterList();
            pl.addParameter("@CurrUpgradeStep", SqlDbType.Int, 0, CurrUpgradeStep);
            pl.addParameter("@IsUpgradeSuccess", SqlDbType.Int, 0, IsUpgradeSuccess);
            // The parameter size is taken from the text length plus one, so a null
            // UpgradeErrorInfo throws here.
            pl.addParameter("@UpgradeErrorInfo", SqlDbType.NVarChar, UpgradeErrorInfo.Length + 1, UpgradeErrorInfo);
            pl.addParameter("@ID", SqlDbType.BigInt, 0, id);

            ReturnCode code = DataSource.Execute(sql, pl);
            return code;
        }

        /// <summary>
        /// Same columns as the ID overload, but every row whose GID equals guid is changed.
        /// </summary>
        public ReturnCode Update(string guid,
                              int CurrUpgradeStep,
                              int IsUpgradeSuccess,
                              string UpgradeErrorInfo)
        {
            string sql = "update System_UpgradeLog set CurrUpgradeStep=@CurrUpgradeStep,IsUpgradeSuccess=@IsUpgradeSuccess,UpgradeErrorInfo=@UpgradeErrorInfo where GID=@GID";

            ParameterList pl = new ParameterList();
            pl.addParameter("@CurrUpgradeStep", SqlDbType.Int, 0, CurrUpgradeStep);
            pl.addParameter("@IsUpgradeSuccess", SqlDbType.Int, 0, IsUpgradeSuccess);
            pl.addParameter("@UpgradeErrorInfo", SqlDbType.NVarChar, UpgradeErrorInfo.Length + 1, UpgradeErrorInfo);
            pl.addParameter("@GID", SqlDbType.VarChar, 128, guid);

            ReturnCode code = DataSource.Execute(sql, pl);
            return code;
        }

        /// <summary>
        /// Sets only the success flag and error text, so CurrUpgradeStep keeps its stored value.
        /// </summary>
        public ReturnCode Update(Int64 id,
                                                      
                              int IsUpgradeSuccess,
                              string UpgradeErrorInfo)
        {
            string sql = "update System_UpgradeLog set IsUpgradeSuccess=@IsUpgradeSuccess,UpgradeErrorInfo=@UpgradeErrorInfo where ID=@ID";

            ParameterList pl = new ParameterList();
           
            pl.addParameter("@IsUpgradeSuccess", SqlDbType.Int, 0, IsUpgradeSuccess);
            pl.addParameter("@UpgradeErrorInfo", SqlDbType.NVarChar, UpgradeErrorInfo.Length + 1, UpgradeErrorInfo);
            pl.addParameter("@ID", SqlDbType.BigInt, 0, id);

            ReturnCode code = DataSource.Execute(sql, pl);
            return code;
        }

        /// <summary>
        /// The Guid is formatted with ToString(), which gives the 36-character hyphenated form, so
        /// only rows whose GID text matches that form under the column's collation are found.
        /// </summary>
        public DataTable Query(Guid guid)
        {
            string sql = "select * from System_UpgradeLog  with(nolock) where GID=@GID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@GID", SqlDbType.VarChar, 128, guid.ToString());
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            return dt;

        }

        /// <summary>
        /// 查询最近执行或者设定执行的记录
        /// </summary>
        /// <returns></returns>
        public DataTable Query()
        {
            // AND binds tighter than OR, so a row qualifies either as RemindType 1 whose
            // UpgradeTime minutes have not yet run out since OperatorDate, or as RemindType 2
            // whose estimateUPDate is still ahead. For example, with UpgradeTime 30, 1800 > 1200
            // holds 20 minutes after OperatorDate, but 1800 > 2400 fails after 40 minutes. Of all
            // qualifying rows, only the one with the highest id is returned.
            string sql = @"select top 1 * from System_UpgradeLog  with(nolock) 
where RemindType=1 and UpgradeTime*60>datediff(SS,OperatorDate,GETDATE()) 
or RemindType=2 and estimateUPDate>GETDATE() 
order by id desc 
";

            ParameterList pl = new ParameterList();
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;

        }


        /// <summary>
        /// 查询当前记录
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public DataTable Query(string condition)
        {
            // The condition is appended after "where 1=1", so it must begin with its own "and". It
            // may filter on the a, b or c aliases. The join on 1=1 repeats each log row once for
            // every System_Company row. OperatorUser is matched against UserID converted to
            // nvarchar(40).
            string sql = "select a.*,b.UserName OperatorUserName "
     + " from System_UpgradeLog a  with(nolock) " 
     + " left join System_Users b  with(nolock) on a.OperatorUser = CONVERT(nvarchar(40), b.UserID) " 
     + " left join System_Company c  with(nolock) on 1=1 " 
     + " where 1=1 " + condition + " order by a.id desc ";
            ParameterList pl = new ParameterList();
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }



        public DataTable Query(Int64 id)
        {
            string sql = "select * from System_UpgradeLog with(nolock)  where ID=@ID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, id);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            return dt;

        }

        public DataTable Query(int companyID, int systemID)
        {
            string sql = "select ul.*,uc.SystemName from System_UpgradeLog ul  with(nolock) left join Service_ServerUpgradeConfig uc  with(nolock) on uc.CompanyID=ul.CompanyID and uc.SystemID=ul.SystemID "
                + "where ul.CompanyID=@CompanyID and (ul.SystemID = @SystemID or @SystemID=0) "
                + "order by OperatorDate desc";

            ParameterList pl = new ParameterList();
            pl.addParameter("@CompanyID", SqlDbType.Int, 0, companyID);
            pl.addParameter("@SystemID", SqlDbType.Int, 0, systemID);

            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            return dt;
        }

        /// <summary>
        /// IsReminded is written into the SQL text as an integer. The id is bound as text and
        /// compared with the ID column.
        /// </summary>
        public ReturnCode updateIsRemind(string id, int IsReminded)
        {
            string sSql = @"  update System_UpgradeLog set IsReminded= " + IsReminded + " where  ID = @ID \n" ;
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.VarChar, 40, id);
            return DataSource.Execute(sSql, pl);
        }

        /// <summary>
        /// Overwrites the version, creator, step, success flag and upgrade time of one row, then
        /// the second statement reads back that row's GID. GID stays "" when no row has that ID.
        /// </summary>
        public ReturnCode Update(string VersionID, 
            string CreateUserID,
            int CurrUpgradeStep, int IsUpgradeSuccess, int UpgradeTime, Int64 ID,out string GID)
        {
            GID = "";
            string sql = "update System_UpgradeLog set VersionID=@VersionID, CreateUserID=@CreateUserID, CurrUpgradeStep=@CurrUpgradeStep, IsUpgradeSuccess=@IsUpgradeSuccess, UpgradeTime=@UpgradeTime " 
                + " where ID=@ID";
            sql += " select GID from System_UpgradeLog where ID=@ID ";

            ParameterList pl = new ParameterList();
            pl.addParameter("@VersionID", SqlDbType.NVarChar, 40, VersionID);
            pl.addParameter("@CreateUserID", SqlDbType.VarChar, 40, CreateUserID);
            pl.addParameter("@CurrUpgradeStep", SqlDbType.Int, 0, CurrUpgradeStep);
            pl.addParameter("@IsUpgradeSuccess", SqlDbType.Int, 0, IsUpgradeSuccess);
            pl.addParameter("@UpgradeTime", SqlDbType.Int, 0, UpgradeTime);
            pl.addParameter("@ID", SqlDbType.BigInt, 0, ID);

            DataTable dt = new DataTable();
            ReturnCode code = DataSource.Query(sql, pl, dt);
            if (dt.Rows.Count > 0)
            {
                GID = dt.Rows[0]["GID"].ToString();
            }
            return code;
        }

        /// <summary>
        /// Each comma-separated piece is trimmed of spaces and single quotes and kept only if it
        /// parses as a long. For example, "1, '2',x" becomes "1,2", so only numbers reach the
        /// formatted IN list.
        /// </summary>
        public ReturnCode Delete(string ID)
        {
            List<string> ids = new List<string>();
            foreach (string item in (ID ?? string.Empty).Split(','))
            {
                long value;
                if (long.TryParse(item.Trim().Trim('\''), out value))
                    ids.Add(value.ToString());
            }
            string sql = string.Format("delete from System_UpgradeLog where ID in ({0})", string.Join(",", ids));
            DataTable dt = new DataTable();
            ReturnCode code = DataSource.Execute(sql, null);
            return code;
        }
        
    }
}
