/*
 * Holds one stage row's values for FitmentStage to bind and fill. It adds two values that
 * FitmentStage's inserts and updates never write: HouseName, filled from the joined precinct name,
 * and CycleTypeName, a label computed from CycleType.
 */
using System;
namespace WyglClass.Tenement
{
    public class FitmentStageEntity
    {
        #region Model
        private long _ID;
        private long _PrecinctID;
        private string _ItemName;
        private int _OrderID;
        private int _CycleType;
        private DateTime _CreateDate;
        private int _CreateUserID;

        public FitmentStageEntity()
        {
        }
        /// <summary>
        /// Sets every stored column, but HouseName stays null until ConvertEntity assigns it.
        /// </summary>
        public FitmentStageEntity(long iD,long precinctID,string itemName,int orderID,int cycleType,DateTime createDate,int createUserID)
        {
            this._ID=iD;
            this._PrecinctID=precinctID;
            this._ItemName=itemName;
            this._OrderID=orderID;
            this._CycleType=cycleType;
            this._CreateDate=createDate;
            this._CreateUserID=createUserID;
        }

        public long ID
        {
            set{ _ID=value;}
            get{return _ID;}
        }
        public long PrecinctID
        {
            set{ _PrecinctID=value;}
            get{return _PrecinctID;}
        }
        public string ItemName
        {
            set{ _ItemName=value;}
            get{return _ItemName;}
        }
        public int OrderID
        {
            set{ _OrderID=value;}
            get{return _OrderID;}
        }
        public int CycleType
        {
            set{ _CycleType=value;}
            get{return _CycleType;}
        }
        public DateTime CreateDate
        {
            set{ _CreateDate=value;}
            get{return _CreateDate;}
        }
        public int CreateUserID
        {
            set{ _CreateUserID=value;}
            get{return _CreateUserID;}
        }
        /// <summary>
        /// Backing field for HouseName, which is only read back from queries and never written by
        /// FitmentStage's Insert or Update.
        /// </summary>
        string xy;
        public string HouseName { get => xy; set => xy = value; }
        public string CycleTypeName
        {
            get
            {
                string result = string.Empty;
                // Codes 1 to 8 map to short period labels, e.g. 5 gives "月". Code 0 and any other
                // value give an empty string, unlike GetCycleType, which returns "其它" for those.
                switch (this.CycleType)
                {
                    case 1:
                        result = "日";
                        break;
                    case 2:
                        result = "周";
                        break;
                    case 3:
                        result = "双周";
                        break;
                    case 4:
                        result = "半月";
                        break;
                    case 5:
                        result = "月";
                        break;
                    case 6:
                        result = "季";
                        break;
                    case 7:
                        result = "半年";
                        break;
                    case 8:
                        result = "年";
                        break;
                    default:
                        result = "";
                        break;
                }
                return result;
            }
        }
        #endregion Model
    }
}
