/*
 * Manages certificate rows in Register_Certificate through the base table, and project-manager
 * archive rows through a second ActivityBase held in a field. Option lists (certificate type,
 * archive type, education, community type, political status) each come from a system parameter ID.
 * Both save methods copy their arguments into a Hashtable keyed by column name. The shared Save
 * helper then inserts when operate is exactly "add" and otherwise updates by id. ToJson turns the
 * resulting ReturnCode into an Item1/Item2 JSON string, which is what the save and delete methods
 * return.
 */
using System;
using System.Collections;
using System.Data;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;
using RegisterManagerLib;
using RegisterManager.Activity;

namespace RegisterManager.CompanyMember
{
    /// <summary>
    /// 证书管理（表 Register_Certificate，证书类别 KindId）及项目经理档案库（表 Register_ProjectManagerArchive）
    /// 证书类别、档案类别、学历、小区类型、政治面貌取系统参数 1055400511 ~ 1055400515
    /// 保存、删除返回 JSON：{"Item1":处理代码,"Item2":说明}
    /// </summary>
    public class CompanyCertificate : RegisterBase
    {
        /// <summary>
        /// 证书类别参数
        /// </summary>
        public const long CertificateTypeParamID = 1055400511;
        /// <summary>
        /// 项目经理档案类别参数
        /// </summary>
        public const long ProjectManagerArchiveTypeParamID = 1055400512;
        /// <summary>
        /// 学历参数
        /// </summary>
        public const long EducationParamID = 1055400513;
        /// <summary>
        /// 小区类型参数
        /// </summary>
        public const long CommunityTypeParamID = 1055400514;
        /// <summary>
        /// 政治面貌参数
        /// </summary>
        public const long PoliticalParamID = 1055400515;

        /// <summary>
        /// One archive accessor is created per CompanyCertificate instance and used for both
        /// reading and saving archive rows. It is typed as RegisterBase so that Save can accept
        /// either this object or the archive.
        /// </summary>
        private readonly RegisterBase archive = new ActivityBase("Register_ProjectManagerArchive");

        /// <summary>
        /// Binds the base operations, including Delete and Save(this, ...), to
        /// Register_Certificate.
        /// </summary>
        public CompanyCertificate()
            : base("Register_Certificate")
        {
        }

        #region 证书

        /// <summary>
        /// 证书类别列表
        /// </summary>
        public DataTable GetCertificateTypeList()
        {
            // Each list call creates a new SystemParamValue and queries it by the matching
            // constant. The other list getters below follow the same pattern.
            return new SystemParamValue().queryParam(CertificateTypeParamID);
        }

