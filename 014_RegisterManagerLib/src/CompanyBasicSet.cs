using System;
using System.Collections;
using System.Data;
using BelleRia;
using BelleRia.Base;

namespace RegisterManagerLib
{
    /// <summary>
    /// 企业评分基础设置（表 Register_CompanyBasicSet）
    /// </summary>
    public class CompanyBasicSet : RegisterBase
    {
        public CompanyBasicSet()
            : base("Register_CompanyBasicSet")
        {
        }
    }
}
