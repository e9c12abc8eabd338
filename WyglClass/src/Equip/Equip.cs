/*
 * Reads and writes equipment records in SQL Server through BusinessBase, which is bound to table
 * Wygl_Equip_Equip and supplies DataSource and the shared Parameters list. Read methods build SQL
 * text, fill a new DataTable through DataSource.Query and return it. Writes take one of three
 * routes: DataSource.Execute with a local ParameterList, stored procedures through RunProc, or
 * base.Parameters followed by base.submit. add, update, delete(int) and UpdateQRCodeById put their
 * values into the shared base.Parameters, while the other methods build their own list.
 * QueryEquip, add and update read Session["UserID"], so they need a live ASP.NET request that has
 * a session.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Data.SqlClient;
using BelleRia;
using BelleRia.Base;

namespace WyglClass.Equip
{
    /// <summary>
    /// 设施设备管理
    /// </summary>
    public class Equip : BusinessBase
    {

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public Equip()
            : base("Wygl_Equip_Equip")
        {
        }
        #endregion

        #region 程序类
        /// <summary>
        /// //取得设施设备列表数据
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public DataTable QueryEquip(string strWhere)
        {
            //取得设施设备列表数据
            string sqlText = " Select A.*,\n " +
                             " P.CompanyName As ProvideCompanyName , \n " +
                             " U.UserName As IncumbentName,B.Name As ClassName,B.AncestorName,y.HouseName,V.ParamValueName,P1.CompanyName As DoupCompanyName2, \n" +
                             " (select s.CompanyName from System_Company s) As SystemCompanyName \n " +
                             " From Wygl_Equip_Equip A with(nolock) \n " +
                             " Left Join Wygl_Equip_EquipClass B with(nolock) on A.ClassID=B.ID \n " +
                             " Left Join System_Users U with(nolock) On A.IncumbentID=U.UserID " +
                             " Left Join Wygl_Tenement_CustomerInfo C with(nolock) On A.DoupCompanyID=C.ID \n " +
                             " Left Join CRM_PurveyCompany P with(nolock) On A.ProvideCompanyID=P.ID \n " +
                             " Left Join CRM_PurveyCompany P1 with(nolock) On A.DoupCompanyID=P1.ID \n " +
                             " Left Join System_ParamValue V with(nolock) On V.ParamValueID=A.Status and ParamTypeID=304510 \n " +
                             " Left join CRM_HouseInfo y with(nolock) on A.HouseID = y.ID \r\n";
            //权限
            if (!HttpContext.Current.Session["UserID"].ToString().Equals("1"))
            {
                // Any user other than "1" is limited through crm_operatorhouse and its
                // pipe-delimited ancestor paths, which are matched with LIKE in both directions.
                // Example: house y has id 7 and AncestorID "|1|3|", so its full path is "|1|3|7|".
                // That path matches an operator row whose HouseID is 3. It also matches any
                // operator row whose AncestorID contains "|7|". The where clause ends the text, so
                // strWhere can only add further conditions.
                sqlText += " Left join crm_operatorhouse x with(nolock) on x.AncestorID like '%|'+convert(varchar(20),y.id)+'|%'  \n " +
            " or y.AncestorID + convert(varchar(20),y.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%' \n " +
            " where  x.operatorcode = '" + HttpContext.Current.Session["UserID"].ToString() + "' \n";

            }
            else
            {
                // User "1" sees every row, and "1=1" gives this branch a WHERE as well, so a
                // strWhere built as " and ..." works for both branches.
                sqlText += " Where 1=1 ";
            }
            // strWhere is appended as it is. It must begin with a conjunction such as " and
            // A.ClassID=5" and may use the aliases A, B, U, C, P, P1, V and y. Null adds no
            // filter.
            if (strWhere != null)
            {
                sqlText += strWhere;
            }
            // The order is fixed here. Because strWhere sits before this line, it cannot carry its
            // own ORDER BY.
            sqlText += " Order By A.EquipID Asc ";
            DataTable dt = new DataTable();
            // The column set comes from A.* plus the joined names. SystemCompanyName is a scalar
            // subquery over System_Company that is repeated on every row.
            DataSource.Query(sqlText, null, dt);
            return dt;
        }

        /// <summary>
        /// Runs the paged search in stored procedure Wygl_Equip_SelectEquipByCondition.
        /// whereCondition (up to 4000 chars) and orderByExpression (up to 250) go to the procedure
        /// as text, and it decides how to apply them. pageIndex and pageSize are passed through
        /// without a check here.
        /// </summary>
        public DataTable SelectEquipByCondition(long userId, long classID, string whereCondition, string orderByExpression,
            int pageIndex, int pageSize, out int totalCount)
        {
            ParameterList parameter = new ParameterList();
            parameter.addParameter("@UserId", SqlDbType.BigInt, 4, userId);
            parameter.addParameter("@ClassId", SqlDbType.BigInt, 4, classID);
            parameter.addParameter("@WhereCondition", SqlDbType.NVarChar, 4000, whereCondition);
            parameter.addParameter("@OrderByExpression", SqlDbType.NVarChar, 250, orderByExpression);
            parameter.addParameter("@PageIndex", SqlDbType.Int, 4, pageIndex);
            parameter.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);

            DataTable ret = new DataTable();
            ReturnCode executeFlag = DataSource.RunProc("Wygl_Equip_SelectEquipByCondition", parameter, ret);
            // The total count is taken from the ReturnCode.Code of the procedure run and not from
            // the rows in ret, which hold only the requested page.
            totalCount = executeFlag.Code;
            return ret;        
        }

        /// <summary>
        /// Convenience overload that passes 0 for both userId and classID. What 0 means for
        /// filtering is decided inside the procedure.
        /// </summary>
        public DataTable SelectEquipByCondition(string whereCondition, string orderByExpression, int pageIndex, int pageSize, out int totalCount)
        {
            return this.SelectEquipByCondition(0, 0, whereCondition, orderByExpression, pageIndex, pageSize, out totalCount);
        }

        /// <summary>
        /// 根据设施ID取得设施设备
        /// </summary>
        /// <param name="EquipID"></param>
        /// <returns></returns>
        public DataTable GetEquipByEquipID(string EquipID)
        {
            // EquipID here is the equipment code column and not the numeric ID key. The query is
            // parameterized and can return zero, one or several rows.
            string sqlText = "select * from Wygl_Equip_Equip with(nolock) where EquipID=@EquipID";
            ParameterList parameter = new ParameterList();
            parameter.addParameter("@EquipID", EquipID);

            DataTable dt = new DataTable();
            DataSource.Query(sqlText, parameter, dt);
            return dt;
        }

        /// <summary>
        /// 根据设施设备列表取得设施设备信息
        /// </summary>
        /// <param name="IdList"></param>
        /// <returns></returns>
        public DataTable GetEquipByIdList(string[] IdList)
        {
            DataTable dt = new DataTable();
            // A null or empty array returns a DataTable with no columns and no rows, without a
            // database call.
            if (IdList != null && IdList.Length > 0)
            {
                string strList = "";
                foreach (string id in IdList)
                {
                    // Each id goes through Convert.ToInt64, so a non-numeric entry throws
                    // FormatException before any SQL runs. Example: {"5","12"} builds "5,12,".
                    strList += Convert.ToInt64(id) + ",";
                }
                // Drops the trailing comma, so "5,12," becomes "5,12" for the IN list.
                strList = strList.Remove(strList.Length - 1);
                string sqlText = "SELECT * FROM Wygl_Equip_Equip with(nolock) WHERE ID IN (" + strList + ")";
                DataSource.Query(sqlText, null, dt);
            }
            return dt;
        }

        /// <summary>
        /// 附表明细添加
        /// </summary>
        /// <param name="equipID"></param>
        /// <param name="nameVals"></param>
        /// <returns></returns>
        public ReturnCode InsertEquipAttach(string equipID, string nameVals)
        {
            // Null or empty input returns Code 1 right away, and the existing attachment rows are
            // neither deleted nor replaced.
            if (string.IsNullOrEmpty(nameVals))
            {
                return new ReturnCode { Code = 1 };
            }

            // Rows are separated by '§' and fields within a row by '∝'.
            string[] rows = nameVals.Split('§');

            // The numeric ID is looked up from the equipment code, and all of that equipment's
            // attachment rows are deleted before the insert. The call therefore replaces the full
            // set rather than appending to it.
            string sql = "declare @Id bigint select @Id = id from Wygl_Equip_Equip with(nolock) where equipID= @EquipID \r\n"
                + "delete from Wygl_Equip_EquipAttach where equipID= @Id \r\n";

            ParameterList parameter = new ParameterList();
            parameter.addParameter("@EquipID", equipID);
            StringBuilder sql2 = new StringBuilder();
            for (int r = 0; r < rows.Length; r++)
            {
                string[] fields = rows[r].Split('∝');
                // The first row opens with "select" and each later row with "union all select", so
                // one INSERT ... SELECT writes all rows at once.
                sql2.Append(r == 0 ? "select  " : " \r\n   union all select ");
                for (int f = 0; f < fields.Length; f++)
                {
                    // Names are unique per row and field. For example, row 1 field 2 becomes
                    // @Attach1_2.
                    string paramName = "@Attach" + r + "_" + f;
                    sql2.Append(paramName).Append(",");
                    // Each field is run through Build.UnquoteSqlValue before binding.
                    parameter.addParameter(paramName, WyglClass.Build.Build.UnquoteSqlValue(fields[f]));
                }
                // @Id closes each select and fills the EquipID column. Each row therefore needs
                // exactly four fields for Category, Name, Value and remark. Example: "A∝B∝C∝D"
                // yields select @Attach0_0,@Attach0_1,@Attach0_2,@Attach0_3,@Id.
                sql2.Append("@Id");
            }

            string sql3 = "insert into Wygl_Equip_EquipAttach (Category,Name,Value,remark,EquipID) \r\n" + sql2.ToString();
            // The lookup, delete and insert are sent together as one batch in a single Execute
            // call.
            return DataSource.Execute(sql + sql3, parameter);
        }

        /// <summary>
        /// 附表明细查询
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public DataTable QueryEquipAttach(long id)
        {
            // id is a long, so the concatenated text is always a plain number. Rows are grouped by
            // Category.
            string sql = "select * from Wygl_Equip_EquipAttach with(nolock) where equipID = " + id + " order by Category";

            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 操作参数查询
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public DataTable QueryOpParam(long id)
        {
            // Same pattern as QueryEquipAttach, but reads operating parameters for one equipment
            // ID, ordered by OpParamCategory.
            string sql = "select * from Wygl_Equip_EquipOpParam with(nolock) where equipID = " + id + " order by OpParamCategory";

            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 启用验收单项查询
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public DataTable QueryAcceptance(long id)
        {
            StringBuilder sql = new StringBuilder();
            // The acceptance result columns are renamed, and b.ID becomes EquipAcceptanceID so it
            // does not clash with a.ID.
            sql.AppendLine("select a.*,b.AcceptanceUserName,b.AcceptanceValue,b.ID as EquipAcceptanceID,b.AcceptanceRemark");
            sql.AppendLine("from Wygl_Equip_EquipAcceptanceItem a with(nolock)");
            // The equipment filter sits in the ON clause and not in WHERE. That keeps every
            // acceptance item in the result, with b's columns null where this equipment has no
            // result for the item.
            sql.AppendLine("left join Wygl_Equip_EquipAcceptance b with(nolock) on a.ID=b.AcceptanceItemID and b.EquipID=" + id);
            // Items come back in OrderStr order. The "1=1" filters nothing.
            sql.AppendLine("where 1=1  order by a.OrderStr");

            DataTable dt = new DataTable();
            DataSource.Query(sql.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// 附表，操作参数，使用维护项，启用验收单项新增修改，合在一起
        /// </summary>
        /// <param name="iD"></param>
        /// <param name="attachStr"></param>
        /// <param name="paramStr"></param>
        /// <param name="mamageStr"></param>
        /// <returns></returns>
        public ReturnCode InsertUpdateOthers(long iD, string attachStr, string paramStr, string mamageStr)
        {
            // Attachments, operating parameters, maintenance items and acceptance items are saved
            // in one call to Wygl_Equip_InsertUpdateOthers. The three strings are passed unchanged
            // as varchar(max), because size -1 means max. Their format is parsed by the procedure.
            ParameterList parameter = new ParameterList();
            parameter.addParameter("@ID", SqlDbType.BigInt, 8, iD);
            parameter.addParameter("@AttachStr", SqlDbType.VarChar, -1, attachStr);
            parameter.addParameter("@ParamStr", SqlDbType.VarChar, -1, paramStr);
            parameter.addParameter("@MamageStr", SqlDbType.VarChar, -1, mamageStr);
            return DataSource.RunProc("Wygl_Equip_InsertUpdateOthers", parameter);
        }

        /// <summary>
        /// Moves the listed equipment to classID through Wygl_Equip_UpdateClassID. iDs is passed
        /// unchanged as varchar(max), and the procedure splits it.
        /// </summary>
        public ReturnCode UpdateClassID(string iDs, long classID)
        {
            ParameterList parameter = new ParameterList();
            parameter.addParameter("@ClassID", SqlDbType.BigInt, 8, classID);
            parameter.addParameter("@iDs", SqlDbType.VarChar, -1, iDs);
            return DataSource.RunProc("Wygl_Equip_UpdateClassID", parameter);
        }
        /// <summary>
        /// 增加记录
        /// </summary>
        /// <param name="ClassID">所属分类</param>
        /// <param name="EquipName">设施名称</param>
        /// <param name="HouseID">放置位置</param>
        /// <param name="Location">详细摆放位置</param>
        /// <param name="Amount">数量</param>
        /// <param name="AmountUnit">数量单位</param>
        /// <param name="Status">状态</param>
        /// <param name="Serialnumber">序列号</param>
        /// <param name="Specifications">规格型号</param>
        /// <param name="Depict">型号简介</param>
        /// <param name="MadeCompany">制造厂家</param>
        /// <param name="MadeDate">制造日期</param>
        /// <param name="InstallDate">安装日期</param>
        /// <param name="ManagerDate">保管日期</param>
        /// <param name="UseDate">启用日期</param>
        /// <param name="MaintainCycle">维护期限(月)</param>
        /// <param name="AnnualDate">年检有效期</param>
        /// <param name="QualityDate">质保有效期</param>
        /// <param name="SpecifiedVoltage">额定电压</param>
        /// <param name="SpecifiedVoltageUnit">额定电压单位</param>
        /// <param name="SpecifiedCurrent">额定电流</param>
        /// <param name="SpecifiedCurrentUnit">额定电流单位</param>
        /// <param name="Frequency">频率</param>
        /// <param name="Power">功率</param>
        /// <param name="Runtime">运行时间</param>
        /// <param name="TotalPower">总功率(KW)</param>
        /// <param name="DoupCompanyID">维修公司</param>
        /// <param name="DoupAmount">支出费用</param>
        /// <param name="LinkName">紧急联系人</param>
        /// <param name="LinkTel">联系电话</param>
        /// <param name="Remark">备注</param>
        /// <returns></returns>
        public int add(string ClassID, string EquipName, string HouseID, string IncumbentID, string EquipID, string Location, string Amount,
            string AmountUnit, string Status, string Serialnumber, string Specifications, string Depict, string MadeCompany,
            string MadeDate, string InstallDate, string ManagerDate, string UseDate, string MaintainCycle, string AnnualDate, string QualityDate, string SpecifiedVoltage,
            string SpecifiedVoltageUnit, string SpecifiedCurrent, string SpecifiedCurrentUnit, string Frequency, string Power, string Runtime, string TotalPower, string DoupCompanyID, string DoupCompanyName,
             string DoupAmount, string LinkName, string LinkTel, string ProvideCompanyID, string DoupBeginDate, string DoupEndDate, string Remark, string equipImageID, string fileID, string inspectType, string equipType, string ComID)
        {
            #region 生成过程
            // Values go into the shared base.Parameters, and the INSERT below references each one
            // by name. Empty strings become null for IDs, dates and measurements. Status defaults
            // to "1", AmountUnit to "0", and both current and voltage units to "3".
            base.Parameters.addParameter("@ClassID", ClassID);//所属分类
            base.Parameters.addParameter("@EquipName", EquipName);//设施名称
            base.Parameters.addParameter("@HouseID", HouseID);//放置位置
            if (IncumbentID != null && !IncumbentID.Equals(""))
                base.Parameters.addParameter("@IncumbentID", IncumbentID);//责任人
            else
                base.Parameters.addParameter("@IncumbentID", null);
            if (EquipID != null) base.Parameters.addParameter("@EquipID", EquipID);//设施编号
            if (Location != null) base.Parameters.addParameter("@Location", Location);//详细摆放位置
            if (Amount != null && !Amount.Equals(""))//数量
                base.Parameters.addParameter("@Amount", Amount);
            else
                base.Parameters.addParameter("@Amount", null);
            if (AmountUnit != null && !AmountUnit.Equals(""))//数量单位
                base.Parameters.addParameter("@AmountUnit", AmountUnit);
            else
                base.Parameters.addParameter("@AmountUnit", "0");
            if (Status != null && !Status.Equals(""))//状态
                base.Parameters.addParameter("@Status", Status);
            else
                base.Parameters.addParameter("@Status", "1");
            if (Serialnumber != null) base.Parameters.addParameter("@Serialnumber", Serialnumber);//序列号
            if (Specifications != null) base.Parameters.addParameter("@Specifications", Specifications);//规格型号
            if (Depict != null) base.Parameters.addParameter("@Depict", Depict);//型号简介
            if (MadeCompany != null) base.Parameters.addParameter("@MadeCompany", MadeCompany);//制造厂家
            if (MadeDate != null && !MadeDate.Equals(""))//制造日期
                base.Parameters.addParameter("@MadeDate", MadeDate);
            else
                base.Parameters.addParameter("@MadeDate", null);
            if (InstallDate != null && !InstallDate.Equals(""))//安装日期
                base.Parameters.addParameter("@InstallDate", InstallDate);
            else
                base.Parameters.addParameter("@InstallDate", null);
            if (ManagerDate != null && !ManagerDate.Equals(""))//保管日期
                base.Parameters.addParameter("@ManagerDate", ManagerDate);
            else
                base.Parameters.addParameter("@ManagerDate", null);
            if (UseDate != null && !UseDate.Equals(""))//启用日期
                base.Parameters.addParameter("@UseDate", UseDate);
            else
                base.Parameters.addParameter("@UseDate", null);
            // These measurement fields are bound explicitly as NVarChar(50), so the text is stored
            // as given.
            if (MaintainCycle != null && !MaintainCycle.Equals(""))//维护期限(月)
                base.Parameters.addParameter("@MaintainCycle", SqlDbType.NVarChar, 50, MaintainCycle);
            else
                base.Parameters.addParameter("@MaintainCycle", null);
            if (AnnualDate != null && !AnnualDate.Equals(""))//年检有效期
                base.Parameters.addParameter("@AnnualDate", AnnualDate);
            else
                base.Parameters.addParameter("@AnnualDate", null);
            if (QualityDate != null && !QualityDate.Equals(""))//质保有效期
                base.Parameters.addParameter("@QualityDate", QualityDate);
            else
                base.Parameters.addParameter("@QualityDate", null);
            if (SpecifiedVoltage != null && !SpecifiedVoltage.Equals(""))//额定电压
                base.Parameters.addParameter("@SpecifiedVoltage", SqlDbType.NVarChar, 50, SpecifiedVoltage);
            else
                base.Parameters.addParameter("@SpecifiedVoltage", null);
            if (SpecifiedVoltageUnit != null && !SpecifiedVoltageUnit.Equals(""))//额定电压单位
                base.Parameters.addParameter("@SpecifiedVoltageUnit", SpecifiedVoltageUnit);
            else
                base.Parameters.addParameter("@SpecifiedVoltageUnit", "3");
            if (SpecifiedCurrent != null && !SpecifiedCurrent.Equals(""))//额定电流
                base.Parameters.addParameter("@SpecifiedCurrent", SqlDbType.NVarChar, 50, SpecifiedCurrent);
            else
                base.Parameters.addParameter("@SpecifiedCurrent", null);
            if (SpecifiedCurrentUnit != null && !SpecifiedCurrentUnit.Equals(""))//额定电流单位
                base.Parameters.addParameter("@SpecifiedCurrentUnit", SpecifiedCurrentUnit);
            else
                base.Parameters.addParameter("@SpecifiedCurrentUnit", "3");
            if (Frequency != null && !Frequency.Equals(""))//频率
                base.Parameters.addParameter("@Frequency", SqlDbType.NVarChar, 50, Frequency);
            else
                base.Parameters.addParameter("@Frequency", null);
            if (Power != null && !Power.Equals(""))//功率
                base.Parameters.addParameter("@Power", SqlDbType.NVarChar, 50, Power);
            else
                base.Parameters.addParameter("@Power", null);
            if (Runtime != null && !Runtime.Equals(""))//运行时间(小时)
                base.Parameters.addParameter("@Runtime", SqlDbType.NVarChar, 50, Runtime);
            else
                base.Parameters.addParameter("@Runtime", null);
            if (TotalPower != null && !TotalPower.Equals(""))//总功率(KW)
                base.Parameters.addParameter("@TotalPower", SqlDbType.NVarChar, 50, TotalPower);
            else
                base.Parameters.addParameter("@TotalPower", null);
            // In add, a missing supplier becomes "0", whereas update stores null for it.
            if (ProvideCompanyID != null && !ProvideCompanyID.Equals(""))
            {
                base.Parameters.addParameter("@ProvideCompanyID", ProvideCompanyID); 
            }
            else
            {
               base.Parameters.addParameter("@ProvideCompanyID", "0"); 
            }
            if (DoupEndDate != null && !DoupEndDate.Equals(""))
            {
                base.Parameters.addParameter("@DoupEndDate", DoupEndDate); 
            }
            if (DoupBeginDate != null && !DoupBeginDate.Equals(""))
            {
                base.Parameters.addParameter("@DoupBeginDate", DoupBeginDate); 
            }
            //维修公司
            if (DoupCompanyID != null && !DoupCompanyID.Equals(""))
                base.Parameters.addParameter("@DoupCompanyID", DoupCompanyID);
            else
                base.Parameters.addParameter("@DoupCompanyID", null);
            if (DoupCompanyName != null && !DoupCompanyName.Equals(""))//维护公司
                base.Parameters.addParameter("@DoupCompanyName", DoupCompanyName);
            else
                base.Parameters.addParameter("@DoupCompanyName", null);
            if (DoupAmount != null && !DoupAmount.Equals(""))//支出费用
                base.Parameters.addParameter("@DoupAmount", DoupAmount);
            else
                base.Parameters.addParameter("@DoupAmount", null);
            if (LinkName != null) base.Parameters.addParameter("@LinkName", LinkName);//紧急联系人
            if (LinkTel != null) base.Parameters.addParameter("@LinkTel", LinkTel);//联系电话
            if (Remark != null) base.Parameters.addParameter("@Remark", Remark);//备注
            // A missing attachment file ID or image ID becomes "0", and equipType and inspectType
            // default to "1".
            if (!string.IsNullOrEmpty(fileID)) base.Parameters.addParameter("@fileID", fileID);
            else base.Parameters.addParameter("@fileID", "0");
            if (!string.IsNullOrEmpty(equipImageID))
                base.Parameters.addParameter("@EquipImageID", equipImageID);
            else
                base.Parameters.addParameter("@EquipImageID", "0");
            if (!string.IsNullOrEmpty(equipType)) base.Parameters.addParameter("@equipType", equipType);
            else base.Parameters.addParameter("@equipType", "1");
            if(!string.IsNullOrEmpty(inspectType))base.Parameters.addParameter("@inspectType", inspectType);
            else base.Parameters.addParameter("@inspectType", "1");
            if (!string.IsNullOrEmpty(ComID)) base.Parameters.addParameter("@ComID", ComID);
            else base.Parameters.addParameter("@ComID", null);

            // The batch runs three steps in order: the INSERT, then select SCOPE_IDENTITY() to
            // return the new row's ID, then an update that links System_File rows. The file update
            // targets rows the session user created on the current calendar day that still have
            // FileID 0, and sets them to @FileID. DATEDIFF(DD, …)=0 means the same calendar day.
            String sqlText = "INSERT INTO [Wygl_Equip_Equip] ([ClassID],[EquipName],[HouseID]"
                + ",[IncumbentID],[EquipID],[Location],[Amount],[AmountUnit],[Status],[Serialnumber],[Specifications],[Depict],[MadeCompany]"
                + ",[MadeDate],[InstallDate],[ManagerDate],[UseDate],[MaintainCycle],[AnnualDate],[QualityDate],[SpecifiedVoltage],[SpecifiedVoltageUnit]"
                + ",[SpecifiedCurrent],[SpecifiedCurrentUnit],[Frequency],[Power],[Runtime],[TotalPower],[DoupCompanyID],[DoupCompanyName]"
                + ",[ProvideCompanyID],[DoupAmount],[LinkName],[LinkTel],[Remark],[fileID],[EquipImageID],[equipType],[InspectType],[ComID]) "
                + "VALUES (@ClassID,@EquipName,@HouseID"
                + ",@IncumbentID,@EquipID,@Location,@Amount,@AmountUnit,@Status,@Serialnumber,@Specifications,@Depict,@MadeCompany"
                + ",@MadeDate,@InstallDate,@ManagerDate,@UseDate,@MaintainCycle,@AnnualDate,@QualityDate,@SpecifiedVoltage,@SpecifiedVoltageUnit"
                + ",@SpecifiedCurrent,@SpecifiedCurrentUnit,@Frequency,@Power,@Runtime,@TotalPower,@DoupCompanyID,@DoupCompanyName"
                + ",@ProvideCompanyID,@DoupAmount,@LinkName,@LinkTel,@Remark,@fileID,@EquipImageID,@equipType,@inspectType,@ComID)"
                + "select SCOPE_IDENTITY()"
                + "Update System_File Set FileID = @FileID where FileID=0 and DATEDIFF(DD,GETDATE(),DateTime)=0 and CreateUserID=" + HttpContext.Current.Session["UserID"].ToString() + "";
            //取得返回结果
            DataTable returnDataTable = new DataTable();
            // Query reads the first result set, which is the single-cell SCOPE_IDENTITY row.
            BelleRia.Base.ReturnCode retCode = DataSource.Query(sqlText.ToString(), base.Parameters, returnDataTable);
            int ReturnEquipiD = 0;
            // The new ID is returned, or 0 if no row came back. Callers can treat 0 as "not
            // inserted".
            if (returnDataTable.Rows.Count != 0)
                ReturnEquipiD = PublicFuction.CNullToInt(returnDataTable.Rows[0][0]);
            else
                ReturnEquipiD = 0;
            return ReturnEquipiD;
            #endregion
        }

        /// <summary>
        /// 删除记录
        /// </summary>
        /// <param name="ID">设施设备管理ID</param>
        /// <returns></returns>
        public int delete(int ID)
        {
            // Adds "ID=<ID>" as an AND condition on the shared parameters and asks base.submit to
            // delete from Wygl_Equip_Equip. The submit result is cast to int and returned.
            base.Parameters.addConditions("AND", "ID=" + ID);
            return (int)base.submit(BusinessBase.OperatorType.Delete);
        }

        /// <summary>
        /// Deletes through procedure Wygl_Equip_EquipDelete. IDs is passed as text of up to 1000
        /// chars, and the procedure parses it.
        /// </summary>
        public ReturnCode delete(string ID)
        {
            ParameterList parameter = new ParameterList();
            // @OpMsg is created without a value at index 0. After the run, its value is read back
            // into execCode.Summary as the procedure's message.
            parameter.addParameter("@OpMsg", SqlDbType.NVarChar, 50);
            parameter.addParameter("@IDs", SqlDbType.NVarChar, 1000, ID);

            ReturnCode execCode = DataSource.RunProc("Wygl_Equip_EquipDelete", parameter);
            execCode.Summary = parameter.getParameter(0).Value.ToString();
            return execCode;
        }

        /// <summary>
        /// 编辑记录
        /// </summary>
        /// <param name="ClassID">所属分类</param>
        /// <param name="EquipName">设施名称</param>
        /// <param name="HouseID">放置位置</param>
        /// <param name="Amount">数量</param>
        /// <param name="AmountUnit">数量单位</param>
        /// <param name="SpecifiedVoltage">额定电压</param>
        /// <param name="SpecifiedVoltageUnit">额定电压单位</param>
        /// <param name="SpecifiedCurrent">额定电流</param>
        /// <param name="SpecifiedCurrentUnit">额定电流单位</param>
        /// <param name="ProvideCompanyID">供应公司</param>
        /// <param name="DoupAmount">支出费用</param>
        /// <param name="LinkName">紧急联系人</param>
        /// <param name="LinkTel">联系电话</param>
        /// <param name="Remark">备注</param>
        /// <returns></returns>
        public int update(string ClassID, string EquipName, string HouseID, string IncumbentID, string EquipID, string Location, string Amount,
            string AmountUnit, string Status, string Serialnumber, string Specifications, string Depict, string MadeCompany,
            string MadeDate, string InstallDate, string ManagerDate, string UseDate, string MaintainCycle, string AnnualDate, string QualityDate, string SpecifiedVoltage,
            string SpecifiedVoltageUnit, string SpecifiedCurrent, string SpecifiedCurrentUnit, string Frequency, string Power, string Runtime, string TotalPower, string DoupCompanyID, string DoupCompanyName,
            string DoupAmount, string LinkName, string LinkTel, string Remark, string ProvideCompanyID, string DoupBeginDate, string DoupEndDate, string id, string EquipImageID, string fileID, string equipType, string inspectType, string ComID)
        {
            #region 生成过程

            // update fills the same parameters as add, with some differences. Runtime and
            // TotalPower are left out when empty, whereas add binds them as null. ProvideCompanyID
            // becomes null rather than "0", and ComID is left out when empty. The measurement
            // fields are bound without an explicit type.
            base.Parameters.addParameter("@ClassID", ClassID);//所属分类
            base.Parameters.addParameter("@EquipName", EquipName);//设施名称
            base.Parameters.addParameter("@HouseID", HouseID); //放置位置
            if (IncumbentID != null && !IncumbentID.Equals(""))
                base.Parameters.addParameter("@IncumbentID", IncumbentID);//责任人
            else
                base.Parameters.addParameter("@IncumbentID", null);
            if (EquipID != null) base.Parameters.addParameter("@EquipID", EquipID);//设施编号
            if (Location != null) base.Parameters.addParameter("@Location", Location);//详细摆放位置
            if (Amount != null && !Amount.Equals(""))//数量
                base.Parameters.addParameter("@Amount", Amount);
            else
                base.Parameters.addParameter("@Amount", null);
            if (AmountUnit != null && !AmountUnit.Equals(""))//数量单位
                base.Parameters.addParameter("@AmountUnit", AmountUnit);
            else
                base.Parameters.addParameter("@AmountUnit", "0");
            if (Status != null && !Status.Equals(""))//状态
                base.Parameters.addParameter("@Status", Status);
            else
                base.Parameters.addParameter("@Status", "1");
            if (Serialnumber != null) base.Parameters.addParameter("@Serialnumber", Serialnumber);//序列号
            if (Specifications != null) base.Parameters.addParameter("@Specifications", Specifications);//规格型号
            if (Depict != null) base.Parameters.addParameter("@Depict", Depict);//型号简介
            if (MadeCompany != null) base.Parameters.addParameter("@MadeCompany", MadeCompany);//制造厂家
            if (MadeDate != null && !MadeDate.Equals(""))//制造日期
                base.Parameters.addParameter("@MadeDate", MadeDate);
            else
                base.Parameters.addParameter("@MadeDate", null);
            if (InstallDate != null && !InstallDate.Equals(""))//安装日期
                base.Parameters.addParameter("@InstallDate", InstallDate);
            else
                base.Parameters.addParameter("@InstallDate", null);
            if (ManagerDate != null && !ManagerDate.Equals(""))//保管日期
                base.Parameters.addParameter("@ManagerDate", ManagerDate);
            else
                base.Parameters.addParameter("@ManagerDate", null);
            if (UseDate != null && !UseDate.Equals(""))//启用日期
                base.Parameters.addParameter("@UseDate", UseDate);
            else
                base.Parameters.addParameter("@UseDate", null);
            if (MaintainCycle != null && !MaintainCycle.Equals(""))//维护期限(月)
                base.Parameters.addParameter("@MaintainCycle", MaintainCycle);
            else
                base.Parameters.addParameter("@MaintainCycle", null);
            if (AnnualDate != null && !AnnualDate.Equals(""))//年检有效期
                base.Parameters.addParameter("@AnnualDate", AnnualDate);
            else
                base.Parameters.addParameter("@AnnualDate", null);
            if (QualityDate != null && !QualityDate.Equals(""))//质保有效期
                base.Parameters.addParameter("@QualityDate", QualityDate);
            else
                base.Parameters.addParameter("@QualityDate", null);
            if (SpecifiedVoltage != null && !SpecifiedVoltage.Equals(""))//额定电压
                base.Parameters.addParameter("@SpecifiedVoltage", SpecifiedVoltage);
            else
                base.Parameters.addParameter("@SpecifiedVoltage", null);
            if (SpecifiedVoltageUnit != null && !SpecifiedVoltageUnit.Equals(""))//额定电压单位
                base.Parameters.addParameter("@SpecifiedVoltageUnit", SpecifiedVoltageUnit);
            else
                base.Parameters.addParameter("@SpecifiedVoltageUnit", "3");
            if (SpecifiedCurrent != null && !SpecifiedCurrent.Equals(""))//额定电流
                base.Parameters.addParameter("@SpecifiedCurrent", SpecifiedCurrent);
            else
                base.Parameters.addParameter("@SpecifiedCurrent", null);
            if (SpecifiedCurrentUnit != null && !SpecifiedCurrentUnit.Equals(""))//额定电流单位
                base.Parameters.addParameter("@SpecifiedCurrentUnit", SpecifiedCurrentUnit);
            else
                base.Parameters.addParameter("@SpecifiedCurrentUnit", "3");
            if (Frequency != null && !Frequency.Equals(""))//频率
                base.Parameters.addParameter("@Frequency", Frequency);
            else
                base.Parameters.addParameter("@Frequency", null);
            if (Power != null && !Power.Equals(""))//功率
                base.Parameters.addParameter("@Power", Power);
            else
                base.Parameters.addParameter("@Power", null);
            if (Runtime != null && !Runtime.Equals(""))//运行时间(小时)
                base.Parameters.addParameter("@Runtime", Runtime);
            if (TotalPower != null && !TotalPower.Equals(""))//总功率(KW)
                base.Parameters.addParameter("@TotalPower", TotalPower);
            if (ProvideCompanyID != null && !ProvideCompanyID.Equals(""))//供应公司
                base.Parameters.addParameter("@ProvideCompanyID", ProvideCompanyID);
            else
                base.Parameters.addParameter("@ProvideCompanyID", null);
            if (DoupBeginDate != null && !DoupBeginDate.Equals(""))//维护期（起）
                base.Parameters.addParameter("@DoupBeginDate", DoupBeginDate);
            else
                base.Parameters.addParameter("@DoupBeginDate", null);
            if (DoupEndDate != null && !DoupEndDate.Equals(""))//维护期（止）
                base.Parameters.addParameter("@DoupEndDate", DoupEndDate);
            else
                base.Parameters.addParameter("@DoupEndDate", null);
            if (DoupCompanyID != null && !DoupCompanyID.Equals(""))//维修公司
                base.Parameters.addParameter("@DoupCompanyID", DoupCompanyID);
            else
                base.Parameters.addParameter("@DoupCompanyID", null);
            if (DoupCompanyName != null && !DoupCompanyName.Equals(""))//维护公司
                base.Parameters.addParameter("@DoupCompanyName", DoupCompanyName);
            else
                base.Parameters.addParameter("@DoupCompanyName", null);
            if (DoupAmount != null && !DoupAmount.Equals(""))//支出费用
                base.Parameters.addParameter("@DoupAmount", DoupAmount);
            else
                base.Parameters.addParameter("@DoupAmount", null);
            if (LinkName != null) base.Parameters.addParameter("@LinkName", LinkName);//紧急联系人
            if (LinkTel != null) base.Parameters.addParameter("@LinkTel", LinkTel);//联系电话
            if (Remark != null) base.Parameters.addParameter("@Remark", Remark);//备注
            if (EquipImageID != null && !EquipImageID.Equals(""))
                base.Parameters.addParameter("@EquipImageID", EquipImageID);
            else
                base.Parameters.addParameter("@EquipImageID", "0");
            if (!string.IsNullOrEmpty(fileID)) base.Parameters.addParameter("@fileID", fileID);
            else base.Parameters.addParameter("@fileID", "0");
            if(!string.IsNullOrEmpty(equipType))base.Parameters.addParameter("@equipType", equipType);
            else base.Parameters.addParameter("@equipType", "1");
            if(!string.IsNullOrEmpty(inspectType))base.Parameters.addParameter("@inspectType", inspectType);
            else base.Parameters.addParameter("@inspectType", "1");
            if(!string.IsNullOrEmpty(ComID))base.Parameters.addParameter("@ComID", ComID);
            // The key condition comes from Convert.ToInt64(id), so a non-numeric id throws
            // FormatException here, before the file link or the update runs.
            base.Parameters.addConditions("AND", "ID=" + Convert.ToInt64(id));
            // This is the same file-linking statement as in add. Here it runs as its own Execute
            // call before the record update and only when fileID is present.
            if (!string.IsNullOrEmpty(fileID))
            {
                ParameterList fileParameter = new ParameterList();
                fileParameter.addParameter("@FileID", fileID);
                string sqlText = "Update System_File Set FileID = @FileID where FileID=0 and DATEDIFF(DD,GETDATE(),DateTime)=0 and CreateUserID=" + HttpContext.Current.Session["UserID"].ToString() + "";
                DataSource.Execute(sqlText, fileParameter);
            }
            // The update goes through base.submit using the system logger. The result is cast to
            // int and returned.
            return (int)base.submit(BusinessBase.OperatorType.Update, BusinessBase.LoggerType.SystemLogger);

            #endregion
        }

        /// <summary>
        /// 更换人
        /// </summary>
        /// <param name="idList"></param>
        /// <param name="incumbentID"></param>
        /// <returns></returns>
        public ReturnCode UpdateIncumbentIDByIdList(string idList, string incumbentID)
        {
            // idList is comma-separated. Each entry is parsed as a long and written back. Example:
            // " 3,08" becomes "3,8". An empty entry, such as one left by a trailing comma, throws
            // FormatException.
            string[] ids = idList.Split(',');
            for (int i = 0; i < ids.Length; i++) ids[i] = Convert.ToInt64(ids[i]).ToString();
            string sqlText = " update  Wygl_Equip_Equip set incumbentID =@IncumbentID Where ID IN( " + string.Join(",", ids) + ") \n";
            ParameterList parameter = new ParameterList();
            parameter.addParameter("@IncumbentID", incumbentID);
            return DataSource.Execute(sqlText, parameter);
        }


        /// <summary>
        /// 更换人--根据查询条件
        /// </summary>
        /// <param name="Condition"></param>
        /// <param name="incumbentID"></param>
        /// <returns></returns>
        public ReturnCode UpdateIncumbentID(string Condition, string incumbentID)
        {
            // Condition is appended after "where 1=1", so it must begin with a conjunction. Only
            // the aliases A, B, U, C, P and y are joined here, so a filter written for QueryEquip
            // that uses V or P1 will not resolve.
            string sqlText2 = " Select a.Id \n" +
                             " From Wygl_Equip_Equip A with(nolock) \n " +
                             " Left Join Wygl_Equip_EquipClass B with(nolock) on A.ClassID=B.ID \n " +
                             " Left Join System_Users U with(nolock) On A.IncumbentID=U.UserID " +
                             " Left Join Wygl_Tenement_CustomerInfo C with(nolock) On A.DoupCompanyID=C.ID \n " +
                             " Left Join CRM_PurveyCompany P with(nolock) On A.ProvideCompanyID=P.ID \n " +
                             " Left join CRM_HouseInfo y with(nolock) on A.HouseID = y.ID \n " +
                             " where 1=1 " + Condition;
            // Every ID the subquery selects gets the new incumbentID in one statement, with no
            // operator-house restriction.
            string sqlText = " update  Wygl_Equip_Equip set incumbentID =@IncumbentID Where id in(  " + sqlText2 + " )\n";
            ParameterList parameter = new ParameterList();
            parameter.addParameter("@IncumbentID", incumbentID);
            return DataSource.Execute(sqlText, parameter);
        }

        /// <summary>
        /// 生成二维码
        /// </summary>
        /// <param name="imgCode"></param>
        /// <returns></returns>
        public ReturnCode UpdateQRCodeById(byte[] imgCode, string Id)
        {
            // The statement is plain parameterized text, and the values are bound below.
            string sqlText = string.Format(" UPDATE  Wygl_Equip_Equip SET QRCode = @QRCode WHERE ID = @ID \n", imgCode, Id);

            // The image is bound as SqlDbType.Image, with its size set to the byte count. A null
            // imgCode throws when .Length is read. The values go into the shared base.Parameters.
            base.Parameters.addParameter("@QRCode", SqlDbType.Image, imgCode.Length, imgCode);
            base.Parameters.addParameter("@ID", Id);

            return DataSource.Execute(sqlText, Parameters);

        }
        #endregion
    }
}
