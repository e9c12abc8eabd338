/*
 * Builds the paged query of service requests (SR_Services) for one user by handing SQL fragments
 * to PaginationQuery. The constructor defines the pieces in turn: key select, data select with
 * joined names and status labels, joins, a where restricted to houses the user operates, a union
 * where for requests the user received, and the ordering. The SetWhereSql and SetUnionWhereSql
 * overrides rebuild the two where fragments by appending filters parsed from a bind condition.
 * findService runs its own unpaged query with a fixed style list.
 */
using System;
using System.Linq;
using System.Collections;
using BelleRia.Base;
using BelleRia.Ado;
using BelleRia;

namespace ServiceLib
{
    /// <summary>
    /// 总工统一的 待办/已办/已Q数据源生成类
    /// </summary>
    public class LinkPageMultiple : PaginationQuery
    {
        /// <summary>
        /// Read by GetWhereSql and GetUnionWhereSql through long.Parse, so UserID must be numeric
        /// or construction throws.
        /// </summary>
        private string UserID = string.Empty;
        private string UserName = string.Empty;

        /// <summary>
        /// The fields are assigned before the Define calls because the where builders read them.
        /// </summary>
        public LinkPageMultiple(string SessionID, string UserID, string UserName)
        {
            this.UserID = UserID;
            this.UserName = UserName;
            // Each session gets its own key.
            DefineBusinessKey(SessionID + "_PRIMARYBUFFERKEY");
            DefineSelectKeySql(GetSelectKeySql());
            DefineSelectDataSql(GetSelectDataSql());
            DefineFromAndJoinSql(GetFromAndJoinSql());
            DefineWhereSql(GetWhereSql());
            DefineUnionWhereSql(GetUnionWhereSql());
            DefineOrderSql(GetOrderSql());
        }



        /// <summary>
        /// Changes only the stored fields. The where fragments already defined in the constructor
        /// are not rebuilt here.
        /// </summary>
        public void SetUser(string UserID, string UserName)
        {
            this.UserID = UserID;
            this.UserName = UserName;
        }

        /// <summary>
        /// ReceptionDate is selected next to ID because the DISTINCT key query is ordered by it,
        /// and ORDER BY under DISTINCT needs its columns in the select list.
        /// </summary>
        private string GetSelectKeySql()
        {
            return @"select distinct a.ID, a.ReceptionDate
";
        }

        private string GetSelectDataSql()
        {
            // Titles longer than 10 characters are cut to 10 plus "...". ProgressStatus codes 1 to
            // 6 map to labels. Any other value, including null when no workflow row joins, gets
            // the else label.
            return @"select distinct a.*, b.UserName ReceptionUserName, c.ServiceTypeName,
case When len(a.Title)>10 then left(a.Title,10)+'...' ELSE a.Title end TitleName,
S.ParamValueName ServiceStateName,
P.LevelName, h.ParamValueName SourcesName,
case WHEN d.ProgressStatus='1' THEN '新建' WHEN d.ProgressStatus='2' THEN '暂停' WHEN d.ProgressStatus='3' THEN '处理' WHEN d.ProgressStatus='4' THEN '催办' WHEN d.ProgressStatus='5' THEN '完成' WHEN d.ProgressStatus='6' THEN '撤销' else '异常' end ProgressStatus
";
        }

        private string GetFromAndJoinSql()
        {
            // The style list from Service().StyleID is placed into two IN lists, so
            // WF_MainProgress and System_Style join only for flows of those catalogs. Alias i is
            // used by the PrecinctName filter in getWhereSql.
            return @"from SR_Services a WITH(NOLOCK) 
left join System_Users b  WITH(NOLOCK) on a.ReceptionUserID = b.UserID
left join SR_ServiceType c  WITH(NOLOCK) on a.ServiceTypeID = c.ServiceTypeID
left join WF_MainProgress d  WITH(NOLOCK) on a.id = d.BusinessID and d.FlowID in ( select x.FlowID from WF_Flow x WITH(NOLOCK) ,System_Style y WITH(NOLOCK)  where x.StyleID=y.StyleID and y.StyleCatalog in (" + new Service().StyleID + "))" +
@"
LEFT JOIN WF_Flow WF  WITH(NOLOCK) ON WF.FlowId=D.FlowId 
Left JOIN System_Style SS  WITH(NOLOCK) ON WF.StyleID= SS.StyleID AND SS.StyleCatalog in ( " + new Service().StyleID + " ) " +

@"
left join SR_ServiceLevel P  WITH(NOLOCK) on A.ServiceLevel=P.LevelID and P.StyleID=SS.StyleCatalog 
left join System_ParamValue S  WITH(NOLOCK) on a.ServiceState = S.ParamValueID and S.ParamTypeID = '3040' 
left join System_ParamValue h  WITH(NOLOCK) on a.Sources = h.ParamValueID and h.ParamTypeID = '3015' 
left join CRM_HouseInfo i  WITH(NOLOCK) on i.ID = a.PrecinctID 
";
        }

