using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using BelleRia;
using BelleRia.Base;
using RegisterManagerLib;

namespace RegisterManager.Activity
{
    /// <summary>
    /// (Register_CompanyDeveloperInfo)
    /// </summary>
    public class CompanyDeveloperInfo : RegisterBase
    {
        public CompanyDeveloperInfo()
            : base("Register_CompanyDeveloperInfo")
        {
        }
    }
}
