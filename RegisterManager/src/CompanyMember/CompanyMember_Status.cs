/*
 * Binds the base RegisterBase operations to Register_CompanyMember_Status. The class declares no
 * members of its own.
 */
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
    /// 单位会员状态（表 Register_CompanyMember_Status：会员代表审核 IsRepresent 等）
    /// </summary>
    public class CompanyMember_Status : RegisterBase
    {
        public CompanyMember_Status()
            : base("Register_CompanyMember_Status")
        {
        }
    }
}