        /// <summary>
        /// 按ID取证书（证书编号 CertificateNumber 另以 CertificateNo 返回）
        /// </summary>
        public DataTable GetCertificateById(string id)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@ID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(id));
            DataTable dt = new DataTable();
            // The alias returns the number a second time under CertificateNo, next to the original
            // CertificateNumber column.
            DataSource.Query("Select A.*,A.CertificateNumber As CertificateNo From Register_Certificate A WITH(NOLOCK) Where A.ID=@ID", p, dt);
            return dt;
        }

        /// <summary>
        /// 新增（operate 为 add）或修改（operate 为 edit，按 id）证书
        /// </summary>
        public string AddOrEditCertificate(string id, string operate, string certificateType, string ownerName, string companyName, string CertificateName,
            string certificateNo, string PostTitle, string MobilePhone, string TrainName, string CertificateLevel,
            string CertificateValidBeginDate, string CertificateValidEndDate, string OwnerCertificateNO, string HeadFileID, string CertFileID)
        {
            // Keys are column names, and every value stays a raw string, including the two
            // validity dates. Nothing is converted or checked here.
            Hashtable ht = new Hashtable();
            ht["KindId"] = certificateType;
            ht["OwnerName"] = ownerName;
            ht["CompanyName"] = companyName;
            ht["CertificateName"] = CertificateName;
            ht["CertificateNumber"] = certificateNo;
            ht["PostTitle"] = PostTitle;
            ht["MobilePhone"] = MobilePhone;
            ht["TrainName"] = TrainName;
            ht["CertificateLevel"] = CertificateLevel;
            ht["CertificateValidBeginDate"] = CertificateValidBeginDate;
            ht["CertificateValidEndDate"] = CertificateValidEndDate;
            ht["OwnerCertificateNO"] = OwnerCertificateNO;
            ht["HeadFileID"] = HeadFileID;
            ht["CertFileID"] = CertFileID;
            // Passing this routes the insert or update to Register_Certificate.
            return ToJson(Save(this, ht, operate, id));
        }

        /// <summary>
        /// 删除证书
        /// </summary>
        public string DeleteCertificate(string id)
        {
            // Deletes one row by its converted ID, unlike the comma-separated deletes elsewhere.
            return ToJson(Delete(PublicFuction.CNullToInt64(id)));
        }

        #endregion

        #region 项目经理档案库

        /// <summary>
        /// 项目经理档案类别列表
        /// </summary>
        public DataTable GetProjectManagerArchiveTypeList()
        {
            return new SystemParamValue().queryParam(ProjectManagerArchiveTypeParamID);
        }

        /// <summary>
        /// 小区类型列表
        /// </summary>
        public DataTable GetCommunityTypeList()
        {
            return new SystemParamValue().queryParam(CommunityTypeParamID);
        }

        /// <summary>
        /// 政治面貌列表
        /// </summary>
        public DataTable GetPoliticalList()
        {
            return new SystemParamValue().queryParam(PoliticalParamID);
        }

        /// <summary>
        /// 学历列表
        /// </summary>
        public DataTable GetEdutionList()
        {
            return new SystemParamValue().queryParam(EducationParamID);
        }

        /// <summary>
        /// 按ID取项目经理档案
        /// </summary>
        public DataTable GetProjectManagerArchive(string id)
        {
            // Reads through the archive accessor, not the certificate table.
            return archive.Get(PublicFuction.CNullToInt64(id));
        }

        /// <summary>
        /// 新增（operate 为 add）或修改（按 id）项目经理档案
        /// </summary>
        public string AddOrEditProjectManagerArchive(string certificateType, string propertyManagementCompany, string areaForDevelopment, string projectName,
            string locationArea, string builtArea, string communityType, string projectManagerName, string gender, string txtbirthDate, string education,
            string politicalOutlook, string titleOrSkillLevel, string holdCertificate, string cardId, string phoneNumber, string operate, string id)
        {
            Hashtable ht = new Hashtable();
            // The archive's KindId column is filled from the certificateType argument. BirthDate
            // comes from txtbirthDate and Political from politicalOutlook.
            ht["KindId"] = certificateType;
            ht["PropertyManagementCompany"] = propertyManagementCompany;
            ht["AreaForDevelopment"] = areaForDevelopment;
            ht["ProjectName"] = projectName;
            ht["LocationArea"] = locationArea;
            ht["BuiltArea"] = builtArea;
            ht["CommunityType"] = communityType;
            ht["ProjectManagerName"] = projectManagerName;
            ht["Gender"] = gender;
            ht["BirthDate"] = txtbirthDate;
            ht["Education"] = education;
            ht["Political"] = politicalOutlook;
            ht["TitleOrSkillLevel"] = titleOrSkillLevel;
            ht["HoldCertificate"] = holdCertificate;
            ht["CardId"] = cardId;
            ht["PhoneNumber"] = phoneNumber;
            // Same save path as certificates, but against Register_ProjectManagerArchive.
            return ToJson(Save(archive, ht, operate, id));
        }

        #endregion

        /// <summary>
        /// operate 为 add 时新增，否则按 id 修改
        /// </summary>
        private static ReturnCode Save(RegisterBase table, Hashtable ht, string operate, string id)
        {
            // "add".Equals is case-sensitive and accepts null. An operate of "Add", "ADD" or null
            // therefore takes the update path with the converted id.
            if ("add".Equals(operate))
            {
                long newID;
                // The new key is discarded, so callers only see the ReturnCode.
                return table.Insert(ht, out newID);
            }
            return table.Update(ht, PublicFuction.CNullToInt64(id));
        }

        /// <summary>
        /// 处理结果转为 {"Item1":代码,"Item2":说明}
        /// </summary>
        private static string ToJson(ReturnCode rc)
        {
            // Json.NET serialises the Tuple as {"Item1":code,"Item2":text}, where the text is
            // rc.ToString().
            return Newtonsoft.Json.JsonConvert.SerializeObject(new Tuple<int, string>(rc.Code, rc.ToString()));
        }
    }
}
