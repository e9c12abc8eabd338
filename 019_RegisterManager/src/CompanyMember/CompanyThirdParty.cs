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
    /// (Register_CompanyThirdParty)
    /// </summary>
    public class CompanyThirdParty : RegisterBase
    {
        public CompanyThirdParty()
            : base("Register_CompanyThirdParty")
        {
        }
    }
}
