/*
 * Reads and writes review entries in SR_Transfer, each tied to a workflow progress by ProgressID.
 * Most methods run SQL directly through DataSource. Insert(long, string) and Update(long, string)
 * instead fill the Parameters of the BusinessBase base, which is bound to SR_Transfer, and call
 * submit. When submit returns 100, those two methods also add reminder rows to System_TimeMessage
 * for the users of the progress's latest sub-progress. Depending on the method, the current user
 * comes from SystemUsers.UserID, from the web session or from the caller.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Xml.Serialization;
using BelleRia;

namespace ServiceLib
{
    /// <summary>
    /// ServiceTransfer 批阅 业务逻辑类
    /// </summary>
    public class ServiceTransfer : BusinessBase
    {
        #region 构造函数
        public ServiceTransfer()
            : base("SR_Transfer")
        { }
        #endregion

        #region 方法
        public DataTable Query(string Condition)
        {
            // The left join keeps entries that have no main progress, and their BusinessID is then
            // NULL. Condition is appended raw after 'Where 1=1', so it must begin with ' and '.
            // Results come back newest ID first.
            string sql = "Select A.*,MP.BusinessID From SR_Transfer A   WITH(NOLOCK) \n" +
              "Left Join WF_MainProgress MP  WITH(NOLOCK)  ON A.ProgressID=MP.ProgressID \n" +
              " Where 1=1 ";
            if (!String.IsNullOrEmpty(Condition))
            {
                sql = sql + Condition;
            }
            sql = sql + " Order By A.ID Desc";
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(sql, null, dt);
            return dt;
        }
        /// <summary>
        /// 插入批阅
        /// </summary>
        /// <param name="ProgressID"></param>
        /// <param name="UserID"></param>
        /// <param name="DealDate"></param>
        /// <param name="Advice"></param>
        /// <param name="InsertUser"></param>
        /// <param name="InsertDate"></param>
        public void Insert(long ProgressID, long UserID, DateTime DealDate, string Advice, long InsertUser, DateTime InsertDate)
        {
            // Both dates come from the server clock through GetDate(). A null Advice is stored as
            // an empty string.
            string strSql = "insert into SR_Transfer(ProgressID,UserID,DealDate,Advice,InsertUser,InsertDate)values(@ProgressID,@UserID,GetDate(),@Advice,@InsertUser,GetDate())";
            BelleRia.Base.ParameterList p = new BelleRia.Base.ParameterList();
            p.addParameter("@ProgressID", SqlDbType.BigInt, 8, ProgressID);
            p.addParameter("@UserID", SqlDbType.BigInt, 8, UserID);
            p.addParameter("@Advice", SqlDbType.VarChar, -1, Advice ?? "");
            p.addParameter("@InsertUser", SqlDbType.BigInt, 8, InsertUser);
            BelleRia.DataSource.Execute(strSql, p);
        }
        public BelleRia.Base.ReturnCode Add(long ProgressID, string Advice, int Flag)
        {
            BelleRia.Base.ReturnCode rc = new BelleRia.Base.ReturnCode();
            // The current user fills both UserID and InsertUser through the single @UserID
            // parameter, and both dates come from GetDate().
            string strSql = "insert into SR_Transfer(ProgressID,UserID,DealDate,Flag,Advice,InsertUser,InsertDate)values(@ProgressID,@UserID,GetDate(),@Flag,@Advice,@UserID,GetDate())";
            BelleRia.Base.ParameterList p = new BelleRia.Base.ParameterList();

            // A negative UserID is treated as a lost login: the method returns code -100 with a
            // message and inserts nothing.
            if (BelleRia.Ado.SystemUsers.UserID >= 0)
            {
                p.addParameter("@UserID", SqlDbType.BigInt, 0, BelleRia.Ado.SystemUsers.UserID);
            }
            else
            {
                rc.Code = -100;
                rc.Summary = "您可能已经离线，因为系统获取不到UserID!";
                return rc;
            }

            p.addParameter("@ProgressID", SqlDbType.BigInt, 0, ProgressID);
            p.addParameter("@Advice", SqlDbType.VarChar, -1, Advice);
            p.addParameter("@Flag", SqlDbType.Int, 0, Flag);
            return BelleRia.DataSource.Execute(strSql, p);
        }
        /// <summary>
        /// 插入批阅
        /// </summary>
        /// <param name="ProgressID"></param>
        /// <param name="Advice"></param>
        /// <returns></returns>
        public int Insert(long ProgressID, string Advice)
        {
            // Fills the base's Parameters for submit. Both dates are the web server's current time
            // formatted as text, and both user fields come from the session's UserID entry, whose
            // ToString needs the entry to be present.
            Parameters.addParameter("@ProgressID", ProgressID.ToString());
            Parameters.addParameter("@Advice", Advice);
            Parameters.addParameter("@DealDate", DateTime.Now.ToString());
            Parameters.addParameter("@UserID", System.Web.HttpContext.Current.Session["UserID"].ToString());
            Parameters.addParameter("@InsertUser", System.Web.HttpContext.Current.Session["UserID"].ToString());
            Parameters.addParameter("@InsertDate", DateTime.Now.ToString());
            int ResCode = this.submit(OperatorType.Add, LoggerType.Add);

            // The reminder runs only when submit returns 100. It looks up the current user's name
            // and picks the newest sub-progress of this progress, since the NOT EXISTS keeps only
            // the row with no higher SubProgressID. It then inserts one System_TimeMessage per
            // user of that sub-progress, linking to the service view by BusinessID.
            if (ResCode == 100)
            {
                string strSql = @" DECLARE @UserID BIGINT,@UserName VARCHAR(100) 
  SELECT @UserID=UserID,@UserName=UserName FROM System_Users A   WITH(NOLOCK) WHERE UserID=" + BelleRia.Ado.SystemUsers.UserID + @" INSERT INTO [System_TimeMessage]([ToUserID],[SendUserID],[Content],[Location],[TypeID],[WakeDateTime],[BusinessDateTime],[Reamrk],[SendDateTime],[IsWake],[IsRead]) 
 Select A.UserID,@UserID,@UserName+'给您的待办事务['+B.ServicesID+']修改了批阅', 
  'javascript:top.ServiceOpen(IPATH+''/CrmManagement/ServiceManagement/ServiceWorkView.aspx?SID='+CONVERT(VARCHAR(50),B.BusinessID)+''');', 
  '3',GETDATE(),GETDATE(),'领导添加批阅的提醒！',GETDATE(),0,0 
  From WF_ProgressUser A  WITH(NOLOCK) 
  Inner Join ( 
 	    select A.BusinessID,B.SubProgressID,B.ProgressID,F.ServicesID 
 	    from WF_MainProgress A   WITH(NOLOCK) 
 	    Inner Join (SELECT * FROM WF_SubProgress A   WITH(NOLOCK) WHERE NOT EXISTS(SELECT 1 FROM WF_SubProgress B   WITH(NOLOCK) WHERE A.ProgressID=B.ProgressID AND A.SubProgressID<B.SubProgressID) 
 	            ) B ON A.ProgressID=B.ProgressID 
 	    LEFT JOIN SR_Services F   WITH(NOLOCK) ON A.BusinessID=F.ID 
 	    Where A.ProgressID=" + ProgressID + @") B ON A.SubProgressID=B.SubProgressID And A.ProgressID=B.ProgressID 
 ";
                BelleRia.DataSource.Execute(strSql, null);
            }

            return ResCode;
        }
        /// <summary>
        /// 删除批阅
        /// </summary>
        /// <param name="ID"></param>
        public void Delete(long ID)
        {
            // Removes one entry by ID without sending a reminder.
            string strSql = "delete from SR_Transfer where ID=" + ID;
            BelleRia.DataSource.Execute(strSql, null);
        }
        /// <summary>
        /// 修改批阅信息
        /// </summary>
        /// <param name="ID">批阅ID</param>
        /// <param name="Advice">批阅信息</param>
        /// <returns></returns>
        public int Update(long ID, string Advice)
        {
            Parameters.addParameter("@Advice", Advice);
            // This condition limits submit's update to the single entry with this ID.
            Parameters.addConditions("AND", "ID=" + ID);
            int ResCode = this.submit(OperatorType.Modify, LoggerType.Add);

            // Sends the same reminder as Insert, but the progress is found by joining SR_Transfer
            // on this entry's ID instead of taking a ProgressID argument.
            if (ResCode == 100)
            {
                string strSql = @" DECLARE @UserID BIGINT,@UserName VARCHAR(100) 
  SELECT @UserID=UserID,@UserName=UserName FROM System_Users A WHERE UserID=" + BelleRia.Ado.SystemUsers.UserID + @" INSERT INTO [System_TimeMessage]([ToUserID],[SendUserID],[Content],[Location],[TypeID],[WakeDateTime],[BusinessDateTime],[Reamrk],[SendDateTime],[IsWake],[IsRead]) 
 Select A.UserID,@UserID,@UserName+'给您的待办事务['+B.ServicesID+']修改了批阅', 
  'javascript:top.ServiceOpen(IPATH+''/CrmManagement/ServiceManagement/ServiceWorkView.aspx?SID='+CONVERT(VARCHAR(50),B.BusinessID)+''');', 
  '3',GETDATE(),GETDATE(),'领导添加批阅的提醒！',GETDATE(),0,0 
  From WF_ProgressUser A   WITH(NOLOCK) 
  Inner Join ( 
 	    select A.BusinessID,B.SubProgressID,B.ProgressID,F.ServicesID 
 	    from WF_MainProgress A   WITH(NOLOCK) 
 	    Inner Join (SELECT * FROM WF_SubProgress A   WITH(NOLOCK) WHERE NOT EXISTS(SELECT 1 FROM WF_SubProgress B   WITH(NOLOCK) WHERE A.ProgressID=B.ProgressID AND A.SubProgressID<B.SubProgressID) 
 	            ) B ON A.ProgressID=B.ProgressID 
 	    LEFT JOIN SR_Services F   WITH(NOLOCK) ON A.BusinessID=F.ID 
      LEFT JOIN SR_Transfer T   WITH(NOLOCK) ON T.ProgressID=A.ProgressID 
 	    Where T.ID=" + ID + @") B ON A.SubProgressID=B.SubProgressID And A.ProgressID=B.ProgressID 
 ";
                BelleRia.DataSource.Execute(strSql, null);
            }

            return ResCode;
        }
        /// <summary>
        /// 修改批阅信息
        /// </summary>
        /// <param name="ID">批阅ID</param>
        /// <param name="Advice">批阅信息</param>
        /// <param name="DealDate">处理日期</param>
        public void Update(long ID, string Advice, DateTime DealDate)
        {
            // Writes Advice and DealDate from the arguments and leaves the user and insert fields
            // unchanged. A null Advice is stored as empty.
            string strSql = " update SR_Transfer set Advice=@Advice,DealDate=@DealDate where ID=" + ID;
            BelleRia.Base.ParameterList p = new BelleRia.Base.ParameterList();
            p.addParameter("@Advice", SqlDbType.VarChar, -1, Advice ?? "");
            p.addParameter("@DealDate", SqlDbType.DateTime, 8, DealDate);
            BelleRia.DataSource.Execute(strSql, p);
        }
        /// <summary>
        /// 查找对象
        /// </summary>
        /// <param name="ID">主键ID</param>
        /// <returns></returns>
        public DataTable Find(long ID)
        {
            // The left join adds the reviewer's UserName and keeps the entry even when no user row
            // matches. An unknown ID gives an empty table.
            string strSql = @"select a.*,b.UserName from SR_Transfer a   WITH(NOLOCK) 
 left join System_Users b   WITH(NOLOCK) on a.UserID=b.UserID 
 where a.ID=" + ID;
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(strSql, null, dt);
            return dt;
        }
        /// <summary>
        /// 查找批阅
        /// </summary>
        /// <param name="ProgressID"></param>
        /// <returns></returns>
        public DataTable FindList(long ProgressID)
        {
            // Returns every entry for one progress with reviewer names, newest first.
            string strSql = @"select a.*,b.UserName from SR_Transfer a   WITH(NOLOCK) 
 left join System_Users b   WITH(NOLOCK) on a.UserID=b.UserID 
 where ProgressID=" + ProgressID + " order by a.ID Desc ";
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(strSql, null, dt);
            return dt;

        }
        #endregion
    }
}
