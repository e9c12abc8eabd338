/*
 * Holds plain data records for service requests: a third-party repair application, delay notes,
 * worker hours, complaint handling, file counts, service images, materials, messages and two
 * transfer/sync payloads. Every member is a property over a private field with no validation, so
 * whatever a caller assigns is stored unchanged. Unset fields keep their type defaults: null for
 * strings, 0 for numbers and DateTime.MinValue for dates. ServiceThirdRepair, ServiceDelayList,
 * ServiceCotorList, ServiceImage, ServiceMaterial and ServiceMessage derive from NSEntityBase,
 * while the other four classes have no base type. The only computed member is
 * ServiceImage.ReceptionDateStr, which reads ReceptionDate, so that date should be set before the
 * string is read.
 */
using System;
using BelleRia.Base;

namespace ServiceLib.Entity
{
    /// <summary>
    /// Repair application that lists three parties side by side: a third party, a JF side and a YF
    /// side. Each has its own contract fields (ID, name, code), purveyor fields (ID, name, MdmCode)
    /// and amount fields. Nothing in the class links the three groups or checks that their values
    /// agree, so callers must keep them consistent.
    /// </summary>
    public class ServiceThirdRepair : NSEntityBase {
        private string applyGUID;

        public string ApplyGUID {
            get { return applyGUID; }
            set { applyGUID = value; }
        }
        /// <summary>
        /// BusinessID is an int here, while RequestDealComplaint and ServiceMaterial declare
        /// BusinessID as long. Copying from those classes into this one needs an explicit cast,
        /// which in an unchecked context truncates values above int.MaxValue.
        /// </summary>
        private int businessID;

        public int BusinessID {
            get { return businessID; }
            set { businessID = value; }
        }
        private string parcelCode;

        public string ParcelCode {
            get { return parcelCode; }
            set { parcelCode = value; }
        }
        private string parcelName;

        public string ParcelName {
            get { return parcelName; }
            set { parcelName = value; }
        }
        /// <summary>
        /// Contract IDs are strings while the purveyor IDs below are ints, so the two kinds of
        /// identifier cannot be compared or swapped without conversion.
        /// </summary>
        private string thirdContractID;

        public string ThirdContractID {
            get { return thirdContractID; }
            set { thirdContractID = value; }
        }
        private string thirdContractName;

        public string ThirdContractName {
            get { return thirdContractName; }
            set { thirdContractName = value; }
        }
        private string thirdContractCode;

        public string ThirdContractCode {
            get { return thirdContractCode; }
            set { thirdContractCode = value; }
        }
        private string jFContractID;

        public string JFContractID {
            get { return jFContractID; }
            set { jFContractID = value; }
        }
        private string jFContractName;

        public string JFContractName {
            get { return jFContractName; }
            set { jFContractName = value; }
        }
        private string jFContractCode;

        public string JFContractCode {
            get { return jFContractCode; }
            set { jFContractCode = value; }
        }
        private string yFContractID;

        public string YFContractID {
            get { return yFContractID; }
            set { yFContractID = value; }
        }
        private string yFContractName;

        public string YFContractName {
            get { return yFContractName; }
            set { yFContractName = value; }
        }
        private string yFContractCode;

        public string YFContractCode {
            get { return yFContractCode; }
            set { yFContractCode = value; }
        }
        private int thirdPurveyID;

        public int ThirdPurveyID {
            get { return thirdPurveyID; }
            set { thirdPurveyID = value; }
        }
        private string thirdPurveyName;

        public string ThirdPurveyName {
            get { return thirdPurveyName; }
            set { thirdPurveyName = value; }
        }
        private int jFPurveyID;

        public int JFPurveyID {
            get { return jFPurveyID; }
            set { jFPurveyID = value; }
        }
        private string jFPurveyName;

        public string JFPurveyName {
            get { return jFPurveyName; }
            set { jFPurveyName = value; }
        }
        private int yFPurveyID;

        public int YFPurveyID {
            get { return yFPurveyID; }
            set { yFPurveyID = value; }
        }
        private string yFPurveyName;

