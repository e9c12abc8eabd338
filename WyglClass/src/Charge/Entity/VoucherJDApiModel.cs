/*
 * Plain data shapes with no logic, used to send voucher lists and to read replies. A send goes
 * from VoucherJDSendModel to a list of JDvoucher, each holding a list of JDdetails lines. A reply
 * goes from JDReturn to a list of JDReturnData, each holding a list of DataList messages.
 * ReturnModel is a separate flat shape with a bool result, an access_token and a data string.
 * JDass and JDcashflow hold only strings. Success flags, amounts and rates are all text, so no
 * check or arithmetic happens here. Every list starts null.
 */
using System.Collections.Generic;

namespace WyglClass.Charge.Entity
{
    /// <summary>
    /// 参数体
    /// </summary>
    public class ReturnModel
    {
        private bool _result;
        private string _access_token;
        private string _code;
        private string _message;
        /// <summary>
        /// Any nested payload in data stays as raw text and needs its own parse by the caller.
        /// </summary>
        private string _data;

        public bool result { get => _result; set => _result = value; }
        public string access_token { get => _access_token; set => _access_token = value; }
        public string code { get => _code; set => _code = value; }
        public string message { get => _message; set => _message = value; }
        public string data { get => _data; set => _data = value; }
    }

    /// <summary>
    /// 传入参数体
    /// </summary>
    public class VoucherJDSendModel
    {
        /// <summary>
        /// These two switches are strings, not bools, so their accepted values are set by whoever
        /// fills them in.
        /// </summary>
        private string _forcedsubmit;
        private string _optionvariables;
        private List<JDvoucher> _datas;

        public string forcedsubmit { get => _forcedsubmit; set => _forcedsubmit = value; }
        public string optionvariables { get => _optionvariables; set => _optionvariables = value; }
        public List<JDvoucher> datas { get => _datas; set => _datas = value; }
    }

    public class JDvoucher
    {
        private string _billno;
        private string _org;
        private string _vouchertype;
        private string _bookeddate;
        private string _bizdate;
        private string _attachment;
        private string _description;
        /// <summary>
        /// Null until assigned, so a voucher built without entries carries null rather than an
        /// empty list.
        /// </summary>
        private List<JDdetails> _entries;

        public string billno { get => _billno; set => _billno = value; }
        public string org { get => _org; set => _org = value; }
        public string vouchertype { get => _vouchertype; set => _vouchertype = value; }
        public string bookeddate { get => _bookeddate; set => _bookeddate = value; }
        public string bizdate { get => _bizdate; set => _bizdate = value; }
        public string attachment { get => _attachment; set => _attachment = value; }
        public string description { get => _description; set => _description = value; }
        public List<JDdetails> entries { get => _entries; set => _entries = value; }
    }

    public class JDdetails
    {
        /// <summary>
        /// Direction, local and original debit/credit amounts and the rate are all strings, so
        /// nothing here keeps the four amount fields consistent with entrydc.
        /// </summary>
        private string _entrydc;
        private string _creditlocal;
        private string _account;
        private string _debitlocal;
        private string _debitori;
        private string _creditori;
        private string _currency;
        private string _localrate;
        private string _edescription;
        /// <summary>
        /// A single string, not a JDass object, so any grouping data must already be serialized
        /// into this text by the caller.
        /// </summary>
        private string _assgrp;

        public string entrydc { get => _entrydc; set => _entrydc = value; }
        public string creditlocal { get => _creditlocal; set => _creditlocal = value; }
        public string account { get => _account; set => _account = value; }
        public string debitlocal { get => _debitlocal; set => _debitlocal = value; }
        public string debitori { get => _debitori; set => _debitori = value; }
        public string creditori { get => _creditori; set => _creditori = value; }
        public string currency { get => _currency; set => _currency = value; }
        public string localrate { get => _localrate; set => _localrate = value; }
        public string edescription { get => _edescription; set => _edescription = value; }
        public string assgrp { get => _assgrp; set => _assgrp = value; }
    }

    public class JDass
    {
        /// <summary>
        /// The property names here are the non-ASCII identifiers as written, and anything derived
        /// from member names will carry them unchanged.
        /// </summary>
        private string _银行账号;
        private string _组织;

        public string 银行账号 { get => _银行账号; set => _银行账号 = value; }
        public string 组织 { get => _组织; set => _组织 = value; }
    }

    public class JDcashflow
    {
        private string _innercorpCode;
        private string _mainCode;
        private string _subCode;
        private string _amount;
        private string _localamount;
        private string _groupamount;
        private string _globalamount;

        public string innercorpCode { get => _innercorpCode; set => _innercorpCode = value; }
        public string mainCode { get => _mainCode; set => _mainCode = value; }
        public string subCode { get => _subCode; set => _subCode = value; }
        public string amount { get => _amount; set => _amount = value; }
        public string localamount { get => _localamount; set => _localamount = value; }
        public string groupamount { get => _groupamount; set => _groupamount = value; }
        public string globalamount { get => _globalamount; set => _globalamount = value; }
    }

    public class JDReturnData
    {
        /// <summary>
        /// success is a string, unlike ReturnModel.result, so a caller must compare text to decide
        /// the outcome.
        /// </summary>
        private string _success;
        private List<DataList> _data;
        private string _orgnumber;
        private string _number;
        private string _message;

        public string success { get => _success; set => _success = value; }
        public List<DataList> data { get => _data; set => _data = value; }
        public string orgnumber { get => _orgnumber; set => _orgnumber = value; }
        public string number { get => _number; set => _number = value; }
        public string message { get => _message; set => _message = value; }
    }

    public class DataList
    {
        private string _message;

        public string message { get => _message; set => _message = value; }
    }

    public class JDReturn
    {
        private string _success;
        private string _errorCode;
        private string _message;
        /// <summary>
        /// Replies nest two levels of lists, JDReturn.data then JDReturnData.data, and either level
        /// may be null if absent.
        /// </summary>
        private List<JDReturnData> _data;

        public string success { get => _success; set => _success = value; }
        public string errorCode { get => _errorCode; set => _errorCode = value; }
        public string message { get => _message; set => _message = value; }
        public List<JDReturnData> data { get => _data; set => _data = value; }
    }
}
