/*
 * Helper queries and updates for members, point plans, companies, salons and house records, each
 * run as a SQL string through DataSource. An instance built with an HTTP session uses it to cache
 * the parameter table and granted salons, to read UserID, and to create MemberTools.
 * IsSuperOperator and GetGrantedDepartments from MemberTools narrow company and plan lists for
 * operators who are not super operators. UpdatePointPlan is the longest path: it recomputes a
 * card's points for one plan, chooses a member level, and writes the totals to CRM_PointPlan and
 * CRM_CustomerInfo. The remaining methods check field uniqueness and format house paths and icons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Data;
using BelleRia;
using BelleRia.Base;

namespace ServiceLib
{
    public class MemberPublic
    {
        /// <summary>
        /// Stays null when the parameterless constructor is used. GetParamTable and
        /// GetGrantedSalons index it directly, so they need the session constructor.
        /// </summary>
        System.Web.SessionState.HttpSessionState Session = null;

        public MemberPublic()
        {
        }

        public MemberPublic(System.Web.SessionState.HttpSessionState Session)
        { this.Session = Session; }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlStr(string value)
        {
            // Doubles single quotes so a value can sit inside a '...' SQL literal. Null passes
            // through as null.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 将逗号分隔的ID串转换为数字列表
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        private static string ToIdList(string ids)
        {
            // Parses each comma-separated part as a long and re-joins the numbers, so "3, 7" gives
            // "3,7". Null input or any empty or non-numeric part returns null.
            if (ids == null) { return null; }
            StringBuilder list = new StringBuilder();
            foreach (string part in ids.Split(','))
            {
                long value;
                if (!long.TryParse(part.Trim(), out value)) { return null; }
                if (list.Length > 0) { list.Append(","); }
                list.Append(value);
            }
            return list.ToString();
        }

        /// <summary>
        /// 获取门店名称
        /// </summary>
        /// <param name="CompanyID"></param>
        /// <returns></returns>
        public string GetCompanyName(DataTable CompanyInfo, string CompanyID)
        {
            string CompanyName = string.Empty;
            // A null or empty table is replaced by a fresh GetCompanyInfo lookup. That lookup
            // costs one query and is not handed back to the caller, so repeated calls with null
            // query each time.
            if (CompanyInfo == null || CompanyInfo.Rows.Count == 0)
            { CompanyInfo = GetCompanyInfo(); }

            // The first row whose CompanyID matches supplies the name. With no match the empty
            // string is returned.
            DataRow[] drs = CompanyInfo.Select("CompanyID = '" + CompanyID + "'");
            if (drs.Length > 0)
            { CompanyName = drs[0]["CompanyName"].ToString(); }
            return CompanyName;
        }

        /// <summary>
        /// 获取积分方案名称
        /// </summary>
        /// <param name="PlanInfo"></param>
        /// <param name="CompanyID"></param>
        /// <param name="PlanID"></param>
        /// <returns></returns>
        public string GetPlanName(DataTable PlanInfo, string CompanyID, string PlanID)
        {
            string PlanName = string.Empty;
            // Unlike GetCompanyName, PlanInfo is used as given and must not be null. The first row
            // matching both the company and the plan supplies the name.
            DataRow[] drs = PlanInfo.Select("CompanyID = '" + CompanyID + "' and PlanID = '" + PlanID + "'");
            if (drs.Length > 0)
            { PlanName = drs[0]["PlanName"].ToString(); }

            return PlanName;
        }

        /// <summary>
        /// 获取设置了积分方案的门店
        /// </summary>
        /// <returns></returns>
        public ArrayList GetPlanSettedCompanys()
        {
            ArrayList List = new ArrayList();
            // Lists each distinct company that has a point-plan setting. For operators who are not
            // super operators, the text from GetGrantedDepartments is placed right after
            // a.CompanyID, so it must carry its own comparison.
            string strSQL = "select distinct a.CompanyID, b.DepartmentName as CompanyName from CRM_PointPlanSet a WITH(NOLOCK)" +
                            "   left join System_Department b  WITH(NOLOCK) on a.CompanyID = b.DepartmentID ";
            MemberTools aa = new MemberTools(Session);
            if (!aa.IsSuperOperator())
            { strSQL += " where a.CompanyID " + aa.GetGrantedDepartments(); }
           
            DataTable dt = new DataTable();
            DataSource.Query(strSQL, null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    string CompanyID = dt.Rows[i]["CompanyID"].ToString();
                    string CompanyName = dt.Rows[i]["CompanyName"].ToString();
                    // For company ID "1000", the name is replaced by the first CompanyName in
                    // System_Company, queried once for each such row.
                    if (CompanyID.Equals("1000"))
                    {
                        strSQL = "select CompanyName from System_Company WITH(NOLOCK) ";
                        DataTable dt1 = new DataTable();
                        DataSource.Query(strSQL, null, dt1);
                        if (dt1 != null && dt1.Rows.Count > 0)
                        { CompanyName = dt1.Rows[0][0].ToString(); }
                    }
                    // Each entry is the company ID and name joined by "|", for example "1001|"
                    // followed by the name.
                    List.Add (CompanyID + "|" + CompanyName);
                }
            }

            return List;
        }

        /// <summary>
        /// Flag "1" adds Points to CurrentPrizePoints and "0" subtracts them. Only these two values
        /// append an expression after "CurrentPrizePoints =", and a null Flag throws.
        /// </summary>
        public void UpdatePointPlanPrizePoints(string CompanyID, string PlanID, string CardNumber, decimal Points, string Flag)
        {
            string strSQL = "update CRM_PointPlan set CurrentPrizePoints = ";
            if (Flag.Equals ("1"))
            { strSQL += " CurrentPrizePoints + " + Points; }
            else if(Flag.Equals ("0"))
            { strSQL += " CurrentPrizePoints - " + Points;}

            // Targets the plan row for this company, plan and card. The ReturnCode from Execute is
            // not used.
            strSQL += " where CompanyID = '" + SqlStr(CompanyID) + "' and PlanID = '" + SqlStr(PlanID) + "' and CardNumber = '" + SqlStr(CardNumber) + "'";
            DataSource.Execute(strSQL, null);
        }

        /// <summary>
        /// 修改客户积分
        /// </summary>
        /// <param name="CompanyID"></param>
        /// <param name="PlanID"></param>
        /// <param name="CardNumber"></param>
        public string UpdatePointPlan(string CompanyID, string PlanID, string CardNumber)
        {
            // The three keys are escaped once here and reused as-is in every statement below.
            CompanyID = SqlStr(CompanyID);
            PlanID = SqlStr(PlanID);
            CardNumber = SqlStr(CardNumber);
            string strResult = string.Empty;
            decimal PrevPoints = new decimal(0), PointsSum = new decimal(0), 
                    CurrentPrizePoints = new decimal(0), ValidPoints = new decimal(0), 
                    NextPrizePoint = new decimal(0), CustomerMaxPoint = new decimal(0),
                    OldPointSum = new decimal(0), NewPointSum = new decimal(0);

            string CurrentMemberLevel = string.Empty;
            // Loads the stored balances. When no CRM_PointPlan row exists, one is inserted with
            // only the three keys, and PrevPoints, CurrentPrizePoints and NextPrizePoint stay 0
            // for this run.
            string strSQL = "select * from CRM_PointPlan  WITH(NOLOCK) where CompanyID = '" + CompanyID + "' and PlanID = '" + PlanID + "' and CardNumber = '" + CardNumber + "'";
            DataTable dt = new DataTable();
            DataSource.Query(strSQL, null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                PrevPoints = PublicFuction.CStrToDec(dt.Rows[0]["PrevPoints"].ToString());
                CurrentPrizePoints = PublicFuction.CStrToDec(dt.Rows[0]["CurrentPrizePoints"].ToString());
                NextPrizePoint = PublicFuction.CStrToDec(dt.Rows[0]["NextPoints"].ToString());
            }
            else
            {
                strSQL = "insert into CRM_PointPlan (CompanyID, PlanID, CardNumber) values ('" + CompanyID + "', '" + PlanID + "', '" + CardNumber + "')"; 
                DataSource.Execute(strSQL, null);
            }

            // PointsSum totals the CRM_Point amounts for this company, plan and card. isnull gives
            // 0 when there are no rows.
            strSQL = "select isnull(sum(PointAmount),0) as CurrentPointsSum from CRM_Point  WITH(NOLOCK) where CompanyID = '" + CompanyID + "' and PlanID = '" + PlanID + "' and CardNumber = '" + CardNumber + "'";
            dt = new DataTable();
            DataSource.Query(strSQL, null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                PointsSum = PublicFuction.CStrToDec(dt.Rows[0][0].ToString());
            }

            // For example, PrevPoints 100, PointsSum 500, CurrentPrizePoints 50 and NextPrizePoint
            // 0 give ValidPoints 550.
            ValidPoints = PrevPoints + PointsSum - CurrentPrizePoints - NextPrizePoint;
            int CurrentMemberLevelID = 0;
            // Chooses the level whose BeginFZ..EndFZ range contains ValidPoints, with both ends
            // inclusive. If ranges overlap, the first returned row is used. With no match the
            // level ID stays 0 and the level name stays empty.
            strSQL = "select ID, MemberLevel from CRM_MemberLevelSet  WITH(NOLOCK) where CompanyID = '" + CompanyID + "' and PlanID = '" + PlanID + "' and " + ValidPoints + " >= BeginFZ and " + ValidPoints + " <= EndFZ ";
            dt = new DataTable();
            DataSource.Query(strSQL, null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                CurrentMemberLevelID = int.Parse(PublicFuction.CNullToStr(dt.Rows[0][0]));
                CurrentMemberLevel = PublicFuction.CNullToStr(dt.Rows[0][1]);
            }

            // Writes the recomputed sum, valid points and level ID back to the plan row. rc is
            // overwritten by the customer update below, so only that update decides the returned
            // result.
            strSQL = " update CRM_PointPlan set CurrentPointsSum = " + PointsSum + ", ValidPoints = " + ValidPoints + ", CurrentMemberLevelID = " + CurrentMemberLevelID + " where CompanyID = '" + CompanyID + "' and PlanID = '" + PlanID + "' and CardNumber = '" + CardNumber + "'";
            ReturnCode rc = DataSource.Execute(strSQL, null);

            string CurrentLevel = string.Empty;
            // CurrentLevel takes the computed level only when today falls between the plan's
            // BeginDate and EndDate, inclusive. Otherwise an empty level is written to the
            // customer.
            strSQL = "select BeginDate, EndDate from CRM_PointPlanSet WITH(NOLOCK)  where CompanyID = '" + CompanyID + "' and PlanID = '" + PlanID + "'";
            dt = new DataTable();
            DataSource.Query(strSQL, null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                DateTime BeginDate = Convert.ToDateTime(dt.Rows[0]["BeginDate"].ToString());
                DateTime EndDate = Convert.ToDateTime(dt.Rows[0]["EndDate"].ToString());
                if (DateTime.Today >= BeginDate && DateTime.Today <= EndDate)
                {
                    CurrentLevel = CurrentMemberLevel;
                }
            }

            // MaxPoint keeps the larger of the stored maximum and the new ValidPoints, so a stored
            // 800 against a valid 550 stays 800.
            CustomerMaxPoint = ValidPoints;
            strSQL = "select isnull(MaxPoint,0) from CRM_CustomerInfo  WITH(NOLOCK) where CardNumber = '" + CardNumber + "'";
            dt = new DataTable();
            DataSource.Query(strSQL, null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                OldPointSum = Convert.ToDecimal(dt.Rows[0][0].ToString());
                if (OldPointSum > CustomerMaxPoint)
                    CustomerMaxPoint = OldPointSum;
            }

            NewPointSum = new decimal(0);
            // NewPointSum totals the card's points across every company and plan, unlike
            // PointsSum, which covers only this plan.
            strSQL = "select isnull(sum(PointAmount),0) from CRM_Point WITH(NOLOCK)  where CardNumber = '" + CardNumber + "'";
            dt = new DataTable();
            DataSource.Query(strSQL, null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                NewPointSum = Convert.ToDecimal(dt.Rows[0][0].ToString());
            }

            strSQL = "update CRM_CustomerInfo set CurrentLevel = '" + SqlStr(CurrentLevel) + "', PointSum = " + NewPointSum + ", MaxPoint = " + CustomerMaxPoint + " where CardNumber = '" + CardNumber + "'";
            rc = DataSource.Execute(strSQL, null);
            // The result is non-empty only when rc.Code is positive. It joins eight values with
            // '-': PrevPoints, PointsSum, CurrentPrizePoints, ValidPoints, NextPrizePoint,
            // CurrentMemberLevel, NewPointSum and CustomerMaxPoint, such as
            // "100-500-50-550-0-L1-700-800". It carries the computed level even when the date
            // window left CurrentLevel empty.
            if (rc.Code > 0)
            {
                strResult = PrevPoints + "-" + PointsSum + "-" + CurrentPrizePoints + "-" + ValidPoints + "-" + NextPrizePoint + "-" + CurrentMemberLevel + "-" + NewPointSum + "-" + CustomerMaxPoint;
            } 
            return strResult;
        }

        /// <summary>
        /// 取得积分方案情况
        /// </summary>
        /// <param name="CompanyID"></param>
        /// <param name="PlanID"></param>
        /// <param name="CardNumber"></param>
        /// <returns></returns>
        public DataTable GetPointPlanInfo(string CompanyID, string PlanID, string CardNumber)
        {
            DataTable dt = new DataTable();
            try
            {
                // Joins the plan row with its level name and the plan setting's Fzje. Any
                // exception is swallowed, so the caller receives the table as it stands instead of
                // an error.
                string strSQL = "select a.*, b.MemberLevel, c.Fzje from CRM_PointPlan a  WITH(NOLOCK) " +
                                " left join CRM_MemberLevelSet b  WITH(NOLOCK) on a.CompanyID = b.CompanyID and a.PlanID = b.PlanID and a.CurrentMemberLevelID = b.ID " +
                                " left join CRM_PointPlanSet c  WITH(NOLOCK) on a.CompanyID = c.CompanyID and a.PlanID = c.PlanID " +
                                " where a.CompanyID = '" + SqlStr(CompanyID) + "' and a.PlanID = '" + SqlStr(PlanID) + "' and a.CardNumber = '" + SqlStr(CardNumber) + "'";
                DataSource.Query(strSQL, null, dt);
            }
            catch (Exception)
            {
            }
            return dt;

        }

        /// <summary>
        /// 获取积分方案集合
        /// </summary>
        /// <returns></returns>
        public DataTable GetPlanInfo()
        {
            DataTable dt = new DataTable();
            // Operators who are not super operators see only the plans of their granted
            // departments. The filter text follows CompanyID directly, as in
            // GetPlanSettedCompanys.
            string strSQL = "select CompanyID, PlanID, PlanName from CRM_PointPlanSet  WITH(NOLOCK) ";
            MemberTools aa = new MemberTools(Session);
            if (!aa.IsSuperOperator())
            { strSQL += "where CompanyID " + aa.GetGrantedDepartments(); }
           
            DataSource.Query(strSQL, null, dt);
            return dt;
        }

        /// <summary>
        /// 获取公司集合
        /// </summary>
        /// <returns></returns>
        public DataTable GetCompanyInfo()
        {
            DataTable dt = new DataTable();
            // The two string columns are created first, so the result has this shape even when the
            // query fails or returns nothing. The empty catch below swallows any error.
            dt.Columns.Add(new DataColumn("CompanyID", System.Type.GetType("System.String")));
            dt.Columns.Add(new DataColumn("CompanyName", System.Type.GetType("System.String")));

            try
            {
                MemberTools aa = new MemberTools(Session);
                DataTable DBCompanyInfo = new DataTable();
                string strSQL = "select DepartmentID as CompanyID, DepartmentName as CompanyName from System_Department WITH(NOLOCK) ";
                if (!aa.IsSuperOperator())
                { strSQL += " where DepartmentID " + aa.GetGrantedDepartments(); }
                
                DataSource.Query(strSQL, null, DBCompanyInfo);
                if (DBCompanyInfo != null && DBCompanyInfo.Rows.Count > 0)
                {
                    for (int i = 0; i < DBCompanyInfo.Rows.Count; i++)
                    {
                        DataRow dr = dt.NewRow();
                        // Values are copied by position, so the query must return the ID before
                        // the name.
                        dr[0] = DBCompanyInfo.Rows[i][0].ToString();
                        dr[1] = DBCompanyInfo.Rows[i][1].ToString();
                        dt.Rows.Add(dr);
                    }
                }
            }
            catch { }

            return dt;
        }


        /// <summary>
        /// 从Session读取系统参数详细表，并将其存储到本地的DataTable中
        /// </summary>
        /// <returns>系统参数表。</returns>
        public DataTable GetParamTable()
        {
            // After the first load the table is cached in Session under "ParamTable". Later calls
            // in that session return the same DataTable, so later changes to System_ParamValue are
            // not seen until the entry is cleared.
            DataTable dt = Session["ParamTable"] as DataTable;
            if (dt == null)
            {
                dt = new DataTable();
                // Only the listed ParamTypeID values are loaded, sorted by type and then by value
                // ID.
                string Params = "('5','1000','1001','1002','1003','1004','1005','1006','1007','1008','1009','1011','1013','1014','1015','1020','1021','1022','1023','1024')";
                string strSQL = "select * from System_ParamValue  WITH(NOLOCK) where ParamTypeID in " + Params + " order by ParamTypeID, ParamValueID ";
                DataSource.Query(strSQL, null, dt);
                Session["ParamTable"] = dt;
            }
            return dt;
        }

        /// <summary>
        /// 获取省份信息
        /// </summary>
        /// <returns></returns>
        public DataTable GetProvinces()
        {
            string strSQL = "select distinct Province from Public_Info  WITH(NOLOCK) order by Province";
            DataTable dt = new DataTable();
            DataSource.Query(strSQL, null, dt);
            return dt;
        }

        /// <summary>
        /// 测试登陆名的唯一性
        /// </summary>
        /// <param name="LogName">登陆名</param>
        /// <returns></returns>
        public bool IsLogNameExist(string LogName, bool IsUpdate, string CustomerID)
        {
            // Returns true when a customer already has this LogName. In update mode it returns
            // true only if the first matching row is CustomerID itself. An empty LogName returns
            // false without a query, and a null LogName throws.
            bool Flag = false;
            if (LogName.Length > 0)
            {
                string strSQL = "select CustomerID from CRM_CustomerInfo  WITH(NOLOCK) where LogName = '" + SqlStr(LogName) + "'";
                DataTable dt = new DataTable();
                DataSource.Query(strSQL, null, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    if (!IsUpdate)
                    { Flag = true; }
                    else
                    {
                        if (CustomerID.Equals(dt.Rows[0][0].ToString()))
                        { Flag = true; }
                    }
                }
            }
            return Flag;
        }

        /// <summary>
        /// 测试证件号码的唯一性
        /// </summary>
        /// <param name="IDNumber"></param>
        /// <returns></returns>
        public bool IsIDNumberExist(string IDNumber, bool IsUpdate, string CustomerID)
        {
            // Same rule as IsLogNameExist, checked against IDNumber in CRM_IndividualInfo.
            bool Flag = false;
            if (IDNumber.Length > 0)
            {
                string strSQL = " select CustomerID from CRM_IndividualInfo  WITH(NOLOCK) where IDNumber = '" + SqlStr(IDNumber) + "'";
                DataTable dt = new DataTable();
                DataSource.Query (strSQL, null, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    if (!IsUpdate)
                    { Flag = true; }
                    else
                    {
                        if (CustomerID.Equals(dt.Rows[0][0].ToString()))
                        { Flag = true; }
                    }
                }
            }
            return Flag;
        }

        /// <summary>
        /// 测试客户名称的唯一性
        /// </summary>
        /// <param name="CustomerName"></param>
        /// <returns></returns>
        public bool IsCustomerNameExist(string CustomerName, bool IsUpdate, string CustomerID)
        {
            bool Flag = false;
            if (CustomerName.Length > 0)
            {
                // Same rule again, checked only among customers whose CustomerKind is '2'.
                string strSQL = " select CustomerID from CRM_CustomerInfo  WITH(NOLOCK) where CustomerKind = '2' and CustomerName = '" + SqlStr(CustomerName) + "'";
                DataTable dt = new DataTable();
                DataSource.Query(strSQL, null, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    if (!IsUpdate)
                    { Flag = true; }
                    else
                    {
                        if (CustomerID.Equals(dt.Rows[0][0].ToString()))
                        { Flag = true; }
                    }
                }
            }
            return Flag;
        }

        /// <summary>
        /// 测试某客户是否已加入某会所
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <param name="SalonID"></param>
        /// <returns></returns>
        public bool IsCustomerJoined(string CustomerID, string SalonID)
        {
            bool Flag = false;
            DataTable dt = new DataTable();
            string strSQL = "select count(*) from CRM_CustomerSalon WITH(NOLOCK)  where CustomerID = '" + SqlStr(CustomerID) + "' and SalonID = '" + SqlStr(SalonID) + "'";
            DataSource.Query(strSQL, null, dt);
            // count(*) yields one row when the query succeeds, and any nonzero count means the
            // customer has joined.
            if (int.Parse(dt.Rows[0][0].ToString()) == 0)
            { Flag = false; }
            else
            { Flag = true; }
            return Flag;
        }

        /// <summary>
        /// 根据客户ID取其拥有的房间
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <returns></returns>
        public DataTable GetRoomsByCustomerID(string CustomerID)
        {
            DataTable dt = new DataTable();
            // The left join keeps houses that have no CRM_HouseInfo match, leaving their ResName
            // and AncestorID null.
            string strSQL = "select a.HouseID, a.IsFirstBuy, a.IsMoveIn, a.IsMainHouse, a.Amount, a.CommendCustomerID, a.CommendName, a.TenementStatus, b.ResName, b.AncestorID " +
                            " from CRM_MemberHouse a  WITH(NOLOCK) " +
                            " left join CRM_HouseInfo b WITH(NOLOCK)  on a.HouseID = b.ID " +
                            " where a.CustomerID = '" + SqlStr(CustomerID) + "'";
            DataSource.Query(strSQL, null, dt);
            return dt;
        }

        /// <summary>
        /// 取得房号的描述
        /// </summary>
        /// <param name="ResName"></param>
        /// <param name="AncestorID"></param>
        /// <returns></returns>
        public string GetResNameByAncestorID(string ResName, string AncestorID)
        {
            // AncestorID is a pipe-delimited path such as "|3|7|". The value "|0|" returns ResName
            // unchanged.
            if (!AncestorID.Equals("|0|"))
            {
                // Strips the outer pipes and turns the inner ones into commas, so "|3|7|" becomes
                // "3,7". ToIdList then checks it, and a non-numeric part returns ResName
                // unchanged.
                AncestorID = AncestorID.Substring(1, AncestorID.Length - 2);
                AncestorID = AncestorID.Replace("|", ",");
                string idList = ToIdList(AncestorID);
                if (idList == null) { return ResName; }
                DataTable dt = new DataTable();
                // Ancestor names are sorted by ID, not by their place in the path, and each is
                // followed by "->". Names A and B with ResName R give "A->B->R".
                DataSource.Query("select ResName from CRM_HouseInfo  WITH(NOLOCK) where ID in (" + idList + ") order by ID", null, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    string Res = string.Empty;
                    for (int i = 0; i < dt.Rows.Count; i++)
                    { Res += dt.Rows[i][0].ToString() + "->"; }
                    ResName = Res + ResName;
                }
            }
            return ResName;
        }

        /// <summary>
        /// 根据房屋地段，获取其图标名称
        /// </summary>
        /// <param name="ResKind"></param>
        /// <returns></returns>
        public string GetIconByResKind(string ResKind)
        {
            string strIcon = string.Empty;
            // Kinds "1" to "5" map to fixed icon files, and any other value, including empty, gets
            // other.gif. A null ResKind throws.
            if (ResKind.Equals("1")) { strIcon = "precinct.gif"; }
            else if (ResKind.Equals("2")) { strIcon = "blocking.gif"; }
            else if (ResKind.Equals("3")) { strIcon = "building.gif"; }
            else if (ResKind.Equals("4")) { strIcon = "floor.gif"; }
            else if (ResKind.Equals("5")) { strIcon = "room.gif"; }
            else { strIcon = "other.gif"; }
            return strIcon;
        }

        /// <summary>
        /// 生成递归ID
        /// </summary>
        /// <param name="AncestorID"></param>
        /// <param name="ID"></param>
        /// <returns></returns>
        public string GetRecursionIDByAncestorID(string AncestorID, string ID)
        {
            // Appends ID to the ancestor path, then replaces pipes with dashes. "|3|7|" with ID
            // "9" gives "-3-7-9-", and "|0|" with "9" gives "-9-".
            string RecursionID = string.Empty;
            if (!AncestorID.Equals("|0|"))
            { RecursionID = AncestorID + ID + "|"; }
            else
            { RecursionID = "|" + ID + "|"; }
            return RecursionID.Replace("|", "-");
        }

        /// <summary>
        /// 取得替换特殊符号后的字符串
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public string GetReplacedMessage(string message)
        {
            //回车、逗号、双引号、单引号、反斜杠
            return message.Replace("\r\n", "").Replace(",", "").Replace("\"", "").Replace("'", "").Replace (@"\", "");
        }

        /// <summary>
        /// 获取各店当前用户被授权的会所
        /// </summary>
        /// <returns></returns>
        public DataTable GetGrantedSalons()
        {
            // The cache key includes the UserID, as in "GrantedSalons_42", so each user in a
            // session has a separate entry that is reused once stored.
            string Operator = Session["UserID"].ToString();
            string strKey = "GrantedSalons_" + Operator;
            DataTable dt = Session[strKey] as DataTable;
            if (dt == null)
            {
                string strSQL = "select * from CRM_SalonInfo WITH(NOLOCK) ";
                MemberTools aa = new MemberTools(Session);
                if (!aa.IsSuperOperator())
                { strSQL += " where ID in (select SalonID from CRM_OperatorSalon  WITH(NOLOCK) where OperatorCode = '" + SqlStr(Operator) + "')"; }
                dt = new DataTable();
                DataSource.Query(strSQL, null, dt);
                Session[strKey] = dt;
            }
            return dt;
        }

        /// <summary>
        /// 获取自动的会员编码
        /// </summary>
        /// <returns></returns>
        public string GetAutoCustomerID()
        {
            // Returns a new random GUID string on each call, 36 characters with hyphens, not a
            // sequential number.
            return Guid.NewGuid().ToString();
        }
    }
}