        private string GetWhereSql()
        {
            string strWheresql;

            // Ties the base where fragment to the rights filter of the current user.
            strWheresql = "where 1 = 1 " + GetRightSql(long.Parse(UserID), UserName);
            return strWheresql;
        }

        private string GetUnionWhereSql()
        {
            // Selects requests the user received, whatever the house rights are.
            return "where 1 = 1  and (a.ReceptionUserID = " + long.Parse(UserID) + ") \n";
        }

        /// <summary>
        /// A request qualifies if its room's AncestorID contains, between '|' delimiters, a house
        /// assigned to the operator (skipping assignments whose AncestorID is '|0|'), or if its
        /// precinct is itself assigned. For example, house 5 matches "|1|5|9|" through '%|5|%', and
        /// the delimiters stop it from matching 15.
        /// </summary>
        private string GetRightSql(long UserID, string UserName)
        {
            string str;
            str = " and ( a.CustomerRoomID in (select x.ID from CRM_HouseInfo x  WITH(NOLOCK) \n ";
            str = str + "left join CRM_OperatorHouse y WITH(NOLOCK)  on x.AncestorID like '%|' + Convert(varchar(20),y.HouseID) + '|%' \n";
            str = str + "where  y.OperatorCode=" + UserID + " and y.AncestorID <>'|0|') or ( a.PrecinctID " + "in (select HouseID from CRM_OperatorHouse WITH(NOLOCK)  where OperatorCode = " + UserID + "))) \n";


            return str;
        }

        private string GetOrderSql()
        {
            return @"order by a.ReceptionDate desc";
        }

        public override void SetWhereSql(string BindCondition)
        {
            // Flag 0 builds on the current WhereSql.
            DefineWhereSql(getWhereSql(BindCondition, 0));
        }

        public override void SetUnionWhereSql(string BindCondition)
        {
            // Flag 1 builds on the current UnionWhereSql.
            DefineUnionWhereSql(getWhereSql(BindCondition, 1));
        }

        /// <summary>
        /// Appends the standard filters first, then the filters driven by the hashtable that
        /// GetStandardWhereSql fills.
        /// </summary>
        private string getWhereSql(string BindCondition, int flag)
        {
            Hashtable hs;

            string SQL;
            if (flag == 0)
                SQL = WhereSql;
            else
                SQL = UnionWhereSql;
            SQL = SQL + GetStandardWhereSql(BindCondition, out hs);
            // The keys PrecinctName, PrecinctID, LinkFlag, BindDate and ServiceTypeID must all be
            // present. A missing key gives null, and ToString then throws.
            string PrecinctName = hs["PrecinctName"].ToString();
            string PrecinctID =  hs["PrecinctID"].ToString();
            string LinkFlag = hs["LinkFlag"].ToString();
            // Style 112 truncated to varchar(6) yields yyyyMM, so BindDate is expected in that
            // form. The comparisons below set those six-character strings against this number.
            string date = PublicFuction.CNullToInt64(hs["BindDate"].ToString()).ToString();
            string ServiceTypeID = hs["ServiceTypeID"].ToString();  
            // Each flag selects a month view. 1 takes requests received before the month that are
            // in state 1 or 2, or in state 3 or 4 with LastTime in or after the month. 2 takes
            // requests received in the month. 3 takes requests received earlier that reached state
            // 3 or 4 in the month. 4 and 12 take requests received and reaching state 3 or 4 in
            // the month. 5 is like 1 but includes the month itself. 7 and 8 filter on UpKeepTime
            // and CostsTime. 9 takes state 5 in the month. 10 and 11 take state 1 or 2 received
            // before or in the month. Any other number adds nothing, and a non-numeric flag
            // throws.
            switch (int.Parse(LinkFlag))
            {
                case 1:
                    SQL = SQL + " and convert(varchar(6),ReceptionDate,112) < " + date + " and (ServiceState in ('1','2') or (ServiceState in ('3','4') and convert(varchar(6),LastTime,112) >= " + date + "))";
                    break;
                case 2:
                    SQL = SQL + " and convert(varchar(6),ReceptionDate,112) = " + date;
                    break;
                case 3:
                    SQL = SQL + " and convert(varchar(6),ReceptionDate,112) < " + date + " and ServiceState in ('3','4') and convert(varchar(6),LastTime,112) = " + date;
                    break;
                case 4:
                    SQL = SQL + " and convert(varchar(6),ReceptionDate,112) = " + date + " and ServiceState in ('3','4') and convert(varchar(6),LastTime,112) = " + date;
                    break;
                case 5:
                    SQL = SQL + " and convert(varchar(6),ReceptionDate,112) <= " + date + " and (ServiceState in ('1','2') or (ServiceState in ('3','4') and convert(varchar(6),LastTime,112) > " + date + "))";
                    break;
                case 7:
                    SQL = SQL + " and convert(varchar(6),UpKeepTime,112) = " + date;
                    break;
                case 8:
                    SQL = SQL + " and convert(varchar(6),CostsTime,112) = " + date;
                    break;
                case 9:
                    SQL = SQL + " and convert(varchar(6),ReceptionDate,112) = " + date + " and ServiceState='5' and convert(varchar(6),LastTime,112) = " + date;
                    break;
                case 10:
                    SQL = SQL + " and convert(varchar(6),ReceptionDate,112) < " + date + " and ServiceState IN ('1','2') ";
                    break;
                case 11:
                    SQL = SQL + " and convert(varchar(6),ReceptionDate,112) = " + date + " and ServiceState IN ('1','2') ";
                    break;
                case 12:
                    SQL = SQL + " and convert(varchar(6),ReceptionDate,112) = " + date + " and ServiceState IN ('3','4') and convert(varchar(6),LastTime,112) = " + date;
                    break;

            }
            SQL += "\r\n";
            // The value "汇总" skips the house filter. Any other value matches as a substring of
            // i.HouseName.
            if (!PrecinctName.Equals("汇总"))
            {
                SQL = SQL + " and i.HouseName like '%" + PublicFuction.CStrToSqlStr(PrecinctName) + "%'\r\n";
            }
            if (!PrecinctID.Equals(""))
            {
                // Keeps only the pieces that parse as long after trimming, so " 3, x ,7" becomes
                // "3,7".
                PrecinctID = string.Join(",", PrecinctID.Split(',').Where(x => { long v; return long.TryParse(x.Trim(), out v); }).ToArray());
                SQL = SQL + " and a.PrecinctID  IN ( " + PrecinctID + ")\r\n";
            }
            // "-1" means no service-type filter.
            if (ServiceTypeID != "-1")
                SQL = SQL + " and  a.ServiceTypeID =" + PublicFuction.CNullToInt64(ServiceTypeID) + " \n";
            return SQL;
        }


