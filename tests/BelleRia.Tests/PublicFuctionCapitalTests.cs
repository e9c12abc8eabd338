/*
 * Traces ComputerCapital over two projects. Mode 1 sums the yearly receivable fee and mode 2 the
 * collected part, and the call also stores each project's paid and unpaid amounts on the project
 * itself.
 */
using System;
using System.Collections.Generic;
using BelleRia.Base;
using Xunit;

namespace BelleRia.Tests
{
    /// <summary>PublicFuction.ComputerCapital: a project list's yearly property fee (万元), receivable and collected.</summary>
    public class PublicFuctionCapitalTests
    {
        [Fact]
        public void ReceivableAndCollectedFeeOfProjectList()
        {
            ProjectEntity fullYear = new ProjectEntity { BuildArea = 2m, CostStandard = 1.5m, CostPercent = 90m, ServStartDate = new DateTime(2024, 1, 1), ContractCloseDate = new DateTime(2027, 1, 1) };
            ProjectEntity sixMonths = new ProjectEntity { BuildArea = 1m, CostStandard = 2m, CostPercent = 50m, ServStartDate = new DateTime(2024, 1, 1), ContractCloseDate = new DateTime(2024, 7, 1) };
            List<ProjectEntity> projects = new List<ProjectEntity> { fullYear, sixMonths };

            // Receivable is 2 × 1.5 × 12 months = 36 plus 1 × 2 × 6 months = 12, so 48. The
            // contract running past the year counts only 12 months.
            Assert.Equal(48d, PublicFuction.ComputerCapital(1, projects), 6);
            // Collected is 36 × 90% = 32.4 plus 12 × 50% = 6, so 38.4.
            Assert.Equal(38.4d, PublicFuction.ComputerCapital(2, projects), 6);
            Assert.Equal(32.4m, fullYear.CostPay);
            // The six-month project's unpaid part is 12 − 6 = 6.
            Assert.Equal(6m, sixMonths.CostNopay);
        }
    }
}