        public string YFPurveyName {
            get { return yFPurveyName; }
            set { yFPurveyName = value; }
        }
        /// <summary>
        /// The four amounts are independent decimals with no range check. Negative values and zero
        /// are accepted, and no check ties JFDutyAmount, YFDutyAmount or YFBreakAmount to
        /// ThirdApplyAmount.
        /// </summary>
        private decimal thirdApplyAmount;

        public decimal ThirdApplyAmount {
            get { return thirdApplyAmount; }
            set { thirdApplyAmount = value; }
        }
        private decimal jFDutyAmount;

        public decimal JFDutyAmount {
            get { return jFDutyAmount; }
            set { jFDutyAmount = value; }
        }
        private decimal yFDutyAmount;

        public decimal YFDutyAmount {
            get { return yFDutyAmount; }
            set { yFDutyAmount = value; }
        }
        private decimal yFBreakAmount;

        public decimal YFBreakAmount {
            get { return yFBreakAmount; }
            set { yFBreakAmount = value; }
        }
        private string thirdPurveyMdmCode;

        public string ThirdPurveyMdmCode {
            get { return thirdPurveyMdmCode; }
            set { thirdPurveyMdmCode = value; }
        }
        private string jFPurveyMdmCode;

        public string JFPurveyMdmCode {
            get { return jFPurveyMdmCode; }
            set { jFPurveyMdmCode = value; }
        }
        private string yFPurveyMdmCode;

        public string YFPurveyMdmCode {
            get { return yFPurveyMdmCode; }
            set { yFPurveyMdmCode = value; }
        }
        /// <summary>
        /// rType, dutyType and IsWarranty are plain ints rather than enums, so any integer is
        /// stored. Which values are meaningful is decided by the code that reads them, not here.
        /// </summary>
        private int _rType;

        public int rType {
            get { return _rType; }
            set { _rType = value; }
        }
        private int _dutyType;

        public int dutyType {
            get { return _dutyType; }
            set { _dutyType = value; }
        }
        private int isWarranty;

        public int IsWarranty {
            get { return isWarranty; }
            set { isWarranty = value; }
        }
        /// <summary>
        /// FileID is a long here but a string in ServiceFile, so moving an ID between the two needs
        /// parsing or formatting.
        /// </summary>
        private long fileID;

        public long FileID {
            get { return fileID; }
            set { fileID = value; }
        }
        private int applyUserID;

        public int ApplyUserID {
            get { return applyUserID; }
            set { applyUserID = value; }
        }
        private string applyUserName;

        public string ApplyUserName {
            get { return applyUserName; }
            set { applyUserName = value; }
        }
        /// <summary>
        /// ApplyDate is a DateTime struct, so an application that never sets it holds
        /// DateTime.MinValue rather than null. Callers that need to detect "not set" must test for
        /// that value.
        /// </summary>
        private DateTime applyDate;

        public DateTime ApplyDate {
            get { return applyDate; }
            set { applyDate = value; }
        }
        /// <summary>
        /// Until assigned, this holds the enum value whose underlying number is zero, whether or
        /// not ApplyStatusEnum names such a member.
        /// </summary>
        private ApplyStatusEnum applyStatus;

        public ApplyStatusEnum ApplyStatus {
            get { return applyStatus; }
            set { applyStatus = value; }
        }
        private string remarks;

        public string Remarks {
            get { return remarks; }
            set { remarks = value; }
        }
        private string bPMKEY;

        public string BPMKEY {
            get { return bPMKEY; }
            set { bPMKEY = value; }
        }
    }
    /// <summary>
    /// Delay note for a service. ServicesID is a string here, unlike the long ServicesID in
    /// ServiceMessage and the long ServiceID in ServiceCotorList, so joining these records needs a
    /// conversion.
    /// </summary>
    public class ServiceDelayList : NSEntityBase
    {
        private string _remark;

        public string remark
        {
            get { return _remark; }
            set { _remark = value; }
        }
        private string servicesID;

        public string ServicesID
        {
            get { return servicesID; }
            set { servicesID = value; }
        }
    }
    /// <summary>
    /// Links a user name to a number of work hours on one service, keyed by ServiceID as a long.
    /// </summary>
    public class ServiceCotorList : NSEntityBase
    {
        private string userName;

