/*
 * Holds one housekeeper note record for a customer. It stores the note type and content, who
 * created it and when, in and out times, a reason and remarks. The object is a plain value holder
 * with one backing field per property, filled either through the property setters after the empty
 * constructor or all at once through the twelve-argument constructor. It does no validation and,
 * unlike CustomerChangeDetailEntity, does not derive from NSEntityBase.
 */
using System;

namespace WyglClass.Tenement
{
    /// <summary>
    /// 客户管家备台账Entity
    /// </summary>
    public class CustomerHousekeeperNotesEntity
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public CustomerHousekeeperNotesEntity()
        {
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="iD"></param>
        /// <param name="customerID"></param>
        /// <param name="noteType"></param>
        /// <param name="noteContent"></param>
        /// <param name="noteContentID"></param>
        /// <param name="createUserID"></param>
        /// <param name="createUserName"></param>
        /// <param name="createDate"></param>
        /// <param name="inTime"></param>
        /// <param name="outTime"></param>
        /// <param name="noteReason"></param>
        /// <param name="remarks"></param>
        public CustomerHousekeeperNotesEntity(long iD, long customerID, int noteType, string noteContent, int noteContentID,
            long createUserID, string createUserName, DateTime createDate, DateTime inTime, DateTime outTime, string noteReason, string remarks)
        {
            // Each argument is copied to its backing field in parameter order. Nothing is checked,
            // so null strings are kept as null and OutTime may be earlier than InTime.
            this._ID = iD;
            this._CustomerID = customerID;
            this._NoteType = noteType;
            this._NoteContent = noteContent;
            this._NoteContentID = noteContentID;
            this._CreateUserID = createUserID;
            this._CreateUserName = createUserName;
            this._CreateDate = createDate;
            this._InTime = inTime;
            this._OutTime = outTime;
            this._NoteReason = noteReason;
            this._Remarks = remarks;
        }

        /// <summary>
        /// After the parameterless constructor, the long and int fields start at 0, the strings at
        /// null and the DateTime fields at DateTime.MinValue.
        /// </summary>
        private long _ID;
        /// <summary>
        /// 流水ID
        /// </summary>
        public long ID
        {
            get
            {
                return this._ID;
            }
            set
            {
                this._ID = value;
            }
        }

        private long _CustomerID;
        /// <summary>
        /// 客户ID
        /// </summary>
        public long CustomerID
        {
            get
            {
                return this._CustomerID;
            }
            set
            {
                this._CustomerID = value;
            }
        }

        /// <summary>
        /// Stored as an int, unlike the long ID and CustomerID; the meaning of each type value is
        /// not defined here.
        /// </summary>
        private int _NoteType;
        /// <summary>
        /// 吐槽类型
        /// </summary>
        public int NoteType
        {
            get
            {
                return this._NoteType;
            }
            set
            {
                this._NoteType = value;
            }
        }

        private string _NoteContent;
        /// <summary>
        /// 吐槽内容
        /// </summary>
        public string NoteContent
        {
            get
            {
                return this._NoteContent;
            }
            set
            {
                this._NoteContent = value;
            }
        }

        /// <summary>
        /// Also an int, kept separately from the free-text NoteContent, so a note can carry both an
        /// ID and text.
        /// </summary>
        private int _NoteContentID;
        /// <summary>
        /// 吐槽内容ID
        /// </summary>
        public int NoteContentID
        {
            get
            {
                return this._NoteContentID;
            }
            set
            {
                this._NoteContentID = value;
            }
        }

        /// <summary>
        /// CreateUserID and CreateUserName are independent fields; setting one never updates the
        /// other.
        /// </summary>
        private long _CreateUserID;
        /// <summary>
        /// 创建人
        /// </summary>
        public long CreateUserID
        {
            get
            {
                return this._CreateUserID;
            }
            set
            {
                this._CreateUserID = value;
            }
        }

        private string _CreateUserName;
        /// <summary>
        /// 创建人姓名
        /// </summary>
        public string CreateUserName
        {
            get
            {
                return this._CreateUserName;
            }
            set
            {
                this._CreateUserName = value;
            }
        }

        /// <summary>
        /// DateTime is a value type, so CreateDate, InTime and OutTime can never hold null. A
        /// record without a time still carries some DateTime value, DateTime.MinValue by default.
        /// </summary>
        private DateTime _CreateDate;
        /// <summary>
        /// 创建日期
        /// </summary>
        public DateTime CreateDate
        {
            get
            {
                return this._CreateDate;
            }
            set
            {
                this._CreateDate = value;
            }
        }

        private DateTime _InTime;
        /// <summary>
        /// 进线时间
        /// </summary>
        public DateTime InTime
        {
            get
            {
                return this._InTime;
            }
            set
            {
                this._InTime = value;
            }
        }

        /// <summary>
        /// OutTime is not compared with InTime anywhere in this class.
        /// </summary>
        private DateTime _OutTime;
        /// <summary>
        /// 离线时间
        /// </summary>
        public DateTime OutTime
        {
            get
            {
                return this._OutTime;
            }
            set
            {
                this._OutTime = value;
            }
        }

        private string _NoteReason;
        /// <summary>
        /// 问题原因
        /// </summary>
        public string NoteReason
        {
            get
            {
                return this._NoteReason;
            }
            set
            {
                this._NoteReason = value;
            }
        }

        private string _Remarks;
        /// <summary>
        /// 备注
        /// </summary>
        public string Remarks
        {
            get
            {
                return this._Remarks;
            }
            set
            {
                this._Remarks = value;
            }
        }

    }
}
