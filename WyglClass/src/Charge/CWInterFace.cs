/*
 * Declares plain data holders for an interface exchange. The three header classes
 * (CWInterFaceMain, CWInterFaceMain2, CWInterFaceMain3) each carry a list of detail rows, while
 * the result and response classes carry status text, lists of per-item outcomes or lists of
 * code/name/pk records. Every property passes straight through to a private backing field with no
 * validation, conversion or defaulting, so a string comes back exactly as it was assigned and an
 * unset member reads as null. Amounts, counts, dates and flags are all typed as string, so any
 * parsing or formatting happens outside these classes. No list is ever created here: a list
 * property stays null until a caller assigns one, so callers must assign a list before adding to
 * it. The last class groups six login settings behind English property names over differently
 * named backing fields.
 */
using System.Collections.Generic;

namespace WyglClass.Charge
{
   /// <summary>
   /// Holds a single status string. The class does not say which values mean success, so callers
   /// compare the text themselves, and an instance that was never filled returns null rather than
   /// an empty string.
   /// </summary>
   public  class ResultDelBill
    {
       private string _issuccessful;

       public string issuccessful
       {
           get { return _issuccessful; }
           set { _issuccessful = value; }
       }
    }
   /// <summary>
   /// Pairs an overall result string with two lists of the same ResultSuccess type. Entries in fail
   /// and in success therefore have the same shape, errorinfo and batchno included. Which list an
   /// entry sits in is the only thing here that marks its outcome.
   /// </summary>
   public class ResultData
   {
       private string _result;
       /// <summary>
       /// Both lists start as null. Code that iterates success or fail without a null check throws
       /// a NullReferenceException when that list was never assigned.
       /// </summary>
       private List<ResultSuccess> _success;
       private List<ResultSuccess> _fail;

       public string result
       {
           get { return _result; }
           set { _result = value; }
       }
       /// <summary>
       /// The getter returns the stored list itself, so adding to it or clearing it changes this
       /// object's contents. The setter keeps the caller's reference without copying, so a later
       /// change to that list shows up here too.
       /// </summary>
       public List<ResultSuccess> success
       {
           get { return _success; }
           set { _success = value; }
       }
       public List<ResultSuccess> fail
       {
           get { return _fail; }
           set { _fail = value; }
       }
   }
    /// <summary>
    /// Describes one item's outcome by pk and batchno, with errorinfo for a message. The same type
    /// is reused for both the success and the fail entries of ResultData, and nothing here requires
    /// errorinfo to be set on either.
    /// </summary>
    public class ResultSuccess
    {
        private string _pk;
        private string _batchno;
        private string _errorinfo;

        public string pk
        {
            get { return _pk; }
            set { _pk = value; }
        }
        public string batchno
        {
            get { return _batchno; }
            set { _batchno = value; }
        }
        public string errorinfo
        {
            get { return _errorinfo; }
            set { _errorinfo = value; }
        }
    }

    /// <summary>
    /// Carries an organisation key, an error text, two success flags and a list of DetailData
    /// records. Every member is independent, so for example errinfo can be set while either flag is
    /// left null.
    /// </summary>
    public class ResponseData
    {
        private string _pk_org;
        private string _errinfo;
        private string _issuccessful;
        private string _issuccess;
        private List<DetailData> _data;

        public string pk_org
        {
            get { return _pk_org; }
            set { _pk_org = value; }
        }

        public string errinfo
        {
            get { return _errinfo; }
            set { _errinfo = value; }
        }

        /// <summary>
        /// issuccessful and issuccess are separate fields with no link between them. Setting one
        /// leaves the other unchanged, so a reader has to check whichever one the sender actually
        /// fills.
        /// </summary>
        public string issuccessful
        {
            get { return _issuccessful; }
            set { _issuccessful = value; }
        }

        public string issuccess
        {
            get { return _issuccess; }
            set { _issuccess = value; }
        }

        /// <summary>
        /// Stays null until assigned. Like the other list properties, it stores and returns the
        /// caller's list reference rather than a copy.
        /// </summary>
        public List<DetailData> data
        {
            get { return _data; }
            set { _data = value; }
        }

    }
    /// <summary>
    /// One record of code, name and pk, tagged with an organisation code and name. Each record
    /// stores org_code and org_name separately, so records in one ResponseData.data list can name
    /// different organisations, with no tie to ResponseData.pk_org.
    /// </summary>
    public class DetailData
    {
        private string _code;
        private string _name;
        private string _pk;
        private string _org_code;
        private string _org_name;