        public string UserName
        {
            get { return userName; }
            set { userName = value; }
        }
        /// <summary>
        /// WorkHours is decimal, so fractional hours such as 1.5 are kept exactly.
        /// ServiceImage.WorkHour is a string and needs parsing before it can be combined with this
        /// value.
        /// </summary>
        private decimal workHours;

        public decimal WorkHours
        {
            get { return workHours; }
            set { workHours = value; }
        }
        private long serviceID;

        public long ServiceID
        {
            get { return serviceID; }
            set { serviceID = value; }
        }
    }
    /// <summary>
    /// Request payload with no base class, carrying BusinessID and BackOrderUserID as longs and
    /// SpotCircs as free text. None of the three is validated or defaulted beyond its type default.
    /// </summary>
    public class RequestDealComplaint
    {
        private long businessID;

        public long BusinessID
        {
            get { return businessID; }
            set { businessID = value; }
        }
        private long backOrderUserID;

        public long BackOrderUserID
        {
            get { return backOrderUserID; }
            set { backOrderUserID = value; }
        }
        private string spotCircs;

        public string SpotCircs
        {
            get { return spotCircs; }
            set { spotCircs = value; }
        }
    }
    /// <summary>
    /// Pairs a file count with a file ID string. Nothing checks FileCount against FileID, so zero,
    /// negative or mismatched counts are stored as given.
    /// </summary>
    public class ServiceFile
    {
        private int fileCount;

        public int FileCount
        {
            get { return fileCount; }
            set { fileCount = value; }
        }

        private string fileID;

        public string FileID
        {
            get { return fileID; }
            set { fileID = value; }
        }
    }
    /// <summary>
    /// Flat view of one service joining location, contact, service type, handling text and two
    /// photo sets: PhotoAnnexID/PhotoURL/PhotoSavePath and DealPhoto/DealURL/DealSavePath.
    /// Everything is stored as strings except RowNumber, BussinesID and ReceptionDate. The class
    /// itself neither fetches nor checks any of the paths or URLs.
    /// </summary>
    public class ServiceImage : NSEntityBase
    {
        private int rowNumber;

        public int RowNumber
        {
            get { return rowNumber; }
            set { rowNumber = value; }
        }
        /// <summary>
        /// BussinesID is spelled as it stands, so code that binds by property name must use this
        /// spelling and not BusinessID.
        /// </summary>
        private long bussinesID;

        public long BussinesID
        {
            get { return bussinesID; }
            set { bussinesID = value; }
        }
        private string servicesID;

        public string ServicesID
        {
            get { return servicesID; }
            set { servicesID = value; }
        }
        private string precinctName;

        public string PrecinctName
        {
            get { return precinctName; }
            set { precinctName = value; }
        }
        private string contactAddress;

        public string ContactAddress
        {
            get { return contactAddress; }
            set { contactAddress = value; }
        }
        private string contactName;

        public string ContactName
        {
            get { return contactName; }
            set { contactName = value; }
        }
        private string serviceTypeName;

        public string ServiceTypeName
        {
            get { return serviceTypeName; }
            set { serviceTypeName = value; }
        }
        private string content;

        public string Content
        {
            get { return content; }
            set { content = value; }
        }
        private string backOrderUserName;

        public string BackOrderUserName
        {
            get { return backOrderUserName; }
            set { backOrderUserName = value; }
        }
        private string spotCircs;

        public string SpotCircs
        {
            get { return spotCircs; }
            set { spotCircs = value; }
        }
        private string workHour;

        public string WorkHour
        {
            get { return workHour; }
            set { workHour = value; }
        }
        /// <summary>
        /// Backing value for ReceptionDateStr. If left unset it is DateTime.MinValue, which the
        /// string property formats like any other date.
        /// </summary>
        private DateTime receptionDate;

