/*
 * Holds the result of a meter reading sync as three plain classes with no logic. MeterSyncEntity
 * carries a message string, a status string and one MeterSyncDataList. That list carries paging
 * values and a list of MeterSyncDataItem rows, and each row carries one meter's fields. Every
 * property only stores into and returns its private backing field, so nothing is validated,
 * converted or defaulted. Reference-typed members stay null until assigned, and int members read
 * as 0 until assigned. Code that walks from the entity to data and then to resultList must check
 * each step for null.
 */
using System;
using System.Collections.Generic;

namespace WyglClass.Charge.Entity
{
    /// <summary>
    /// 抄表数据同步
    /// </summary>
    public class MeterSyncEntity
    {
        private string msgField;

        /// <summary>
        /// Status is kept as a string, so testing it means comparing text, not a number or bool.
        /// </summary>
        private string statusField;

        /// <summary>
        /// Stays null unless set, so reading data.resultList on an entity without a payload throws
        /// NullReferenceException.
        /// </summary>
        private MeterSyncDataList dataField;

        public string msg
        {
            get
            {
                return this.msgField;
            }
            set
            {
                this.msgField = value;
            }
        }

        public string status
        {
            get
            {
                return this.statusField;
            }
            set
            {
                this.statusField = value;
            }
        }

        public MeterSyncDataList data
        {
            get
            {
                return this.dataField;
            }
            set
            {
                this.dataField = value;
            }
        }
    }


    /// <summary>
    /// Paging envelope around the rows. It does no paging itself and never recomputes its values
    /// from resultList, so they agree with the list only if whoever sets them keeps them in step.
    /// </summary>
    public class MeterSyncDataList
    {
        private string colNameField;

        /// <summary>
        /// curPage and maxPage are strings while nextPage and previousPage are ints. Comparing the
        /// current page with its neighbours therefore needs a parse, for example int.Parse("3")
        /// before checking it against nextPage 4.
        /// </summary>
        private string curPageField;

        private string maxPageField;

        /// <summary>
        /// maxRow and row are ints that read as 0 when never set, which cannot be told apart from a
        /// real zero.
        /// </summary>
        private int maxRowField;

        private int nextPageField;

        private int previousPageField;

        /// <summary>
        /// Not initialised here, so it is null rather than empty until assigned; iterate only after
        /// a null check.
        /// </summary>
        private List<MeterSyncDataItem> resultListField;

        private int rowField;

        public string colName
        {
            get
            {
                return this.colNameField;
            }
            set
            {
                this.colNameField = value;
            }
        }

        public string curPage
        {
            get
            {
                return this.curPageField;
            }
            set
            {
                this.curPageField = value;
            }
        }

        public string maxPage
        {
            get
            {
                return this.maxPageField;
            }
            set
            {
                this.maxPageField = value;
            }
        }

        public int maxRow
        {
            get
            {
                return this.maxRowField;
            }
            set
            {
                this.maxRowField = value;
            }
        }

        public int nextPage
        {
            get
            {
                return this.nextPageField;
            }
            set
            {
                this.nextPageField = value;
            }
        }

        public int previousPage
        {
            get
            {
                return this.previousPageField;
            }
            set
            {
                this.previousPageField = value;
            }
        }

        /// <summary>
        /// Returns the same list instance that was set, so changes made through the getter are seen
        /// by every holder of that list.
        /// </summary>
        public List<MeterSyncDataItem> resultList
        {
            get
            {
                return this.resultListField;
            }
            set
            {
                this.resultListField = value;
            }
        }

        public int row
        {
            get
            {
                return this.rowField;
            }
            set
            {
                this.rowField = value;
            }
        }
    }

    /// <summary>
    /// One meter row. Every member is a string except initialReading, so codes and numbers keep
    /// their exact text, and any arithmetic needs parsing first.
    /// </summary>
    public class MeterSyncDataItem
    {

        private string associatedHouseIdField;

        private string associatedOneHouseField;

        private string chargeIdField;

