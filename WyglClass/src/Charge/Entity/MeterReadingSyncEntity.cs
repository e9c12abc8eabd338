/*
 * Models a paged reply of meter readings. MeterReadingSyncEntity wraps msg and status around one
 * data page, MeterReadingSyncDataList holds the paging values and resultList, and each
 * MeterReadingSyncDataItem is one reading.
 */
using System.Collections.Generic;

namespace WyglClass.Charge.Entity
{
    public class MeterReadingSyncEntity
    {
        public string msg { get; set; }
        public string status { get; set; }
        public MeterReadingSyncDataList data { get; set; }
    }

    public class MeterReadingSyncDataList
    {
        public string colName { get; set; }

        /// <summary>
        /// curPage and maxPage are strings, while maxRow, nextPage, previousPage and row are ints,
        /// so page numbers must be parsed before they can be compared.
        /// </summary>
        public string curPage { get; set; }

        public string maxPage { get; set; }

        public int maxRow { get; set; }

        public int nextPage { get; set; }

        public int previousPage { get; set; }

        /// <summary>
        /// This stays null unless it is assigned, so code that loops over it must check it first.
        /// </summary>
        public List<MeterReadingSyncDataItem> resultList { get; set; }

        public int row { get; set; }

    }

    public class MeterReadingSyncDataItem
    {
        public string currentDosage { get; set; }
        /// <summary>
        /// Readings and dosage are strings. currentDosage is carried as given and is never computed
        /// here from currentReading and priorReading.
        /// </summary>
        public string currentReading { get; set; }
        public string meterCode { get; set; }
        public string priorReading { get; set; }
        public string readingDate { get; set; }
        public string readingUser { get; set; }
        public string remark { get; set; }
        public string associatedHouseId { get; set; }
        public string associatedOneHouse { get; set; }
        public string DbId { get; set; }
        public string readingId { get; set; }
    }

}
