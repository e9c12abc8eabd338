/*
 * Holds one house query result on an NSEntityBase. It pairs a numeric Value with a display Label
 * and carries CityID, ResKind, room status, owner, renter, parent, level, OrderStr and stop and
 * quit flags. Every property is a plain get/set over its private field, with no validation or
 * conversion.
 */
using BelleRia.Base;

namespace WyglClass.House
{
    public class HouseInfoQueryCache : NSEntityBase
    {
                 private long m_Value;
        public long Value
        {
            get { return m_Value; }
            set { m_Value = value; }
        }
         private string m_Label;
        public string Label
        {
            get { return m_Label; }
            set { m_Label = value; }
        }
         private string m_ResKind;
        public string ResKind
        {
            get { return m_ResKind; }
            set { m_ResKind = value; }
        }
         private long m_CityID;
        public long CityID
        {
            get { return m_CityID; }
            set { m_CityID = value; }
        }
         private string m_RoomStatus;
        public string RoomStatus
        {
            get { return m_RoomStatus; }
            set { m_RoomStatus = value; }
        }
         private string m_Owner;
        public string Owner
        {
            get { return m_Owner; }
            set { m_Owner = value; }
        }
         private string m_Renter;
        public string Renter
        {
            get { return m_Renter; }
            set { m_Renter = value; }
        }
         /// <summary>
         /// ParentID and CityID are longs and stay 0 until set.
         /// </summary>
         private long m_ParentID;
        public long ParentID
        {
            get { return m_ParentID; }
            set { m_ParentID = value; }
        }
         private int m_Level;
        public int Level
        {
            get { return m_Level; }
            set { m_Level = value; }
        }
         /// <summary>
         /// HasChildren, IsStop and IsQuit are ints rather than bools, so callers test them against
         /// numbers.
         /// </summary>
         private int m_HasChildren;
        public int HasChildren
        {
            get { return m_HasChildren; }
            set { m_HasChildren = value; }
        }
         private string m_OrderStr;
        public string OrderStr
        {
            get { return m_OrderStr; }
            set { m_OrderStr = value; }
        }
         private int m_IsStop;
        public int IsStop
        {
            get { return m_IsStop; }
            set { m_IsStop = value; }
        }
         private int m_IsQuit;
        public int IsQuit
        {
            get { return m_IsQuit; }
            set { m_IsQuit = value; }
        }
    }
}
