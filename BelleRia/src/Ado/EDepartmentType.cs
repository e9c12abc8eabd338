namespace BelleRia.Ado
{
    /// <summary>
    /// 部门类型（System_Department.TypeID）
    /// </summary>
    public enum EDepartmentType
    {
        /// <summary>正常部门</summary>
        Normal = 0,
        /// <summary>分公司</summary>
        Branch = 1,
        /// <summary>管理处</summary>
        Management = 2,
        /// <summary>客户服务中心</summary>
        Service = 3,
        /// <summary>项目公司</summary>
        Project = 4,
        /// <summary>外包单位</summary>
        ThirdParty = 5,
        /// <summary>子公司</summary>
        Subsidiary = 6
    }
}
