/*
 * Manages billing points (`BillCode`) per project in table `Wygl_Charge_Shift_BillCode`, and the
 * shift state of whoever is using each one. Adding, editing and deleting go through the
 * `BusinessBase` `Parameters`/`submit` pipeline. Lookups and the shift change run hand-written SQL
 * through `DataSource`. A row's `UserID` and `UserStatus` record who has taken the shift there: 1
 * means a user is on shift, 0 means they have handed over. `findPrecinct` and `findChildren` feed
 * a project-then-billing-point selection.
 */
using System.Linq;
using BelleRia;
using BelleRia.Ado;
using System.Data;
using BelleRia.Base;

namespace WyglClass.Charge
{
    /// <summary>
    /// 开票点班次设置
    /// </summary>
    public class ChargeBillShift : BusinessBase
    {
        /// <summary>
        /// Binds the `BusinessBase` insert, edit and delete operations to table
        /// `Wygl_Charge_Shift_BillCode`.
        /// </summary>
        public ChargeBillShift() : base("Wygl_Charge_Shift_BillCode") { }

        /// <summary>
        /// 添加项目开票点
        /// </summary>
        public int add(string BillCode, string PrecinctID)
        {
            Parameters.addParameter("@BillCode", BillCode);
            Parameters.addParameter("@PrecinctID", PrecinctID);
            // The creator is taken from the logged-in user, not from the caller.
            Parameters.addParameter("@CreateUserID", SystemUsers.UserID.ToString());
            return this.submit(OperatorType.Add, LoggerType.Simple);
        }

        /// <summary>
        /// 修改开票点
        /// </summary>
        public int update(long ID, string BillCode)
        {
            Parameters.addParameter("@BillCode", BillCode);
            // The row is picked by appending the numeric ID to the condition; only `BillCode` is
            // changed.
            Parameters.addConditions("AND", "ID=" + ID);
            return this.submit(OperatorType.Edit, LoggerType.Simple);
        }

        /// <summary>
        /// 获取开票点列表,用于管理
        /// </summary>
        public DataTable findBillShift(long HouseID, string BillCode, string UserName)
        {
            DataTable temp = new DataTable();
            ParameterList Pars = new ParameterList();
            string strSql = " select a.*,b.UserName,c.UserName CreateUserName,h.HouseName as PrecinctName  from  Wygl_Charge_Shift_BillCode a "
                            + " with (nolock) "
                            + " left join CRM_HouseInfo h with (nolock) on h.ID=a.PrecinctID "
                            + " left join System_Users b  with (nolock) on a.UserID=b.UserID "
                            + " left join System_Users c  with (nolock) on a.CreateUserID=c.UserID where 1=1 ";
            // `UserName` and `BillCode` must not be null; an empty string skips that filter, and a
            // non-empty one matches as a substring through a parameter.
            if (UserName.Length > 0)
            {
                strSql += " and b.UserName like '%'+@UserName+'%'";
                Pars.addParameter("@UserName", SqlDbType.NVarChar, 0, UserName);
            }

            if (HouseID > 0)
            {
                // A `HouseID` of zero or less means no project filter; otherwise the long value is
                // written directly into the SQL.
                strSql += " and a.PrecinctID =" + HouseID;
            }

            if (BillCode.Length > 0)
            {
                strSql += " and a.BillCode like '%'+@BillCode+'%'";
                Pars.addParameter("@BillCode", SqlDbType.NVarChar, 0, BillCode);
            }
            DataSource.Query(strSql, Pars, temp);
            return temp;
        }

        /// <summary>
        /// 删除开票点
        /// </summary>
        public string delete(long ID)
        {
            string strRes = "100";
            DataTable dt = new DataTable();
            // A billing point referenced by any `Bill_BillDraw` row through `BillShift` cannot be
            // deleted; the caller gets a message instead of a number.
            string strSql = " select top 1 1 from Bill_BillDraw where BillShift=" + ID;
            DataSource.Query(strSql, null, dt);
            if (dt.Rows.Count > 0)
            {
                strRes = "该开票点已在票据领用中配置，无法删除";
            }
            else
            {
                Parameters.addConditions("AND", "ID=" + ID);
                // On deletion, the returned string is whatever number `submit` reports.
                strRes = submit(OperatorType.Delete).ToString();
            }
            return strRes;
        }

