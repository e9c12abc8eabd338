/*
 * Saves customer-service follow-up and feedback records in SR_Services_FollowAndFeedback and keeps
 * the summary columns of the parent SR_Services row in step. Save and FollowFeedBack both send a
 * record whose ID is 0 to Add, which inserts it, updates the parent's follow summary, returns the
 * new identity and sends a follow message. A record that already has an ID is updated in place by
 * each method's own batch. Save also makes sure a file ID exists and registers it before any
 * write. GetFollow and GetFollowByID read records back with user names joined in.
 */
using System;
using BelleRia;
using BelleRia.Base;

namespace ServiceLib
{
    /// <summary>
    /// 客服跟进
    /// </summary>
    public class Follow : BelleRia.BusinessBase
    {
        /// <summary>
        /// Passes the table name SR_Services_FollowAndFeedback to BusinessBase.
        /// </summary>
        public Follow()
            :
            base("SR_Services_FollowAndFeedback")
        {
        }

        /// <summary>
        /// 新增、修改跟进信息
        /// </summary>
        public ReturnCode Save(ref Entity.FollowAndFeedback e)
        {
            // A FileID of 0 means no attachment holder exists yet, so one is allocated before the
            // insert or update and is written with the row.
            if (e.FileID == 0)
            {
                e.FileID = new BelleRia.Ado.SystemFile().getFileId();
            }
            // Runs on every save, before the database write and whether or not that write later
            // succeeds, always with the tag "ServiceFollow".
            new ServiceLib.Mobile.Service().SetFileID(e.FileID, "ServiceFollow");

            ReturnCode code = new ReturnCode();
            long ID = 0;

            // An ID of 0 marks a new record. Add reports the identity through its ref argument,
            // and the identity is copied into e so the caller's entity, passed by ref, sees it.
            if (e.ID == 0)
            {
                code = Add(e, ref ID);
                // If Add's query returned no row, ID stays 0 and so does e.ID.
                e.ID = ID;
            }
            else
            {
                // The parent SR_Services row is refreshed only when this follow is the parent's
                // latest one (LastFollowID equals this ID). Editing an older follow therefore
                // leaves the parent's "last follow" columns alone. IsFollowDelay is reset to 0
                // whenever the parent is refreshed.
                string Sql = @"
Update SR_Services_FollowAndFeedback
Set 
FollowType=@FollowType,
ProcessInfo=@ProcessInfo,
UnFinishiReason=@UnFinishiReason,
FinishiTime=@FinishiTime,
LinkCustomerID=@LinkCustomerID,
LinkCustomerName=@LinkCustomerName,
LinkPhone=@LinkPhone,
FollowUserID=@FollowUserID,
FollowUserName=@FollowUserName,
FollowTime=@FollowTime,
TreatmentLink=@TreatmentLink,
FileID=@FileID
Where ID=@ID

IF Exists(Select 1 From SR_Services  WITH(NOLOCK) Where LastFollowID=@ID)
Begin
    Update SR_Services
    Set 
    LastFollowProcessInfo=@ProcessInfo,
    LastFollowUserID=@FollowUserID,
    LastFollowTime=@FollowTime ,
    IsFollowDelay=0
    Where ID=@BusinessID
End
";
                BelleRia.Base.ParameterList p = new BelleRia.Base.ParameterList();
                // Used only in the parent update, so e.BusinessID must name the parent this follow
                // belongs to.
                p.addParameter("@BusinessID", System.Data.SqlDbType.BigInt, 0, e.BusinessID);
                p.addParameter("@FollowType", System.Data.SqlDbType.BigInt, 0, e.FollowType);
                p.addParameter("@ProcessInfo", System.Data.SqlDbType.VarChar, 0, e.ProcessInfo);
                p.addParameter("@UnFinishiReason", System.Data.SqlDbType.VarChar, 0, e.UnFinishiReason);
                p.addParameter("@FinishiTime", System.Data.SqlDbType.DateTime, 0, e.FinishiTime);
                p.addParameter("@LinkCustomerID", System.Data.SqlDbType.VarChar, 0, e.LinkCustomerID);
                p.addParameter("@LinkCustomerName", System.Data.SqlDbType.VarChar, 0, e.LinkCustomerName);
                p.addParameter("@LinkPhone", System.Data.SqlDbType.VarChar, 0, e.LinkPhone);
                // A FollowUserID of 0 or below falls back to the logged-in user. For example,
                // FollowUserID 0 stores SystemUsers.UserID.
                p.addParameter("@FollowUserID", System.Data.SqlDbType.BigInt, 0, e.FollowUserID > 0 ? e.FollowUserID : BelleRia.Ado.SystemUsers.UserID);
                // A null or empty FollowUserName is replaced by the logged-in user's name.
                p.addParameter("@FollowUserName", System.Data.SqlDbType.VarChar, 0, BelleRia.Base.PublicFuction.CNullToStr(e.FollowUserName) == "" ? BelleRia.Ado.SystemUsers.UserName : BelleRia.Base.PublicFuction.CNullToStr(e.FollowUserName));
                p.addParameter("@FileID", System.Data.SqlDbType.BigInt, 0, e.FileID);
                p.addParameter("@FollowTime", System.Data.SqlDbType.DateTime, 0, e.FollowTime);
                p.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, e.ID);
                // TreatmentLink is the only parameter given an explicit size, 20.
                p.addParameter("@TreatmentLink", System.Data.SqlDbType.VarChar, 20, e.TreatmentLink);
                // Both statements run as one batch, and the batch's ReturnCode is what the method
                // returns.
                code = BelleRia.DataSource.Execute(Sql, p);
            }

