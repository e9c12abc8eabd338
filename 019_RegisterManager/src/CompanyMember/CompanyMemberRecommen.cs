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
    /// (Register_CompanyMemberRecommen)
    /// </summary>
    public class CompanyMemberRecommen : RegisterBase
    {
        public CompanyMemberRecommen()
            : base("Register_CompanyMemberRecommen")
        {
        }
    }
}
