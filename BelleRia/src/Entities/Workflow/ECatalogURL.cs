using System;
using Grove.ORM;

namespace BelleRia.Entities.Workflow
{
    /// <summary>
    /// 业务类型与业务表的对应（WF_CatalogURL 行）
    /// </summary>
    [Serializable]
    [DataTable("WF_CatalogURL")]
    public class ECatalogURL
    {
        /// <summary>
        /// 主键
        /// </summary>
        [KeyField("ID")]
        public long ID { get; set; }

        /// <summary>
        /// 业务类型
        /// </summary>
        [DataField("StyleCatalog")]
        public string StyleCatalog { get; set; }

        /// <summary>
        /// 业务表
        /// </summary>
        [DataField("DBTableName")]
        public string DBTableName { get; set; }

        /// <summary>
        /// 业务表主键
        /// </summary>
        [DataField("DBKey")]
        public string DBKey { get; set; }

        /// <summary>
        /// 业务页面
        /// </summary>
        [DataField("URL")]
        public string URL { get; set; }
    }
}
