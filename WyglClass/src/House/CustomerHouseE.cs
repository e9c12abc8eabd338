/*
 * Holds a customer's name and mobile phone together with a house name and house ID on an
 * NSEntityBase. Each property is a plain get/set over its own private field, and HouseID is kept
 * as a string rather than a number.
 */
using BelleRia.Base;

namespace WyglClass.House
{
    public class CustomerHouseE : NSEntityBase
    {
        private string m_CustomerName;
        public string CustomerName
        {
            get { return m_CustomerName; }
            set { m_CustomerName = value; }
        }
        private string m_MobilePhone;
        public string MobilePhone
        {
            get { return m_MobilePhone; }
            set { m_MobilePhone = value; }
        }
        private string m_HouseName;
        public string HouseName
        {
            get { return m_HouseName; }
            set { m_HouseName = value; }
        }
        private string m_HouseID;
        public string HouseID
        {
            get { return m_HouseID; }
            set { m_HouseID = value; }
        }
    }
}
