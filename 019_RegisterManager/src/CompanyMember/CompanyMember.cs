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
    /// (Register_CompanyMember)
    /// </summary>
    public class CompanyMember : RegisterBase
    {
        public CompanyMember()
            : base("Register_CompanyMember")
        {
        }
    }
}
