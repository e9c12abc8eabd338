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
    /// (Register_IntegrityActivity)
    /// </summary>
    public class IntegrityActivity : RegisterBase
    {
        public IntegrityActivity()
            : base("Register_IntegrityActivity")
        {
        }
    }
}
