/*
 * Holds one record of many related text values in a mutable object. Every property is a string
 * with its own private field, and its getter and setter pass the value through unchanged. No
 * member validates, trims, parses or converts anything, so numbers, dates and flag-like values are
 * kept exactly as assigned, and any meaning is left to the code that reads them. Properties are
 * independent: setting one never changes another, and they can be assigned in any order.
 */
namespace WyglClass.House
{
    /// <summary>
    /// The class derives only from object and overrides nothing. Equals therefore compares
    /// references, so two instances holding identical values are still unequal, and GetHashCode
    /// gives no value-based key for dictionaries or sets.
    /// </summary>
    public class HouseSyncEntity
    {
        /// <summary>
        /// The constructor assigns nothing, so every field starts as null, not as an empty string.
        /// Reading a member of an unassigned property, such as RowNumber.Length on a fresh
        /// instance, throws NullReferenceException.
        /// </summary>
        public HouseSyncEntity() { }

        /// <summary>
        /// RowNumber is text, so ordering by it follows string rules: under ordinal comparison "10"
        /// sorts before "9" because '1' is less than '9'.
        /// </summary>
        private string rowNumber;
        public string RowNumber
        {
            get { return rowNumber; }
            set { rowNumber = value; }
        }
        private string departmentname;
        public string Departmentname
        {
            get { return departmentname; }
            set { departmentname = value; }
        }
        private string ancestorname;
        public string Ancestorname
        {
            get { return ancestorname; }
            set { ancestorname = value; }
        }
        private string houseShortName;
        public string HouseShortName
        {
            get { return houseShortName; }
            set { houseShortName = value; }
        }
        /// <summary>
        /// Each id here and below (Precinctid, Blockingid, Buildingid) sits beside a matching name
        /// property, but nothing links the pair. An id can change while its name keeps an older
        /// value, and either one may be null on its own.
        /// </summary>
        private string precinctid;
        public string Precinctid
        {
            get { return precinctid; }
            set { precinctid = value; }
        }
        private string precinctname;
        public string Precinctname
        {
            get { return precinctname; }
            set { precinctname = value; }
        }
        private string blockingid;
        public string Blockingid
        {
            get { return blockingid; }
            set { blockingid = value; }
        }
        private string blockingname;
        public string Blockingname
        {
            get { return blockingname; }
            set { blockingname = value; }
        }
        private string buildingid;
        public string Buildingid
        {
            get { return buildingid; }
            set { buildingid = value; }
        }
        private string buildingname;
        public string Buildingname
        {
            get { return buildingname; }
            set { buildingname = value; }
        }
        /// <summary>
        /// Unit and Unitname are also stored separately, with no check that they describe the same
        /// unit.
        /// </summary>
        private string unit;
        public string Unit
        {
            get { return unit; }
            set { unit = value; }
        }
        private string unitname;
        public string Unitname
        {
            get { return unitname; }
            set { unitname = value; }
        }
        /// <summary>
        /// Floor and Room keep their text form, so "03" keeps its leading zero and compares unequal
        /// to "3".
        /// </summary>
        private string floor;
        public string Floor
        {
            get { return floor; }
            set { floor = value; }
        }
        private string room;
        public string Room
        {
            get { return room; }
            set { room = value; }
        }
        /// <summary>
        /// VillaRoom and StorageRoom are separate from Room. Setting one clears none of the others,
        /// so an instance can hold values in all three at once.
        /// </summary>
        private string villaRoom;
        public string VillaRoom
        {
            get { return villaRoom; }
            set { villaRoom = value; }
        }
        private string storageRoom;
        public string StorageRoom
        {
            get { return storageRoom; }
            set { storageRoom = value; }
        }
        /// <summary>
        /// CarbarnID through CarPositionID are plain strings. CarPositionID has no matching name
        /// property, unlike the carbarn and car area pairs.
        /// </summary>
        private string carbarnID;
        public string CarbarnID
        {
            get { return carbarnID; }
            set { carbarnID = value; }
        }
        private string carbarnName;
        public string CarbarnName
        {
            get { return carbarnName; }
            set { carbarnName = value; }
        }
        private string carAreaID;
        public string CarAreaID
        {
            get { return carAreaID; }
            set { carAreaID = value; }
        }
        private string carAreaName;
        public string CarAreaName
        {
            get { return carAreaName; }
            set { carAreaName = value; }
        }
        private string carPositionID;
        public string CarPositionID
        {
            get { return carPositionID; }
            set { carPositionID = value; }
        }
        /// <summary>
        /// RoomArea, ChargeAreaSecondStr and FloorSpace hold numbers as text, so any arithmetic
        /// needs a parse first. decimal.Parse on an empty string throws FormatException, and on
        /// null it throws ArgumentNullException. The decimal separator it accepts follows the
        /// current culture.
        /// </summary>
        private string roomArea;
        public string RoomArea
        {
            get { return roomArea; }
            set { roomArea = value; }
        }
        private string chargeAreaSecondStr;
        public string ChargeAreaSecondStr
        {
            get { return chargeAreaSecondStr; }
            set { chargeAreaSecondStr = value; }
        }
        private string floorSpace;
        public string FloorSpace
        {
            get { return floorSpace; }
            set { floorSpace = value; }
        }
        /// <summary>
        /// RoomPattern is free text, and no set of allowed values is enforced here.
        /// </summary>
        private string roomPattern;
        public string RoomPattern
        {
            get { return roomPattern; }
            set { roomPattern = value; }
        }
        /// <summary>
        /// IsMainHouse is a string, not a bool, so it accepts any text. Which values count as true
        /// is decided only by whatever reads it.
        /// </summary>
        private string isMainHouse;
        public string IsMainHouse
        {
            get { return isMainHouse; }
            set { isMainHouse = value; }
        }
        /// <summary>
        /// GardenArea and BuildingArea share the area properties' parsing rules: text in, with null
        /// or empty text failing any numeric parse.
        /// </summary>
        private string gardenArea;
        public string GardenArea
        {
            get { return gardenArea; }
            set { gardenArea = value; }
        }
        private string buildingArea;
        public string BuildingArea
        {
            get { return buildingArea; }
            set { buildingArea = value; }
        }
        /// <summary>
        /// CustomerName is kept apart from IndividualCustomerName and CompanyCustomerName further
        /// down. None of the three is derived from the others.
        /// </summary>
        private string customerName;
        public string CustomerName
        {
            get { return customerName; }
            set { customerName = value; }
        }
        /// <summary>
        /// CardID, OwnerIcCard and CardTypeID are stored independently, and no check ties a card
        /// value to its type.
        /// </summary>
        private string cardID;
        public string CardID
        {
            get { return cardID; }
            set { cardID = value; }
        }
        private string ownerIcCard;
        public string OwnerIcCard
        {
            get { return ownerIcCard; }
            set { ownerIcCard = value; }
        }
        private string cardTypeID;
        public string CardTypeID
        {
            get { return cardTypeID; }
            set { cardTypeID = value; }
        }
        /// <summary>
        /// Gender is free text with no fixed codes.
        /// </summary>
        private string gender;
        public string Gender
        {
            get { return gender; }
            set { gender = value; }
        }
        /// <summary>
        /// Phone properties keep spaces, dashes and leading zeros exactly as set, so two spellings
        /// of one number compare unequal.
        /// </summary>
        private string mobilePhone;
        public string MobilePhone
        {
            get { return mobilePhone; }
            set { mobilePhone = value; }
        }
        private string businessPhone;
        public string BusinessPhone
        {
            get { return businessPhone; }
            set { businessPhone = value; }
        }
        private string homePhone;
        public string HomePhone
        {
            get { return homePhone; }
            set { homePhone = value; }
        }
        /// <summary>
        /// HurryName and HurryPhone form a pair that is stored without any cross-check.
        /// </summary>
        private string hurryName;
        public string HurryName
        {
            get { return hurryName; }
            set { hurryName = value; }
        }
        private string hurryPhone;
        public string HurryPhone
        {
            get { return hurryPhone; }
            set { hurryPhone = value; }
        }
        /// <summary>
        /// Address and PostCode are separate from MailAddress and LinkPostCode below. Assigning one
        /// pair never fills the other.
        /// </summary>
        private string address;
        public string Address
        {
            get { return address; }
            set { address = value; }
        }
        private string postCode;
        public string PostCode
        {
            get { return postCode; }
            set { postCode = value; }
        }
        private string education;
        public string Education
        {
            get { return education; }
            set { education = value; }
        }
        private string workPlace;
        public string WorkPlace
        {
            get { return workPlace; }
            set { workPlace = value; }
        }
        /// <summary>
        /// EMail has no format check, so any string, including an empty one, is kept.
        /// </summary>
        private string eMail;
        public string EMail
        {
            get { return eMail; }
            set { eMail = value; }
        }
        private string hobby;
        public string Hobby
        {
            get { return hobby; }
            set { hobby = value; }
        }
        /// <summary>
        /// CustomerType is text, so no set of allowed values is enforced.
        /// </summary>
        private string customerType;
        public string CustomerType
        {
            get { return customerType; }
            set { customerType = value; }
        }
        private string bankName;
        public string BankName
        {
            get { return bankName; }
            set { bankName = value; }
        }
        /// <summary>
        /// Keeping BankCardNumber as a string preserves leading zeros and allows lengths beyond the
        /// range of long.
        /// </summary>
        private string bankCardNumber;
        public string BankCardNumber
        {
            get { return bankCardNumber; }
            set { bankCardNumber = value; }
        }
        /// <summary>
        /// CompanyName through LinkFax are stored independently of the individual-customer
        /// properties. An instance may carry both kinds of values at once.
        /// </summary>
        private string companyName;
        public string CompanyName
        {
            get { return companyName; }
            set { companyName = value; }
        }
        private string artificialPerson;
        public string ArtificialPerson
        {
            get { return artificialPerson; }
            set { artificialPerson = value; }
        }
        private string linkMan;
        public string LinkMan
        {
            get { return linkMan; }
            set { linkMan = value; }
        }
        private string linkPhone;
        public string LinkPhone
        {
            get { return linkPhone; }
            set { linkPhone = value; }
        }
        private string linkFax;
        public string LinkFax
        {
            get { return linkFax; }
            set { linkFax = value; }
        }
        private string mailAddress;
        public string MailAddress
        {
            get { return mailAddress; }
            set { mailAddress = value; }
        }
        private string linkPostCode;
        public string LinkPostCode
        {
            get { return linkPostCode; }
            set { linkPostCode = value; }
        }
        /// <summary>
        /// ContractID and LicenseID are plain strings, with no uniqueness or format rule.
        /// </summary>
        private string contractID;
        public string ContractID
        {
            get { return contractID; }
            set { contractID = value; }
        }
        private string licenseID;
        public string LicenseID
        {
            get { return licenseID; }
            set { licenseID = value; }
        }
        /// <summary>
        /// Every date property is a string with no enforced layout. Ordering two of them as text is
        /// correct only when both use a zero-padded year-month-day form: with unpadded months, "9"
        /// sorts after "10" because '9' is greater than '1'.
        /// </summary>
        private string contractDate;
        public string ContractDate
        {
            get { return contractDate; }
            set { contractDate = value; }
        }
        /// <summary>
        /// Nothing checks that FromDate comes before ToDate, or that either one is filled.
        /// </summary>
        private string fromDate;
        public string FromDate
        {
            get { return fromDate; }
            set { fromDate = value; }
        }
        private string toDate;
        public string ToDate
        {
            get { return toDate; }
            set { toDate = value; }
        }
        private string deliverDate;
        public string DeliverDate
        {
            get { return deliverDate; }
            set { deliverDate = value; }
        }
        /// <summary>
        /// GetHouseDate is not derived from IsGetHouse further down. Either can be set without the
        /// other.
        /// </summary>
        private string getHouseDate;
        public string GetHouseDate
        {
            get { return getHouseDate; }
            set { getHouseDate = value; }
        }
        private string moveInDate;
        public string MoveInDate
        {
            get { return moveInDate; }
            set { moveInDate = value; }
        }
        /// <summary>
        /// NotifyID is independent of every date property.
        /// </summary>
        private string notifyID;
        public string NotifyID
        {
            get { return notifyID; }
            set { notifyID = value; }
        }
        private string residentDate;
        public string ResidentDate
        {
            get { return residentDate; }
            set { residentDate = value; }
        }
        private string fitmentApplyDate;
        public string FitmentApplyDate
        {
            get { return fitmentApplyDate; }
            set { fitmentApplyDate = value; }
        }
        private string fitmentEndDate;
        public string FitmentEndDate
        {
            get { return fitmentEndDate; }
            set { fitmentEndDate = value; }
        }
        /// <summary>
        /// FitmentState, like FitmentType at the end, holds whatever text is assigned.
        /// </summary>
        private string fitmentState;
        public string FitmentState
        {
            get { return fitmentState; }
            set { fitmentState = value; }
        }
        /// <summary>
        /// IndividualCustomerName and CompanyCustomerName can both be set at once. The class never
        /// clears one when the other is set.
        /// </summary>
        private string individualCustomerName;
        public string IndividualCustomerName
        {
            get { return individualCustomerName; }
            set { individualCustomerName = value; }
        }
        private string companyCustomerName;
        public string CompanyCustomerName
        {
            get { return companyCustomerName; }
            set { companyCustomerName = value; }
        }
        /// <summary>
        /// LinkMobilePhone exists alongside LinkPhone, and neither falls back to the other when
        /// empty.
        /// </summary>
        private string linkMobilePhone;
        public string LinkMobilePhone
        {
            get { return linkMobilePhone; }
            set { linkMobilePhone = value; }
        }
        private string checkDate;
        public string CheckDate
        {
            get { return checkDate; }
            set { checkDate = value; }
        }
        /// <summary>
        /// HouseType and HouseKind are two distinct properties, with no relation enforced between
        /// them.
        /// </summary>
        private string houseType;
        public string HouseType
        {
            get { return houseType; }
            set { houseType = value; }
        }
        private string paymentDate;
        public string PaymentDate
        {
            get { return paymentDate; }
            set { paymentDate = value; }
        }
        /// <summary>
        /// StatsArea and ApportionArea are further numeric values held as text, so they need
        /// parsing before any sum or comparison.
        /// </summary>
        private string statsArea;
        public string StatsArea
        {
            get { return statsArea; }
            set { statsArea = value; }
        }
        private string apportionArea;
        public string ApportionArea
        {
            get { return apportionArea; }
            set { apportionArea = value; }
        }
        private string houseKind;
        public string HouseKind
        {
            get { return houseKind; }
            set { houseKind = value; }
        }
        /// <summary>
        /// IsGetHouse is another text flag like IsMainHouse, so any string is accepted.
        /// </summary>
        private string isGetHouse;
        public string IsGetHouse
        {
            get { return isGetHouse; }
            set { isGetHouse = value; }
        }
        /// <summary>
        /// FitmentType, the last property, follows the same rule as the rest: stored and returned
        /// unchanged, and null until assigned.
        /// </summary>
        private string fitmentType;
        public string FitmentType
        {
            get { return fitmentType; }
            set { fitmentType = value; }
        }
    }
}