        public DateTime ReceptionDate
        {
            get { return receptionDate; }
            set { receptionDate = value; }
        }
        /// <summary>
        /// Read-only and recomputed on every read from ReceptionDate, so it always reflects the
        /// current value and cannot be assigned.
        /// </summary>
        public string ReceptionDateStr
        {
            get {
                // Custom format with a 24-hour clock and no seconds. A time part of 14:05:59
                // yields "14:05", because the seconds are dropped rather than rounded. In a custom
                // format, ':' is the current culture's time separator, while '-' is copied
                // literally.
                return this.ReceptionDate.ToString("yyyy-MM-dd HH:mm");
            }
        }

        private string photoAnnexID;

        public string PhotoAnnexID
        {
            get { return photoAnnexID; }
            set { photoAnnexID = value; }
        }
        private string photoURL;

        public string PhotoURL
        {
            get { return photoURL; }
            set { photoURL = value; }
        }
        private string photoSavePath;

        public string PhotoSavePath
        {
            get { return photoSavePath; }
            set { photoSavePath = value; }
        }
        private string dealPhoto;

        public string DealPhoto
        {
            get { return dealPhoto; }
            set { dealPhoto = value; }
        }
        private string dealURL;

        public string DealURL
        {
            get { return dealURL; }
            set { dealURL = value; }
        }
        private string dealSavePath;

        public string DealSavePath
        {
            get { return dealSavePath; }
            set { dealSavePath = value; }
        }
        private string materiel;

        public string Materiel
        {
            get { return materiel; }
            set { materiel = value; }
        }
    }
    /// <summary>
    /// Associates a business, by long BusinessID, with a free-text ConMaterial value; no format is
    /// imposed on the text.
    /// </summary>
    public class ServiceMaterial : NSEntityBase
    {
        private long businessID;

        public long BusinessID
        {
            get { return businessID; }
            set { businessID = value; }
        }
        private string conMaterial;

        public string ConMaterial
        {
            get { return conMaterial; }
            set { conMaterial = value; }
        }
    }
    /// <summary>
    /// Message attached to a service, with ServicesID as a long. The sender is held both as a
    /// MessageUserId string and a MessageUserName, and UserName is a separate field.
    /// </summary>
    public class ServiceMessage : NSEntityBase
    {
        private long servicesID;

        public long ServicesID
        {
            get { return servicesID; }
            set { servicesID = value; }
        }
        private string messageUserId;

        public string MessageUserId
        {
            get { return messageUserId; }
            set { messageUserId = value; }
        }
        private string reason;

        public string Reason
        {
            get { return reason; }
            set { reason = value; }
        }
        private string messageUserName;

        public string MessageUserName
        {
            get { return messageUserName; }
            set { messageUserName = value; }
        }
        private string userName;

        public string UserName
        {
            get { return userName; }
            set { userName = value; }
        }
        /// <summary>
        /// CreateTime is kept as a string, not a DateTime, so no parsing or format check happens
        /// here and any ordering by it is text ordering.
        /// </summary>
        private string createTime;

        public string CreateTime
        {
            get { return createTime; }
            set { createTime = value; }
        }
    }

    /// <summary>
    /// Small payload without a base class: an int ID, a Reason text and an int UserID, all stored
    /// as given.
    /// </summary>
    public class SR_Service_TransferLS_APP
    {
        private int iD;

        public int ID
        {
            get { return iD; }
            set { iD = value; }
        }
        private string reason;

        public string Reason
        {
            get { return reason; }
            set { reason = value; }
        }
        private int userID;

        public int UserID
        {
            get { return userID; }
            set { userID = value; }
        }
    }
    /// <summary>
    /// Flat payload whose property names are lower camel case, matching their fields minus the
    /// leading underscore, with WorkCode as the one exception. All time values (acceptTime,
    /// disposeDeadline, flowTime, reportTime) are strings, so their format is whatever the caller
    /// writes.
    /// </summary>
    public class SR_Service_SyncInfoToLS
    {
        private string _acceptName;

        public string acceptName
        {
            get { return _acceptName; }
            set { _acceptName = value; }
        }
        private string _acceptTime;

        public string acceptTime
        {
            get { return _acceptTime; }
            set { _acceptTime = value; }
        }
        private string _appUDID;

