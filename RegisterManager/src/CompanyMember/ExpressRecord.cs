/*
 * Binds the base RegisterBase operations to Register_ExpressRecord with no added members.
 * CompanyMemberFee reads this same table by FeeID.
 */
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
    /// 快递寄送记录（表 Register_ExpressRecord）
    /// </summary>
    public class ExpressRecord : RegisterBase
    {
        public ExpressRecord()
            : base("Register_ExpressRecord")
        {
        }
    }
}
