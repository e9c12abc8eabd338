/*
 * Holds an asset inventory plan as plain get/set values on NSEntityBase: its number, name,
 * department and admin names, start and end dates, a text of asset types, and scheme and check
 * statuses. Each status is stored twice, once as SchemeStatus or CheckStatus and once as the
 * matching name string. Nothing here derives one from the other, so the caller must set both.
 */
using System;
using BelleRia.Base;
namespace WyglClass.StoreHouse.Model
{
    public class AssetsInventoryPlanEntity:NSEntityBase
    {

        private string _BillNo;

        public string BillNo
        {
            get { return _BillNo; }
            set { _BillNo = value; }
        }

        private string _PlanName;

        public string PlanName
        {
            get { return _PlanName; }
            set { _PlanName = value; }
        }

        private string _DepartmentName;

        public string DepartmentName
        {
            get { return _DepartmentName; }
            set { _DepartmentName = value; }
        }

        private string _AdminUserName;

        public string AdminUserName
        {
            get { return _AdminUserName; }
            set { _AdminUserName = value; }
        }

        private DateTime _PlanBeginDate;

        public DateTime PlanBeginDate
        {
            get { return _PlanBeginDate; }
            set { _PlanBeginDate = value; }
        }

        private DateTime _PlanEndDate;

        public DateTime PlanEndDate
        {
            // PlanEndDate is not checked against PlanBeginDate, so an end before the start is kept
            // as given.
            get { return _PlanEndDate; }
            set { _PlanEndDate = value; }
        }

        private string _AssetsTypes;

        public string AssetsTypes
        {
            // AssetsTypes is a single string, and any list it holds is not split or validated
            // here.
            get { return _AssetsTypes; }
            set { _AssetsTypes = value; }
        }

        private string _SchemeStatusName;

        public string SchemeStatusName
        {
            get { return _SchemeStatusName; }
            set { _SchemeStatusName = value; }
        }

        private string _CheckStatusName;

        public string CheckStatusName
        {
            get { return _CheckStatusName; }
            set { _CheckStatusName = value; }
        }

        private string _SchemeStatus;

        public string SchemeStatus
        {
            // The status is a string, not an int as in ArrivalBillEntity.CheckState, so
            // comparisons are done on text.
            get { return _SchemeStatus; }
            set { _SchemeStatus = value; }
        }

        private string _CheckStatus;

        public string CheckStatus
        {
            get { return _CheckStatus; }
            set { _CheckStatus = value; }
        }
    }
}
