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
    /// (Register_ThemeActivity)
    /// </summary>
    public class ThemeActivity : RegisterBase
    {
        public ThemeActivity()
            : base("Register_ThemeActivity")
        {
        }
    }
}
