/*
 * Represents one service complaint row for listing or export on top of NSEntityBase. Most members
 * are plain settable text fields, including dates and counts kept as strings. Four read-only
 * properties derive display values from stored text. ServiceAscription takes the first segment of
 * the "->" path in ServiceAncestorName. ServiceType mirrors MultiServiceTypeName. ServiceNature
 * and ServiceLevel split LevelName at a full-width parenthesis.
 */
using System;
using BelleRia.Base;

namespace ServiceLib.Entity
{
    public class ServiceComplaint : NSEntityBase
    {
        private int _RowNumber;
        public int RowNumber
        {
            get { return _RowNumber; }
            set
            {
                _RowNumber = value;
            }
        }

        /// <summary>
        /// The public name ServicesID is backed by the field _ServicesNum.
        /// </summary>
        private string _ServicesNum;
        public string ServicesID
        {
            get { return _ServicesNum; }
            set { _ServicesNum = value; }
        }

        private string _RegionName;
        public string RegionName
        {
            get { return _RegionName; }
            set
            {
                _RegionName = value;
            }
        }

        private string _BranchName;
        public string BranchName
        {
            get { return _BranchName; }
            set
            {
                _BranchName = value;
            }
        }

        private string _HouseName;
        public string HouseName
        {
            get { return _HouseName; }
            set
            {
                _HouseName = value;
            }
        }

        private string _CustomerRoomName;
        public string CustomerRoomName
        {
            get { return _CustomerRoomName; }
            set
            {
                _CustomerRoomName = value;
            }
        }

        private string _ContactName;
        public string ContactName
        {
            get { return _ContactName; }
            set
            {
                _ContactName = value;
            }
        }

        private string _ContactPhone;
        public string ContactPhone
        {
            get { return _ContactPhone; }
            set
            {
                _ContactPhone = value;
            }
        }

        /// <summary>
        /// Dates are held as preformatted strings, so no date parsing or formatting happens here.
        /// </summary>
        private string _CreateDate;
        public string CreateDate
        {
            get { return _CreateDate; }
            set
            {
                _CreateDate = value;
            }
        }

        private string _ReceptionDate;
        public string ReceptionDate
        {
            get { return _ReceptionDate; }
            set
            {
                _ReceptionDate = value;
            }
        }

        private string _StyleSouresName;
        public string StyleSouresName
        {
            get { return _StyleSouresName; }
            set { _StyleSouresName = value; }
        }

        private string _SouresName;
        public string SouresName
        {
            get { return _SouresName; }
            set
            {
                _SouresName = value;
            }
        }

        private string _ServiceAncestorName;
        public string ServiceAncestorName
        {
            get { return _ServiceAncestorName; }
            set
            {
                _ServiceAncestorName = value;
            }
        }

        private string _MultiServiceTypeName;
        public string MultiServiceTypeName
        {
            get { return _MultiServiceTypeName; }
            set
            {
                _MultiServiceTypeName = value;
            }
        }
        private string _LevelName;
        public string LevelName
        {
            get { return _LevelName; }
            set
            {
                _LevelName = value;
            }
        }
        /// <summary>
        /// Read-only. When "-&gt;" appears after the first character, every "-&gt;" becomes a comma
        /// and the text before the first comma is returned, so "Repair-&gt;Plumbing-&gt;Leak" gives
        /// "Repair". A comma earlier in the text cuts it there too. Otherwise the whole value is
        /// returned.
        /// </summary>
        public string ServiceAscription
        {
            get
            {
                if (ServiceAncestorName != "" && ServiceAncestorName.IndexOf("->") > 0)
                {
                    return ServiceAncestorName.Replace("->", ",").Split(',')[0];
                }
                else
                    return ServiceAncestorName;
            }
        }
        /// <summary>
        /// Read-only alias of MultiServiceTypeName with no transformation.
        /// </summary>
        public string ServiceType
        {
            get
            {
                return MultiServiceTypeName;
            }
        }
        /// <summary>
        /// Read-only text before the first full-width '（' in LevelName, so "Complaint（High）" gives
        /// "Complaint". If there is no such parenthesis after the first character, the whole
        /// LevelName is returned.
        /// </summary>
        public string ServiceNature
        {
            get
            {
                if (LevelName != "" && LevelName.IndexOf("（") > 0)
                {
                    return LevelName.Split('（')[0].ToString();
                }
                else
                    return LevelName;
            }
        }
        /// <summary>
        /// Read-only text between the first and any second full-width '（', with every '）' removed,
        /// so "Complaint（High）" gives "High". If there is no parenthesis after the first character,
        /// it returns an empty string.
        /// </summary>
        public string ServiceLevel
        {
            get
            {
                if (LevelName != "" && LevelName.IndexOf("（") > 0)
                {
                    return LevelName.Split('（')[1].Replace("）", "");
                }
                else
                    return "";
            }
        }

        private string _Content;
        public string Content
        {
            get { return _Content; }
            set
            {
                _Content = value;
            }
        }

        private string _ReceptionUserName;
        public string ReceptionUserName
        {
            get { return _ReceptionUserName; }
            set
            {
                _ReceptionUserName = value;
            }
        }

        private string _DispatchingTypeName;
        public string DispatchingTypeName
        {
            get { return _DispatchingTypeName; }
            set
            {
                _DispatchingTypeName = value;
            }
        }

        private string _SubUserName;
        public string SubUserName
        {
            get { return _SubUserName; }
            set
            {
                _SubUserName = value;
            }
        }

        private string _ServiceStateName;
        public string ServiceStateName
        {
            get { return _ServiceStateName; }
            set
            {
                _ServiceStateName = value;
            }
        }

        private string _SatisfactionName;
        public string SatisfactionName
        {
            get { return _SatisfactionName; }
            set
            {
                _SatisfactionName = value;
            }
        }

        /// <summary>
        /// Kept as a string like the other display fields, not as a number.
        /// </summary>
        private string _PrintCount;
        public string PrintCount
        {
            get { return _PrintCount; }
            set
            {
                _PrintCount = value;
            }
        }


        private long _lastID;
        public long LastID
        {
            get { return _lastID; }
            set { _lastID = value; }
        }

        /// <summary>
        /// Stored as an int flag, not a bool.
        /// </summary>
        private int _isCancel;
        public int IsCancel
        {
            get { return _isCancel; }
            set { _isCancel = value; }
        }

        private string _StyleCatalog;
        public string StyleCatalog
        {
            get { return _StyleCatalog; }
            set { _StyleCatalog = value; }
        }
    }
}
