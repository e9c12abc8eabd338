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
    /// (Register_CreditInfoProject)
    /// </summary>
    public class CreditInfoProject : RegisterBase
    {
        public CreditInfoProject()
            : base("Register_CreditInfoProject")
        {
        }
    }
}
