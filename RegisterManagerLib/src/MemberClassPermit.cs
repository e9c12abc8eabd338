/*
 * Maintains class permits in Register_MemberClassPermit. Queries join the member, class, classroom
 * and issuing user. Issuing for many members runs one transactional batch that skips members who
 * already hold a permit for that class. Each new permit gets the next StudentID in its class and a
 * fresh QR image file name. Updates can move a permit to another member, class or room but keep
 * its number and image name.
 */
using System;
using System.Data;
using System.Text;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;

namespace RegisterManagerLib
{
    /// <summary>
    /// 会员听课证（表 Register_MemberClassPermit）：学员号在培训班内顺序编号，二维码图片名随记录生成
    /// </summary>
    public class MemberClassPermit : RegisterBase
    {
        public MemberClassPermit()
            : base("Register_MemberClassPermit")
        {
        }

        /// <summary>
        /// 查询听课证
        /// </summary>
        public DataTable Query(string Condition)
        {
            // Defaults the order to newest permit first.
            return Query(Condition, " A.ID Desc ");
        }

        /// <summary>
        /// 查询听课证（指定排序）
        /// </summary>
        public DataTable Query(string Condition, string OrderBy)
        {
            // OrderBy is placed after "Order By" as raw SQL. Left joins keep a permit whose
            // member, class, room or user is missing.
            string sql = "Select A.*,B.MemberName,B.CardID,C.TrainingClassName,R.ClassRoomName,e.UserName \n"
                       + "From Register_MemberClassPermit A WITH(NOLOCK) \n"
                       + "Left Join Register_Member B WITH(NOLOCK) On B.ID=A.MemberID \n"
                       + "Left Join Register_TrainingClass C WITH(NOLOCK) On C.ID=A.TrainingClassID \n"
                       + "Left Join Register_TrainingClassRoom R WITH(NOLOCK) On R.ID=A.TrainingClassRoomID \n"
                       + "Left Join System_Users e WITH(NOLOCK) On e.UserID=A.UserID \n"
                       + "Where 1=1 " + Condition + " \nOrder By " + OrderBy;
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 给多个会员发放培训班的听课证（已有该班听课证的会员不再发放）
        /// </summary>
        /// <param name="MemberIDList">会员ID，逗号分隔</param>
        public ReturnCode InsertMore(string MemberIDList, string TrainingClassID, long trainingClassRoomId, string Remark)
        {
            ParameterList p = Values(TrainingClassID, trainingClassRoomId, Remark);
            StringBuilder sql = new StringBuilder("Begin Transaction\n");
            int i = 0;
            // Each member gets its own numbered parameters (@MemberID0, @QRCodeImageName0, ...).
            // The counter i advances only for entries that are not "0", so the names stay
            // distinct. Any other entry must parse as a long, or long.Parse throws before the
            // batch is built.
            foreach (string id in IdList(MemberIDList).Split(','))
            {
                if (id == "0") continue;
                // The name is a GUID in "N" form, 32 hex digits without hyphens, with ".jpg"
                // appended. It is created here even for members whose insert is later skipped.
                p.addParameter("@QRCodeImageName" + i, SqlDbType.VarChar, 100, Guid.NewGuid().ToString("N") + ".jpg");
                p.addParameter("@MemberID" + i, SqlDbType.BigInt, 0, long.Parse(id));
                // A member who already has a permit for this class is skipped, so running the same
                // list twice adds nothing.
                sql.Append("If Not Exists(Select 1 From Register_MemberClassPermit WITH(NOLOCK) Where TrainingClassID=@TrainingClassID And MemberID=@MemberID" + i + ")\n");
                sql.Append("Insert Into Register_MemberClassPermit(MemberID,TrainingClassID,TrainingClassRoomID,StudentID,QRCodeImageName,Remark,UserID) \n");
                // StudentID is the class's highest number plus one. For example, existing numbers
                // 1, 2 and 5 give 6, and the first permit of a class gets 1. Statements run in
                // order, so later members in the same batch see earlier inserts.
                sql.Append("Select @MemberID" + i + ",@TrainingClassID,@TrainingClassRoomID,IsNull(Max(StudentID),0)+1,@QRCodeImageName" + i + ",@Remark,@UserID \n");
                sql.Append("From Register_MemberClassPermit WITH(NOLOCK) Where TrainingClassID=@TrainingClassID\n");
                i++;
            }
            sql.Append("Commit Transaction");
            return DataSource.Execute(sql.ToString(), p);
        }

        /// <summary>
        /// 修改听课证
        /// </summary>
        public ReturnCode Update(string Id, string MemberIDList, string TrainingClassID, long trainingClassRoomId, string Remark)
        {
            ParameterList p = Values(TrainingClassID, trainingClassRoomId, Remark);
            p.addParameter("@ID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(Id));
            // Only the first member of the list is used. StudentID and QRCodeImageName are not
            // changed.
            p.addParameter("@MemberID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(IdList(MemberIDList).Split(',')[0]));
            return DataSource.Execute("Update Register_MemberClassPermit Set MemberID=@MemberID,TrainingClassID=@TrainingClassID,TrainingClassRoomID=@TrainingClassRoomID,"
                + "Remark=@Remark,UserID=@UserID Where ID=@ID", p);
        }

        /// <summary>
        /// 删除听课证，编号用逗号分隔
        /// </summary>
        public ReturnCode DeleteMore(string IDCollection)
        {
            return Delete(IDCollection);
        }

        /// <summary>
        /// Shared by InsertMore and Update. Converts the class ID to Int64 and stamps
        /// SystemUsers.UserID.
        /// </summary>
        private static ParameterList Values(string TrainingClassID, long trainingClassRoomId, string Remark)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@TrainingClassID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(TrainingClassID));
            p.addParameter("@TrainingClassRoomID", SqlDbType.BigInt, 0, trainingClassRoomId);
            p.addParameter("@Remark", SqlDbType.NVarChar, 500, Remark);
            p.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            return p;
        }
    }
}
