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
    /// (Register_ExpressRecord)
    /// </summary>
    public class ExpressRecord : RegisterBase
    {
        public ExpressRecord()
            : base("Register_ExpressRecord")
        {
        }
    }
}
