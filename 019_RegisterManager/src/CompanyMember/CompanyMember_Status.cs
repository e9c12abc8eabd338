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
    /// (Register_CompanyMember_Status)
    /// </summary>
    public class CompanyMember_Status : RegisterBase
    {
        public CompanyMember_Status()
            : base("Register_CompanyMember_Status")
        {
        }
    }
}
