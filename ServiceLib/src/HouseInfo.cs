/*
 * Reads CRM_HouseInfo. Query appends a caller-supplied SQL fragment to a fixed select.
 * GetProjectID and IsProject build such fragments and require ResKind '1'. findinfo walks a
 * house's ancestor chain and its linked customer and returns them as one '#'-separated string.
 */
using System;
using System.Linq;
using BelleRia.Base;

namespace ServiceLib
{
    /// <summary>
    /// 房间信息
    /// </summary>
    public class HouseInfo:BelleRia.BusinessBase
    {
        public HouseInfo()
            :
            base("CRM_HouseInfo")
        {
            
        }

        /// <summary>
        /// 查询房间信息
        /// </summary>
        public System.Data.DataTable Query(string Condition)
        {
            // "Where 1=1" lets Condition begin with " And ...". An empty Condition returns every
            // row.
            string Sql = "Select A.* From CRM_HouseInfo A  WITH(NOLOCK) Where 1=1 " + Condition;
            System.Data.DataTable Dt = new System.Data.DataTable();
            BelleRia.DataSource.Query(Sql, null, Dt);
            return Dt;
        }

        public long GetProjectID(string ProjectName)
        {
            ServiceLib.HouseInfo h = new HouseInfo();
            // The name may match any of three name columns. The ID of the first matching row is
            // returned, or 0 when none matches.
            System.Data.DataTable Dt = h.Query(string.Format(" And (A.ResName='{0}' OR A.HouseName='{0}' OR A.HouseShortName='{0}' ) And A.ResKind='1' ", PublicFuction.CStrToSqlStr(ProjectName)));
            if (Dt.Rows.Count > 0)
                return PublicFuction.CNullToInt64(Dt.Rows[0]["ID"]);
            else
                return 0;
        }

        public bool IsProject(long ID)
        {
            ServiceLib.HouseInfo h = new HouseInfo();
            // True only when a row with this ID exists and has ResKind '1'.
            System.Data.DataTable Dt = h.Query(string.Format(" And A.ID={0} And A.ResKind='1' ", ID));
            return Dt.Rows.Count > 0;
        }

        public string findinfo(long ResID, string AncestorID)
        {
           

            try
            {
                // With no AncestorID given, the house row is read and its '|' separators become
                // '-', for example "|1|5|9|" becomes "-1-5-9-". If the row count is not exactly
                // one, the value is empty, Substring below throws, and the catch returns the
                // fallback.
                if (AncestorID == null)
                {
                    string sql = "select * from CRM_HouseInfo where id=" + PublicFuction.CNullToStr(ResID);
                    System.Data.DataTable dsInfo = new System.Data.DataTable();
                    BelleRia.DataSource.Query(sql, null, dsInfo);
                    if (dsInfo.Rows.Count == 1)
                    {
                        AncestorID = PublicFuction.CNullToStr(dsInfo.Rows[0]["AncestorID"]);
                        AncestorID = AncestorID.Replace("|", "-");
                    }
                    else
                    {
                        AncestorID = string.Empty;
                    }
                }
                // Drops the first and last character and turns '-' into ','. An AncestorID passed
                // in by the caller should therefore use '-' separators.
                string Id = AncestorID.Substring(1, AncestorID.Length - 2);
                Id = Id.Replace("-", ",");
                // Keeps only the pieces that parse as long. Tracing "-1-5-9-": trimming gives
                // "1-5-9", replacing gives "1,5,9", and all three pieces survive.
                Id = string.Join(",", Id.Split(',').Where(x => { long v; return long.TryParse(x, out v); }).ToArray());
                string buf = "select * from CRM_HouseInfo where ID in (" + Id + ") order by ID";
                System.Data.DataTable dt = new System.Data.DataTable();
                BelleRia.DataSource.Query(buf, null, dt);
              
                // The result has the shape ResID#names#CustomerID#CustomerName#MobilePhone. The
                // ancestor names are concatenated in ID order with no separator between them.
                string str = PublicFuction.CNullToStr(ResID) + "#";
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    str = str + PublicFuction.CNullToStr(dt.Rows[i]["ResName"]);
                }
                string  sql1 = @"select isnull(b.CustomerID,'') CustomerID,isnull(c.CustomerName,'') CustomerName,isnull(d.MobilePhone,'') MobilePhone from CRM_HouseInfo a  WITH(NOLOCK) 
 left join CRM_MemberHouse b  WITH(NOLOCK) on a.ID=b.HouseID 
 left join CRM_CustomerInfo c  WITH(NOLOCK) on b.CustomerID=c.CustomerID 
 left join CRM_CustomerAddressInfo d  WITH(NOLOCK) on b.CustomerID=d.CustomerID 
 where a.ID=" + BelleRia.Base.PublicFuction.CNullToStr(ResID);
                System.Data.DataTable dt1 = new System.Data.DataTable();
                BelleRia.DataSource.Query(sql1, null, dt1);
                // Reads only the first row. When several customers are linked, the others are
                // ignored. If the house does not exist, Rows[0] throws and the catch handles it.
                str =  str + "#" + BelleRia.Base.PublicFuction.CNullToStr(dt1.Rows[0]["CustomerID"]) + "#" + BelleRia.Base.PublicFuction.CNullToStr(dt1.Rows[0]["CustomerName"]) + 
                    "#" + BelleRia.Base.PublicFuction.CNullToStr(dt1.Rows[0]["MobilePhone"]);
                return str;
            }
            catch
            {
                // Any exception yields ResID followed by "###".
                return PublicFuction.CNullToStr(ResID) + "###";
            }
        }
    }
}
