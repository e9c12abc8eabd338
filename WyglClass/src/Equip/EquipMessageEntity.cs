/*
 * Holds the values that EquipMessage.Save binds to its stored-procedure parameters, one property
 * for each parameter except the user ID. Each property is a plain get/set over its own field, with
 * no checks.
 */
namespace WyglClass.Equip
{
    public class EquipMessageEntity
    {
        private long _ID;
        private string _MessageContent;
        /// <summary>
        /// All send users travel as one string; this class neither splits nor validates it.
        /// </summary>
        private string _SendUserIDs;
        private string _RegularSendTime;
        private int _RegularJobStatus;
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        public string MessageContent
        {
            get { return _MessageContent; }
            set { _MessageContent = value; }
        }
        public string SendUserIDs
        {
            get { return _SendUserIDs; }
            set { _SendUserIDs = value; }
        }
        public string RegularSendTime
        {
            get { return _RegularSendTime; }
            set { _RegularSendTime = value; }
        }
        public int RegularJobStatus
        {
            get { return _RegularJobStatus; }
            set { _RegularJobStatus = value; }
        }
    }
}
