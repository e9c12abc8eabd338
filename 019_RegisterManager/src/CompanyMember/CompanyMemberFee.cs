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
    /// (Register_CompanyMemberFee)
    /// </summary>
    public class CompanyMemberFee : RegisterBase
    {
        public CompanyMemberFee()
            : base("Register_CompanyMemberFee")
        {
        }
    }
}
