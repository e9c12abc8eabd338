/*
 * Provides lookups on Register_CompanyMember, plus operations on the member directory and the
 * member's newly taken-over projects. Directory and project work creates a fresh ActivityBase on
 * its own table for each call. Certificate summaries and province/city lists come from stored
 * procedures keyed by member number and ID, or by a place name. SaveNewProjectItems turns a string
 * dictionary into column values and chooses insert or update from its "id" entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using BelleRia;
using BelleRia.Base;
using RegisterManagerLib;
using RegisterManager.Activity;

namespace RegisterManager.CompanyMember
{
    /// <summary>
    /// 单位会员（表 Register_CompanyMember）及会员名录（表 Register_CompanyMemberDirectory：MemberNo、CompanyName、DirectoryNum 排序、DirectoryStatus 上/下架）
    /// </summary>
    public class CompanyMember : RegisterBase
    {
        public CompanyMember()
            : base("Register_CompanyMember")
        {
        }

        /// <summary>
        /// 会员名录分页查询（条件以 And 开头，别名 a；order 为完整的 order by 子句）
        /// </summary>
        public DataTable GetDirectoryByQuery(int pageSize, int currentPage, string condition, string order, ref int totalCount)
        {
            // The ref totalCount is passed as out to PageProc, so any value the caller put in it
            // is overwritten.
            return PageProc("Register_CompanyMemberDirectory_GetByQuery", pageSize, currentPage, condition, order, out totalCount);
        }

        /// <summary>
        /// 按ID取名录记录
        /// </summary>
        public DataTable GetDirectoryByID(long id)
        {
            return new ActivityBase("Register_CompanyMemberDirectory").Get(id);
        }

        /// <summary>
        /// 修改名录记录（上/下架、排序），并写修改时间
        /// </summary>
        public ReturnCode UpdateDirectory(Hashtable ht, long id)
        {
            // Writes local time into the caller's own Hashtable, so the caller sees UpdateDate
            // added after the call.
            ht["UpdateDate"] = DateTime.Now;
            return new ActivityBase("Register_CompanyMemberDirectory").Update(ht, id);
        }

        /// <summary>
        /// 删除名录记录，ids 逗号分隔
        /// </summary>
        public ReturnCode DeleteDirectory(string ids)
        {
            return new ActivityBase("Register_CompanyMemberDirectory").Delete(ids);
        }

        /// <summary>
        /// 会员证书信息（单位会员的证书及持证人）
        /// </summary>
        public DataTable MemberCertificateInfo(string memberNo, long memberID)
        {
            return CertificateInfo("Register_CompanyMember_CertificateInfo", memberNo, memberID);
        }

        /// <summary>
        /// 会员证书信息汇总（按证书类别统计）
        /// </summary>
        public DataTable MemberCertificateInfoHz(string memberNo, long memberID)
        {
            return CertificateInfo("Register_CompanyMember_CertificateInfoHz", memberNo, memberID);
        }

        /// <summary>
        /// Shared by the detail and summary calls, which differ only in the procedure name. A null
        /// member number becomes an empty string.
        /// </summary>
        private static DataTable CertificateInfo(string procName, string memberNo, long memberID)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@MemberNo", SqlDbType.NVarChar, 0, memberNo ?? "");
            p.addParameter("@MemberID", SqlDbType.BigInt, 0, memberID);
            DataTable dt = new DataTable();
            DataSource.RunProc(procName, p, dt);
            return dt;
        }

        /// <summary>
        /// 城市下的区县（城市名）
        /// </summary>
        public DataTable GetCitysHz(string cityName)
        {
            ParameterList p = new ParameterList();
            // A null city name is sent as an empty string. GetCitys below handles a null province
            // name the same way.
            p.addParameter("@CityName", SqlDbType.NVarChar, 0, cityName ?? "");
            DataTable dt = new DataTable();
            DataSource.RunProc("Register_CompanyMember_GetCitys", p, dt);
            return dt;
        }

        /// <summary>
        /// 按ID取单位会员
        /// </summary>
        public DataTable GetCompanyMember(string memberID)
        {
            return Get(PublicFuction.CNullToInt64(memberID));
        }

        /// <summary>
        /// 省份下的城市（省份名）
        /// </summary>
        public DataTable GetCitys(string provinceName)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@ProvinceName", SqlDbType.NVarChar, 0, provinceName ?? "");
            DataTable dt = new DataTable();
            DataSource.RunProc("Register_CompanyMember_GetProvinceCitys", p, dt);
            return dt;
        }

        /// <summary>
        /// 保存会员新接管项目（表 Register_CompanyMemberProject）：dic 中 id 为空时新增，否则修改；id 返回项目ID
        /// </summary>
        public ReturnCode SaveNewProjectItems(Dictionary<string, string> dic, ref string id)
        {
            Hashtable ht = new Hashtable();
            long projectID = 0;
            foreach (KeyValuePair<string, string> item in dic)
            {
                // The "id" key is matched in any letter case, taken out as the row key, and kept
                // out of the column set.
                if (item.Key.Equals("id", StringComparison.OrdinalIgnoreCase))
                {
                    projectID = PublicFuction.CNullToInt64(item.Value);
                    continue;
                }
                // Every other entry becomes a column value, so dictionary keys must be column
                // names of Register_CompanyMemberProject.
                ht[item.Key] = item.Value;
            }
            RegisterBase project = new ActivityBase("Register_CompanyMemberProject");
            // A positive ID updates that row. A missing, empty or zero ID inserts, and Insert
            // writes the new key into projectID. For example, {"id":"15","ProjectName":"A"}
            // updates row 15, while {"ProjectName":"A"} inserts a row.
            ReturnCode rc = projectID > 0 ? project.Update(ht, projectID) : project.Insert(ht, out projectID);
            // For an update, id echoes the key that came in. For an insert, it carries the key
            // Insert reported.
            id = projectID.ToString();
            return rc;
        }

        /// <summary>
        /// 删除会员新接管项目，pid 可为逗号分隔的多个编号
        /// </summary>
        public ReturnCode DelNewProject(string pid)
        {
            return new ActivityBase("Register_CompanyMemberProject").Delete(pid);
        }
    }
}