        public string code
        {
            get { return _code; }
            set { _code = value; }
        }

        public string name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string pk
        {
            get { return _pk; }
            set { _pk = value; }
        }

        public string org_code
        {
            get { return _org_code; }
            set { _org_code = value; }
        }

        public string org_name
        {
            get { return _org_name; }
            set { _org_name = value; }
        }

    }
    /// <summary>
    /// Header with fourteen string fields and a row list. billcount, allpaymny and batchmny have no
    /// tie in code to receivdetail: nothing counts the rows or sums their amounts, so any agreement
    /// between the header figures and the rows comes from the code that fills the object.
    /// </summary>
    public class CWInterFaceMain
    {
        /// <summary>
        /// Header-level raetype. CWInterFaceDetail has its own raetype on each row, and setting
        /// this one does not change the rows' values.
        /// </summary>
        private string _raetype;
        private string _receiveid;
        private string _org_code;
        private string _dept_code;
        private string _billdate;
        private string _creator;
        private string _allpaymny;
        private string _billcount;
        private string _batchmny;
        private string _batchsno;
        private string _servicetype;
        private string _dbid;
        private string _business;
        private string _def42;
        /// <summary>
        /// Rows of type CWInterFaceDetail. CWInterFaceMain2 uses the same row type under the name
        /// receiptdetail.
        /// </summary>
        private List<CWInterFaceDetail> _receivdetail;


        public string raetype
        {
            get { return _raetype; }
            set { _raetype = value; }
        }

        public string receiveid
        {
            get { return _receiveid; }
            set { _receiveid = value; }
        }

        public string org_code
        {
            get { return _org_code; }
            set { _org_code = value; }
        }


        public string dept_code
        {
            get { return _dept_code; }
            set { _dept_code = value; }
        }


        public string billdate
        {
            get { return _billdate; }
            set { _billdate = value; }
        }


        public string creator
        {
            get { return _creator; }
            set { _creator = value; }
        }


        public string allpaymny
        {
            get { return _allpaymny; }
            set { _allpaymny = value; }
        }


        public string billcount
        {
            get { return _billcount; }
            set { _billcount = value; }
        }


        public string batchmny
        {
            get { return _batchmny; }
            set { _batchmny = value; }
        }


        public string batchsno
        {
            get { return _batchsno; }
            set { _batchsno = value; }
        }


        public string servicetype
        {
            get { return _servicetype; }
            set { _servicetype = value; }
        }


        public string dbid
        {
            get { return _dbid; }
            set { _dbid = value; }
        }


        public string business
        {
            get { return _business; }
            set { _business = value; }
        }


        public string def42
        {
            get { return _def42; }
            set { _def42 = value; }
        }


        public List<CWInterFaceDetail> receivdetail
        {
            get { return _receivdetail; }
            set { _receivdetail = value; }

        }
    }

    /// <summary>
    /// Same fields as CWInterFaceMain, except that the identifier is receiptid and the row list is
    /// receiptdetail. The two classes share no base type or interface, so code that fills one
    /// cannot pass it where the other is expected, and anything that reads properties by name sees
    /// different names for these two members.
    /// </summary>
    public class CWInterFaceMain2
    {
        private string _raetype;
        private string _receiptid;
        private string _org_code;
        private string _dept_code;
        private string _billdate;
        private string _creator;
        private string _allpaymny;
        private string _billcount;
        private string _batchmny;
        private string _batchsno;
        private string _servicetype;
        private string _dbid;
        private string _business;
        private string _def42;
        /// <summary>
        /// Holds CWInterFaceDetail rows, the same row type as CWInterFaceMain.receivdetail, so a
        /// row object can be placed in either list without conversion.
        /// </summary>
        private List<CWInterFaceDetail> _receiptdetail;


        public string raetype
        {
            get { return _raetype; }
            set { _raetype = value; }
        }

        public string receiptid
        {
            get { return _receiptid; }
            set { _receiptid = value; }
        }

