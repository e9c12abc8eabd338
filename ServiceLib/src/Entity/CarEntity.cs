/*
 * Carries one vehicle record as four string properties on NSEntityBase, with no validation. It is
 * the element type of the Cars list on CustomerInfoEntity. RoomNo is free text that nothing here
 * links to the HouseEntity records of the same customer.
 */
using System.Web;
using System.Xml.Serialization;
using BelleRia;
using BelleRia.Base;
namespace ServiceLib.Entity
{
    public class CarEntity : NSEntityBase
    {
        private string _AutoID;

        public string AutoID
        {
            get { return _AutoID; }
            set { _AutoID = value; }
        }

        private string _AutoTypeName;

        public string AutoTypeName
        {
            get { return _AutoTypeName; }
            set { _AutoTypeName = value; }
        }

        private string _ColorName;

        public string ColorName
        {
            get { return _ColorName; }
            set { _ColorName = value; }
        }

        private string _RoomNo;

        public string RoomNo
        {
            get { return _RoomNo; }
            set { _RoomNo = value; }
        }
    }
}
