/*
 * Sums a one-year service fee estimate over a project list and writes each project's collected and
 * uncollected amounts back onto it along the way.
 */
using System;
using System.Collections.Generic;

namespace BelleRia.Base
{
    /// <summary>
    /// 公共函数：项目清单测算物业服务费
    /// </summary>
    public partial class PublicFuction
    {
        /// <summary>
        /// 测算项目清单一年的物业服务费（万元）：建筑面积（万m2）× 物业费标准（元/m2/月）× 服务月数，
        /// 服务月数为服务开始日期到合同截止日期的月数，最多 12 个月（合同截止日期未填时按 12 个月）。
        /// type 1 返回应收；type 2 返回实收（应收 × 收缴率%）。每个项目的 CostPay 填实收、CostNopay 填未收。
        /// </summary>
        public static double ComputerCapital(int type, List<ProjectEntity> projects)
        {
            decimal total = 0;
            if (projects == null)
            {
                return 0;
            }
            foreach (ProjectEntity project in projects)
            {
                int months = 12;
                if (project.ContractCloseDate > project.ServStartDate)
                {
                    // Only year and month count and days are ignored: November to the following
                    // February gives 1*12+2-11 = 3. A close date not after the start keeps 12, and
                    // a later close in the same month is raised to 1.
                    months = (project.ContractCloseDate.Year - project.ServStartDate.Year) * 12 + project.ContractCloseDate.Month - project.ServStartDate.Month;
                    months = months > 12 ? 12 : (months < 1 ? 1 : months);
                }
                decimal receivable = project.BuildArea * project.CostStandard * months;
                project.CostPay = receivable * project.CostPercent / 100;
                project.CostNopay = receivable - project.CostPay;
                // Example: 2 × 3 × 12 = 72 receivable; at 90 percent CostPay is 64.8 and CostNopay
                // 7.2, and any type other than 2 adds the receivable.
                total += type == 2 ? project.CostPay : receivable;
            }
            return (double)total;
        }
    }
}