        public string org_code
        {
            get { return _org_code; }
            set { _org_code = value; }
        }


        public string dept_code
        {
            get { return _dept_code; }
            set { _dept_code = value; }
        }


        public string billdate
        {
            get { return _billdate; }
            set { _billdate = value; }
        }


        public string creator
        {
            get { return _creator; }
            set { _creator = value; }
        }


        public string allpaymny
        {
            get { return _allpaymny; }
            set { _allpaymny = value; }
        }


        public string billcount
        {
            get { return _billcount; }
            set { _billcount = value; }
        }


        public string batchmny
        {
            get { return _batchmny; }
            set { _batchmny = value; }
        }


        public string batchsno
        {
            get { return _batchsno; }
            set { _batchsno = value; }
        }


        public string servicetype
        {
            get { return _servicetype; }
            set { _servicetype = value; }
        }


        public string dbid
        {
            get { return _dbid; }
            set { _dbid = value; }
        }


        public string business
        {
            get { return _business; }
            set { _business = value; }
        }


        public string def42
        {
            get { return _def42; }
            set { _def42 = value; }
        }


        public List<CWInterFaceDetail> receiptdetail
        {
            get { return _receiptdetail; }
            set { _receiptdetail = value; }

        }
    }

    /// <summary>
    /// Header variant with no raetype, allpaymny, servicetype or def42, but with tradeobject,
    /// psndoc, bankaccount, customer and zyx18. Its receivdetail keeps CWInterFaceMain's property
    /// name but holds CWInterFaceDetail3 rows, so code written against one class's receivdetail
    /// does not compile against the other's.
    /// </summary>
    public class CWInterFaceMain3
    {
        private string _receiveid;
        private string _org_code;
        private string _dept_code;
        private string _billdate;
        private string _creator;
        private string _tradeobject;
        private string _billcount;
        private string _psndoc;
        /// <summary>
        /// bankaccount and customer sit on the header here, whereas in CWInterFaceDetail they are
        /// per-row fields. A row of CWInterFaceDetail3 has no place of its own for them.
        /// </summary>
        private string _bankaccount;
        private string _customer;
        private string _batchsno;
        private string _dbid;
        private string _business;
        /// <summary>
        /// Batch amount text, held separately from the rows. Nothing sums the rows' pamount,
        /// aamount or othermoney into it.
        /// </summary>
        private string _batchmny;
        private string _zyx18;
        /// <summary>
        /// Starts as null. A caller must assign a List&lt;CWInterFaceDetail3&gt; before adding
        /// rows, because a List&lt;CWInterFaceDetail&gt; cannot be assigned here.
        /// </summary>
        private List<CWInterFaceDetail3> _receivdetail;

        public string receiveid
        {
            get { return _receiveid; }
            set { _receiveid = value; }
        }

        public string org_code
        {
            get { return _org_code; }
            set { _org_code = value; }
        }

        public string dept_code
        {
            get { return _dept_code; }
            set { _dept_code = value; }
        }

        public string billdate
        {
            get { return _billdate; }
            set { _billdate = value; }
        }

        public string creator
        {
            get { return _creator; }
            set { _creator = value; }
        }

        public string tradeobject
        {
            get { return _tradeobject; }
            set { _tradeobject = value; }
        }

        public string billcount
        {
            get { return _billcount; }
            set { _billcount = value; }
        }

        public string psndoc
        {
            get { return _psndoc; }
            set { _psndoc = value; }
        }

        public string bankaccount
        {
            get { return _bankaccount; }
            set { _bankaccount = value; }
        }

        public string customer
        {
            get { return _customer; }
            set { _customer = value; }
        }

        public string batchsno
        {
            get { return _batchsno; }
            set { _batchsno = value; }
        }

        public string dbid
        {
            get { return _dbid; }
            set { _dbid = value; }
        }

        public string business
        {
            get { return _business; }
            set { _business = value; }
        }

        public string batchmny
        {
            get { return _batchmny; }
            set { _batchmny = value; }
        }
        public string zyx18
        {
            get { return _zyx18; }
            set { _zyx18 = value; }
        }

        public List<CWInterFaceDetail3> receivdetail
        {
            get { return _receivdetail; }
            set { _receivdetail = value; }
        }
    }

