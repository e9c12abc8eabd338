/*
 * Holds one house record, the element type of CustomerInfoEntity's Houses list, as field-backed
 * properties on NSEntityBase with no checks. HouseID and PrecinctID are long IDs. ResID is a
 * string ID paired with ResName, so it cannot be compared with the long IDs without conversion.
 */
using System.Web;
using System.Xml.Serialization;
using BelleRia;
using BelleRia.Base;
namespace ServiceLib.Entity
{
    public class HouseEntity : NSEntityBase
    {
        private long _HouseID;

        public long HouseID
        {
            get { return _HouseID; }
            set { _HouseID = value; }
        }

        private long _PrecinctID;

        public long PrecinctID
        {
            get { return _PrecinctID; }
            set { _PrecinctID = value; }
        }

        private string _HouseName;

        public string HouseName
        {
            get { return _HouseName; }
            set { _HouseName = value; }
        }

        private string _TypeName;

        public string TypeName
        {
            get { return _TypeName; }
            set { _TypeName = value; }
        }

        private string _ResID;

        public string ResID
        {
            get { return _ResID; }
            set { _ResID = value; }
        }

        private string _ResName;

        public string ResName
        {
            get { return _ResName; }
            set { _ResName = value; }
        }

        /// <summary>
        /// ChargeArea is decimal, so fractional area figures keep their exact digits. It reads 0
        /// when never set, which looks the same as a real zero area.
        /// </summary>
        private decimal _ChargeArea;

        public decimal ChargeArea
        {
            get { return _ChargeArea; }
            set { _ChargeArea = value; }
        }
        private string _RoomStatus;

        public string RoomStatus
        {
            get { return _RoomStatus; }
            set { _RoomStatus = value; }
        }


        /// <summary>
        /// py and HouseShortName are plain strings that stay null until set. Nothing here derives
        /// either one from HouseName.
        /// </summary>
        private string _py;

        public string py
        {
            get { return _py; }
            set { _py = value; }
        }

        private string _HouseShortName;

        public string HouseShortName
        {
            get { return _HouseShortName; }
            set { _HouseShortName = value; }
        }

    }
}
