/*
 * Holds one call log record as plain settable properties on NSEntityBase, plus one read-only
 * property, CallerTypeName, that turns the numeric CallerType into a display label. Every other
 * property is a field-backed getter and setter with no checks. Callers fill and read the values
 * directly. Nothing ties the times, durations, numbers or file names to one another.
 */
using System;
using System.Web;
using System.Xml.Serialization;
using BelleRia;
using BelleRia.Base;
namespace ServiceLib.Entity
{
    public class CallInoutEntity : NSEntityBase
    {
        private long _UserID;

        public long UserID
        {
            get { return _UserID; }
            set { _UserID = value; }
        }

        private string _UserName;

        public string UserName
        {
            get { return _UserName; }
            set { _UserName = value; }
        }

        private string _agentID;

        public string AgentID
        {
            get { return _agentID; }
            set { _agentID = value; }
        }

        private long _LogID;

        public long LogID
        {
            get { return _LogID; }
            set { _LogID = value; }
        }

        /// <summary>
        /// StartTime, PickUpTime and EndTime are non-nullable DateTime values, as is SurveyDate
        /// further down. Any of them that is never set reads as DateTime.MinValue rather than null,
        /// so code that tests for a missing pick-up, end or survey time has to compare against that
        /// value.
        /// </summary>
        private DateTime _StartTime;

        public DateTime StartTime
        {
            get { return _StartTime; }
            set { _StartTime = value; }
        }

        private DateTime _PickUpTime;

        public DateTime PickUpTime
        {
            get { return _PickUpTime; }
            set { _PickUpTime = value; }
        }

        private DateTime _EndTime;

        public DateTime EndTime
        {
            get { return _EndTime; }
            set { _EndTime = value; }
        }

        /// <summary>
        /// TalkTime is stored on its own and is not computed from StartTime, PickUpTime or EndTime.
        /// Those values can disagree unless the code filling the entity keeps them in step.
        /// </summary>
        private int _TalkTime;

        public int TalkTime
        {
            get { return _TalkTime; }
            set { _TalkTime = value; }
        }

        private int _CallerType;

        public int CallerType
        {
            get { return _CallerType; }
            set { _CallerType = value; }
        }

        private int _IsFromWuye;

        public int IsFromWuye
        {
            get { return _IsFromWuye; }
            set { _IsFromWuye = value; }
        }

        private string _RecordFileName;

        public string RecordFileName
        {
            get { return _RecordFileName; }
            set { _RecordFileName = value; }
        }

        /// <summary>
        /// Computed on each read from CallerType and has no setter. Values 0 and 1 each map to
        /// their own fixed label. Any other value, for example 2 or -1, falls through to the
        /// default label "其他".
        /// </summary>
        public string CallerTypeName
        {
            get
            {
                switch (this.CallerType)
                {
                    case 0:
                        return "呼入";
                    case 1:
                        return "呼出";
                    default:
                        return "其他";
                }
            }

        }

        private string _CallerNum;

        public string CallerNum
        {
            get { return _CallerNum; }
            set { _CallerNum = value; }
        }

        private string _LocalRecordFileName;

        public string LocalRecordFileName
        {
            get { return _LocalRecordFileName; }
            set { _LocalRecordFileName = value; }
        }
        private string _Callsheetid;

        public string Callsheetid
        {
            get { return _Callsheetid; }
            set { _Callsheetid = value; }
        }

        private string _SurveyContent;

        public string SurveyContent
        {
            get { return _SurveyContent; }
            set { _SurveyContent = value; }
        }

        private DateTime _SurveyDate;

        public DateTime SurveyDate
        {
            get { return _SurveyDate; }
            set { _SurveyDate = value; }
        }

        private long _RecordFileID;

        public long RecordFileID
        {
            get { return _RecordFileID; }
            set { _RecordFileID = value; }
        }



    }
}