    /// <summary>
    /// Row type for CWInterFaceMain3. It shares with CWInterFaceDetail the tax, quarter, pamount,
    /// aamount, othermoney, invoiceno, remark, def58 and def59 fields, adds szxmid and defitem39 to
    /// defitem41, and has none of the per-row customer, bank, settlement or payment fields.
    /// </summary>
    public class CWInterFaceDetail3
    {
        private string _szxmid;
        private string _remark;
        /// <summary>
        /// taxmny, taxrate and taxcount are stored independently. Nothing here derives one from the
        /// others, so a value set for one is not reflected in the rest.
        /// </summary>
        private string _taxmny;
        private string _taxrate;
        private string _taxcount;
        /// <summary>
        /// The four quarter fields are separate strings, and no total is computed from them.
        /// pamount and aamount are not calculated from them either.
        /// </summary>
        private string _firstquarter;
        private string _secondquarter;
        private string _thirdquarter;
        private string _fourthquarter;
        private string _pamount;
        private string _aamount;
        private string _othermoney;
        private string _invoiceno;
        private string _defitem39;
        private string _defitem40;
        private string _defitem41;
        private string _def58;
        private string _def59;

        public string szxmid
        {
            get { return _szxmid; }
            set { _szxmid = value; }
        }

        public string remark
        {
            get { return _remark; }
            set { _remark = value; }
        }

        public string taxmny
        {
            get { return _taxmny; }
            set { _taxmny = value; }
        }

        public string taxrate
        {
            get { return _taxrate; }
            set { _taxrate = value; }
        }

        public string taxcount
        {
            get { return _taxcount; }
            set { _taxcount = value; }
        }

        public string firstquarter
        {
            get { return _firstquarter; }
            set { _firstquarter = value; }
        }

        public string secondquarter
        {
            get { return _secondquarter; }
            set { _secondquarter = value; }
        }

        public string thirdquarter
        {
            get { return _thirdquarter; }
            set { _thirdquarter = value; }
        }

        public string fourthquarter
        {
            get { return _fourthquarter; }
            set { _fourthquarter = value; }
        }

        public string pamount
        {
            get { return _pamount; }
            set { _pamount = value; }
        }

        public string aamount
        {
            get { return _aamount; }
            set { _aamount = value; }
        }

        public string othermoney
        {
            get { return _othermoney; }
            set { _othermoney = value; }
        }

        public string invoiceno
        {
            get { return _invoiceno; }
            set { _invoiceno = value; }
        }

        public string defitem39
        {
            get { return _defitem39; }
            set { _defitem39 = value; }
        }

        public string defitem40
        {
            get { return _defitem40; }
            set { _defitem40 = value; }
        }

        public string defitem41
        {
            get { return _defitem41; }
            set { _defitem41 = value; }
        }

        public string def58
        {
            get { return _def58; }
            set { _def58 = value; }
        }

        public string def59
        {
            get { return _def59; }
            set { _def59 = value; }
        }
    }

    /// <summary>
    /// Row type shared by CWInterFaceMain and CWInterFaceMain2, with twenty-six string fields. It
    /// holds per-row customer, bank account, settlement method and payment details alongside the
    /// same tax, quarter and amount fields as CWInterFaceDetail3.
    /// </summary>
    public class CWInterFaceDetail
    {
        private string _customertype;
        private string _project;

        private string _bankaccount;
        private string _settlementmethod;
        private string _customer;
        private string _invoiceno;
        /// <summary>
        /// Per-row raetype, independent of the header's raetype. Rows in one list can carry
        /// different values.
        /// </summary>
        private string _raetype;

        private string _firstquarter;
        private string _secondquarter;
        private string _thirdquarter;
        private string _fourthquarter;
        /// <summary>
        /// As in CWInterFaceDetail3, the tax fields are plain text and no arithmetic links taxmny,
        /// taxrate and taxcount.
        /// </summary>
        private string _taxmny;
        private string _taxrate;
        private string _taxcount;
        private string _pamount;
        private string _aamount;
        private string _remark;
        private string _paymentno;
        private string _othermoney;
        /// <summary>
        /// Held as text, like billdate on the headers, so no date format is enforced here and any
        /// parsing happens where the value is read.
        /// </summary>
        private string _paymentdate;
        private string _yajinleixing;
        /// <summary>
        /// The numbered def fields here are def54, def55, def57, def58 and def59. Each is an
        /// independent string, and only def58 and def59 also appear on CWInterFaceDetail3.
        /// </summary>
        private string _def54;
        private string _def55;
        private string _def57;
        private string _def58;
        private string _def59;


