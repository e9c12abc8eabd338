/*
 * Stores one close submission per service request in SR_ServiceClose. Save makes sure the
 * submission has a file ID and registers that ID through Mobile.Service, then looks up
 * GetServiceCloseByID on the ServiceID. With no row it calls Add, which inserts with BPMstatus
 * 'Wait' and reads back the new identity; otherwise it updates the existing row in place. Because
 * Save takes the entity by ref, the caller gets back the new FileID and, after an insert, the new
 * ID.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using BelleRia.Base;
using BelleRia.Ado;
using BelleRia.BusinessControl;
using BelleRia;

using ServiceLib.Entity;

namespace ServiceLib
{
    /// <summary>
    /// 服务验房类
    /// </summary>
    public class ServiceClose:BusinessBase
    {
        public ServiceClose()
            : base("SR_ServiceClose")
        {
        }

        /// <summary>
        /// 保存提交结果
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public ReturnCode Save(ref ServiceLib.Entity.ServiceClose e)
        {

            //如果原滴无文件附件，则自动创建
            if (e.FileID == 0)
            {
                // A FileID of 0 means no attachment set exists yet, so one is allocated before the
                // record is written.
                SystemFile SF = new SystemFile();
                e.FileID = SF.getFileId();
            }


            Mobile.Service ser = new Mobile.Service();
            // Runs on every save, whether the file ID is new or existing, and tags the file ID
            // with the ServiceClose label before the database write.
            ser.SetFileID(e.FileID, "ServiceClose");

            

            ReturnCode rc = new ReturnCode();
            long ID = 0;
            
            // ServiceID drives the insert-or-update choice. A lookup with zero rows inserts, and
            // any existing row leads to the update below, which rewrites every row with that
            // ServiceID.
            if (this.GetServiceCloseByID(e.ServiceID).Rows.Count == 0)
            {
                rc = this.Add(e, ref ID);
                // ID stays 0 when Add could not read back an identity.
                e.ID = ID;
            }
            else
            {
                // BPMstatus is not in the SET list, so an update keeps whatever status the row
                // already has.
                string sql = @"
                            Update SR_ServiceClose
                            Set 
                            SubmitTitle=@SubmitTitle,
                            SubmitReason=@SubmitReason,
                            PurveyCompanyID=@PurveyCompanyID,
                            TaskContent=@TaskContent,
                            SubmitDate=@SubmitDate,
                            SubmitUser=@SubmitUser,
                            SubmitDetail=@SubmitDetail,
                            FileID=@FileID
                            Where ServiceID=@ServiceID
                            ";
                ParameterList Parameters = new ParameterList();
                Parameters.addParameter("@ServiceID", SqlDbType.BigInt, 0, e.ServiceID);
                Parameters.addParameter("@SubmitTitle", SqlDbType.VarChar, 0, e.SubmitTitle);
                Parameters.addParameter("@SubmitReason", SqlDbType.VarChar, 0, e.SubmitReason);
                Parameters.addParameter("@PurveyCompanyID", SqlDbType.Int, 0, e.PurveyCompanyID);
                Parameters.addParameter("@TaskContent", SqlDbType.VarChar, 0, e.TaskContent);
                Parameters.addParameter("@SubmitDate", SqlDbType.DateTime, 0, e.SubmitDate);
                Parameters.addParameter("@SubmitUser", SqlDbType.VarChar, 0, e.SubmitUser);
                Parameters.addParameter("@SubmitDetail", SqlDbType.VarChar, 0, e.SubmitDetail);
                Parameters.addParameter("@FileID", SqlDbType.BigInt, 0, e.FileID);
                
                rc = DataSource.Execute(sql,Parameters);
            }

            return rc;
        }

        /// <summary>
        /// The insert and the SCOPE_IDENTITY read run in one batch, so the returned ID is the
        /// identity produced by this insert. ID is left unchanged when no row or a null value comes
        /// back, and new rows start with BPMstatus 'Wait'.
        /// </summary>
        public ReturnCode Add(ServiceLib.Entity.ServiceClose e, ref long ID)
        {
            ParameterList Parameters = new ParameterList();
            Parameters.addParameter("@ServiceID", SqlDbType.BigInt, 0, e.ServiceID);
            Parameters.addParameter("@SubmitTitle", SqlDbType.VarChar, 0, e.SubmitTitle);
            Parameters.addParameter("@SubmitReason", SqlDbType.VarChar, 0, e.SubmitReason);
            Parameters.addParameter("@PurveyCompanyID", SqlDbType.Int, 0, e.PurveyCompanyID);
            Parameters.addParameter("@TaskContent", SqlDbType.VarChar, 0, e.TaskContent);
            Parameters.addParameter("@SubmitDate", SqlDbType.DateTime, 0, e.SubmitDate);
            Parameters.addParameter("@SubmitUser", SqlDbType.VarChar, 0, e.SubmitUser);
            Parameters.addParameter("@SubmitDetail", SqlDbType.VarChar, 0, e.SubmitDetail);
            Parameters.addParameter("@FileID", SqlDbType.BigInt, 0, e.FileID);
            string sql = @"
                        Declare @CloseID bigint
                        Insert Into SR_ServiceClose(
                        ServiceID,SubmitTitle,SubmitReason,PurveyCompanyID,TaskContent
                        ,SubmitDate,SubmitUser,SubmitDetail,FileID,BPMstatus
                        )
                        values
                        (
                        @ServiceID,@SubmitTitle,@SubmitReason,@PurveyCompanyID,@TaskContent
                        ,@SubmitDate,@SubmitUser,@SubmitDetail,@FileID,'Wait'
                        )
                        Select @CloseID=SCOPE_IDENTITY()
                        Select @CloseID As ID
                        ";
            DataTable Dt = new DataTable();
            ReturnCode rc = DataSource.Query(sql, Parameters, Dt);
            if (Dt.Rows.Count > 0 && Dt.Rows[0]["ID"] != DBNull.Value)
                ID = Convert.ToInt64(Dt.Rows[0]["ID"]);

            return rc;
        }

        /// <summary>
        /// 根据ServiceID得到服务验房记录
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public DataTable GetServiceCloseByID(long ID)
        {
            // Filters on ServiceID, not on the record's own ID. The left join adds
            // PurveyCompanyName, which is null when no company matches.
            string sql = @"
                         Select cl.*,pc.CompanyName PurveyCompanyName from SR_ServiceClose cl left join CRM_PurveyCompany pc on cl.PurveyCompanyID = pc.ID where ServiceID = @ID
                         ";
            ParameterList Parameters = new ParameterList();
            Parameters.addParameter("@ID", SqlDbType.BigInt, 0, ID);
            DataTable Dt = new DataTable();
            DataSource.Query(sql, Parameters, Dt);

            return Dt;
        }


    }
}
