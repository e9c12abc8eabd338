using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using BelleRia;
using BelleRia.Base;
using RegisterManagerLib;

namespace RegisterManager.Welfare
{
    /// <summary>
    /// (Register_Welfare)
    /// </summary>
    public class WelfareManage : RegisterBase
    {
        public WelfareManage()
            : base("Register_Welfare")
        {
        }
    }
}