        public string customertype
        {
            get { return _customertype; }
            set { _customertype = value; }
        }

        public string project
        {
            get { return _project; }
            set { _project = value; }
        }


        public string bankaccount
        {
            get { return _bankaccount; }
            set { _bankaccount = value; }
        }


        public string settlementmethod
        {
            get { return _settlementmethod; }
            set { _settlementmethod = value; }
        }


        public string customer
        {
            get { return _customer; }
            set { _customer = value; }
        }


        public string invoiceno
        {
            get { return _invoiceno; }
            set { _invoiceno = value; }
        }


        public string raetype
        {
            get { return _raetype; }
            set { _raetype = value; }
        }


        public string firstquarter
        {
            get { return _firstquarter; }
            set { _firstquarter = value; }
        }


        public string secondquarter
        {
            get { return _secondquarter; }
            set { _secondquarter = value; }
        }


        public string thirdquarter
        {
            get { return _thirdquarter; }
            set { _thirdquarter = value; }
        }


        public string fourthquarter
        {
            get { return _fourthquarter; }
            set { _fourthquarter = value; }
        }


        public string taxmny
        {
            get { return _taxmny; }
            set { _taxmny = value; }
        }


        public string taxrate
        {
            get { return _taxrate; }
            set { _taxrate = value; }
        }


        public string taxcount
        {
            get { return _taxcount; }
            set { _taxcount = value; }
        }


        public string pamount
        {
            get { return _pamount; }
            set { _pamount = value; }
        }


        public string aamount
        {
            get { return _aamount; }
            set { _aamount = value; }
        }


        public string remark
        {
            get { return _remark; }
            set { _remark = value; }
        }


        public string paymentno
        {
            get { return _paymentno; }
            set { _paymentno = value; }
        }


        public string othermoney
        {
            get { return _othermoney; }
            set { _othermoney = value; }
        }


        public string paymentdate
        {
            get { return _paymentdate; }
            set { _paymentdate = value; }
        }


        public string yajinleixing
        {
            get { return _yajinleixing; }
            set { _yajinleixing = value; }
        }


        public string def54
        {
            get { return _def54; }
            set { _def54 = value; }
        }


        public string def55
        {
            get { return _def55; }
            set { _def55 = value; }
        }


        public string def57
        {
            get { return _def57; }
            set { _def57 = value; }
        }


        public string def58
        {
            get { return _def58; }
            set { _def58 = value; }
        }


        public string def59
        {
            get { return _def59; }
            set { _def59 = value; }
        }
    }

    //EAS登录请求实体
    public class EASLoginRequest
    {
        /// <summary>
        /// The backing fields use different identifiers from the public properties. Code that reads
        /// fields by reflection sees these names, while code that uses the properties sees
        /// userName, password and the rest.
        /// </summary>
        private string 用户名;
        private string 密码;
        private string 账套名称;
        private string 数据中心名称;
        private string 语言类型;
        private string 数据库类型;

        /// <summary>
        /// Each property is paired with the field declared in the same position above. Renaming a
        /// property does not rename its field, and renaming a field does not rename its property.
        /// </summary>
        public string userName
        {
            get { return 用户名; }
            set { 用户名 = value; }
        }

        public string password
        {
            get { return 密码; }
            set { 密码 = value; }
        }

        public string slnName
        {
            get { return 账套名称; }
            set { 账套名称 = value; }
        }

        public string dcName
        {
            get { return 数据中心名称; }
            set { 数据中心名称 = value; }
        }

        public string language
        {
            get { return 语言类型; }
            set { 语言类型 = value; }
        }

        /// <summary>
        /// Held as free text like the other five settings. No check limits which values are
        /// accepted, and a value that was never set reads as null.
        /// </summary>
        public string dbType
        {
            get { return 数据库类型; }
            set { 数据库类型 = value; }
        }
    }
}