        /// <summary>
        /// 接班交班
        /// </summary>
        /// <returns>100 接班成功</returns>
        public string doBillShift(long ID, int Flag)
        {
            string strRes = "100";
            string strSql = "";
            ParameterList Pars = new ParameterList();
            Pars.addParameter("@ID", SqlDbType.BigInt, 0, ID);
            Pars.addParameter("@UserID", SqlDbType.BigInt, 0, BelleRia.Ado.SystemUsers.UserID);
            DataTable temp = new DataTable();
            //接班
            if (Flag == 1)
            {
                // Looks for any billing point where the current user is already on shift
                // (`UserStatus`=1), in any project.
                strSql = " select a.*,h.HouseName from  Wygl_Charge_Shift_BillCode a with (nolock) "
                          + "  left join CRM_HouseInfo h with (nolock) on h.ID=a.PrecinctID "
                          + "  where a.UserID=@UserID and a.UserStatus=1 ";
                DataSource.Query(strSql, Pars, temp);
                if (temp.Rows.Count > 0)
                {
                    // The caller tells success from refusal by comparing the result with "100"; a
                    // refusal names the project and billing point the user must hand over first.
                    strRes = "您已在项目[" + PublicFuction.CNullToStr(temp.Rows[0]["HouseName"])
                        + "],开票点[" + PublicFuction.CNullToStr(temp.Rows[0]["BillCode"]) + "]接班,请先交班";
                }
                else
                {
                    ParameterList Pars1 = new ParameterList();
                    Pars1.addParameter("@ID", SqlDbType.BigInt, 0, ID);
                    Pars1.addParameter("@UserID", SqlDbType.BigInt, 0, BelleRia.Ado.SystemUsers.UserID);
                    // Taking a shift stamps the current user onto the row and marks it active,
                    // replacing any previous `UserID`.
                    strSql = " update Wygl_Charge_Shift_BillCode set UserStatus=1,UserID=@UserID where ID=@ID ";
                    DataSource.Execute(strSql, Pars1);
                }

            }
            else//交班
            {
                // Any `Flag` other than 1 hands over: only `UserStatus` is cleared and `UserID` is
                // kept. This branch always returns "100".
                strSql = " update Wygl_Charge_Shift_BillCode set UserStatus=0 where ID=@ID ";
                DataSource.Execute(strSql, Pars);
            }
            return strRes;
        }

        /// <summary>
        /// 获取所有开票点的项目
        /// </summary>
        public DataTable findPrecinct()
        {
            ParameterList Pars = new ParameterList();
            Pars.addParameter("@UserID", SqlDbType.BigInt, 0, BelleRia.Ado.SystemUsers.UserID);
            DataTable temp = new DataTable();
            string strSql = " select distinct a.ID,a.HouseName from CRM_HouseInfo a with(nolock) "
                          + "   inner join CRM_OperatorHouse c with(nolock) on a.ID=c.HouseID  "
                          + "  inner join Wygl_Charge_Shift_BillCode b  on a.ID=b.PrecinctID  "
                          + "  where a.ResKind=1 and c.OperatorCode=@UserID";
            // User 1 sees every project (`ResKind`=1) that has a billing point; other users see
            // only projects linked to them through `CRM_OperatorHouse`.
            if (BelleRia.Ado.SystemUsers.UserID == 1)
            {
                strSql = "  select distinct a.ID,a.HouseName from CRM_HouseInfo a with(nolock)    "
                          + "inner join Wygl_Charge_Shift_BillCode b  on a.ID=b.PrecinctID   "
                          + "where a.ResKind=1 ";
            }
            DataSource.Query(strSql, Pars, temp);
            return temp;
        }

        /// <summary>
        /// 根据开票的项目ID获取所有开票点
        /// </summary>
        public DataTable findChildren(long PrecinctID)
        {
            ParameterList Pars = new ParameterList();
            Pars.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PrecinctID);
            DataTable temp = new DataTable();
            // The user join also requires `UserStatus`=1, so `UserName` is null for billing points
            // where nobody is currently on shift.
            string strSql = " select a.ID,a.BillCode,b.UserName from  Wygl_Charge_Shift_BillCode a "
                            + "  left join System_Users b  with (nolock) on a.UserID=b.UserID and a.UserStatus=1 "
                            + "  where a.PrecinctID=@PrecinctID ";
            DataSource.Query(strSql, Pars, temp);
            return temp;
        }
    }
}
