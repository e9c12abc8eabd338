/*
 * Holds one style's counts for three periods and derives display figures from them. PeriodCent
 * gives PeriodNumber's share of the sum of PeriodNumber, LastPeriodNumber and LastestPeriodNumber.
 * MoM gives the percentage change of PeriodNumber against LastPeriodNumber. Changes classifies
 * that change as flat, up or down.
 */
using System;
using BelleRia.Base;
namespace ServiceLib.Entity{
	/// <summary>
	/// 实体类 ServiceWorkLoadGridByStyleID
	/// 类名:ServiceWorkLoadGridByStyleID
	/// </summary>
	public class ServiceWorkLoadGridByStyleID:NSEntityBase{
		#region Model
		private int _styleid;
		private string _stylename;
		private long _periodnumber;

        public int StyleID
        {
            get { return _styleid; }
            set { _styleid = value; }
        }
        public string StyleName
        {
            get { return _stylename; }
            set { _stylename = value; }
        }
        public long PeriodNumber
        {
            get { return _periodnumber; }
            set { _periodnumber = value; }
        }

        private long _lastperiodnumber;
        public long LastPeriodNumber
        {
            get { return _lastperiodnumber; }
            set { _lastperiodnumber = value; }
        }
        private long _lastestperiodnumber;
        public long LastestPeriodNumber
        {
            get { return _lastestperiodnumber; }
            set { _lastestperiodnumber = value; }
        }
        public string PeriodCent
        {
            get
            {
                // The decimal literal 100m keeps the fraction until rounding; 1, 1 and 1 gives
                // "33.33%". A zero total of all three periods throws DivideByZeroException.
                return Math.Round(PublicFuction.CNullToDec(PeriodNumber * 100m / (PeriodNumber + LastPeriodNumber + LastestPeriodNumber)), 2).ToString() + "%";
            }
        }
        public string MoM
        {
            get
            {
                // The arithmetic is done in long before PublicFuction.CNullToDec, so the
                // percentage is truncated toward zero: 7 against 3 gives 400 / 3 = 133, shown as
                // "133%". A LastPeriodNumber of zero throws DivideByZeroException.
                return Math.Round(PublicFuction.CNullToDec((PeriodNumber - LastPeriodNumber) * 100 / LastPeriodNumber), 2).ToString() + "%";
            }
        }
        /// <summary>
        /// 0持平 1上升 2下降
        /// </summary>
        public int Changes 
        {
            get 
            {
                // Compares the raw counts, so it can report up or down where MoM shows 0%: 1001
                // against 1000 gives 100 / 1000 = 0 in MoM but 1 here.
                if (PeriodNumber>LastPeriodNumber)
                    return 1;
                else if (PeriodNumber < LastPeriodNumber)
                    return 2;
                else 
                    return 0;
            }
        }
		#endregion
	}
}
