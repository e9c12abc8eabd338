/*
 * Holds one item of a class schedule: its own ID, the ID of the schedule it belongs to, its name
 * and an ordering number. It has no database code of its own.
 */
namespace WyglClass.Build
{
    public class BuildClassScheduleItemEntity
    {
        public BuildClassScheduleItemEntity()
        { }

        /// <summary>
        /// Copies the four arguments into their fields in order. The parameterless constructor
        /// leaves ItemName null and the numeric fields at 0.
        /// </summary>
        public BuildClassScheduleItemEntity(long iD, long classScheduleID, string itemName, long orderID)
        {
            _ID = iD;
            _ClassScheduleID = classScheduleID;
            _ItemName = itemName;
            _OrderID = orderID;
        }
        /// <summary>
        /// ID
        /// </summary>		
        private long _ID;
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        /// <summary>
        /// ClassScheduleID
        /// </summary>		
        private long _ClassScheduleID;
        public long ClassScheduleID
        {
            get { return _ClassScheduleID; }
            set { _ClassScheduleID = value; }
        }
        /// <summary>
        /// ItemName
        /// </summary>		
        private string _ItemName;
        public string ItemName
        {
            get { return _ItemName; }
            set { _ItemName = value; }
        }
        /// <summary>
        /// OrderID
        /// </summary>		
        private long _OrderID;
        public long OrderID
        {
            get { return _OrderID; }
            set { _OrderID = value; }
        }
    }
}
