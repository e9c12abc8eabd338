/*
 * Wraps one page of ContactEntity items together with its paging values. Total, PageSize and
 * CurrentPage are plain numbers set by whoever fills the page. Nothing here computes a page count
 * or checks that List holds at most PageSize items.
 */
using System;
using System.Web;
using System.Xml.Serialization;
using System.Collections.Generic;
using BelleRia;
using BelleRia.Base;
namespace ServiceLib.Entity
{
    public class ContactListEntity : NSEntityBase
    {
        private Int64 _Total;

        public Int64 Total
        {
            get { return _Total; }
            set { _Total = value; }
        }

        private int _PageSize;

        public int PageSize
        {
            get { return _PageSize; }
            set { _PageSize = value; }
        }

        private int _CurrentPage;

        public int CurrentPage
        {
            get { return _CurrentPage; }
            set { _CurrentPage = value; }
        }


        /// <summary>
        /// The list starts as null, not as an empty list, until assigned, so readers must check for
        /// null before iterating.
        /// </summary>
        private List<ContactEntity> _list;

        public List<ContactEntity> List
        {
            get { return _list; }
            set { _list = value; }
        }


    }
}