        /// <summary>
        /// Nullable, so an absent reading stays null and is distinguishable from a reading of 0;
        /// read .Value only after HasValue is true.
        /// </summary>
        private Nullable<decimal> initialReadingField;

        private string meterCategoryField;

        private string meterCodeField;

        private string meterNameField;

        private string meterNumberField;

        private string meterTypeField;

        private string oldMeterCodeField;

        /// <summary>
        /// Unlike initialReading, this reading is held as text, for example "12.5", and must go
        /// through decimal.Parse before it can be compared with initialReading.
        /// </summary>
        private string oldMeterReadingField;

        private string oldMeterNumberField;

        private string statusField;

        private string rateField;

        private string backhaulField;

        private string mainMeterCodeField;

        private string backupMeterCodeField;

        /// <summary>
        /// DbId is the only member name here that starts with a capital letter, so code that
        /// matches these names case-sensitively sees DbId, not dbId.
        /// </summary>
        private string DbIdField;

        public string associatedHouseId
        {
            get
            {
                return this.associatedHouseIdField;
            }
            set
            {
                this.associatedHouseIdField = value;
            }
        }

        public string associatedOneHouse
        {
            get
            {
                return this.associatedOneHouseField;
            }
            set
            {
                this.associatedOneHouseField = value;
            }
        }

        public string chargeId
        {
            get
            {
                return this.chargeIdField;
            }
            set
            {
                this.chargeIdField = value;
            }
        }

        /// <summary>
        /// The getter and setter pass the nullable value through unchanged, so assigning null
        /// clears a previous reading.
        /// </summary>
        public Nullable<decimal> initialReading
        {
            get
            {
                return this.initialReadingField;
            }
            set
            {
                this.initialReadingField = value;
            }
        }

        public string meterCategory
        {
            get
            {
                return this.meterCategoryField;
            }
            set
            {
                this.meterCategoryField = value;
            }
        }

        public string meterCode
        {
            get
            {
                return this.meterCodeField;
            }
            set
            {
                this.meterCodeField = value;
            }
        }

        public string meterName
        {
            get
            {
                return this.meterNameField;
            }
            set
            {
                this.meterNameField = value;
            }
        }

        public string meterNumber
        {
            get
            {
                return this.meterNumberField;
            }
            set
            {
                this.meterNumberField = value;
            }
        }

        public string meterType
        {
            get
            {
                return this.meterTypeField;
            }
            set
            {
                this.meterTypeField = value;
            }
        }

        public string oldMeterCode
        {
            get
            {
                return this.oldMeterCodeField;
            }
            set
            {
                this.oldMeterCodeField = value;
            }
        }

        /// <summary>
        /// The getter returns the stored text as is, with no trimming, so leading spaces or an
        /// empty string survive a round trip.
        /// </summary>
        public string oldMeterReading
        {
            get
            {
                return this.oldMeterReadingField;
            }
            set
            {
                this.oldMeterReadingField = value;
            }
        }

        public string oldMeterNumber
        {
            get
            {
                return this.oldMeterNumberField;
            }
            set
            {
                this.oldMeterNumberField = value;
            }
        }

        public string status
        {
            get
            {
                return this.statusField;
            }
            set
            {
                this.statusField = value;
            }
        }

        public string rate
        {
            get
            {
                return this.rateField;
            }
            set
            {
                this.rateField = value;
            }
        }

        public string backhaul
        {
            get
            {
                return this.backhaulField;
            }
            set
            {
                this.backhaulField = value;
            }
        }

        public string mainMeterCode
        {
            get
            {
                return this.mainMeterCodeField;
            }
            set
            {
                this.mainMeterCodeField = value;
            }
        }

        public string backupMeterCode
        {
            get
            {
                return this.backupMeterCodeField;
            }
            set
            {
                this.backupMeterCodeField = value;
            }
        }

        public string DbId
        {
            get
            {
                return this.DbIdField;
            }
            set
            {
                this.DbIdField = value;
            }
        }
    }
}