        /// <summary>
        /// Uses a fixed style-catalog list instead of Service().StyleID. Its room subquery has no
        /// operator condition, so it only requires that CustomerRoomID exist in CRM_HouseInfo.
        /// </summary>
        public System.Data.DataTable findService(string Condition)
        {
            string SQL = @" select distinct a.*, b.UserName ReceptionUserName, c.ServiceTypeName, 
 case When len(a.Title)>10 then left(a.Title,10)+'...' ELSE a.Title end TitleName, 
 S.ParamValueName ServiceStateName, 
P.LevelName, h.ParamValueName SourcesName,
case WHEN d.ProgressStatus='1' THEN '新建' WHEN d.ProgressStatus='2' THEN '暂停' WHEN d.ProgressStatus='3' THEN '处理' WHEN d.ProgressStatus='4' THEN '催办' WHEN  
d.ProgressStatus='5' THEN '完成' WHEN d.ProgressStatus='6' THEN '撤销' else '异常' end ProgressStatus
from SR_Services a WITH(NOLOCK) 
left join System_Users b  WITH(NOLOCK) on a.ReceptionUserID = b.UserID
left join SR_ServiceType c  WITH(NOLOCK) on a.ServiceTypeID = c.ServiceTypeID
left join WF_MainProgress d  WITH(NOLOCK) on a.id = d.BusinessID and d.FlowID in ( select x.FlowID from WF_Flow x,System_Style y where x.StyleID=y.StyleID and y.StyleCatalog in 
('8','J','K','W'))
LEFT JOIN WF_Flow WF  WITH(NOLOCK) ON WF.FlowId=D.FlowId 
Left JOIN System_Style SS  WITH(NOLOCK) ON WF.StyleID= SS.StyleID AND SS.StyleCatalog in ( '8','J','K','W' ) 
left join SR_ServiceLevel P  WITH(NOLOCK) on A.ServiceLevel=P.LevelID and P.StyleID=SS.StyleCatalog 
left join System_ParamValue S  WITH(NOLOCK) on a.ServiceState = S.ParamValueID and S.ParamTypeID = '3040' 
left join System_ParamValue h  WITH(NOLOCK) on a.Sources = h.ParamValueID and h.ParamTypeID = '3015' 
left join CRM_HouseInfo i  WITH(NOLOCK) on i.ID = a.PrecinctID 
where 1 = 1  and ( a.CustomerRoomID in (select x.ID from CRM_HouseInfo x WITH(NOLOCK)  
 left join CRM_OperatorHouse y  WITH(NOLOCK) on x.AncestorID like '%|' + Convert(varchar(20),y.HouseID) + '|%' 
where  1=1 ))
";
            // Condition is appended before the ORDER BY and should begin with " and".
            SQL += Condition + " \n";
            SQL += " order by a.ReceptionDate DESC \n";
            System.Data.DataTable Dt = new System.Data.DataTable();
            ReturnCode Code = DataSource.Query(SQL, null, Dt);
            // A Code of 0 or below is raised as an exception carrying the Summary text.
            if (Code.Code <= 0)
            {
                throw new Exception(Code.Summary);
            }
            return Dt;
        }
    }
}
