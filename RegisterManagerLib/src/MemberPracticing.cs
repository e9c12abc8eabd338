/*
 * Handles the database work for practitioner records. It creates a practitioner together with a
 * member account, saves the full profile along with its training, contest, honor and bad-record
 * detail strings, loads everything by ID as one DataSet, deletes a single detail item, and reads
 * or saves audit entries. Every write goes through a named stored procedure, except the audit
 * methods, which run inline SQL against Register_Practicing_Audit. The methods that return a
 * string return only the Message of the ReturnCode, so callers see the outcome text but not the
 * code.
 */
using System;
using System.Data;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;

namespace RegisterManagerLib
{
    /// <summary>
    /// 从业人员（表 Register_Practicing，培训 Register_Practicing_Train、比赛 Register_Practicing_Contest、
    /// 荣誉 Register_Practicing_Honor、不良记录 Register_Practicing_BadNews，信息审核 Register_Practicing_Audit）
    /// 各方法返回执行结果的提示（ReturnCode.Message）
    /// </summary>
    public class MemberPracticing : RegisterBase
    {
        /// <summary>
        /// Passes the table name Register_Practicing to RegisterBase; the methods below name their
        /// own procedures and tables directly.
        /// </summary>
        public MemberPracticing()
            : base("Register_Practicing")
        {
        }

        /// <summary>
        /// 新增从业人员及其会员账号（存储过程 Register_Practicing_Add，密码以 PublicFuction.Encrypt 加密保存）
        /// </summary>
        public string AddPracticing(string PracticingType, string UserIdent, string Account, string UserName, string PassWord, string Name, string PostTitle, string MobilePhone)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@PracticingType", SqlDbType.VarChar, 50, PracticingType);
            p.addParameter("@UserIdent", SqlDbType.VarChar, 200, UserIdent);
            p.addParameter("@Account", SqlDbType.VarChar, 100, Account);
            p.addParameter("@UserName", SqlDbType.NVarChar, 100, UserName);
            // A null password becomes an empty string before PublicFuction.Encrypt runs. Encrypt
            // therefore always gets a string, and the procedure receives the encrypted form rather
            // than the plain text.
            p.addParameter("@PassWord", SqlDbType.VarChar, 200, PublicFuction.Encrypt(PassWord ?? ""));
            p.addParameter("@Name", SqlDbType.NVarChar, 100, Name);
            p.addParameter("@PostTitle", SqlDbType.NVarChar, 100, PostTitle);
            p.addParameter("@MobilePhone", SqlDbType.VarChar, 50, MobilePhone);
            // The current SystemUsers.UserID goes with AddPracticing and AddPracticingAll.
            // DeletePract and AddAudit send no user.
            p.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            return DataSource.RunProc("Register_Practicing_Add", p).Message;
        }

        /// <summary>
        /// 保存从业人员的全部信息（存储过程 Register_Practicing_SaveAll；Train/Contest/Honor/BadNews 为页面提交的明细串）
        /// </summary>
        public string AddPracticingAll(string HeadFileID, string UserIdent, string Name, string CompanyName, string Sex, string PostTitle, string EmployeeID,
            string ID, string Train, string Contest, string Honor, string BadNews)
        {
            ParameterList p = new ParameterList();
            // ID and HeadFileID arrive as page strings and are converted with CNullToInt64 before
            // being bound as bigint.
            p.addParameter("@ID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ID));
            p.addParameter("@HeadFileID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(HeadFileID));
            p.addParameter("@UserIdent", SqlDbType.VarChar, 200, UserIdent);
            p.addParameter("@Name", SqlDbType.NVarChar, 100, Name);
            p.addParameter("@CompanyName", SqlDbType.NVarChar, 200, CompanyName);
            p.addParameter("@Sex", SqlDbType.NVarChar, 10, Sex);
            p.addParameter("@PostTitle", SqlDbType.NVarChar, 100, PostTitle);
            p.addParameter("@EmployeeID", SqlDbType.VarChar, 100, EmployeeID);
            // Null detail strings become empty strings, so all four detail parameters are bound
            // with a value; how those strings are split up is left to the procedure.
            p.addParameter("@Train", SqlDbType.NVarChar, 0, Train ?? "");
            p.addParameter("@Contest", SqlDbType.NVarChar, 0, Contest ?? "");
            p.addParameter("@Honor", SqlDbType.NVarChar, 0, Honor ?? "");
            p.addParameter("@BadNews", SqlDbType.NVarChar, 0, BadNews ?? "");
            p.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            return DataSource.RunProc("Register_Practicing_SaveAll", p).Message;
        }

        /// <summary>
        /// 从业人员的全部信息：人员、其他培训、培训、比赛、荣誉、不良记录六个结果集（存储过程 Register_Practicing_GetByID）
        /// </summary>
        public DataSet GetPracticingById(string id)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@ID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(id));
            DataSet ds = new DataSet();
            // RunProc fills ds with one DataTable per result set, in the order the procedure
            // returns them, so callers reach the person and each kind of detail by table index.
            DataSource.RunProc("Register_Practicing_GetByID", p, ds);
            return ds;
        }

