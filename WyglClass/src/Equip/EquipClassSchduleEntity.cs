/*
 * Holds one equipment-category schedule as plain get/set properties. Besides its own fields it
 * carries three display names and a house name, which the constructor does not set.
 */
namespace WyglClass.Equip
{
    public class EquipClassSchduleEntity
    {
        /// <summary>
        /// Leaves every number at 0 and every string at null.
        /// </summary>
        public EquipClassSchduleEntity()
		{
		}
        /// <summary>
        /// Sets the eight stored fields. EquipClassName, TypeIDName, ClassIDName and HouseName stay
        /// null until assigned. houseID comes before isUsed in the parameter list, so callers
        /// passing values by position must keep that order.
        /// </summary>
        public EquipClassSchduleEntity(long iD, long equipClassID, string schduleName, string typeID, byte classID, string comment, long houseID, int isUsed)
        {
            this._ID=iD;
            this._EquipClassID=equipClassID;
            this._SchduleName=schduleName;
            this._TypeID=typeID;
            this._ClassID=classID;
            this._Comment=comment;
            this._IsUsed = isUsed;
            this._HouseID = houseID;
        }
        private long _ID;
        private long _EquipClassID;
        private string _SchduleName;
        private string _TypeID;
        private byte _ClassID;
        private string _Comment;
        private long _HouseID;
        private int _IsUsed;
        private string _EquipClassName;
        public string EquipClassName
        {
            get { return _EquipClassName; }
            set { _EquipClassName = value; }
        }
        private string _TypeIDName;
        public string TypeIDName
        {
            get { return _TypeIDName; }
            set { _TypeIDName = value; }
        }

        private string _ClassIDName;
        public string ClassIDName
        {
            get { return _ClassIDName; }
            set { _ClassIDName = value; }
        }

        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        public long EquipClassID
        {
            get { return _EquipClassID; }
            set { _EquipClassID = value; }
        }
        public string SchduleName
        {
            get { return _SchduleName; }
            set { _SchduleName = value; }
        }
        public string TypeID
        {
            get { return _TypeID; }
            set { _TypeID = value; }
        }
        public byte ClassID
        {
            get { return _ClassID; }
            set { _ClassID = value; }
        }
        public string Comment
        {
            get { return _Comment; }
            set { _Comment = value; }
        }
        public int IsUsed
        {
            get { return _IsUsed; }
            set { _IsUsed = value; }
        }
        public long HouseID
        {
            get { return _HouseID; }
            set { _HouseID = value; }
        }
        private string _HouseName;
        public string HouseName
        {
            get { return _HouseName; }
            set { _HouseName = value; }
        }
    }
}