            return code;
        }

        /// <summary>
        /// 客服跟进或者反馈
        /// </summary>
        public ReturnCode FollowFeedBack(ref Entity.FollowAndFeedback e)
        {
            ReturnCode code = new ReturnCode();
            long ID = 0;

            // New records go through Add, which writes only the follow columns. The feedback
            // fields on e are not stored on this path.
            if (e.ID == 0)
            {
                code = Add(e, ref ID);
                e.ID = ID;
            }
            else
            {
                // The UPDATE copies the row's previous IsFeedBack and its BusinessID into
                // variables while it sets IsFeedBack to 1. FeedBackCount therefore grows only on a
                // record's first feedback: a count of 3 becomes 4, and a second feedback on the
                // same record leaves it at 4 while still replacing the LastFeedBack columns. The
                // parent is found through the stored BusinessID, not through e.BusinessID. If no
                // row has @ID, @BusinessID stays null and no parent row is updated.
                string Sql = @"
Declare 
    @IsFeedBack int,
    @BusinessID bigint
Update SR_Services_FollowAndFeedback
Set 
FeedBackContent=@FeedBackContent,
FBCustomerID=@FBCustomerID,
FBCustomerName=@FBCustomerName,
FBPhone=@FBPhone,
FBUserID=@FBUserID,
FBUserName=@FBUserName,
FBTime=@FBTime,
TreatmentLink=@TreatmentLink,
@IsFeedBack=IsFeedBack,
@BusinessID=BusinessID,
IsFeedBack=1
Where ID=@ID


Update SR_Services
Set 
FeedBackCount=Case When IsNull(@IsFeedBack,0)=0 Then IsNull(FeedBackCount,0)+1 Else FeedBackCount End,
LastFeedBackContent=@FeedBackContent,
LastFeedBackUserID=@FBUserID,
LastFeedBackUserName=@FBUserName,
LastFeedBackTime=@FBTime,
LastFeedBackID=@ID

Where ID=@BusinessID


";
                BelleRia.Base.ParameterList p = new BelleRia.Base.ParameterList();
                p.addParameter("@FeedBackContent", System.Data.SqlDbType.VarChar, 0, e.FeedBackContent);
                p.addParameter("@FBCustomerID", System.Data.SqlDbType.VarChar, 0, e.FBCustomerID);
                p.addParameter("@FBCustomerName", System.Data.SqlDbType.VarChar, 0, e.FBCustomerName);
                p.addParameter("@FBPhone", System.Data.SqlDbType.VarChar, 0, e.FBPhone);
                // Unlike the follow user, FBUserID gets no fallback to the logged-in user.
                p.addParameter("@FBUserID", System.Data.SqlDbType.BigInt, 0, e.FBUserID);
                p.addParameter("@FBUserName", System.Data.SqlDbType.VarChar, 0, e.FBUserName);
                p.addParameter("@FBTime", System.Data.SqlDbType.DateTime, 0, e.FBTime);
                p.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, e.ID);
                p.addParameter("@TreatmentLink", System.Data.SqlDbType.VarChar, 20, e.TreatmentLink);

                code = BelleRia.DataSource.Execute(Sql, p);
            }