        /// <summary>
        /// 删除一条明细（存储过程 Register_Practicing_DeleteItem，PractType 指明细种类）
        /// </summary>
        public string DeletePract(string ID, string PractType)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@ID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ID));
            // PractType tells the procedure which detail table ID refers to, because a bare ID
            // does not say which kind of item it is.
            p.addParameter("@PractType", SqlDbType.VarChar, 50, PractType);
            return DataSource.RunProc("Register_Practicing_DeleteItem", p).Message;
        }

        /// <summary>
        /// 按ID取审核信息
        /// </summary>
        public DataTable GetPracticingAuditById(long id)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@ID", SqlDbType.BigInt, 0, id);
            DataTable dt = new DataTable();
            // A new DataTable is filled, so the caller gets an empty table rather than null when
            // no audit row has that ID.
            DataSource.Query("Select A.* From Register_Practicing_Audit A WITH(NOLOCK) Where A.ID=@ID", p, dt);
            return dt;
        }

        /// <summary>
        /// 保存审核信息：没有 ID 时新增；Type 为 0 时修改信息，否则记审核状态和意见
        /// </summary>
        public string AddAudit(string Type, string PractID, string InfoType, string InfoDate, string InfoName, string InfoCompanyName, string Status, string Remark, string ID)
        {
            ParameterList p = new ParameterList();
            // All eight values are bound whichever statement is chosen below; each statement uses
            // only the parameters it names.
            p.addParameter("@ID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ID));
            p.addParameter("@PractID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(PractID));
            p.addParameter("@InfoType", SqlDbType.VarChar, 50, InfoType);
            p.addParameter("@InfoDate", SqlDbType.DateTime, 0, RegisterValue.Date(InfoDate));
            p.addParameter("@InfoName", SqlDbType.NVarChar, 200, InfoName);
            p.addParameter("@InfoCompanyName", SqlDbType.NVarChar, 200, InfoCompanyName);
            p.addParameter("@Status", SqlDbType.Int, 0, PublicFuction.CNullToInt(Status));
            p.addParameter("@Remark", SqlDbType.NVarChar, 500, Remark);
            string sql;
            // Branch example: an ID that converts to zero or less inserts a new row. ID 12 with
            // Type "0" edits the info fields. ID 12 with any other Type, null included, records
            // Status and Remark instead.
            if (PublicFuction.CNullToInt64(ID) <= 0)
            {
                // A new audit row always starts with Status 0, and the Status and Remark passed in
                // are not stored on insert.
                sql = "Insert Into Register_Practicing_Audit(PractID,InfoType,InfoDate,InfoName,InfoCompanyName,Status) \n"
                    + "Values(@PractID,@InfoType,@InfoDate,@InfoName,@InfoCompanyName,0)";
            }
            else if ("0".Equals(Type))
            {
                // Editing the info fields leaves the recorded Status and Remark as they were.
                sql = "Update Register_Practicing_Audit Set InfoType=@InfoType,InfoDate=@InfoDate,InfoName=@InfoName,InfoCompanyName=@InfoCompanyName Where ID=@ID";
            }
            else
            {
                // Recording a decision leaves InfoType, InfoDate, InfoName and InfoCompanyName
                // untouched.
                sql = "Update Register_Practicing_Audit Set Status=@Status,Remark=@Remark Where ID=@ID";
            }
            return DataSource.Execute(sql, p).Message;
        }
    }
}
