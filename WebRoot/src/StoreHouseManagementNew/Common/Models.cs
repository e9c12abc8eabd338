/*
 * Plain data holders with no logic of their own: Output and Data carry form and address strings,
 * and Root<T> wraps a payload of any type with an integer result code and an error message. None
 * of the classes refers to another, so they share no state and need no call order. Every property
 * is a bare read/write over a private field and does no checks, so null or empty values pass
 * through unchanged.
 */
using System.Web;

namespace WebRoot.StoreHouseManagementNew.Common
{
    /// <summary>
    /// Pairs a result string and an error message with a form identifier and an address; each field
    /// stays null until it is assigned.
    /// </summary>
    public class Output
    {
        private string _result;
        private string _errorMessage;
        private string _formID;
        private string _url;

        public string Result
        {
            get
            {
                return this._result;

            }
            set
            {
                this._result = value;
            }
        }
        public string ErrorMessage
        {
            get
            {
                return this._errorMessage;
            }
            set
            {
                this._errorMessage = value;
            }
        }
        public string formID
        {
            get
            {
                return this._formID;
            }
            set
            {
                this._formID = value;
            }
        }
        public string url
        {
            get
            {
                return this._url;
            }
            set
            {
                this._url = value;
            }
        }
    }

    /// <summary>
    /// Holds a form identifier, an address and a separate task-status address, all null until set.
    /// </summary>
    public class Data
    {
        private string _formID;
        private string _url;
        private string _taskStatusUrl;

        public string formID
        {
            get
            {
                return this._formID;
            }
            set
            {
                this._formID = value;
            }
        }
        public string url
        {
            get
            {
                return this._url;
            }
            set
            {
                this._url = value;
            }
        }
        public string taskStatusUrl
        {
            get
            {
                return this._taskStatusUrl;
            }
            set
            {
                this._taskStatusUrl = value;
            }
        }
    }

    /// <summary>
    /// A new instance has resultCode 0, a null errorMessage and data equal to default(T), which is
    /// null for a reference type such as Data.
    /// </summary>
    public class Root<T>
    {
        private int _resultCode;
        private string _errorMessage;
        private T _data;

        public int resultCode
        {
            get
            {
                return this._resultCode;
            }
            set
            {
                this._resultCode = value;
            }
        }

        public string errorMessage
        {
            get
            {
                return this._errorMessage;
            }
            set
            {
                this._errorMessage = value;
            }
        }
        public T data
        {
            get
            {
                return this._data;
            }
            // Keeps the value exactly as given; when T is a class, later changes to that object
            // show through this property.
            set
            {
                this._data = value;
            }
        }
    }
}
