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
    /// (Register_CompanyCertificate)
    /// </summary>
    public class CompanyCertificate : RegisterBase
    {
        public CompanyCertificate()
            : base("Register_CompanyCertificate")
        {
        }
    }
}
