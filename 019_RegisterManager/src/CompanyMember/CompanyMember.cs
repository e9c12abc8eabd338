using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using BelleRia;
using BelleRia.Base;
using RegisterManagerLib;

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
            ParameterList p = new ParameterList();
            p.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            p.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            p.addParameter("@Condition", SqlDbType.NVarChar, 4000, condition ?? "");
            p.addParameter("@OrderBy", SqlDbType.NVarChar, 250, order ?? "");
            DataSet ds = new DataSet();
            DataSource.RunProc("Register_CompanyMemberDirectory_GetByQuery", p, ds);
            totalCount = ds.Tables.Count > 1 && ds.Tables[1].Rows.Count > 0 ? PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]) : 0;
            return ds.Tables.Count > 0 ? ds.Tables[0] : new DataTable();
        }

        /// <summary>
        /// 按ID取名录记录
        /// </summary>
        public DataTable GetDirectoryByID(long id)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@ID", SqlDbType.BigInt, 0, id);
            DataTable dt = new DataTable();
            DataSource.Query("Select a.* From Register_CompanyMemberDirectory a WITH(NOLOCK) Where a.ID=@ID", p, dt);
            return dt;
        }

        /// <summary>
        /// 修改名录记录（上/下架、排序），并写修改时间
        /// </summary>
        public ReturnCode UpdateDirectory(Hashtable ht, long id)
        {
            ParameterList p = new ParameterList();
            System.Text.StringBuilder sets = new System.Text.StringBuilder("UpdateDate=getdate()");
            int i = 0;
            foreach (DictionaryEntry entry in ht)
            {
                string name = "@F" + i++;
                sets.Append(",").Append(FieldName(entry.Key)).Append("=").Append(name);
                p.addParameter(name, FieldValue(entry.Value));
            }
            p.addParameter("@ID", SqlDbType.BigInt, 0, id);
            return DataSource.Execute("Update Register_CompanyMemberDirectory Set " + sets + " Where ID=@ID", p);
        }

        /// <summary>
        /// 删除名录记录，ids 逗号分隔
        /// </summary>
        public ReturnCode DeleteDirectory(string ids)
        {
            return DataSource.Execute("Delete From Register_CompanyMemberDirectory Where ID In(" + IdList(ids) + ")", null);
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
                if (item.Key.Equals("id", StringComparison.OrdinalIgnoreCase))
                {
                    projectID = PublicFuction.CNullToInt64(item.Value);
                    continue;
                }
                ht[item.Key] = item.Value;
            }
            RegisterBase project = new ActivityTable("Register_CompanyMemberProject");
            ReturnCode rc = projectID > 0 ? project.Update(ht, projectID) : project.Insert(ht, out projectID);
            id = projectID.ToString();
            return rc;
        }

        /// <summary>
        /// 删除会员新接管项目，pid 可为逗号分隔的多个编号
        /// </summary>
        public ReturnCode DelNewProject(string pid)
        {
            return new ActivityTable("Register_CompanyMemberProject").Delete(pid);
        }

        /// <summary>
        /// 按表名增删改的辅助类
        /// </summary>
        private class ActivityTable : RegisterBase
        {
            public ActivityTable(string tableName)
                : base(tableName)
            {
            }
        }
    }
}
