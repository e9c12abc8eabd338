/*
 * Stores and reads urgent-follow-up reminders attached to a service record, kept in table
 * SR_Service_Urgency. Save chooses between inserting a new row through Add and sending an existing
 * row to a stored procedure, and it writes the new identity back into the caller's entity. Add
 * also recounts the reminders for the parent service so its UrgencyTimes column stays in step with
 * the rows. Get and GetByID return raw DataTables that join each reminder to the name of the user
 * who follows it up.
 */
using System;
using System.Data;
using BelleRia;
using BelleRia.Base;

namespace ServiceLib
{
    /// <summary>
    /// 加急
    /// </summary>
    public class ServiceUrgency : BusinessBase
    {
        /// <summary>
        /// Passes the table name SR_Service_Urgency to the base class.
        /// </summary>
        public ServiceUrgency() : base("SR_Service_Urgency") { }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public ReturnCode Save(ref Entity.ServiceUrgency e)
        {
            ReturnCode returnCode = new ReturnCode();
            long ID = 0;
            // An ID of 0 marks an entity that has not been stored yet. Add fills the local ID, and
            // assigning it to e.ID is why e is passed by ref. If Add reads no identity back, e.ID
            // stays 0.
            if (e.ID == 0)
            {
                returnCode = Add(e, ref ID);
                e.ID = ID;
            }
            else
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@ID", SqlDbType.BigInt, 0, e.ID);
                pl.addParameter("@BusinessID", SqlDbType.BigInt, 0, e.BusinessID);
                pl.addParameter("@reminder", SqlDbType.VarChar, 20, e.reminder);
                pl.addParameter("@phone", SqlDbType.VarChar, 20, e.phone);
                pl.addParameter("@remindTime", SqlDbType.DateTime, 0, e.remindTime);
                pl.addParameter("@reason", SqlDbType.VarChar, 2000, e.reason);
                pl.addParameter("@FollowUserID", SqlDbType.VarChar, 2000, e.FollowUserID);
                pl.addParameter("@sources", SqlDbType.Int, 0, e.sources);

                // This branch sends the existing @ID together with every field to the stored
                // procedure Sr_UrgencyAdd, and returns that call's result directly.
                returnCode = DataSource.RunProc("Sr_UrgencyAdd", pl);
            }
            return returnCode;
        }

        /// <summary>
        /// 增加
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public ReturnCode Add(Entity.ServiceUrgency e, ref long ID)
        {
            // Both Varchar(20) parameters and both Varchar(2000) parameters match the lengths used
            // in Save. Keep the two lists in step when a column changes.
            ParameterList pl = new ParameterList();
            pl.addParameter("@BusinessID", SqlDbType.BigInt, 0, e.BusinessID);
            pl.addParameter("@reminder", SqlDbType.VarChar, 20, e.reminder);
            pl.addParameter("@phone", SqlDbType.VarChar, 20, e.phone);
            pl.addParameter("@remindTime", SqlDbType.DateTime, 0, e.remindTime);
            pl.addParameter("@reason", SqlDbType.VarChar, 2000, e.reason);
            pl.addParameter("@FollowUserID", SqlDbType.VarChar, 2000, e.FollowUserID);
            pl.addParameter("@sources", SqlDbType.Int, 0, e.sources);

            // The batch inserts the row, then selects SCOPE_IDENTITY() as column ID. It then
            // resets SR_Services.UrgencyTimes to the count of all reminders with this BusinessID.
            // For example, a third reminder for service 42 sets UrgencyTimes to 3 on service 42.
            string sql = @"
Declare @UrgencyID bigint
Insert Into SR_Service_Urgency(
BusinessID,reminder,phone,remindTime,reason,FollowUserID,sources
)
values
(
@BusinessID,@reminder,@phone,@remindTime,@reason,@FollowUserID,@sources
)
Select @UrgencyID=SCOPE_IDENTITY()
Select @UrgencyID As ID;
update SR_Services set UrgencyTimes =(select count(1) from SR_Service_Urgency where businessid=@BusinessID) where id = @BusinessID;
";
            DataTable ds = new DataTable();
            // The result table is filled by the query; the new identity is read from it into ID.
            ReturnCode returnCode = DataSource.Query(sql.ToString(), pl, ds);
            // ID is left untouched unless the result has a row, an ID column and a non-null value.
            // A failed or empty query therefore leaves the caller's value as it was.
            if (ds.Rows.Count > 0 && ds.Columns.Contains("ID") && ds.Rows[0]["ID"] != DBNull.Value)
            {
                ID = Convert.ToInt64(ds.Rows[0]["ID"]);
            }
            return returnCode;
        }

        /// <summary>
        /// Returns every reminder for one service, each with FollowUserName. The left join keeps
        /// reminders whose FollowUserID matches no user, and their FollowUserName is null. The
        /// result is empty when nothing matches.
        /// </summary>
        public DataTable Get(long BusinessID)
        {
            string sql = @"
Select 
su.*,us.UserName FollowUserName from SR_Service_Urgency su left join System_Users us on su.FollowUserID=us.UserID where su.BusinessID = @BusinessID
";
            ParameterList pl = new ParameterList();
            pl.addParameter("@BusinessID", SqlDbType.BigInt, 0, BusinessID);
            DataTable dt = new DataTable();
            DataSource.Query(sql.ToString(), pl, dt);
            return dt;
        }

        /// <summary>
        /// Same query as Get, but filtered by the reminder's own ID, so it returns at most the rows
        /// with that ID.
        /// </summary>
        public DataTable GetByID(long ID)
        {
            string sql = @"
Select 
su.*,us.UserName FollowUserName from SR_Service_Urgency su left join System_Users us on su.FollowUserID=us.UserID where su.ID = @ID
";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, ID);
            DataTable dt = new DataTable();
            DataSource.Query(sql.ToString(), pl, dt);
            return dt;
        }
    }
}
