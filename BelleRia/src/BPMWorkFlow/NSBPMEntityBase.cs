/*
 * Holds the common fields of a workflow form record as plain get/set properties layered on
 * NSEntityBase. Most properties only store and return a backing field, with no checks on the value
 * given. Two values are derived: CreateDateTime is parsed from the CreateDate string through
 * PublicFuction.CNullToDate, and StateName comes from BPMUtility.GetTaskStateName applied to
 * State. Because StateName keeps the first non-empty name it gets, State has to be assigned before
 * StateName is first read.
 */
using System;
using BelleRia.Base;

namespace BelleRia.BPMWorkFlow
{
    /// <summary>
    /// Base entity for a workflow form: task identity, drafter, file and notification flags, plus
    /// state.
    /// </summary>
    public class NSBPMEntityBase : NSEntityBase
    {
        /// <summary>
        /// Stays 0 until TaskID is assigned; nothing in this class loads or checks it against a
        /// stored task.
        /// </summary>
        private int _taskID;
        private string _number;
        private string _title;
        private string _departmentID;
        private string _departmentName;
        /// <summary>
        /// Drafter name, account and user ID are separate fields; setting one never fills in the
        /// others.
        /// </summary>
        private string _draftPerson;
        private string _draftAccount;
        private int _draftUserID;
        /// <summary>
        /// The creation date is kept as a string; CreateDateTime converts it on each read.
        /// </summary>
        private string _createDate;
        /// <summary>
        /// Never assigned; CreateDateTime is computed from CreateDate instead.
        /// </summary>
        private DateTime _createDateTime;
        private string _fileSubject;
        private string _fileFullName;
        /// <summary>
        /// These three wake values are plain ints that start at 0, and any int a caller assigns is
        /// kept as is.
        /// </summary>
        private int _iMWake;
        private int _eMailWake;
        private int _sMSWake;

        /// <summary>
        /// FileID, FileSubject and FileFullName are stored independently; none is derived from
        /// another.
        /// </summary>
        private string _fileID;

        /// <summary>
        /// State is the key passed to the state-name lookup, and _stateName holds that lookup's
        /// cached result.
        /// </summary>
        private string _state;
        private string _stateName;

        /// <summary>
        /// Plain accessor over _taskID; any value, including 0 or a negative number, is accepted.
        /// </summary>
        public int TaskID
        {
            get
            {
                return _taskID;
            }
            set
            {
                _taskID = value;
            }
        }

        public string Number
        {
            get
            {
                return _number;
            }
            set
            {
                _number = value;
            }
        }

        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
            }
        }

        public string DepartmentID
        {
            get
            {
                return _departmentID;
            }
            set
            {
                _departmentID = value;
            }
        }

        public string DepartmentName
        {
            get
            {
                return _departmentName;
            }
            set
            {
                _departmentName = value;
            }
        }

        public string DraftPerson
        {
            get
            {
                return _draftPerson;
            }
            set
            {
                _draftPerson = value;
            }
        }

        public string DraftAccount
        {
            get
            {
                return _draftAccount;
            }
            set
            {
                _draftAccount = value;
            }
        }

        public int DraftUserID
        {
            get
            {
                return _draftUserID;
            }
            set
            {
                _draftUserID = value;
            }
        }

        public string CreateDate
        {
            get
            {
                return _createDate;
            }
            set
            {
                // Any string is accepted here, so a value that cannot be parsed only shows up when
                // CreateDateTime is read.
                _createDate = value;
            }
        }

        /// <summary>
        /// Read-only and recomputed on every read by converting CreateDate, so set CreateDate to
        /// change it.
        /// </summary>
        public DateTime CreateDateTime
        {
            get
            {
                // The string is converted again on every read; what null or unparsable input
                // yields is decided by CNullToDate.
                return PublicFuction.CNullToDate(CreateDate);
            }
        }

        public string FileSubject
        {
            get
            {
                return _fileSubject;
            }
            set
            {
                this._fileSubject = value;
            }
        }

        public string FileFullName
        {
            get
            {
                return _fileFullName;
            }
            set
            {
                _fileFullName = value;
            }
        }

        public int IMWake
        {
            get
            {
                return _iMWake;
            }
            set
            {
                _iMWake = value;
            }
        }

        public int EMailWake
        {
            get
            {
                return _eMailWake;
            }
            set
            {
                _eMailWake = value;
            }
        }

        public int SMSWake
        {
            get
            {
                return _sMSWake;
            }
            set
            {
                _sMSWake = value;
            }
        }

        public string FileID
        {
            get
            {
                return _fileID;
            }
            set
            {
                _fileID = value;
            }
        }

        public string State
        {
            get
            {
                return _state;
            }
            set
            {
                _state = value;
            }
        }

        /// <summary>
        /// Looked up from State on first read and cached. Changing State afterwards does not
        /// refresh it, and if the lookup yields null or empty it is retried on every read.
        /// </summary>
        public string StateName
        {
            get
            {
                // An empty string counts the same as null here, so a lookup that returns empty is
                // not treated as cached.
                if (string.IsNullOrEmpty(this._stateName))
                {
                   // The raw _state field is passed as is, so a null or unset State goes straight
                   // to the lookup.
                   _stateName = BPMUtility.GetTaskStateName(this._state);
                }

                return _stateName;
            }
        }
    }
}