            return code;
        }


        /// <summary>
        /// 新增客服跟进或者反馈
        /// </summary>
        public ReturnCode Add(Entity.FollowAndFeedback e, ref long ID)
        {
            // Uses the same parameter names as the update in Save, so the entity fields map onto
            // the same columns.
            BelleRia.Base.ParameterList p = new BelleRia.Base.ParameterList();
            p.addParameter("@BusinessID", System.Data.SqlDbType.BigInt, 0, e.BusinessID);
            p.addParameter("@FollowType", System.Data.SqlDbType.BigInt, 0, e.FollowType);
            p.addParameter("@ProcessInfo", System.Data.SqlDbType.VarChar, 0, e.ProcessInfo);
            p.addParameter("@UnFinishiReason", System.Data.SqlDbType.VarChar, 0, e.UnFinishiReason);
            p.addParameter("@FinishiTime", System.Data.SqlDbType.DateTime, 0, e.FinishiTime);
            p.addParameter("@LinkCustomerID", System.Data.SqlDbType.VarChar, 0, e.LinkCustomerID);
            p.addParameter("@LinkCustomerName", System.Data.SqlDbType.VarChar, 0, e.LinkCustomerName);
            p.addParameter("@LinkPhone", System.Data.SqlDbType.VarChar, 0, e.LinkPhone);
            // Same fallback as Save: a FollowUserID of 0 or below becomes the logged-in user.
            // FollowUserName is passed as given and also becomes the parent's LastFollowUserName.
            p.addParameter("@FollowUserID", System.Data.SqlDbType.BigInt, 0, e.FollowUserID > 0 ? e.FollowUserID : BelleRia.Ado.SystemUsers.UserID);
            p.addParameter("@FollowUserName", System.Data.SqlDbType.VarChar, 0, e.FollowUserName);
            p.addParameter("@FollowTime", System.Data.SqlDbType.DateTime, 0, e.FollowTime);
            p.addParameter("@FileID", System.Data.SqlDbType.BigInt, 0, e.FileID);
            p.addParameter("@TreatmentLink", System.Data.SqlDbType.VarChar, 20, e.TreatmentLink);

            // SCOPE_IDENTITY captures the identity from this batch's insert, and that identity
            // becomes the parent's LastFollowID. FollowCount treats null as 0 before adding 1. The
            // final SELECT returns the new ID as a one-row result.
            string Sql = @"
Declare @FollowID bigint
Insert Into SR_Services_FollowAndFeedback(
BusinessID,FollowType,ProcessInfo,UnFinishiReason,FinishiTime,
LinkCustomerID,LinkCustomerName,LinkPhone,FollowUserID,FollowUserName,
FollowTime,FileID,TreatmentLink
)
values
(
@BusinessID,@FollowType,@ProcessInfo,@UnFinishiReason,@FinishiTime,
@LinkCustomerID,@LinkCustomerName,@LinkPhone,@FollowUserID,@FollowUserName,
@FollowTime,@FileID,@TreatmentLink
)
Select @FollowID=SCOPE_IDENTITY()

Update SR_Services
Set 
FollowCount=IsNull(FollowCount,0)+1,
LastFollowProcessInfo=@ProcessInfo,
LastFollowUserID=@FollowUserID,
LastFollowUserName=@FollowUserName,
LastFollowTime=@FollowTime,
LastFollowID=@FollowID,
IsFollowDelay=0
Where ID=@BusinessID

Select @FollowID As ID
";


            System.Data.DataTable Dt = new System.Data.DataTable();

            // Query is used instead of Execute because the batch ends with a SELECT that carries
            // the new ID.
            ReturnCode code = BelleRia.DataSource.Query(Sql, p, Dt);

            // Both the ID and the follow message depend on that row coming back. With no row, ID
            // keeps its incoming value and no message is sent.
            if (Dt.Rows.Count > 0)
            {
                // Reads the ID as Int64 through CNullToInt64.
                ID = BelleRia.Base.PublicFuction.CNullToInt64(Dt.Rows[0]["ID"]);

                new ServiceRemind().SendFollowMessage(e);//发送消息
            }
            return code;
        }

        /// <summary>
        /// 获取跟进的记录
        /// </summary>
        public System.Data.DataTable GetFollow(long BusinessID)
        {
            // Returns every record of one service in ID order. FollowType 1 gets the first label
            // and every other value gets the second. The reason name comes from System_ParamValue
            // under a fixed ParamTypeID. Left joins keep records that have no matching reason or
            // user.
            string Sql = @"
Select 
A.*,
P.ParamValueName As UnFinishiReasonName,
Case When A.FollowType=1 Then '预约超时跟进'
Else '一般跟进' End As FollowTypeName,
U.UserName As FollowUserName,
U1.UserName As FBUserName

From SR_Services_FollowAndFeedback A WITH(NOLOCK) 
Left Join System_ParamValue P  WITH(NOLOCK) On P.ParamTypeID='60204003' And P.ParamValue=A.UnFinishiReason
Left Join System_Users U  WITH(NOLOCK) On A.FollowUserID=U.UserID
Left Join System_Users U1  WITH(NOLOCK) On A.FBUserID=U1.UserID
Where A.BusinessID=@BusinessID
Order By A.ID
";
            BelleRia.Base.ParameterList p = new BelleRia.Base.ParameterList();
            p.addParameter("@BusinessID", System.Data.SqlDbType.BigInt, 0, BusinessID);

            System.Data.DataTable Dt = new System.Data.DataTable();
            BelleRia.DataSource.Query(Sql, p, Dt);
            return Dt;
        }

        /// <summary>
        /// 根据ID获取跟进的记录
        /// </summary>
        public System.Data.DataTable GetFollowByID(long ID)
        {
            // Fetches the single record with this ID, with only the two user names joined in. It
            // has neither the reason name nor the FollowTypeName that GetFollow adds.
            string Sql = @"
Select 
A.*,
U.UserName As FollowUserName,
U1.UserName As FBUserName

From SR_Services_FollowAndFeedback A WITH(NOLOCK) 
Left Join System_Users U  WITH(NOLOCK) On A.FollowUserID=U.UserID
Left Join System_Users U1  WITH(NOLOCK) On A.FBUserID=U1.UserID
Where A.ID=@ID

";
            BelleRia.Base.ParameterList p = new BelleRia.Base.ParameterList();
            p.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, ID);

            System.Data.DataTable Dt = new System.Data.DataTable();
            BelleRia.DataSource.Query(Sql, p, Dt);
            return Dt;
        }
    }
}