        public string appUDID
        {
            get { return _appUDID; }
            set { _appUDID = value; }
        }
        /// <summary>
        /// area, isVisible, scope, workType and workSource are ints with no range check. isVisible
        /// is an int rather than a bool, so values other than 0 and 1 are stored too.
        /// </summary>
        private int _area;

        public int area
        {
            get { return _area; }
            set { _area = value; }
        }
        private string _content;

        public string content
        {
            get { return _content; }
            set { _content = value; }
        }
        private string _disposeDeadline;

        public string disposeDeadline
        {
            get { return _disposeDeadline; }
            set { _disposeDeadline = value; }
        }
        private string _emergencyLevel;

        public string emergencyLevel
        {
            get { return _emergencyLevel; }
            set { _emergencyLevel = value; }
        }
        private string _outUserId;

        public string outUserId
        {
            get { return _outUserId; }
            set { _outUserId = value; }
        }
        private string _flowPeople;

        public string flowPeople
        {
            get { return _flowPeople; }
            set { _flowPeople = value; }
        }
        private string _flowTime;

        public string flowTime
        {
            get { return _flowTime; }
            set { _flowTime = value; }
        }
        private int _isVisible;

        public int isVisible
        {
            get { return _isVisible; }
            set { _isVisible = value; }
        }
        /// <summary>
        /// linkmanMobile and reportMobile are strings, so leading zeros and symbols are kept and no
        /// number format is enforced.
        /// </summary>
        private string _linkmanMobile;

        public string linkmanMobile
        {
            get { return _linkmanMobile; }
            set { _linkmanMobile = value; }
        }
        private string _linkmanName;

        public string linkmanName
        {
            get { return _linkmanName; }
            set { _linkmanName = value; }
        }
        private string _location;

        public string location
        {
            get { return _location; }
            set { _location = value; }
        }
        private string _operationRecord;

        public string operationRecord
        {
            get { return _operationRecord; }
            set { _operationRecord = value; }
        }
        private string _operationType;

        public string operationType
        {
            get { return _operationType; }
            set { _operationType = value; }
        }
        private string _outWorkId;

        public string outWorkId
        {
            get { return _outWorkId; }
            set { _outWorkId = value; }
        }
        /// <summary>
        /// Unlike its neighbours, WorkCode uses a field without a leading underscore and a
        /// capitalised property name, so any name-based mapping sees it as "WorkCode".
        /// </summary>
        private string workCode;

        public string WorkCode
        {
            get { return workCode; }
            set { workCode = value; }
        }
        private string _picture;

        public string picture
        {
            get { return _picture; }
            set { _picture = value; }
        }
        private string _processor;

        public string processor
        {
            get { return _processor; }
            set { _processor = value; }
        }
        private string _projectCode;

        public string projectCode
        {
            get { return _projectCode; }
            set { _projectCode = value; }
        }
        private string _realEstateCode;

        public string realEstateCode
        {
            get { return _realEstateCode; }
            set { _realEstateCode = value; }
        }
        private string _recordState;

        public string recordState
        {
            get { return _recordState; }
            set { _recordState = value; }
        }
        private string _reportMobile;

        public string reportMobile
        {
            get { return _reportMobile; }
            set { _reportMobile = value; }
        }
        private string _reportName;

        public string reportName
        {
            get { return _reportName; }
            set { _reportName = value; }
        }
        private string _reportTime;

        public string reportTime
        {
            get { return _reportTime; }
            set { _reportTime = value; }
        }
        private string _requestSource;

        public string requestSource
        {
            get { return _requestSource; }
            set { _requestSource = value; }
        }
        private int _scope;

        public int scope
        {
            get { return _scope; }
            set { _scope = value; }
        }
        private int _workType;

        public int workType
        {
            get { return _workType; }
            set { _workType = value; }
        }
        private string _problemName;

        public string problemName
        {
            get { return _problemName; }
            set { _problemName = value; }
        }
        private string _problemContent;

        public string problemContent
        {
            get { return _problemContent; }
            set { _problemContent = value; }
        }
        private string _supplement;

        public string supplement
        {
            get { return _supplement; }
            set { _supplement = value; }
        }
        private int _workSource;

        public int workSource
        {
            get { return _workSource; }
            set { _workSource = value; }
        }
    }
}
