/*
 * Reads and writes tenement customer records, both people and companies, in
 * Wygl_Tenement_CustomerInfo and the tables around it. Most methods build T-SQL batches as strings
 * and pass them to DataSource. Each customer row has two identifiers: the identity ID and a
 * separate CustomerID code. IndividualInfo and GroupInfo rows key on the ID, while
 * CRM_CustomerInvestigate and CRM_CustomerBusiness key on the code, so insert and edit batches
 * keep both in T-SQL variables. Phone-like values are encrypted before writing and decrypted after
 * reading when system parameter 30250008 holds "1". Search screens pass a '§'-separated condition
 * string that ConvertCondition turns into a Hashtable and GetConditionSql turns into WHERE
 * fragments.
 */
using System;
using System.Text;
using System.Data;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;
using BelleRia.Tools;
using BelleRia.CustomException;
using System.Web;
using System.Collections;
using System.Collections.Generic;

namespace WyglClass.Tenement
{

    //客户管理
	public partial class CustomerInfo
	{
        /// <summary>
        /// Column keys for updating Wygl_Tenement_CustomerInfo through JoinUpdateSql. The first
        /// letter is a type tag: 's' values are written quoted and 'i' values unquoted. The rest of
        /// the key is the column name. A caller's Hashtable may supply each value under the
        /// "s"-prefixed key or under the bare column name.
        /// </summary>
        private string[] params1 = new string[] { "sCustomerKind","sCustomerID","iCustomerStatus","sCustomerName","sLogName","sLogPwd",
                                                  "sNickName","sWhoInput","sDepartmentID","sCardNumber","sCustomerType","sSomethingCareOf","sOwnershipType",
                                                  "sReceiveDate","sTransferDate","sPropertyChargeStartDate","sPropertyChargeEndDate","sOwnerIcCard",
                                                  "sFileID","sIsIntrabranch","sCustomerTaxCode","sCustomerBankAccount","sCustomerAddressPhone",
                                                  "sCustomerCredit","sCW_Code","sCW_Name"};// 客户基本信息
        /// <summary>
        /// Column keys for updating Wygl_Tenement_IndividualInfo through JoinUpdateSql;
        /// EditIndividual(Hashtable) uses them after making sure the individual row exists. The
        /// entries follow the same letter-tag convention as params1.
        /// </summary>
        private string[] params2 = new string[] { "sCustomerID","sCustomerSurName","sCustomerFirstName","sAppellation","sIDType","sIDNumber", "sGender",
                                                  "sBirthday","sNativePlace","sCountryID","sProvinceID","sCityID","sPostCode","sAddress",
                                                  "sMailAddress","sHttpAddress","sWorkPhone","sFax","sPas","sHomePhone","sMobilePhone",
                                                  "sEmail","sMsn","sQQ","sIDAddress","sAssociateType","sLinkMan","sHurryPhone","sRemark","sWorkUnit",
                                                  "sWorkPlace","sBankID","sBankCardNumber","sBirthPlace","sNationality","sWorkUnitPropertyID",
                                                  "sWorkUnitScaleID","sLivingCity","sResidencePlace","sUrgentLinkAddress","sEthnicGroup","sIsResidencePlace",
                                                  "sResidenceCatagory","sBankCardName","sBankAddress","sAgreementNo","sBankAccountKind","sReceiveInfo",
                                                  "sWithholdingUnitID","sBankCode","sCardTypeID","sBankRemitChargeArray","sEduLevel","sCustomerClass","sCollectionNo"};//个人表基本信息
        private string[] params3 = new string[] { "sCustomerID","sCountryID","sProvinceID","sCityID","sPostCode","sAddress","sMailAddress","sHttpAddress",
                                                "sPhone","sFax","sPas","sWorkPhone","sHomePhone","sMobilePhone","sEmail","sMsn","sQQ","sIDAddress","sAssociateType"};//企业扩展表基本信息
        private string[] params4 = new string[] { "sCustomerID","sCustomerType","sSpecialIdentity","sOriginID","sRelationID","sCreditID","sWorthID","sPhaseID" };  //客户业务表
        /// <summary>
        /// Column keys for CRM_CustomerInvestigate, which is keyed by the customer code rather than
        /// the row ID. Only iCarPrice carries the 'i' tag, so it is the one value written without
        /// quotes.
        /// </summary>
        private string[] params5 = new string[] { "sCustomerID","sIndustryID","sVocationID","sIsCompanyMember","sCompanyName","sDutyID","sChargeBusiness",
            "sEducationID","sEarningID","sInterest","sLeague","sHoldCarID","sCarType","iCarPrice","sIsMarriage","sFamilyID","sHouseType","sHouseName","sBuyIntent","sCarClubName","sSubCarType"};//客户扩展表客户调查表
        /// <summary>
        /// Column keys for updating Wygl_Tenement_GroupInfo from EditGroup(Hashtable). The
        /// phone-like entries among them are encrypted by JoinUpdateSql when encryption is on.
        /// </summary>
        private string[] params6 = new string[] { "sCustomerID","sGroupKind","sRegisteFund","sOperationRange","sSynopsis","sArtificialPerson","sRegisteAddress",
                                                "sLicence","sLinkMan","sLinkPhone","sLinkFax","sPostCode","sMailAddress","sLinkMobilePhone","sLinkEmail",
                                                "sUrgentLinkMan","sUrgentLinkPhone","sUrgentLinkMobilePhone","sUrgentLinkEmail","sBankID","sBankCardName","sBankCode","sBankCardNumber","sAgreementNo","sCollectionNo" }; //企业表基本
        /// <summary>
        /// Short column list that FormatAdd uses in AddIndividual(Hashtable) for the base customer
        /// insert. Array order is the column order in the generated INSERT, and each name is also
        /// the Hashtable key read.
        /// </summary>
        private string[] Wygl_Tenement_CustomerInfo = new string[]{"CustomerID","CustomerName","CustomerKind","HouseID","DepartmentID","OwnerIcCard"};
        private string[] Wygl_Tenement_IndividualInfo = new string[]{"CustomerID","CustomerSurName","CustomerFirstName","HomePhone","MobilePhone"};

        /// <summary>
        /// Full column list for the base customer insert in InsertIndividual and InsertGroup. Keys
        /// absent from or null in the Hashtable are left out of the INSERT, so the database
        /// supplies their values.
        /// </summary>
        private string[] Wygl_Tenement_CustomerInfoInsert = new string[] { "CustomerID", "CustomerName","CustomerKind","HouseID","CardNumber","LogName","LogPwd",
                                                "NickName","WhoInput","CustomerStatus","DepartmentID","CustomerType","SomethingCareOf","OwnershipType","ReceiveDate",
                                                "TransferDate","PropertyChargeStartDate","PropertyChargeEndDate","OwnerIcCard","FileID","IsIntrabranch"};
        private string[] Wygl_Tenement_GroupInfoInsert = new string[] { "CustomerID","GroupKind","RegisteFund","OperationRange","Synopsis","ArtificialPerson","RegisteAddress",
                                                "Licence","LinkMan","LinkPhone","LinkFax","PostCode","MailAddress","LinkMobilePhone","LinkEmail","UrgentLinkMan",
                                                "UrgentLinkPhone","UrgentLinkMobilePhone","UrgentLinkEmail"};
        /// <summary>
        /// Column list for the individual-info insert in InsertIndividual. The names are bare,
        /// unlike params2, because FormatAdd reads the Hashtable with exactly these keys.
        /// </summary>
        private string[] Wygl_Tenement_IndividualInfoInsert = new string[] { "CustomerID","CustomerSurName","CustomerFirstName","Appellation","IDType","IDNumber", "Gender",
                                                "Birthday","NativePlace","CountryID","ProvinceID","CityID","PostCode","Address","MailAddress","HttpAddress","WorkPhone","Fax",
                                                "Pas","PhotofileID","SignfileID","HomePhone","MobilePhone","Email","Msn","QQ","IDAddress","AssociateType","LinkMan","HurryPhone",
                                                "Remark","WorkUnit","WorkPlace","BankID","BankCardNumber","BirthPlace","Nationality","WorkUnitPropertyID","WorkUnitScaleID",
                                                "LivingCity","ResidencePlace","UrgentLinkAddress","EthnicGroup","IsResidencePlace","ResidenceCatagory","BankCardName",
                                                "BankAddress","AgreementNo","BankAccountKind","ReceiveInfo","WithholdingUnitID","BankCode","CardTypeID","EduLevel","CustomerClass"};//个人表基本信息
        private string[] CRM_CustomerInvestigateInsert = new string[] { "CustomerID","IndustryID","VocationID","IsCompanyMember","CompanyName","DutyID","ChargeBusiness",
            "EducationID","EarningID","Interest","League","HoldCarID","CarType","CarPrice","IsMarriage","FamilyID","HouseType","HouseName","BuyIntent","CarClubName","SubCarType"};//客户扩展表客户调查表
        /// <summary>
        /// Cache for IsPhoneNumberEncrypt. Null means the system parameter has not been read yet
        /// for this instance.
        /// </summary>
        private bool? isPhoneNumberEncrypt = null;
        public CustomerInfo()
		{
		}

        /// <summary>是否电话号码加密，没有参数则为null</summary>
        public bool? IsPhoneNumberEncrypt
        {
            // Lazy read: the parameter table is queried only while the cache is null.
            // GetIsPhoneNumberEncrypt returns true or false, never null, so later gets reuse the
            // stored value.
            get
            {
                if (!isPhoneNumberEncrypt.HasValue)
                {
                    isPhoneNumberEncrypt = GetIsPhoneNumberEncrypt();
                }
                return isPhoneNumberEncrypt;
            }
            // Assigning null clears the cache, so the next get reads the parameter again.
            // Assigning true or false overrides the database setting for this instance.
            set
            {
                isPhoneNumberEncrypt = value;
            }
        }

        /// <summary>获得是否电话号码加密</summary>
        private bool? GetIsPhoneNumberEncrypt()
        {
            // Reads system parameter 30250008. Only ParamValue "1" turns encryption on.
            DataTable dtParameter = new BelleRia.Ado.SystemParamValue().findByType("30250008");
            // A missing table or an empty result counts as encryption off, so this method never
            // throws for a missing parameter row.
            if (dtParameter != null && dtParameter.Rows.Count > 0)
            {
                // The comparison is an exact string match: "1" gives true, and any other text,
                // including " 1" or "true", gives false.
                return dtParameter.Rows[0]["ParamValue"].ToString() == "1";
            }
            else
            {
                return false;
            }
        }

        /// <summary>返回id在分库的映射值，如果没有映射，则还是原值</summary>
        public long GetIDInSubDB(long id)
        {
            // Looks up the sub-database mapping for a row identity.
            string sql = "select SubCustomerInfoID from WYgl_tenement_customerInfo WITH(NOLOCK) where ID=" + id + "";

            DataTable dt = new DataTable();
            // The return code is not checked; a failed query leaves the table empty and the method
            // returns -1.
            DataSource.Query(sql, null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                // The SubCustomerInfoID value is converted with CNullToInt64 before the zero test.
                long subCustomerInfoID = PublicFuction.CNullToInt64(dt.Rows[0]["SubCustomerInfoID"]);
                // A stored mapping of 0 means no mapping, so the original id is returned. For
                // example, id 57 with SubCustomerInfoID 0 returns 57, and with 903 returns 903.
                if (subCustomerInfoID == 0)
                {
                    return id;
                }
                else
                {
                    return subCustomerInfoID;
                }
            }
            // -1 means no customer row has this ID, which callers can tell apart from a real
            // mapping.
            return -1;
        }

        /// <summary>获取分库的数据区编号</summary>
        public long GetSubDBID(long id)
        {
            // Same lookup pattern as GetIDInSubDB, but it reads the DBID column.
            string sql = "select DBID from WYgl_tenement_customerInfo WITH(NOLOCK) where ID=" + id + "";

            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                return PublicFuction.CNullToInt64(dt.Rows[0]["DBID"]);
            }
            // -1 is returned when no customer row matches the ID.
            return -1;
        }
        //拼插入个人信息的sql
        public string FormatAdd(Hashtable ht,string[] TableName)
        {
            // The two builders grow in step: the first collects the column list and the second the
            // value list. Each starts with "(", so a Length of 1 means nothing has been appended
            // yet and no comma is needed.
            StringBuilder strSqlStr1 = new StringBuilder("(");
            StringBuilder strSqlStr2 = new StringBuilder("(");
            // Columns come out in TableName order. Keys missing from ht, or mapped to null, are
            // skipped entirely, so they fall back to the table's defaults.
            foreach (string key in TableName)
            {
                if (ht[key] != null)
                {
                    // v holds the text form of the value for the quoted-literal case below.
                    string v = ht[key].ToString();
                    //将键名添加进去
                    strSqlStr1.Append(strSqlStr1.Length == 1 ? key : "," + key);
                    //处理值
                    strSqlStr2.Append(strSqlStr2.Length == 1 ? "" : ",");
                    // Values are chosen three ways. A value starting with "@" goes through
                    // CStrToSqlStr without surrounding quotes, so "@MaxCustomerID" stays a T-SQL
                    // variable reference; a null result becomes empty text via ??. An empty string
                    // becomes the keyword Null. Anything else is wrapped in single quotes.
                    // Example: {CustomerID:"@ID", CustomerName:"Li", HouseID:""} over those three
                    // keys gives values (<CStrToSqlStr("@ID")>,'Li',Null).
                    strSqlStr2.Append(ht[key].ToString().Length > 0 && ht[key].ToString().Substring(0, 1).Equals("@") ? (PublicFuction.CStrToSqlStr(ht[key].ToString()) ?? "") : (ht[key].ToString().Length == 0 ? "Null" : "'" + v + "'"));
                }
            }
            // The column list is closed together with "Values", and the value list is then
            // appended after it. The result is a fragment such as "(A,B)\nValues\n('x',Null) \n"
            // that callers append directly after "Insert Into <table>".
            strSqlStr1.Append(")\nValues\n");
            strSqlStr1.Append(strSqlStr2);
            strSqlStr1.Append(") \n");
            // The returned fragment has no table name, so the caller chooses the target table and
            // the same column array can be reused.
            return strSqlStr1.ToString();
        }
        // 新增客户个人信息
        public long InsertIndividual(Hashtable ht)
        {
            //拼写sql语句
            StringBuilder strSqlStr = new StringBuilder();
            // @ID receives the new row identity and @MaxCustomerID the new customer code. Both are
            // declared once at the top because every later statement in the batch refers to them.
            strSqlStr.AppendLine("declare @ID bigint,@MaxCustomerID varchar(100)");
            // The inserts below share one transaction, which is committed once at the end of the
            // batch.
            strSqlStr.AppendLine("BEGIN TRANSACTION");
            // The stored procedure returns the next customer code through its output parameter.
            // That code is then written into the base row and into the investigate row.
            strSqlStr.AppendLine("EXEC Wygl_Tenement_GetMaxCustomerID @CustomerID=@MaxCustomerID output");
            //新增客户基本信息

            ht["CustomerID"] = "@MaxCustomerID";
            // Forces the individual kind ("1") whatever the caller passed; InsertGroup uses "2".
            // The change is made on the caller's Hashtable.
            ht["CustomerKind"] = "1";
            // At this point ht["CustomerID"] is "@MaxCustomerID", so FormatAdd emits the variable
            // unquoted and the base row stores the generated code.
            strSqlStr.AppendLine("    Insert Into Wygl_Tenement_CustomerInfo" + FormatAdd(ht, Wygl_Tenement_CustomerInfoInsert));
            // SCOPE_IDENTITY takes the identity of the insert just above, in this scope, so @ID is
            // this customer's row ID.
            strSqlStr.AppendLine("    Select @ID=SCOPE_IDENTITY()");
            // UpdateUserID is set in a separate update because it comes from the web session, and
            // it is keyed by the new @ID. Session["UserID"] must be present or ToString throws
            // before any SQL runs.
            strSqlStr.AppendLine("    update Wygl_Tenement_CustomerInfo set UpdateUserID=" + HttpContext.Current.Session["UserID"].ToString() + " where ID=@ID ");
            // Switching the key to "@ID" before the next FormatAdd call makes the individual row
            // point at the base row's identity, which is how IndividualInfo joins to CustomerInfo
            // (a.ID=b.CustomerID).
            ht["CustomerID"] = "@ID"; //个人信息保存的客户编号号为ID
            // Only keys listed in Wygl_Tenement_IndividualInfoInsert are read from the same
            // Hashtable, so extra keys in ht are ignored here.
            strSqlStr.AppendLine("    Insert Into Wygl_Tenement_IndividualInfo" + FormatAdd(ht, Wygl_Tenement_IndividualInfoInsert));

            //扩展信息sql处理
            ht["CustomerID"] = "@MaxCustomerID";
            // CRM_CustomerInvestigate keys on the customer code, so the key was switched back to
            // "@MaxCustomerID" first. The existence check keeps one investigate row per code.
            strSqlStr.AppendLine("    if not Exists(select 1 from CRM_CustomerInvestigate WITH(NOLOCK) where CustomerID=@MaxCustomerID) ");
            // Runs only when no investigate row with that code exists yet.
            strSqlStr.AppendLine("        Insert Into CRM_CustomerInvestigate" + FormatAdd(ht, CRM_CustomerInvestigateInsert));
            // Adds an upsert of CRM_CustomerBusiness. It is given the "@ID" variable, and
            // GetBusinessSaveString resolves the customer code from that ID inside the batch. The
            // business fields come from the extra keys BCustomerType and BSpecialIdentity.
            strSqlStr.AppendLine(GetBusinessSaveString("@ID", PublicFuction.CNullToStr(ht["BCustomerType"]), PublicFuction.CNullToStr(ht["BSpecialIdentity"])));

            // File stamping happens only when the caller supplied FileID. WhoInput must then also
            // be present, because its ToString is called unconditionally.
            if (ht["FileID"] != null)
            {
                // Attaches to this FileID any System_File rows that still carry FileID 0, were
                // created today (DateDiff in days is 0), and were created by the inputting user.
                // FileID and WhoInput are written unquoted, so both must be numeric text.
                strSqlStr.AppendLine("    Update System_File set FileID= " + ht["FileID"].ToString() + " where FileID=0 and DateDiff(DD,getdate(),datetime)=0 and CreateUserID=" + ht["WhoInput"].ToString());
            }

            // Commits the whole set of inserts.
            strSqlStr.AppendLine("COMMIT TRANSACTION");
            // isnull turns a missing identity into -1, so the caller gets -1 rather than DBNull.
            strSqlStr.AppendLine(" Select isnull(@ID,-1) ");
            DataTable dt = new DataTable();
            // The return code is not inspected; the result comes only from the selected row.
            DataSource.Query(strSqlStr.ToString(), null, dt);
            // Reads the single selected value, which is the new ID or -1.
            return PublicFuction.CNullToInt64(dt.Rows[0][0]);
        }
        // 新增客户个人信息
        public long AddIndividual(Hashtable ht)
        {
            //拼写sql语句
            StringBuilder strSqlStr = new StringBuilder();
            // Unlike InsertIndividual, this batch opens no transaction. @CurrentError is declared
            // but not used by the statements that follow.
            strSqlStr.Append("declare @ID bigint,@MaxCustomerID varchar(36),@CurrentError int \n");
            //得到最大客户编号
            strSqlStr.AppendLine("EXEC Wygl_Tenement_GetMaxCustomerID @CustomerID=@MaxCustomerID output ");
            //新增客户基本信息

             if(ht["CustomerID"]!=null)
                   ht["CustomerID"] = "@MaxCustomerID";
             else 
                   ht.Add("CustomerID","@MaxCustomerID");
            // Uses the short Wygl_Tenement_CustomerInfo column list, so only CustomerID,
            // CustomerName, CustomerKind, HouseID, DepartmentID and OwnerIcCard are inserted from
            // ht.
            strSqlStr.Append(" Insert Into Wygl_Tenement_CustomerInfo" + FormatAdd(ht, Wygl_Tenement_CustomerInfo));
            // Captures the new row's identity for the updates and the individual insert below.
            strSqlStr.Append(" Select @ID=SCOPE_IDENTITY() ");
            // The session user is recorded as the updater. Session["UserID"] must exist when this
            // line runs.
            strSqlStr.Append(" update Wygl_Tenement_CustomerInfo set UpdateUserID=" + HttpContext.Current.Session["UserID"].ToString() + " where ID=@ID ");

            //如果客户为未登记客户，修改客户编号为ID
            ht["CustomerID"] = "@ID"; //个人信息保存的客户编号号为ID
            // DepartmentID "-1" marks a customer not yet tied to a department. The department is
            // then derived from the house, so ht must contain DepartmentID, and HouseID too when
            // it is -1.
            if (ht["DepartmentID"].ToString() == "-1")
            {
                // @DepartmentID is declared only inside this branch, so the statements using it
                // are added in the same branch.
                strSqlStr.Append(" declare @DepartmentID varchar(20) \n");
                // Takes the department of the house found at index 3 of the given house's
                // '|'-separated AncestorID path, as returned by dbo.Get_StrArrayStrOfIndex. If no
                // such house exists, @DepartmentID stays NULL.
                strSqlStr.Append("select @DepartmentID = departmentid from CRM_HouseInfo WITH(NOLOCK) where ID in ( select dbo.Get_StrArrayStrOfIndex(AncestorID,'|',3)  from CRM_HouseInfo WITH(NOLOCK) where ID = " + ht["HouseID"].ToString() + ") \n");
                // ht["CustomerID"] is already "@ID" here, so this updates the row just inserted.
                strSqlStr.Append(" Update Wygl_Tenement_CustomerInfo Set DepartmentID = @DepartmentID where ID = "+ht["CustomerID"].ToString());
            }
            // The individual row is linked through CustomerID = @ID. Only CustomerSurName,
            // CustomerFirstName, HomePhone and MobilePhone are copied, and they are copied without
            // encryption.
            strSqlStr.Append(" Insert Into Wygl_Tenement_IndividualInfo" + FormatAdd(ht, Wygl_Tenement_IndividualInfo));
            // Selecting @ID gives the caller the new identity as the batch's result set.
            strSqlStr.Append(" Select @ID \n");
            DataTable dt = new DataTable();
            // The return code is captured but only the row count decides the outcome.
            ReturnCode code = DataSource.Query(strSqlStr.ToString(), null, dt);
            // A returned row yields the new identity.
            if (dt.Rows.Count >0)
                return PublicFuction.CNullToInt64(dt.Rows[0][0]);
            // -1 signals that no row came back.
            return -1;

       }
        /// <summary>
        /// 新增客户员工信息(没登记)
        /// </summary>
        public long AddIndividual(string CustomerName,string CustomerSurName,string CustomerFirstName,string Appellation,
            string IDType,string IDNumber,string Gender,string Birthday,string NativePlace,string CountryID,string ProvinceID,
            string CityID,string PostCode,string Address,string MailAddress,string IDAddress,string HttpAddress,string WorkPhone,
            string HomePhone,string MobilePhone,string Pas,string Email,string Msn,string QQ,string LinkMan,string HurryPhone,
            string Remark,string AssociateType,string LogName,string LogPwd,string NickName,string CardNumber,string Fax,
            string DepartmentID,string UserID)
        {
            // Forwards to the full overload with empty text for the urgent contact address, work
            // unit, duty, work place, customer type, bank and collection fields. Logging is turned
            // off.
            return AddIndividual(CustomerName, CustomerSurName, CustomerFirstName, Appellation,
            IDType, IDNumber, Gender, Birthday, NativePlace, CountryID, ProvinceID,
            CityID, PostCode, Address, MailAddress, IDAddress, HttpAddress, WorkPhone,
            HomePhone, MobilePhone, Pas, Email, Msn, QQ, LinkMan, HurryPhone,
            "", Remark, AssociateType, LogName, LogPwd, NickName, CardNumber, Fax,
            DepartmentID, "", "", "", UserID, "", "", "",
            false, "", "", "");
        }

        /// <summary>
        /// Same as the simple overload but with logging on. Bussiness becomes the log's business
        /// name and BussinessID its remark.
        /// </summary>
        public long AddIndividualWithLog(string CustomerName, string CustomerSurName, string CustomerFirstName, string Appellation,
            string IDType, string IDNumber, string Gender, string Birthday, string NativePlace, string CountryID, string ProvinceID,
            string CityID, string PostCode, string Address, string MailAddress, string IDAddress, string HttpAddress, string WorkPhone,
            string HomePhone, string MobilePhone, string Pas, string Email, string Msn, string QQ, string LinkMan, string HurryPhone,
            string Remark, string AssociateType, string LogName, string LogPwd, string NickName, string CardNumber, string Fax,
            string DepartmentID, string UserID, string Bussiness, string BussinessID)
        {
            // Positions match the full overload: DepartmentID, three empty strings for WorkUnit,
            // DutyID and WorkPlace, then UserID, and after that needLog=true with the business
            // pair and an empty CollectionNo.
            return AddIndividual(CustomerName, CustomerSurName, CustomerFirstName, Appellation,
            IDType, IDNumber, Gender, Birthday, NativePlace, CountryID, ProvinceID,
            CityID, PostCode, Address, MailAddress, IDAddress, HttpAddress, WorkPhone,
            HomePhone, MobilePhone, Pas, Email, Msn, QQ, LinkMan, HurryPhone,
            "", Remark, AssociateType, LogName, LogPwd, NickName, CardNumber, Fax,
            DepartmentID, "", "", "", UserID, "", "", "",
            true, Bussiness, BussinessID,"");
        }

        /// <summary>
        /// Overload for callers that also know the work unit, work place and customer type.
        /// </summary>
        public long AddIndividual(string CustomerName, string CustomerSurName, string CustomerFirstName, string Appellation,
            string IDType, string IDNumber, string Gender, string Birthday, string NativePlace, string CountryID, string ProvinceID,
            string CityID, string PostCode, string Address, string MailAddress, string IDAddress, string HttpAddress, string WorkPhone,
            string HomePhone, string MobilePhone, string Pas, string Email, string Msn, string QQ, string LinkMan, string HurryPhone,
            string Remark, string AssociateType, string LogName, string LogPwd, string NickName, string CardNumber, string Fax,
            string DepartmentID, string WorkUnit, string WorkPlace, string UserID, string CustomerType)
        {
            // DutyID, at the position between WorkUnit and WorkPlace, is filled with empty text.
            // The bank, logging and collection arguments are empty or false.
            return AddIndividual(CustomerName, CustomerSurName, CustomerFirstName, Appellation,
            IDType, IDNumber, Gender, Birthday, NativePlace, CountryID, ProvinceID,
            CityID, PostCode, Address, MailAddress, IDAddress, HttpAddress, WorkPhone,
            HomePhone, MobilePhone, Pas, Email, Msn, QQ, LinkMan, HurryPhone,
            "", Remark, AssociateType, LogName, LogPwd, NickName, CardNumber, Fax,
            DepartmentID, WorkUnit, "", WorkPlace, UserID, CustomerType, "", "", 
            false, "", "","");
        }

        /// <summary>
        /// Overload that adds bank information to the work-unit variant.
        /// </summary>
        public long AddIndividual(string CustomerName, string CustomerSurName, string CustomerFirstName, string Appellation,
            string IDType, string IDNumber, string Gender, string Birthday, string NativePlace, string CountryID, string ProvinceID,
            string CityID, string PostCode, string Address, string MailAddress, string IDAddress, string HttpAddress, string WorkPhone,
            string HomePhone, string MobilePhone, string Pas, string Email, string Msn, string QQ, string LinkMan, string HurryPhone,
            string UrgentLinkAddress, string Remark, string AssociateType, string LogName, string LogPwd, string NickName, string CardNumber, string Fax,
            string DepartmentID, string WorkUnit, string WorkPlace, string UserID, string CustomerType, string BankID, string BankCardNumber)
        {
            // BankID and BankCardNumber are forwarded. The urgent contact address, duty and
            // collection number are passed empty, and logging is off.
            return AddIndividual(CustomerName, CustomerSurName, CustomerFirstName, Appellation,
            IDType, IDNumber, Gender, Birthday, NativePlace, CountryID, ProvinceID,
            CityID, PostCode, Address, MailAddress, IDAddress, HttpAddress, WorkPhone,
            HomePhone, MobilePhone, Pas, Email, Msn, QQ, LinkMan, HurryPhone,
            "", Remark, AssociateType, LogName, LogPwd, NickName, CardNumber, Fax,
            DepartmentID, WorkUnit, "", WorkPlace, UserID, CustomerType, BankID, BankCardNumber,
            false, "", "", "");
        }

        /// <summary>
        /// Overload that also carries a collection number.
        /// </summary>
        public long AddIndividual(string CustomerName, string CustomerSurName, string CustomerFirstName, string Appellation,
            string IDType, string IDNumber, string Gender, string Birthday, string NativePlace, string CountryID, string ProvinceID,
            string CityID, string PostCode, string Address, string MailAddress, string IDAddress, string HttpAddress, string WorkPhone,
            string HomePhone, string MobilePhone, string Pas, string Email, string Msn, string QQ, string LinkMan, string HurryPhone,
            string UrgentLinkAddress, string Remark, string AssociateType, string LogName, string LogPwd, string NickName, string CardNumber, string Fax,
            string DepartmentID, string WorkUnit, string WorkPlace, string UserID, string CustomerType, string BankID, string BankCardNumber,
            string CollectionNo)
        {
            // Like the bank overload, but CollectionNo is forwarded as the last argument.
            return AddIndividual(CustomerName, CustomerSurName, CustomerFirstName, Appellation,
            IDType, IDNumber, Gender, Birthday, NativePlace, CountryID, ProvinceID,
            CityID, PostCode, Address, MailAddress, IDAddress, HttpAddress, WorkPhone,
            HomePhone, MobilePhone, Pas, Email, Msn, QQ, LinkMan, HurryPhone,
            "", Remark, AssociateType, LogName, LogPwd, NickName, CardNumber, Fax,
            DepartmentID, WorkUnit, "", WorkPlace, UserID, CustomerType, BankID, BankCardNumber,
            false, "", "", CollectionNo);
        }

        /// <summary>
        /// Overload for callers that supply duty and logging but no collection number.
        /// </summary>
        public long AddIndividual(string CustomerName, string CustomerSurName, string CustomerFirstName, string Appellation,
            string IDType, string IDNumber, string Gender, string Birthday, string NativePlace, string CountryID, string ProvinceID,
            string CityID, string PostCode, string Address, string MailAddress, string IDAddress, string HttpAddress, string WorkPhone,
            string HomePhone, string MobilePhone, string Pas, string Email, string Msn, string QQ, string LinkMan, string HurryPhone,
            string UrgentLinkAddress, string Remark, string AssociateType, string LogName, string LogPwd, string NickName, string CardNumber, string Fax,
            string DepartmentID, string WorkUnit, string DutyID, string WorkPlace, string UserID, string CustomerType, string BankID, string BankCardNumber,
            bool needLog, string Business, string BussinessID)
        {
            // Every argument is forwarded unchanged and CollectionNo is empty.
            return AddIndividual(CustomerName, CustomerSurName, CustomerFirstName, Appellation,
            IDType, IDNumber, Gender, Birthday, NativePlace, CountryID, ProvinceID,
            CityID, PostCode, Address, MailAddress, IDAddress, HttpAddress, WorkPhone,
            HomePhone, MobilePhone, Pas, Email, Msn, QQ, LinkMan, HurryPhone,
            UrgentLinkAddress, Remark, AssociateType, LogName, LogPwd, NickName, CardNumber, Fax,
            DepartmentID, WorkUnit, DutyID, WorkPlace, UserID, CustomerType, BankID, BankCardNumber,
            needLog, Business, BussinessID, "");
        }

        /// <summary>
        /// 新增客户员工信息(没登记)
        /// </summary>
        public long AddIndividual(string CustomerName,string CustomerSurName,string CustomerFirstName,string Appellation,
            string IDType,string IDNumber,string Gender,string Birthday,string NativePlace,string CountryID,string ProvinceID,
            string CityID,string PostCode,string Address,string MailAddress,string IDAddress,string HttpAddress,string WorkPhone,
             string HomePhone,string MobilePhone,string Pas,string Email,string Msn,string QQ,string LinkMan,string HurryPhone,
             string UrgentLinkAddress, string Remark, string AssociateType, string LogName, string LogPwd, string NickName, string CardNumber, string Fax,
            string DepartmentID, string WorkUnit, string DutyID, string WorkPlace, string UserID, string CustomerType, string BankID, string BankCardNumber,
            bool needLog, string Business, string BussinessID, string CollectionNo)
		{
            // Reads system parameter 30250008 directly and indexes Rows[0], so this overload
            // requires the parameter row to exist. It does not use the cached
            // IsPhoneNumberEncrypt.
            DataTable dtParameter = new BelleRia.Ado.SystemParamValue().findByType("30250008");
            // With encryption on, the five phone-like fields are replaced by their encrypted form
            // before being placed in the SQL.
            if (dtParameter.Rows[0]["ParamValue"].ToString() == "1")
            {
                // Empty or null phones become empty text rather than being encrypted, so a blank
                // phone stays blank in storage.
                WorkPhone = String.IsNullOrEmpty(WorkPhone) ? "" : PublicFuction.Encrypt(WorkPhone);
                HomePhone = String.IsNullOrEmpty(HomePhone) ? "" : PublicFuction.Encrypt(HomePhone);
                MobilePhone = String.IsNullOrEmpty(MobilePhone) ? "" : PublicFuction.Encrypt(MobilePhone);
                Fax = String.IsNullOrEmpty(Fax) ? "" : PublicFuction.Encrypt(Fax);
                Pas = String.IsNullOrEmpty(Pas) ? "" : PublicFuction.Encrypt(Pas);
            }

            // The result table is declared outside the try so the logging section can read the new
            // identity from it.
            DataTable dt = new DataTable();
            // Any failure inside is rethrown as a plain Exception carrying only the message.
            try
            {
                #region 客户入库sql
                // One batch in one transaction. It computes the new customer code as the largest
                // numeric CustomerID plus one: with codes 1001, 1005 and "A12", the ISNUMERIC
                // filter drops "A12", so the new code is 1006, and an empty table gives
                // isnull(NULL,0)+1 = 1. It then inserts the base row (kind 1), captures @MaxID
                // from SCOPE_IDENTITY, inserts the individual row keyed by @MaxID and the
                // investigate row keyed by the code with DutyID. The final select returns 0 in
                // MaxID if @@Error was non-zero at the last check, and otherwise the new identity.
                string strSqlStr = "declare @MaxID bigint,@MaxCustomerID varchar(36),@CurrentError int \n"
                    + " begin transaction \n"
                    + " select @MaxCustomerID = max(convert(bigint,CustomerID)) from Wygl_Tenement_CustomerInfo WITH(NOLOCK) where ISNUMERIC(CustomerID)=1 \n"
                    + " select @MaxCustomerID = isnull(@MaxCustomerID,0)+1 \n"
                    + " insert into Wygl_Tenement_CustomerInfo(CustomerID,CustomerName,CustomerKind,CardNumber,LogName,LogPwd,NickName,WhoInput,DepartmentID,CustomerType,UpdateUserID) \n"
                    + " values(@MaxCustomerID,'" + CustomerName + "',1,'" + CardNumber + "','" + LogName + "','" + LogPwd + "','" + NickName + "','" + UserID + "','" + DepartmentID + "','" + CustomerType + "','" + UserID + "') \n"
                    + " select @CurrentError = @@Error \n"
                    + " select @MaxID= SCOPE_IDENTITY() \n"
                    + " if @CurrentError<>0 \n"
                    + " begin \n"
                    + "     rollback transaction \n"
                    + " end \n"
                    + " else begin \n"
                    + "     insert into Wygl_Tenement_IndividualInfo(CustomerID,CustomerSurName,CustomerFirstName,Appellation,IDType,IDNumber,Gender, \n"
                    + "         Birthday,NativePlace,CountryID,ProvinceID,CityID,PostCode,Address,MailAddress,IDAddress,HttpAddress,WorkPhone,HomePhone, \n"
                    + "         MobilePhone,Pas,Email,Msn,QQ,LinkMan,HurryPhone,UrgentLinkAddress,AssociateType,Fax,Remark,WorkUnit,WorkPlace,BankID,BankCardNumber,CollectionNo) \n"
                    + "     values(@MaxID,'" + CustomerSurName + "','" + CustomerFirstName + "','" + Appellation + "','" + IDType + "','" + IDNumber + "','" + Gender + "', \n"
                    + "'" + Birthday + "','" + NativePlace + "','" + CountryID + "','" + ProvinceID + "','" + CityID + "','" + PostCode + "','" + Address + "','" + MailAddress + "', \n"
                    + "'" + IDAddress + "','" + HttpAddress + "','" + WorkPhone + "','" + HomePhone + "','" + MobilePhone + "','" + Pas + "','" + Email + "','" + Msn + "','" + QQ + "','" + LinkMan + "', \n"
                    + "'" + HurryPhone + "','" + UrgentLinkAddress + "','" + AssociateType + "','" + Fax + "','" + Remark + "','" + WorkUnit + "','" + WorkPlace + "','" + BankID + "','" + BankCardNumber + "','" + CollectionNo + "') \n"
                    + "     select @CurrentError = @@Error \n"
                    + "     if @CurrentError<>0 \n"
                    + "     begin \n"
                    + "         rollback transaction \n"
                    + "     end \n"
                    + "     else \n"
                    + "     begin \n"
                    + "         INSERT INTO CRM_CustomerInvestigate(CustomerID,DutyID) VALUES(@MaxCustomerID,'" + DutyID + "')"
                    + "     end \n"
                    + " end \n"
                    + " select case when @CurrentError<>0 then 0 else @MaxID end MaxID \n"
                    + " commit transaction \r\n";

                // Query is used rather than Execute because the batch ends with a select whose
                // MaxID column is read afterwards.
                ReturnCode code = BelleRia.DataSource.Query(strSqlStr, null, dt);
                // A negative return code from DataSource is turned into an exception carrying its
                // message.
                if (code.Code < 0)
                {
                    // Thrown inside the try, so the catch below rewraps it again.
                    throw new Exception(code.Message);
                }

                #endregion

                #region 插入操作日志
                // The change-detail log is written only on request, and only after the insert
                // batch has already committed.
                if (needLog)
                {
                   
                    // The new row identity from the batch is stored as the log's customer ID.
                    string customerID = dt.Rows[0]["MaxID"].ToString();

                    // The log text joins labelled fields with ';'. The phones in it are the values
                    // after the optional encryption above, so with encryption on the log holds
                    // encrypted text.
                    string changeStr = "客户姓名:"+CustomerName;
                    changeStr += ";居住地址:" + Address;
                    changeStr += ";家庭电话:" + HomePhone;
                    changeStr += ";手机:" + MobilePhone;
                    changeStr += ";性别:" + Gender;
                    // Business is stored as the change's business name, and BussinessID goes into
                    // the Remark column. UserID is parsed to a long with CStrToInt64.
                    code = AddCustomerChangeDetail(customerID, Business, changeStr, PublicFuction.CStrToInt64(UserID), BussinessID);
                    // A logging failure throws even though the customer rows are already saved.
                    if (code.Code < 0)
                    {
                        throw new Exception(code.Message);
                    }
                }

                #endregion
                // Returns the MaxID column: the new identity, or 0 when the batch reported an
                // error.
                return PublicFuction.CNullToInt64(dt.Rows[0]["MaxID"]);
            }
            catch (Exception ee)
            {
                // Only the message survives; the original exception type and stack are not passed
                // on.
                throw new Exception(ee.Message);
            }
		}
        
        // 修改客户（个人）
        public void EditIndividual(string CustomerName,string CustomerSurName,string CustomerFirstName,string Appellation,string IDType,
            string IDNumber,string Gender,string Birthday,string NativePlace,string CountryID,string ProvinceID,string CityID,string PostCode,
            string Address,string MailAddress,string IDAddress,string HttpAddress,string WorkPhone,string HomePhone,string MobilePhone,string Pas,
            string Email,string Msn,string QQ,string LinkMan,string HurryPhone,string Remark,string AssociateType,string LogName,string LogPwd,
            string NickName,string CardNumber,string Fax,string HouseID,string TableFlag,string CustomerID,string DepartmentID)
        {
            // Forwards with empty WorkUnit and WorkPlace, so those two columns are overwritten
            // with empty text.
            EditIndividual(CustomerName, CustomerSurName, CustomerFirstName, Appellation, IDType,
            IDNumber, Gender, Birthday, NativePlace, CountryID, ProvinceID, CityID, PostCode,
            Address, MailAddress, IDAddress, HttpAddress, WorkPhone, HomePhone, MobilePhone, Pas,
            Email, Msn, QQ, LinkMan, HurryPhone, Remark, AssociateType, LogName, LogPwd,
            NickName, CardNumber, Fax, HouseID, TableFlag, CustomerID, DepartmentID, "", "");
        }

        /// <summary>
        /// Overwrites every listed column of the customer and its individual row, moves the
        /// main-house flag to HouseID, and uses TableFlag to choose the sales or the rental table
        /// for that flag.
        /// </summary>
        public void EditIndividual(string CustomerName, string CustomerSurName, string CustomerFirstName, string Appellation, string IDType,
            string IDNumber, string Gender, string Birthday, string NativePlace, string CountryID, string ProvinceID, string CityID, string PostCode,
            string Address, string MailAddress, string IDAddress, string HttpAddress, string WorkPhone, string HomePhone, string MobilePhone, string Pas,
            string Email, string Msn, string QQ, string LinkMan, string HurryPhone, string Remark, string AssociateType, string LogName, string LogPwd,
            string NickName, string CardNumber, string Fax, string HouseID, string TableFlag, string CustomerID, string DepartmentID,string WorkUnit,string WorkPlace)
        {
            // Failures are rethrown as a plain Exception with the same message.
            try
            {
                // Reads parameter 30250008 and requires its first row to exist. With "1", the
                // non-empty phone-like fields are encrypted before they enter the UPDATE.
                DataTable dtParameter = new BelleRia.Ado.SystemParamValue().findByType("30250008");
                if (dtParameter.Rows[0]["ParamValue"].ToString() == "1")
                {
                    WorkPhone = String.IsNullOrEmpty(WorkPhone) ? "" : PublicFuction.Encrypt(WorkPhone);
                    HomePhone = String.IsNullOrEmpty(HomePhone) ? "" : PublicFuction.Encrypt(HomePhone);
                    MobilePhone = String.IsNullOrEmpty(MobilePhone) ? "" : PublicFuction.Encrypt(MobilePhone);
                    Fax = String.IsNullOrEmpty(Fax) ? "" : PublicFuction.Encrypt(Fax);
                    Pas = String.IsNullOrEmpty(Pas) ? "" : PublicFuction.Encrypt(Pas);
                }

                // The update order matters. First the base row is updated (including HouseID and
                // DepartmentID). Then every main-house flag for this customer is cleared in both
                // RentMaster and Sales. Then one flag is set back: TableFlag '0' marks the current
                // sale (TenementStatus '1') of HouseID, and any other value marks the active
                // rental (IsCeased '1') of HouseID. The '0'/'1' values match the TableFlag column
                // produced by FindHouse. The individual row is updated last, all inside one
                // transaction.
                string strSqlStr = "begin transaction \n"// 事务开始
                    + "update Wygl_Tenement_CustomerInfo set CustomerName='" + CustomerName + "',CardNumber='" + CardNumber + "', \n"
                    + "LogName='" + LogName + "',LogPwd='" + LogPwd + "',NickName='" + NickName + "',HouseID='" + HouseID + "',DepartmentID='" + DepartmentID + "' where ID=" + CustomerID + " \n"
                    + "if @@Error<>0 \n"// 客户基本信息
                    + "begin \n"// 如果错误
                    + " rollback transaction \n"// 回滚
                    + "end \n"
                    + "update Wygl_Tenement_RentMaster set IsMainHouse='0' where RentCustomerID=" + CustomerID + " and IsMainHouse='1' \n"
                    + "update Wygl_Tenement_Sales set IsMainHouse='0' where CustomerID=" + CustomerID + " and IsMainHouse='1' \n"
                    + "if ('" + TableFlag + "'='0') \n"
                    + "begin \n"
                    + "update Wygl_Tenement_Sales set IsMainHouse='1' where CustomerID=" + CustomerID + " and HouseID=" + HouseID + " and TenementStatus='1' end \n"
                    + "else \n"
                    + "begin \n"
                    + "update Wygl_Tenement_RentMaster set IsMainHouse='1' where RentCustomerID=" + CustomerID + " and HouseID=" + HouseID + " and IsCeased='1'  end \n"

                    + "update Wygl_Tenement_IndividualInfo set CustomerSurName = '" + CustomerSurName + "',CustomerFirstName='" + CustomerFirstName + "', \n"
                    + "Appellation='" + Appellation + "',IDType='" + IDType + "',IDNumber='" + IDNumber + "',Gender='" + Gender + "',Birthday='" + Birthday + "', \n"
                    + "NativePlace='" + NativePlace + "',CountryID='" + CountryID + "',ProvinceID='" + ProvinceID + "',CityID='" + CityID + "', \n"
                    + "PostCode='" + PostCode + "',Address='" + Address + "',MailAddress='" + MailAddress + "',IDAddress='" + IDAddress + "', \n"
                    + "HttpAddress='" + HttpAddress + "',WorkPhone='" + WorkPhone + "',HomePhone='" + HomePhone + "',MobilePhone='" + MobilePhone + "',Pas='" + Pas + "', \n"
                    + "Email='" + Email + "',Msn='" + Msn + "',QQ='" + QQ + "',LinkMan='" + LinkMan + "', Fax='" + Fax + "', Remark='" + Remark + "',WorkUnit='"+WorkUnit+"',WorkPlace='"+WorkPlace+"',\n"
                    + "HurryPhone='" + HurryPhone + "',AssociateType='" + AssociateType + "'  where CustomerID=" + CustomerID + " \n"
                    + "if @@Error<>0 \n"
                    + "begin \n"
                    + "     rollback transaction \n"
                    + "end \n"
                    + "commit transaction \r\n";// 事务提交
                // Execute is used because the batch returns no rows.
                ReturnCode code = BelleRia.DataSource.Execute(strSqlStr, null);
                if (code.Code < 0)
                {
                    throw new Exception(code.Message);
                }
            }
            catch (Exception ee)
            {
                // Rewraps the failure as a plain Exception with the same message.
                throw new Exception(ee.Message);
            }
        }

        /// <summary>更新个人客户信息，只更新个人基本表的变动字段</summary>
        public void EditIndividual(string CustomerName, string Address, string HomePhone, string MobilePhone, string CustomerID, Int32 Sex)
        {
            // The short form sends cardType -1 (so no @CardType parameter is added), a null card
            // number, DateTime.MinValue as the birthday (stored as 1900-01-01 below), no logging,
            // a null business and user ID 0.
            EditIndividual(CustomerName, Address, HomePhone, MobilePhone, CustomerID, Sex, -1, null, DateTime.MinValue, false, null, 0, "", "","");
        }

        /// <summary>
        /// Updates selected customer fields through the stored procedure
        /// Update_CustomerInfo_By_Clue instead of an inline batch. All values are passed as typed
        /// parameters.
        /// </summary>
        public void EditIndividual(string CustomerName, string Address, string HomePhone, string MobilePhone, string CustomerID, Int32 Sex, 
            int cardType, string cardNO, DateTime customerBirthday, bool needLog, string Business, long UserID,string BussinessID, string WorkUnit, string DutyID)
        {
            // The text ID is converted to a number once. That number feeds both the validity check
            // and the @CustomerID parameter.
            long customerInfoId = PublicFuction.CNullToInt64(CustomerID);
            // A customer ID that converts to 0 is rejected before any database work.
            if (customerInfoId == 0)
            {
                // Thrown outside the try block, so callers receive NSBusinessException itself
                // rather than a rewrapped Exception.
                throw new NSBusinessException("更新客户信息时失败,原因:错误的客户编号.");
            }
            // Failures from here on are rewrapped as a plain Exception with the same message.
            try
            {
                // Requires the parameter row to exist. Only the home and mobile phones are
                // encrypted in this overload, and only when they are non-empty.
                DataTable dtParameter = new BelleRia.Ado.SystemParamValue().findByType("30250008");
                if (dtParameter.Rows[0]["ParamValue"].ToString() == "1")
                {
                    if (!String.IsNullOrEmpty(HomePhone))
                    {
                        HomePhone = PublicFuction.Encrypt(HomePhone);
                    }
                    if (!String.IsNullOrEmpty(MobilePhone))
                    {
                        MobilePhone = PublicFuction.Encrypt(MobilePhone);
                    }
                }



                // Surname and given name default to empty for names of one character or fewer.
                String temp1 = "";
                String temp2 = "";
                // The first character becomes the surname and the rest the given name: "张三丰" gives
                // "张" and "三丰". A one-character name leaves both parts empty.
                if (!String.IsNullOrEmpty(CustomerName) && CustomerName.Length > 1)
                {
                    temp1 = CustomerName.Substring(0, 1);
                    temp2 = CustomerName.Substring(1);
                }

                // Each value goes in as a typed parameter, so the procedure receives the raw text
                // instead of concatenated SQL.
                ParameterList ps = new ParameterList();
                ps.addParameter("@Address", SqlDbType.VarChar, 100, Address);
                ps.addParameter("@HomePhone", SqlDbType.VarChar, 100, HomePhone);
                ps.addParameter("@MobilePhone", SqlDbType.VarChar, 100, MobilePhone);
                // @CardType is added only for a positive card type, so the -1 sent by the short
                // overload leaves it out.
                if (cardType > 0)
                {
                    ps.addParameter("@CardType", SqlDbType.VarChar, 100, cardType);
                }
                ps.addParameter("@CardNO", SqlDbType.VarChar, 100, cardNO);
                // DateTime.MaxValue means "leave the birthday out": no @Birthday parameter is
                // sent.
                if (customerBirthday != DateTime.MaxValue)
                {
                    //点击后数据变更为1900-01-01
                    if (customerBirthday == DateTime.MinValue)
                    {
                        // DateTime.MinValue is replaced by 1900-01-01 before being sent.
                        customerBirthday = Convert.ToDateTime("1900-01-01");
                    }
                    ps.addParameter("@Birthday", SqlDbType.DateTime, 0, customerBirthday);
                }
                // The numeric ID converted above is passed here, not the original text.
                ps.addParameter("@CustomerID", SqlDbType.BigInt, 0, customerInfoId);
                ps.addParameter("@CustomerName", SqlDbType.VarChar, 200, CustomerName);
                ps.addParameter("@CustomerSurName", SqlDbType.VarChar, 200, temp1);
                ps.addParameter("@CustomerFirstName", SqlDbType.VarChar, 200, temp2);
                // Sex is sent as Char(1). For example, 1 goes over as "1" and 0 as "0", matching
                // the '1'/'0' codes the queries below map to male and female.
                ps.addParameter("@Gender", SqlDbType.Char, 1, Sex);
                ps.addParameter("@Business", SqlDbType.VarChar, 100, Business);
                ps.addParameter("@BusinessID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(BussinessID));
                ps.addParameter("@OpUserID", SqlDbType.BigInt, 0, UserID);
                ps.addParameter("@WorkUnit", SqlDbType.VarChar, 100, WorkUnit);
                ps.addParameter("@DutyID", SqlDbType.VarChar, 100, DutyID);
                // The procedure result is not checked, so only an exception signals failure.
                DataSource.RunProc("Update_CustomerInfo_By_Clue", ps);
            }
            catch (Exception ee)
            {
                // The original exception type is not preserved.
                throw new Exception(ee.Message);
            }

        }
        /// <summary>
        /// Updates a referrer's name and phones. Null optional fields are left out of the SET list
        /// so their columns keep their current values.
        /// </summary>
        public void EditReferrerInfo(string CustomerName, string MobilePhone, string MobilePhone2, string HomePhone, string WorkUint, string CustomerID)
        {

            // Exceptions are rewrapped with their message.
            try
            {
                // Requires the parameter row. With encryption on, each of the three phones becomes
                // either its encrypted form or empty text, which turns a null into "". The null
                // checks below then no longer skip those columns, so with encryption on they are
                // written as empty.
                DataTable dtParameter = new BelleRia.Ado.SystemParamValue().findByType("30250008");
                if (dtParameter.Rows[0]["ParamValue"].ToString() == "1")
                {
                    MobilePhone = String.IsNullOrEmpty(MobilePhone) ? "" : PublicFuction.Encrypt(MobilePhone);
                    MobilePhone2 = String.IsNullOrEmpty(MobilePhone2) ? "" : PublicFuction.Encrypt(MobilePhone2);
                    HomePhone = String.IsNullOrEmpty(HomePhone) ? "" : PublicFuction.Encrypt(HomePhone);
                }



                // Same split as the clue-based edit: the first character is the surname and the
                // rest the given name, and both stay empty for names of one character or fewer.
                String temp1 = "";
                String temp2 = "";
                if (!String.IsNullOrEmpty(CustomerName) && CustomerName.Length > 1)
                {
                    temp1 = CustomerName.Substring(0, 1);
                    temp2 = CustomerName.Substring(1);
                }

                // The SET list relies on each optional piece opening with "'," so that it closes
                // the previous quoted value. With MobilePhone2 null, HomePhone "h" and WorkUint
                // null, the list ends "...CustomerFirstName='<rest>',HomePhone='h' where ...". The
                // batch also clears every main-house flag for this customer in RentMaster and
                // Sales without setting a new one.
                string strSqlStr = "begin transaction \n"// 事务开始
                    + "update Wygl_Tenement_CustomerInfo set CustomerName='" + CustomerName + "' where ID=" + CustomerID + " \n"
                    + "if @@Error<>0 \n"// 客户基本信息
                    + "begin \n"// 如果错误
                    + " rollback transaction \n"// 回滚
                    + "end \n"
                    + "update Wygl_Tenement_RentMaster set IsMainHouse='0' where RentCustomerID=" + CustomerID + " and IsMainHouse='1' \n"
                    + "update Wygl_Tenement_Sales set IsMainHouse='0' where CustomerID=" + CustomerID + " and IsMainHouse='1' \n"
                    + "update Wygl_Tenement_IndividualInfo set MobilePhone='" + MobilePhone + "',CustomerSurName='" + temp1 + "',CustomerFirstName='" + temp2 + (MobilePhone2 == null ? "" : "',WorkPhone='" + MobilePhone2) + (HomePhone == null ? "" : "',HomePhone='" + HomePhone) + (WorkUint == null ? "" : "',WorkUnit='" + WorkUint) + "' where CustomerID=" + CustomerID + " \n"
                    + "if @@Error<>0 \n"
                    + "begin \n"
                    + " rollback transaction \n"
                    + "end \n"
                    + "commit transaction \r\n";// 事务提交
                // Execute runs the transaction batch and returns only a code.
                ReturnCode code = BelleRia.DataSource.Execute(strSqlStr, null);
                if (code.Code < 0)
                {
                    throw new Exception(code.Message);
                }
            }
            catch (Exception ee)
            {
                throw new Exception(ee.Message);
            }
        }

        // 修改客户（个人）
        public void EditIndividual(Hashtable Ht, string CustomerID)
        {
            // Forwards with isNew=false, so the business info and file stamping are also saved.
            EditIndividual(Ht, CustomerID, false);
        }

        /// <summary>
        /// Updates an individual customer from a Hashtable of screen fields. Missing companion rows
        /// are created first, and JoinUpdateSql turns the fields into SET lists.
        /// </summary>
        public void EditIndividual(Hashtable Ht, string CustomerID, bool isNew)
        {
            // Any failure is rewrapped as a plain Exception with the message.
            try
            {
                // A null ID returns without doing anything.
                if (CustomerID == null) { return; }
                // Order matters. The base row is updated (plus UpdateUserID from the session). A
                // stub IndividualInfo row is inserted if none exists, so the update after it has a
                // row to change. Then the investigate row is created if missing, keyed by the code
                // looked up from the base row, because CRM_CustomerInvestigate keys on the code
                // rather than the ID.
                string strSqlStr = " begin transaction \n"// 事务开始
                        + "		update Wygl_Tenement_CustomerInfo set " + JoinUpdateSql(Ht, params1) + ",UpdateUserID=" + HttpContext.Current.Session["UserID"].ToString() + " where ID=" + CustomerID + " \n"
                     + "     if @@Error<>0 \n"
                        + "			begin \n"
                        + "				rollback transaction \n"
                        + "			end \n"
                    +" if not exists( select 1 from Wygl_Tenement_IndividualInfo WITH(NOLOCK) where CustomerID = " + CustomerID + ") \n "
                    + "  begin \n"
                    + "     insert into Wygl_Tenement_IndividualInfo(CustomerID) select "+CustomerID+" \n"
                    +"  end \n"
                        + " update Wygl_Tenement_IndividualInfo set " + JoinUpdateSql(Ht, params2) + " where CustomerID=" + CustomerID + " \n" // 客户基本信息
                        + "		if @@Error<>0 \n"
                        + "			begin \n"
                        + "				rollback transaction \n"
                        + "			end \n"
                    + "     if not exists( select 1 from CRM_CustomerInvestigate WITH(NOLOCK) where CustomerID =(select CustomerID from Wygl_Tenement_CustomerInfo WITH(NOLOCK) where ID=" + CustomerID + ")   ) \n"
                        + "		    begin \n"
                        + "             insert into CRM_CustomerInvestigate (CustomerID) select CustomerID from Wygl_Tenement_CustomerInfo WITH(NOLOCK) where ID=" + CustomerID + "--如原先没有，则先Insert  \r\n"
                        + "		        if @@Error<>0 \n"
                        + "			        begin \n"
                        + "				        rollback transaction \n"
                        + "			        end \n"
                        + "			end \n";
                //客户调查信息
                string investigateSql = JoinUpdateSql(Ht, params5);
                // The investigate update is added only when at least one params5 field is present,
                // so no empty SET clause is produced for it.
                if (investigateSql != "")
                {
                    // Stamps LastUpdateDateTime with the server time alongside the changed fields,
                    // matching the row through the code looked up from the ID.
                    strSqlStr += " update CRM_CustomerInvestigate set " + investigateSql + ",LastUpdateDateTime=GETDATE() where CustomerID=(select CustomerID from Wygl_Tenement_CustomerInfo WITH(NOLOCK) where ID=" + CustomerID + ") \n"
                        + "		if @@Error<>0 \n"
                        + "			begin \n"
                        + "				rollback transaction \n"
                        + "			end \n";
                }
                // isNew=true skips the business upsert and the file stamping. A caller that has
                // just created the customer can use it to update only the base, individual and
                // investigate rows.
                if (!isNew)
                {
                    // The business fields come from the keys BCustomerType and BSpecialIdentity.
                    // EditGroup(Hashtable) reads differently named keys.
                    strSqlStr += GetBusinessSaveString(CustomerID, PublicFuction.CNullToStr(Ht["BCustomerType"]), PublicFuction.CNullToStr(Ht["BSpecialIdentity"]));
                    strSqlStr += "\n		if @@Error<>0 \n"
                        + "			begin \n"
                        + "				rollback transaction \n"
                        + "			end \n"
                    +" Update System_File set FileID= '"+PublicFuction.CNullToStr(Ht["sFileID"])+"' where FileID=0 and DateDiff(DD,getdate(),datetime)=0 and CreateUserID=" + HttpContext.Current.Session["UserID"].ToString() + " \n";
                }
                // One commit closes the batch for both the isNew and the full path.
                strSqlStr += " commit transaction \r\n";
                ReturnCode code = BelleRia.DataSource.Execute(strSqlStr, null);
                if (code.Code < 0)
                {
                    throw new Exception(code.Message);
                }
            }
            catch (Exception ee)
            {
                throw new Exception(ee.Message);
            }
        }
        
        // 拼Update的sql
        private string JoinUpdateSql(Hashtable Ht, string[] Params)
        {
            // Each matching pair is appended with a leading comma. The very first comma is removed
            // when the result is returned.
            string strSqlStr = string.Empty;
            string sValue = string.Empty;
            string sType = string.Empty;
            // The encryption parameter is read once per call, but Rows[0] is touched only when a
            // non-empty phone-like value is found.
            DataTable dtParameter = new BelleRia.Ado.SystemParamValue().findByType("30250008");
            // Keys are processed in array order, so the SET list follows the field array's order,
            // not the Hashtable's.
            foreach (String key in Params)
            {
                // The "s"-prefixed key is tried first. For "iCustomerStatus" the lookup is
                // Ht["sCustomerStatus"], and only if that is null does the else branch try
                // Ht["CustomerStatus"].
                if (Ht["s" + key.Substring(1)] != null)
                {
                    // The type tag comes from the array entry, not from the Hashtable key that
                    // matched, so the quoting rule is fixed per column.
                    sType = key.Substring(0, 1);
                    // Value text is taken as given; an empty string is written as '' for 's'
                    // columns.
                    sValue = Ht["s" + key.Substring(1)].ToString();
                    // Case-insensitive membership test against a '|'-delimited list of phone-like
                    // column names. The delimiters stop partial matches: "Phone" alone does not
                    // match "|HomePhone|".
                    if (!string.IsNullOrEmpty(sValue) && "|HomePhone|WorkPhone|MobilePhone|Fax|Pas|LinkPhone|LinkMobilPhone|".ToLower().IndexOf("|" + key.Substring(1).ToLower() + "|") >= 0)
                    {
                        // Encrypts only when parameter 30250008 is "1".
                        if (dtParameter.Rows[0]["ParamValue"].ToString() == "1")
                        {
                            sValue = PublicFuction.Encrypt(sValue);
                        }
                    }
                    // 'i' columns are written bare: CustomerStatus with "2" gives "CustomerStatus
                    // = 2 ".
                    if (sType.Equals("i")) {
                        strSqlStr = strSqlStr + "," + key.Substring(1) + " = " + sValue + " ";
                    }
                    else if (sType.Equals("s")) { 
                        // 's' columns are quoted: CustomerName with "Wang" gives "CustomerName =
                        // 'Wang' ". Entries with any other tag letter are skipped.
                        strSqlStr = strSqlStr + "," + key.Substring(1) + " = '" + sValue + "' ";
                    }
                }
                else if (Ht[key.Substring(1)] != null)
                {
                    // Fallback for callers that key the Hashtable by bare column names. It follows
                    // the same tag, encryption and quoting rules.
                    sType = key.Substring(0, 1);
                    sValue = Ht[key.Substring(1)].ToString();
                    if (!string.IsNullOrEmpty(sValue) && "|HomePhone|WorkPhone|MobilePhone|Fax|Pas|LinkPhone|LinkMobilPhone|".ToLower().IndexOf("|" + key.Substring(1).ToLower() + "|") >= 0)
                    {
                        if (dtParameter.Rows[0]["ParamValue"].ToString() == "1")
                        {
                            sValue = PublicFuction.Encrypt(sValue);
                        }
                    }
                    if (sType.Equals("i"))
                    {
                        strSqlStr = strSqlStr + "," + key.Substring(1) + " = " + sValue + " ";
                    }
                    else if (sType.Equals("s"))
                    {
                        strSqlStr = strSqlStr + "," + key.Substring(1) + " = '" + sValue + "' ";
                    }
                }
            }
            // Drops the leading comma. {sCustomerName:"Wang", CustomerStatus:"2"} over
            // {"sCustomerName","iCustomerStatus"} returns "CustomerName = 'Wang' ,CustomerStatus =
            // 2 ". When nothing matches, the result is empty text.
            return (strSqlStr.Length>0?strSqlStr.Substring(1):"");
        }
        
        // 使用客户编号查找客户信息
        public DataTable GetInfoByCustomerID(string CustomerID, bool IsCustomerID)
        {
            // Reads the base row only, without companion tables or decryption.
            string strSqlStr = " select * from Wygl_Tenement_CustomerInfo WITH(NOLOCK) ";
            ParameterList ps = new ParameterList();
            // true matches the customer code column (varchar 36), and false matches the identity
            // ID.
            if (IsCustomerID)
            {
                strSqlStr = strSqlStr + " where CustomerID = @CustomerID";
                ps.addParameter("@CustomerID", SqlDbType.VarChar, 36, PublicFuction.CNullToStr(CustomerID));
            }
            else
            {
                // For an ID lookup the text is converted to a number before being bound.
                strSqlStr = strSqlStr + " where ID = @ID";
                ps.addParameter("@ID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(CustomerID));
            }
            try
            {
                DataTable dt = new DataTable();
                // A negative return code becomes an exception. Otherwise the table is returned,
                // possibly empty.
                ReturnCode code = DataSource.Query(strSqlStr, ps, dt);
                if (code.Code < 0)
                {
                    throw new Exception(code.Message);
                }
                else
                {
                    return dt;
                }
            }
            catch (Exception ee)
            {
                // Rewraps as a plain Exception with the same message.
                throw new Exception(ee.Message);
            }
        }
        
        // 查找客户个人信息
        public DataTable FindIndividualCustomer(string CustomerID)
        {

            try
            {
                // Looks up by customer code and left-joins the individual row by ID, so a customer
                // with no individual row still returns its base columns.
                string strSqlStr = "select * from Wygl_Tenement_CustomerInfo a WITH(NOLOCK) \n"
                    + " left join Wygl_Tenement_IndividualInfo b WITH(NOLOCK) on a.ID=b.CustomerID \n"
                    + " where a.CustomerID=@CustomerID ";
                ParameterList ps = new ParameterList();
                ps.addParameter("@CustomerID", SqlDbType.VarChar, 36, PublicFuction.CNullToStr(CustomerID));
                DataTable dt = new DataTable();
                ReturnCode code = DataSource.Query(strSqlStr, ps, dt);
                if (code.Code < 0)
                {
                    throw new Exception(code.Message);
                }
                else
                {
                    // Phone-like columns are decrypted in place before return.
                    return DecryptPhone(dt);
                }
            }
            catch (Exception ee)
            {
                throw new Exception(ee.Message);
            }
        }

        // 查找客户员工信息
        public DataTable FindIndividual(string CustomerID)
        {
            try
            {
                // Looks up by identity ID. The investigate columns join through the customer code,
                // since that table keys on the code.
                string strSqlStr = "select a.*,b.*,c.VocationID,c.DutyID,c.IsMarriage from Wygl_Tenement_CustomerInfo a WITH(NOLOCK) \n"
                    + " left join Wygl_Tenement_IndividualInfo b WITH(NOLOCK) on a.ID=b.CustomerID \n"
                    + " left join CRM_CustomerInvestigate c WITH(NOLOCK) on a.CustomerID=c.CustomerID \n"
                    + " where a.ID=" + CustomerID;
                DataTable dt = new DataTable();
                ReturnCode code = DataSource.Query(strSqlStr, null, dt);
                if (code.Code < 0)
                {
                    throw new Exception(code.Message);
                }
                else
                {
                    // Phone-like columns are decrypted before return.
                    return DecryptPhone(dt);
                }
            }
            catch (Exception ee)
            {
                throw new Exception(ee.Message);
            }
        }

        /// <summary>
        /// Widest individual view, joining base, individual, investigate and business rows for one
        /// ID.
        /// </summary>
        public DataTable FindIndividualMoreInfo(string CustomerID)
        {
            try
            {
                // The base columns are listed explicitly, and b.*, c.* and d.* bring every column
                // of the joined tables. Because several of them carry a CustomerID column, the
                // result has more than one column of that name.
                string strSqlStr = "select a.ID,a.CustomerID,a.CustomerName,a.CustomerKind,a.CardNumber,a.LogName,a.LogPwd,a.NickName,a.RegisteTime,a.Summary,a.WhoInput,a.HouseID,a.DepartmentID,a.CustomerStatus,b.*,c.*,d.* from Wygl_Tenement_CustomerInfo a WITH(NOLOCK) \n"
                    + " left join Wygl_Tenement_IndividualInfo b WITH(NOLOCK) on a.ID = b.CustomerID \n"
                    + " left join CRM_CustomerInvestigate c WITH(NOLOCK) on a.CustomerID = c.CustomerID \n"
                    + " left join CRM_CustomerBusiness d WITH(NOLOCK) on a.CustomerID = d.CustomerID \n"
                    + " where a.ID=" + CustomerID;

                DataTable dt = new DataTable();
                ReturnCode code = DataSource.Query(strSqlStr, null, dt);
                if (code.Code < 0)
                {
                    throw new Exception(code.Message);
                }
                else
                {
                    return DecryptPhone(dt);
                }
            }
            catch (Exception ee)
            {
                throw new Exception(ee.Message);
            }
        }

        /// <summary>
        /// Company counterpart of FindIndividualMoreInfo. It joins GroupInfo instead of
        /// IndividualInfo.
        /// </summary>
        public DataTable FindGroupMoreInfo(string CustomerID)
        {
            try
            {
                // The same explicit base columns plus every column of group, investigate and
                // business rows for one ID.
                string strSqlStr = "select a.ID,a.CustomerID,a.CustomerName,a.CustomerKind,a.CardNumber,a.LogName,a.LogPwd,a.NickName,a.RegisteTime,a.Summary,a.WhoInput,a.HouseID,a.DepartmentID,a.CustomerStatus,b.*,c.*,d.* from Wygl_Tenement_CustomerInfo a WITH(NOLOCK) \n"
                    + " left join Wygl_Tenement_GroupInfo b WITH(NOLOCK) on a.ID = b.CustomerID \n"
                    + " left join CRM_CustomerInvestigate c WITH(NOLOCK) on a.CustomerID = c.CustomerID \n"
                    + " left join CRM_CustomerBusiness d WITH(NOLOCK) on a.CustomerID = d.CustomerID \n"
                    + " where a.ID=" + CustomerID;

                DataTable dt = new DataTable();
                ReturnCode code = DataSource.Query(strSqlStr, null, dt);
                if (code.Code < 0)
                {
                    throw new Exception(code.Message);
                }
                else
                {
                    // This result is returned without decrypting the phone columns, unlike the
                    // individual lookups.
                    return dt;
                }
            }
            catch (Exception ee)
            {
                throw new Exception(ee.Message);
            }
        }
        /// <summary>
        /// Inserts a company customer from a Hashtable in a batch without a transaction. Like
        /// InsertIndividual, it writes into the caller's Hashtable.
        /// </summary>
        public long InsertGroup(Hashtable ht)
        {
            //拼写sql语句
            StringBuilder strSqlStr = new StringBuilder();
            // The new customer code is the largest numeric CustomerID plus one, computed inside
            // this batch. Existing numeric codes 7 and 12 give 13.
            strSqlStr.Append("declare @ID bigint,@MaxCustomerID varchar(36)  \n"
            + " select @MaxCustomerID = max(convert(bigint,CustomerID)) from Wygl_Tenement_CustomerInfo WITH(NOLOCK) where ISNUMERIC(CustomerID)=1 \n"
            + "select @MaxCustomerID = isnull(@MaxCustomerID,0)+1 \n");
            //新增客户基本信息

            ht["CustomerID"] = "@MaxCustomerID";
            // Forces the company kind "2" in the caller's Hashtable.
            ht["CustomerKind"] = "2";
            // FormatAdd writes "@MaxCustomerID" unquoted, so the base row receives the computed
            // code.
            strSqlStr.AppendLine("Insert Into Wygl_Tenement_CustomerInfo" + FormatAdd(ht, Wygl_Tenement_CustomerInfoInsert));
            strSqlStr.AppendLine("Select @ID=SCOPE_IDENTITY()");
            strSqlStr.AppendLine(" update Wygl_Tenement_CustomerInfo set UpdateUserID=" + HttpContext.Current.Session["UserID"].ToString() + " where ID=@ID ");
            // Switching to "@ID" links the GroupInfo row to the new identity.
            ht["CustomerID"] = "@ID";//企业信息保存的客户编号号为ID
            // The company row takes its fields from Wygl_Tenement_GroupInfoInsert keys in ht.
            strSqlStr.AppendLine(" Insert Into Wygl_Tenement_GroupInfo" + FormatAdd(ht, Wygl_Tenement_GroupInfoInsert));
            // Returns -1 when no identity was produced.
            strSqlStr.Append(" Select isnull(@ID,-1) \n");
            DataTable dt = new DataTable();
            DataSource.Query(strSqlStr.ToString(), null, dt);
            // Reads the first cell of the result. The return code is not consulted.
            return PublicFuction.CNullToInt64(dt.Rows[0][0]);
        }

        // 新增客户
        public long AddGroup(string CustomerName, string GroupKind, decimal RegisteFund, string OperationRange, string Synopsis,
            string ArtificialPerson, string RegisteAddress, string Licence, string LinkMan, string LinkPhone, string LinkFax, string PostCode, string MailAddress,
            string LogName, string LogPwd, string NickName, string CardNumber, string DepartmentID, string UserID, string CustomerType)
        {
            // Declared before the try so it stays in scope for the return after the query.
            DataTable dt = new DataTable();
            try
            {
                // One batch in one transaction: it computes the next numeric code, inserts the
                // base row with kind 2, records @@Error, and captures the identity into @MaxID.
                string strSqlStr = "declare @MaxID bigint,@MaxCustomerID varchar(36),@CurrentError int \n"
                + " begin transaction \n"
                + " select @MaxCustomerID = max(convert(bigint,CustomerID)) from Wygl_Tenement_CustomerInfo WITH(NOLOCK) where ISNUMERIC(CustomerID)=1 \n"
                + " select @MaxCustomerID = isnull(@MaxCustomerID,0)+1 \n"
                + " insert into Wygl_Tenement_CustomerInfo(CustomerID,CustomerName,CustomerKind,CardNumber,LogName,LogPwd,NickName,WhoInput,DepartmentID,CustomerType,UpdateUserID) \n"
                + " values(@MaxCustomerID,'" + CustomerName + "',2,'" + CardNumber + "','" + LogName + "','" + LogPwd + "','" + NickName + "','" + UserID + "','" + DepartmentID + "','" + CustomerType + "','" + UserID + "') \n"
                + " select @CurrentError = @@Error \n"
                + " if @CurrentError<>0 \n"
                + " begin \n"
                + "  rollback transaction \n"
                + " end \n"
                + " select @MaxID= SCOPE_IDENTITY() \n";
                // The company row is keyed by @MaxID. RegisteFund is a decimal inserted without
                // quotes, using its ToString form.
                strSqlStr += "insert into Wygl_Tenement_GroupInfo(CustomerID,GroupKind,RegisteFund,OperationRange,Synopsis,ArtificialPerson,RegisteAddress, \n"
                + "Licence,LinkMan,LinkPhone,LinkFax,PostCode,MailAddress) \n"
                + "values(@MaxID,'" + GroupKind + "'," + RegisteFund + ",'" + OperationRange + "','" + Synopsis + "','" + ArtificialPerson + "','" + RegisteAddress + "', \n"
                + "'" + Licence + "','" + LinkMan + "','" + LinkPhone + "','" + LinkFax + "','" + PostCode + "','" + MailAddress + "') \n"
                + " select @CurrentError = @@Error \n"
                + " if @CurrentError<>0 \n"
                + " begin \n"
                + "  rollback transaction \n"
                + " end \n"
                + " select @MaxID as MaxID \n"
                + " commit transaction \r\n";
                // Query is used so the final "select @MaxID as MaxID" comes back in dt.
                ReturnCode code = BelleRia.DataSource.Query(strSqlStr, null, dt);
                if (code.Code < 0)
                {
                    throw new Exception(code.Message);
                }
                // Reads MaxID from the first row.
                return PublicFuction.CNullToInt64(dt.Rows[0]["MaxID"]);
            }
            catch (Exception ee)
            {
                throw new Exception(ee.Message);
            }

        }

        // 新增客户
        public long AddGroup(string CustomerName, string GroupKind, decimal RegisteFund, string OperationRange, string Synopsis,
            string ArtificialPerson, string RegisteAddress, string Licence, string LinkMan, string LinkPhone, string LinkFax, string PostCode, string MailAddress,
            string LogName, string LogPwd, string NickName, string CardNumber, string DepartmentID, string UserID, string CustomerType,
            string LinkMobilePhone, string LinkEmail, string UrgentLinkMan, string UrgentLinkPhone, string UrgentLinkMobilePhone,
            string SomethingCareOf, string OwnershipType, string UrgentLinkEmail, string ReceiveDate, string TransferDate, string PropertyChargeStartDate,
            string PropertyChargeEndDate, string OwnerIcCard, string fileID, string BCustomerType, string BSpecialIdentity, string CustomerTaxCode,
            string CustomerBankAccount, string CustomerAddressPhone, decimal CustomerCredit)
        {
            // Forwards with null for the six bank and collection fields and empty text for CW_Code
            // and CW_Name.
            return AddGroup(CustomerName, GroupKind, RegisteFund, OperationRange, Synopsis,
            ArtificialPerson, RegisteAddress, Licence, LinkMan, LinkPhone, LinkFax, PostCode, MailAddress,
            LogName, LogPwd, NickName, CardNumber, DepartmentID, UserID, CustomerType,
            LinkMobilePhone, LinkEmail, UrgentLinkMan, UrgentLinkPhone, UrgentLinkMobilePhone,
            SomethingCareOf, OwnershipType, UrgentLinkEmail, ReceiveDate, TransferDate, PropertyChargeStartDate,
            PropertyChargeEndDate, OwnerIcCard, fileID, BCustomerType, BSpecialIdentity,CustomerTaxCode,
            CustomerBankAccount, CustomerAddressPhone,CustomerCredit,
            null, null, null, null, null, null, "", "");
        }


        // 新增客户
        public long AddGroup(string CustomerName, string GroupKind, decimal RegisteFund, string OperationRange, string Synopsis,
            string ArtificialPerson, string RegisteAddress, string Licence, string LinkMan, string LinkPhone, string LinkFax, string PostCode, string MailAddress,
            string LogName, string LogPwd, string NickName, string CardNumber, string DepartmentID, string UserID, string CustomerType,
            string LinkMobilePhone, string LinkEmail, string UrgentLinkMan, string UrgentLinkPhone, string UrgentLinkMobilePhone,
            string SomethingCareOf, string OwnershipType, string UrgentLinkEmail, string ReceiveDate, string TransferDate, string PropertyChargeStartDate,
            string PropertyChargeEndDate, string OwnerIcCard, string fileID, string BCustomerType, string BSpecialIdentity, string CustomerTaxCode,
            string CustomerBankAccount, string CustomerAddressPhone, decimal CustomerCredit,
            string BankID, string BankCardName, string BankCode, string BankCardNumber, string AgreementNo, string CollectionNo,string CW_Code,string CW_Name)
        {
            // Declared outside the try so the result table is in scope for the return.
            DataTable dt = new DataTable();
            try
            {
                // Reads parameter 30250008 through getParamValue. Only the value "1" enables
                // encryption.
                string phoneNumberEncryptType = new BelleRia.Ado.SystemParamValue().getParamValue("30250008", "1");//【系统参数设置】"固定电话或手机是否加密保存",如果值为 1 则“是”
                if (phoneNumberEncryptType == "1")
                {
                    // Both link phones are encrypted whenever encryption is on, including empty
                    // values, unlike the individual overloads that keep blanks blank.
                    LinkPhone = PublicFuction.Encrypt(LinkPhone);
                    LinkMobilePhone = PublicFuction.Encrypt(LinkMobilePhone);
                }

                // Same code-generation pattern as the other AddGroup (numeric max plus one, inside
                // the transaction). The base insert here adds the care-of, ownership, date, IC
                // card, file, tax, bank-account and CW columns. fileID and the session UserID are
                // written unquoted; CustomerCredit is quoted.
                string strSqlStr = "declare @MaxID bigint,@MaxCustomerID varchar(36),@CurrentError int \n"
                + " begin transaction \n"
                + " select @MaxCustomerID = max(convert(bigint,CustomerID)) from Wygl_Tenement_CustomerInfo WITH(NOLOCK) where ISNUMERIC(CustomerID)=1 \n"
                + " select @MaxCustomerID = isnull(@MaxCustomerID,0)+1 \n"
                + " insert into Wygl_Tenement_CustomerInfo(CustomerID,CustomerName,CustomerKind,CardNumber,LogName,LogPwd,NickName,WhoInput,DepartmentID,CustomerType,\n"
                + "     SomethingCareOf,OwnershipType,ReceiveDate,TransferDate,PropertyChargeStartDate,PropertyChargeEndDate,OwnerIcCard,fileID,UpdateUserID,CustomerTaxCode,CustomerBankAccount,CustomerAddressPhone,CustomerCredit,CW_Code,CW_Name) \n"
                + " values(@MaxCustomerID,'" + CustomerName + "',2,'" + CardNumber + "','" + LogName + "','" + LogPwd + "','" + NickName + "','" + UserID + "','" + DepartmentID + "','" + CustomerType + "',\r\n"
                + "'" + SomethingCareOf + "','" + OwnershipType + "','" + ReceiveDate + "','" + TransferDate + "','" + PropertyChargeStartDate + "','" + PropertyChargeEndDate + "','" + OwnerIcCard + "'," +
                fileID + "," + HttpContext.Current.Session["UserID"].ToString() + ",'" + CustomerTaxCode + "','" + CustomerBankAccount + "','" + CustomerAddressPhone + "','" + CustomerCredit + "','" + CW_Code + "','" + CW_Name + "') \n"
                + " select @CurrentError = @@Error \n"
                + " if @CurrentError<>0 \n"
                + " begin \n"
                + "  rollback transaction \n"
                + " end \n"
                + " select @MaxID= SCOPE_IDENTITY() \n";
                // The company row is keyed by @MaxID and carries the link, urgent-contact and bank
                // fields. BankID is written unquoted, so it must be numeric text.
                strSqlStr += "insert into Wygl_Tenement_GroupInfo(CustomerID,GroupKind,RegisteFund,OperationRange,Synopsis,ArtificialPerson,RegisteAddress, \n"
                + "Licence,LinkMan,LinkPhone,LinkFax,PostCode,MailAddress,LinkMobilePhone,LinkEmail,UrgentLinkMan,UrgentLinkPhone,UrgentLinkMobilePhone,UrgentLinkEmail, \n"
                + "BankID,BankCardName,BankCardNumber,AgreementNo,CollectionNo,BankCode) \n"
                + "values(@MaxID,'" + GroupKind + "'," + RegisteFund + ",'" + OperationRange + "','" + Synopsis + "','" + ArtificialPerson + "','" + RegisteAddress + "', \n"
                + "'" + Licence + "','" + LinkMan + "','" + LinkPhone + "','" + LinkFax + "','" + PostCode + "','" + MailAddress + "', \n"
                + "'" + LinkMobilePhone + "','" + LinkEmail + "','" + UrgentLinkMan + "','" + UrgentLinkPhone + "','" + UrgentLinkMobilePhone + "','" + UrgentLinkEmail + "',"
                + BankID + ",'" + BankCardName + "','" + BankCardNumber + "','" + AgreementNo + "','" + CollectionNo + "','" + BankCode + "') \n"
                + " select @CurrentError = @@Error \n"
                + " if @CurrentError<>0 \n"
                + " begin \n"
                + "  rollback transaction \n"
                + " end \n"
                + GetBusinessSaveString("@MaxID", BCustomerType, BSpecialIdentity)
                + "\n if @@Error<>0 \n"
                + " begin \n"
                + "  rollback transaction \n"
                + " end \n"
                + " Update System_File set FileID= " + fileID + " where FileID=0 and DateDiff(DD,getdate(),datetime)=0 and CreateUserID=" + UserID + " select @MaxID as MaxID \n"
                + " commit transaction \r\n";
                // Query returns the MaxID row selected near the end of the batch.
                ReturnCode code = BelleRia.DataSource.Query(strSqlStr, null, dt);
                if (code.Code < 0)
                {
                    throw new Exception(code.Message);
                }
                // The caller receives the new identity.
                return PublicFuction.CNullToInt64(dt.Rows[0]["MaxID"]);
            }
            catch (Exception ee)
            {
                throw new Exception(ee.Message);
            }

        }
        // 修改客户
        public void EditGroup(string CustomerName,string GroupKind,decimal RegisteFund,string OperationRange,string Synopsis,
            string ArtificialPerson,string RegisteAddress,string Licence,string LinkMan,string LinkPhone,string LinkFax,string PostCode,string MailAddress,
            string LogName,string LogPwd,string NickName,string CardNumber,string HouseID,string TableFlag,string CustomerID, string DepartmentID)
        {
            // Failures are rewrapped as plain Exceptions with their message.
            try
            {
                // Same main-house sequence as the positional EditIndividual: update the base row,
                // clear all main-house flags in RentMaster and Sales, then set one according to
                // TableFlag ('0' for the current sale, anything else for the active rental).
                // Finally the company row is overwritten in the same transaction.
                string strSqlStr = "begin transaction \n"// 事务开始
                + "update Wygl_Tenement_CustomerInfo set CustomerName='" + CustomerName + "',CardNumber='" + CardNumber + "', \n"
                + "LogName='" + LogName + "',LogPwd='" + LogPwd + "',NickName='" + NickName + "',HouseID='" + HouseID + "',DepartmentID='" + DepartmentID + "' where ID=" + CustomerID + " \n"
                + "if @@Error<>0 \n"// 客户基本信息
                + "begin \n"// 如果错误
                + " rollback transaction \n"// 回滚
                + "end \n"
                + "update Wygl_Tenement_RentMaster set IsMainHouse='0' where RentCustomerID=" + CustomerID + " and IsMainHouse='1' \n"
                + "update Wygl_Tenement_Sales set IsMainHouse='0' where CustomerID=" + CustomerID + " and IsMainHouse='1' \n"
                + "if ('" + TableFlag + "'='0') \n"
                + "begin \n"
                + "update Wygl_Tenement_Sales set IsMainHouse='1' where CustomerID=" + CustomerID + " and HouseID=" + HouseID + " and TenementStatus='1' end \n"
                + "else \n"
                + "begin \n"
                + "update Wygl_Tenement_RentMaster set IsMainHouse='1' where RentCustomerID=" + CustomerID + " and HouseID=" + HouseID + " and IsCeased='1'  end \n"

                + "update Wygl_Tenement_GroupInfo set GroupKind = '" + GroupKind + "',RegisteFund=" + RegisteFund + ", \n"
                + "OperationRange='" + OperationRange + "',Synopsis='" + Synopsis + "',ArtificialPerson='" + ArtificialPerson + "', \n"
                + "RegisteAddress='" + RegisteAddress + "',Licence='" + Licence + "', \n"
                + "LinkMan='" + LinkMan + "',LinkPhone='" + LinkPhone + "',LinkFax='" + LinkFax + "',PostCode='" + PostCode + "', \n"
                + "MailAddress='" + MailAddress + "' where CustomerID=" + CustomerID + " \n"
                + "if @@Error<>0 \n"
                + "begin \n"
                + " rollback transaction \n"
                + "end \n"
                + "commit transaction \r\n";// 事务提交
                // Execute is used because the batch returns no rows.
                ReturnCode code = BelleRia.DataSource.Execute(strSqlStr, null);
                if (code.Code < 0)
                {
                    throw new Exception(code.Message);
                }
            }
            catch (Exception ee)
            {
                throw new Exception(ee.Message);
            }
        }

        // 修改客户（企业）
        public void EditGroup(Hashtable Ht, string CustomerID)
        {
            // Errors are rewrapped as plain Exceptions.
            try
            {
                // A null ID makes the method return without changes.
                if (CustomerID == null) { return; }
                // Updates the base row (with UpdateUserID from the session) and then the company
                // row, each followed by an @@Error check. Unlike EditIndividual(Hashtable), no
                // stub company row is created first, so a customer without a GroupInfo row gets no
                // company fields saved.
                string strSqlStr = " begin transaction \n"// 事务开始
                        + "		update Wygl_Tenement_CustomerInfo set " + JoinUpdateSql(Ht, params1) + ",UpdateUserID=" + HttpContext.Current.Session["UserID"].ToString() + " where ID=" + CustomerID + " \n"
                        + "     if @@Error<>0 \n"
                        + "			begin \n"
                        + "				rollback transaction \n"
                        + "			end \n"
                        + "		update Wygl_Tenement_GroupInfo set " + JoinUpdateSql(Ht, params6) + " where CustomerID=" + CustomerID + " \n" // 客户基本信息
                        + "		if @@Error<>0 \n"
                        + "			begin \n"
                        + "				rollback transaction \n"
                        + "			end \n";
                        // The business fields come from the keys BBCustomerType and
                        // BBSpecialIdentity, not the B-prefixed keys used for individuals.
                        strSqlStr += GetBusinessSaveString(CustomerID, PublicFuction.CNullToStr(Ht["BBCustomerType"]), PublicFuction.CNullToStr(Ht["BBSpecialIdentity"]));
                    // Ht["sFileID"] must be present, because its ToString is called directly. Its
                    // value is written unquoted into the System_File stamping update for today's
                    // rows by the session user.
                    strSqlStr += "\n		if @@Error<>0 \n"
                        + "			begin \n"
                        + "				rollback transaction \n"
                        + "			end \n"
                    + " Update System_File set FileID= "+Ht["sFileID"].ToString()+" where FileID=0 and DateDiff(DD,getdate(),datetime)=0 and CreateUserID=" + HttpContext.Current.Session["UserID"].ToString() + " \n"
                    + " commit transaction \r\n";
                ReturnCode code = BelleRia.DataSource.Execute(strSqlStr, null);
                if (code.Code < 0)
                {
                    throw new Exception(code.Message);
                }
            }
            catch (Exception ee)
            {
                throw new Exception(ee.Message);
            }
        }

        // 查找客户企业信息
        public DataTable FindGroup(string CustomerID)
        {
            try
            {
                // Base row plus company row for one identity ID.
                string strSqlStr = "select * from Wygl_Tenement_CustomerInfo a WITH(NOLOCK) \n"
                    + " left join Wygl_Tenement_GroupInfo b WITH(NOLOCK) on a.ID=b.CustomerID \n"
                    + " where a.ID=" + CustomerID;
                DataTable dt = new DataTable();
                ReturnCode code = DataSource.Query(strSqlStr, null, dt);
                if (code.Code < 0)
                {
                    throw new Exception(code.Message);
                }
                else
                {
                    // Phone-like columns of the company row (LinkPhone, LinkMobilePhone and Fax,
                    // for example) are decrypted before return.
                    return DecryptPhone(dt);
                }
            }
            catch (Exception ee)
            {
                throw new Exception(ee.Message);
            }
        }
        // 查询客户信息
        public System.Data.DataTable QueryCustomer(string Condition,string UserID)
        {
            // Forwards with an empty order string, which selects the default join and "order by
            // a.ID desc".
            return QueryCustomer(Condition, UserID, "");
        }

        /// <summary>
        /// Returns one page of customers matching a '§'-style condition. The matching IDs are first
        /// numbered in a temp table, then only those inside the page range are joined to the detail
        /// columns.
        /// </summary>
        public DataTable GetCustomer(int PageSize,int CurrentPage, string Condition, string UserID)
        {
            // The parsed table is not used further here. The condition string itself is passed to
            // GetCteString and GetConditionSql, which parse it again.
            Hashtable CondHashtable = ConvertCondition(Condition);
            StringBuilder strSQl = new StringBuilder();
            //分页用的ID
            strSQl.AppendLine("create table #PageIndex (IndexID int identity(1,1),iID BigInt)");
            // The house-tree CTE, when present, must come right before the statement that reads
            // it. Its leading ";" ends the preceding CREATE TABLE statement.
            strSQl.AppendLine(GetCteString(Condition));
            // The IDENTITY column numbers the inserted IDs in the union's "order by a.ID desc"
            // order, giving the page index.
            strSQl.AppendLine("insert into #PageIndex(iID)");
            strSQl.AppendLine("select a.ID from Wygl_Tenement_CustomerInfo a with(nolock)");
            strSQl.AppendLine(GetCustomeJoinSql());
            // First half of the union: customers not tied to a department (DepartmentID -1).
            strSQl.AppendLine("where a.departmentID= -1 ");
            // This half passes user "1" and isDepartment 0, so it skips both the department filter
            // and the permission filter and only applies the search fields.
            strSQl.AppendLine(GetConditionSql(Condition, "1", 0));
            // UNION, not UNION ALL, so an ID matched by both halves is numbered once.
            strSQl.AppendLine(" union ");
            strSQl.AppendLine("select distinct A.ID from Wygl_Tenement_CustomerInfo a with(nolock)");
            strSQl.AppendLine(GetCustomeJoinSql());
            strSQl.AppendLine("where 1=1 ");
            // Second half: any department, with the caller's UserID driving the permission filter
            // and isDepartment 1 allowing the sDepartmentID filter.
            strSQl.AppendLine(GetConditionSql(Condition,UserID, 1));
            // Applies to the whole union result, so the newest IDs get the lowest IndexID.
            strSQl.AppendLine("order by a.ID desc");

            // For each customer on the index list this keeps one sales record: the highest sales
            // ID among current (TenementStatus '1'), main-house sales of houses not marked
            // deleted. The ee join below uses it to pick a single house per customer.
            strSQl.AppendLine("SELECT MAX(m.ID) SalesID INTO #TempSale FROM Wygl_Tenement_Sales m with(nolock)");
            strSQl.AppendLine("INNER JOIN Wygl_Tenement_CustomerInfo n WITH(NOLOCK) ON m.CustomerID=n.ID");
            strSQl.AppendLine("INNER JOIN #PageIndex p ON p.iID=n.ID");
            strSQl.AppendLine("inner join Crm_HouseInfo y with(nolock) On m.HouseID=Y.ID");
            // ISNULL treats a missing IsDelete as 0, so houses without the flag count as not
            // deleted.
            strSQl.AppendLine("WHERE m.TenementStatus='1' AND m.IsMainHouse=1 and ISNULL(y.IsDelete,0)=0 ");
            // Grouping by customer yields one maximum ID per customer.
            strSQl.AppendLine("GROUP BY m.CustomerID,m.IsMainHouse,m.TenementStatus");

            //查询记录
            strSQl.AppendLine("select distinct A.*,d.WorkPhone,d.HomePhone,d.MobilePhone,d.Birthday,c.LinkPhone,C.linkFax,C.LinkMobilePhone, f.UserName UpdateUserName,");
            // Kind '1' is labelled as an individual customer and every other kind as a company
            // customer. For individuals the ID number column shows the personal ID, and for
            // companies the licence.
            strSQl.AppendLine("     case a.CustomerKind when '1' then '个人客户' else '企业客户' end KindName,");
            strSQl.AppendLine("     Case a.CustomerKind When '1' Then D.IDNumber  Else C.Licence End As IDNumber ,");
            strSQl.AppendLine("     case d.Gender when '1' then '男' when '0' then '女' else  '' end Gender, ");
            strSQl.AppendLine("     Y.HouseName ,Y.ResKind,e.TenementStatus");
            strSQl.AppendLine("from Wygl_Tenement_CustomerInfo a with(nolock) ");
            strSQl.AppendLine("left join Wygl_Tenement_GroupInfo c with(nolock) on a.ID=c.CustomerID");
            strSQl.AppendLine("left join Wygl_Tenement_IndividualInfo d with(nolock) on a.ID=d.CustomerID");
            // Restricting ee to the #TempSale IDs makes at most one main-house sales row join per
            // customer, so y gives that house's name and kind.
            strSQl.AppendLine("left join Wygl_Tenement_Sales ee with(nolock) on a.ID=ee.CustomerID and ee.TenementStatus='1' and ee.IsMainHouse=1 AND ee.id IN(SELECT SalesID FROM #TempSale)");
            strSQl.AppendLine("left join Crm_HouseInfo y with(nolock) On ee.HouseID=y.ID");

            // This second sales join looks only at rows with TenementStatus '0'. It supplies the
            // TenementStatus column in the output and can add one output row per such record.
            strSQl.AppendLine("left join Wygl_Tenement_Sales e with(nolock) on a.ID=e.CustomerID and e.TenementStatus='0'");
            strSQl.AppendLine("left join System_Users f with(nolock) on a.UpdateUserID=f.UserID");

            // The inner join to #PageIndex limits the output to the indexed IDs and exposes their
            // IndexId for the page filter.
            strSQl.AppendLine("join #PageIndex z on (a.ID=z.iID )");
            // Pages are zero-based. PageSize 20 and CurrentPage 2 give IndexId between 41 and 60,
            // and CurrentPage 0 gives 1..20.
            strSQl.AppendLine("where z.IndexId between " + (PageSize * CurrentPage + 1) + " and " + (PageSize * (CurrentPage + 1)));
            strSQl.AppendLine("order by a.ID desc");

            // Both temp tables are dropped at the end of the batch.
            strSQl.AppendLine("drop table #TempSale ");
            strSQl.AppendLine("drop table #PageIndex ");
            
            DataTable dtReturn = new DataTable();
            DataSource.Query(strSQl.ToString(), null, dtReturn);
            // Decrypts phone-like columns of the page before returning it.
            return DecryptPhone(dtReturn);
        }

        /// <summary>获得条件的客户记录的个数</summary>
        public int GetCustomerCount(string Condition, string UserID)
        {
            // Counts the same ID set that GetCustomer pages through, using the same two union
            // halves and the same conditions.
            StringBuilder strSQl = new StringBuilder();
            // Emits the house-tree CTE first when the condition has txtHouseID, because
            // GetConditionSql then refers to "cte".
            strSQl.AppendLine(GetCteString(Condition));
            // Wrapping the union in a derived table lets COUNT(1) count the deduplicated IDs.
            strSQl.AppendLine("select count(1) from ( ");
            strSQl.AppendLine("select a.ID from Wygl_Tenement_CustomerInfo a WITH(NOLOCK) ");
            strSQl.AppendLine(GetCustomeJoinSql());
            // Same unassigned-department half as GetCustomer, also filtered as user "1" without
            // the department filter.
            strSQl.AppendLine("where a.departmentID= -1 ");
            strSQl.AppendLine(GetConditionSql(Condition, "1", 0));
            strSQl.AppendLine("union ");
            strSQl.AppendLine("select distinct A.ID from Wygl_Tenement_CustomerInfo a with(nolock)");
            strSQl.AppendLine(GetCustomeJoinSql());
            strSQl.AppendLine("where 1=1 ");
            strSQl.AppendLine(GetConditionSql(Condition, UserID,1));
            // The derived table needs an alias even though nothing refers to it.
            strSQl.AppendLine(") a");
            
            DataTable dtReturn = new DataTable();
            DataSource.Query(strSQl.ToString(), null, dtReturn);
            // Reads the single count value.
            return PublicFuction.CNullToInt(dtReturn.Rows[0][0]);
        }

        /// <summary>
        /// Builds a recursive CTE named cte holding the chosen house and every descendant. It is
        /// empty text when no txtHouseID is given.
        /// </summary>
        private string GetCteString(string Condition)
        {
            StringBuilder strSQl = new StringBuilder();
            Hashtable CondHashtable = ConvertCondition(Condition);
            // The CTE is emitted only when the condition carries a txtHouseID value.
            if (!PublicFuction.CNullToStr(CondHashtable["txtHouseID"]).Equals(""))
            {//如果有房号查询条件
                // The leading semicolon terminates any statement emitted before it, which a WITH
                // clause requires.
                strSQl.AppendLine(";with cte as(");
                strSQl.AppendLine("select ID from CRM_HouseInfo with(nolock) where id = " + PublicFuction.CNullToStr(CondHashtable["txtHouseID"]));
                strSQl.AppendLine("union all");
                strSQl.AppendLine("select a.ID from CRM_HouseInfo a with(nolock)");
                // The recursive member adds every house whose ParentID is already in cte, walking
                // down the tree one level per step.
                strSQl.AppendLine("inner join cte b on a.ParentID = b.ID)");
                strSQl.AppendLine("");
            }
            // Returned text ends after the CTE header, so the caller must append exactly one
            // statement that uses it.
            return strSQl.ToString() ;
        }

        /// <summary>
        /// Forwards with getMultiHouse 0.
        /// </summary>
        public DataTable GetCustomerByAdvanced(int pageSize,int pageIndex,string condition,string orderby
            ,string managerDepartmentIDs,out  int totalCount)
        {
            // The out parameter is passed straight through.
            return GetCustomerByAdvanced(pageSize,pageIndex,condition,orderby,managerDepartmentIDs,out totalCount,0);
        }

        /// <summary>
        /// All filtering, permission and paging happen in the stored procedure. The condition and
        /// order are handed over as text.
        /// </summary>
        public DataTable GetCustomerByAdvanced(int pageSize, int pageIndex, string condition, string orderby
            , string managerDepartmentIDs, out int totalCount, int getMultiHouse)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@WhereCondition", SqlDbType.NVarChar, 0, condition);
            pl.addParameter("@ManagerDepartmentIDs", SqlDbType.NVarChar, 0, managerDepartmentIDs);
            pl.addParameter("@OrderByExpression", SqlDbType.NVarChar, 250, orderby);
            pl.addParameter("@PageIndex", SqlDbType.Int, 8, pageIndex);
            pl.addParameter("@PageSize", SqlDbType.Int, 8, pageSize);
            pl.addParameter("@GetMultiHouse", SqlDbType.Int, 8, getMultiHouse);
            DataTable dtReturn = new DataTable();
            ReturnCode code = DataSource.RunProc("Wygl_Tenement_GetCustomerByAdvanced", pl, dtReturn);
            // The procedure's return code carries the total row count.
            totalCount = code.Code;
            return DecryptPhone(dtReturn);
        }

        /// <summary>
        /// Shared joins for the customer search queries. The aliases b, c, d, relation, cus, ind, y
        /// and ss are the names GetConditionSql refers to.
        /// </summary>
        private string GetCustomeJoinSql()
        {
            StringBuilder strSQl = new StringBuilder();
            strSQl.AppendLine("     left join System_Department b with(nolock) on a.DepartmentID=b.ID");
            strSQl.AppendLine("     left join Wygl_Tenement_GroupInfo c with(nolock) on a.ID=c.CustomerID");
            strSQl.AppendLine("     left join Wygl_Tenement_IndividualInfo d with(nolock) on a.ID=d.CustomerID");
            // Relation joins use the customer code, connecting to the related customer (cus) and
            // that customer's individual row (ind) for relation-name and relation-phone searches.
            strSQl.AppendLine("     left join CRM_CustomerRelation relation with(nolock) on a.CustomerID=relation.CustomerID ");
            strSQl.AppendLine("     left join Wygl_Tenement_CustomerInfo cus with(nolock) on relation.AnotherCustomerID=cus.CustomerID ");
            strSQl.AppendLine("     left join Wygl_Tenement_IndividualInfo ind with(nolock) on cus.ID=ind.CustomerID");
            strSQl.AppendLine("     Left Join Crm_HouseInfo y with(nolock) On A.HouseID=Y.ID");
            // ss lists current sales (TenementStatus 1). The house-permission filter in
            // GetConditionSql tests ss.HouseID.
            strSQl.AppendLine("     Left Join Wygl_Tenement_Sales ss with(nolock) On ss.CustomerID=a.ID and ss.TenementStatus=1 ");
            return strSQl.ToString();
        }

        /// <summary>
        /// Parses "key=value§key=value§" into a Hashtable.
        /// </summary>
        private Hashtable ConvertCondition(string condition)
        {
            // Split on '§'. The last piece is skipped by the loop below, so the string is expected
            // to end with '§'. "a=1§b=2" yields only a.
            string[] CondArray = condition.Split('§');
            Hashtable ht = new Hashtable();
            // Stops one short of the end, so the empty piece after the trailing '§' is ignored.
            for (int i = 0; i < CondArray.Length - 1; i++)
            {
                // Each piece must contain '=' so that index 1 exists. A value containing '=' is
                // cut at its first '=': "k=a=b" stores "a".
                string[] strKeyAndValueArr = CondArray[i].Split('=');
                // Pieces with an empty key, such as "=x", are ignored.
                if (strKeyAndValueArr[0].Length > 0)
                {
                    // Hashtable.Add throws on a repeated key, so each key may appear once.
                    // QueryCustomer's own parser instead keeps the first value.
                    ht.Add(strKeyAndValueArr[0], strKeyAndValueArr[1]);
                }
            }
            return ht;
        }

        /// <summary>
        /// Turns parsed condition fields into " and ..." fragments appended after a "where 1=1".
        /// userId "1" skips permission filtering, and isDepartment 1 enables the explicit
        /// department filter.
        /// </summary>
        private string GetConditionSql(string condition,string userId,int isDepartment)
        {
            string str = "";
            Hashtable CondHashtable = ConvertCondition(condition);

            if (PublicFuction.CNullToStr(CondHashtable["txtCustomerID"]) != "")
            {
                str = str + " and a.CustomerID='" + PublicFuction.CNullToStr(CondHashtable["txtCustomerID"]) + "'";
            }
            // Department filtering applies only when asked for (isDepartment 1) and when the value
            // is neither empty nor "0". The value is placed inside IN ( ), so it may be a comma
            // list.
            if (PublicFuction.CNullToStr(CondHashtable["sDepartmentID"]) != "" &&
                PublicFuction.CNullToStr(CondHashtable["sDepartmentID"]) != "0" && isDepartment == 1)
            {
                str = str + " and a.DepartmentID IN (" + PublicFuction.CNullToStr(CondHashtable["sDepartmentID"]) + ")";
            }
            if (PublicFuction.CNullToStr(CondHashtable["txtCustomerName"]) != "")
            {
                str = str + " and a.CustomerName like '%" + PublicFuction.CNullToStr(CondHashtable["txtCustomerName"]) + "%'";
            }
            if (PublicFuction.CNullToStr(CondHashtable["txtLogName"]) != "")
            {
                str = str + " and a.LogName like '%" + PublicFuction.CNullToStr(CondHashtable["txtLogName"]) + "%'";
            }
            if (PublicFuction.CNullToStr(CondHashtable["txtNickName"]) != "")
            {
                str = str + " and a.NickName like '%" + PublicFuction.CNullToStr(CondHashtable["txtNickName"]) + "%'";
            }
            if (PublicFuction.CNullToStr(CondHashtable["CblCustomerKind"]) != "")
            {
                // A comma list becomes a quoted IN list: "1,2" gives " and a.CustomerKind in
                // ('1','2')".
                str = str + " and a.CustomerKind in ('" + PublicFuction.CNullToStr(CondHashtable["CblCustomerKind"]).Replace(",", "','") + "')";
            }
            // UpdateDate is compared as yyyy-mm-dd text (style 120), so both bounds include the
            // whole day.
            if (PublicFuction.CDateToStr(CondHashtable["txtUpdateDateBegin"]) != "")
            {
                str = str + " and convert(varchar(10),A.UpdateDate,120) >= '" + PublicFuction.CDateToStr(CondHashtable["txtUpdateDateBegin"]) + "'";
            }
            if (PublicFuction.CDateToStr(CondHashtable["txtUpdateDateEnd"]) != "")
            {
                str = str + " and convert(varchar(10),A.UpdateDate,120) <= '" + PublicFuction.CDateToStr(CondHashtable["txtUpdateDateEnd"]) + "'";
            }
            // One search value is matched as a substring against every personal and company phone
            // and fax column. Because stored phones may be encrypted, only stored values that
            // contain the typed text match.
            if (PublicFuction.CNullToStr(CondHashtable["txtPhone"]) != "")
            {
                string strPhone = PublicFuction.CNullToStr(CondHashtable["txtPhone"]);
                str = str
                        + " And ( \n"
                        + " Isnull(D.WorkPhone,'') like '%" + strPhone + "%' \n"
                        + " Or Isnull(D.HomePhone,'') like '%" + strPhone + "%' \n"
                        + " Or Isnull(D.MobilePhone,'') like '%" + strPhone + "%' \n"
                        + " Or Isnull(C.LinkPhone,'' )like '%" + strPhone + "%' \n"
                        + " Or Isnull(C.LinkFax,'') like '%" + strPhone + "%' \n"
                        + " Or Isnull(D.Pas,'') like '%" + strPhone + "%' \n"
                   + " ) \n";
            }
            // CustomerType is treated as a string of per-position flags. Selected digit n keeps
            // customers whose character n is '1', and the selected positions are OR-ed together.
            if (PublicFuction.CNullToStr(CondHashtable["CblCustomerType"]) != "")
            {
                string strCustomerType = "";
                // Presence is tested with IndexOf, so "1,3" selects positions 1 and 3: " And (
                // Substring(a.CustomerType,1,1)='1'  OR  Substring(a.CustomerType,3,1)='1'  ) ".
                if (!(PublicFuction.CNullToStr(CondHashtable["CblCustomerType"]).IndexOf("1") < 0))
                {
                    strCustomerType += " And ( Substring(a.CustomerType,1,1)='1' ";
                }
                if (!(PublicFuction.CNullToStr(CondHashtable["CblCustomerType"]).IndexOf("2") < 0))
                {
                    // The first selected position opens the parenthesis with "And (", and later
                    // ones join with OR.
                    strCustomerType += strCustomerType.Equals("") ? " And ( " : " OR ";
                    strCustomerType += " Substring(a.CustomerType,2,1)='1' ";
                }
                if (!(PublicFuction.CNullToStr(CondHashtable["CblCustomerType"]).IndexOf("3") < 0))
                {
                    strCustomerType += strCustomerType.Equals("") ? " And ( " : " OR ";
                    strCustomerType += " Substring(a.CustomerType,3,1)='1' ";
                }
                if (!(PublicFuction.CNullToStr(CondHashtable["CblCustomerType"]).IndexOf("4") < 0))
                {
                    strCustomerType += strCustomerType.Equals("") ? " And ( " : " OR ";
                    strCustomerType += " Substring(a.CustomerType,4,1)='1' ";
                }
                if (!(PublicFuction.CNullToStr(CondHashtable["CblCustomerType"]).IndexOf("5") < 0))
                {
                    strCustomerType += strCustomerType.Equals("") ? " And ( " : " OR ";
                    strCustomerType += " Substring(a.CustomerType,5,1)='1' ";
                }
                if (!(PublicFuction.CNullToStr(CondHashtable["CblCustomerType"]).IndexOf("6") < 0))
                {
                    strCustomerType += strCustomerType.Equals("") ? " And ( " : " OR ";
                    strCustomerType += " Substring(a.CustomerType,6,1)='1' ";
                }
                // Closes the OR group opened by the first selected position.
                str = str + strCustomerType + " ) \n";
            }
            if (PublicFuction.CNullToStr(CondHashtable["txtCardNumber"]) != "")
            {
                str = str + " and a.CardNumber like '%" + PublicFuction.CNullToStr(CondHashtable["txtCardNumber"]) + "%'";
            }
            //管理权限控制
            if (userId != "1")
            {
                // Parameter 30255020 selects the permission model: 1 restricts by houses assigned
                // to the operator, and any other value restricts by managed departments.
                string paramValues = new BelleRia.Ado.SystemParamValue().getParamValue("30255020", "1");
                // The value is converted with CNullToInt before the comparison with 1.
                if (PublicFuction.CNullToInt(paramValues) == 1) {
                    // With a house-name search present, the house permission filter is not added.
                    if (PublicFuction.CNullToStr(CondHashtable["txtHouseName"]).Equals(""))
                    {
                        // Keeps customers whose current sale house equals an assigned house or
                        // lies beneath one, matched through the ancestor path built as AncestorID
                        // + ID + '|'. The "union select 0" also admits a house ID of 0.
                        str = str + " and ss.HouseID in (select hi.ID from CRM_HouseInfo hi WITH(NOLOCK),"
                            + " CRM_OperatorHouse oh WITH(NOLOCK) "
                            + " where hi.ancestorid + convert(varchar(20),hi.id )+ '|' like '%|'+CONVERT(varchar, oh.HouseID)+'|%'" 
                            + " and oh.OperatorCode=" + userId
                            + " union select HouseID from CRM_OperatorHouse WITH(NOLOCK) where OperatorCode=" + userId + " union select 0 ) ";
                    }
                }
                else {
                    // Department model: the user's managed department list, with surrounding
                    // spaces removed.
                    string departIds = getManagerDepart(userId).Trim();
                    // "0" adds no restriction at all.
                    if (!departIds.Equals("0"))
                    {
                        // An empty list also adds no restriction, only a space.
                        if (string.IsNullOrEmpty(departIds))
                        {
                            str += " ";
                        }
                        else
                        {
                            // The comma list is split by dbo.f_splitstr into rows, and
                            // b.DepartmentID must be one of them.
                            str = str + " and b.DepartmentID in (Select F1 From dbo.f_splitstr('" + departIds + "',','))";
                        }
                    }
                }
            }
            // Car search matches site, auto, body or motor IDs in Wygl_Tenement_AutoRecord as
            // substrings.
            if (!PublicFuction.CNullToStr(CondHashtable["txtCarNumber"]).Equals(""))
            {
                string strCar = PublicFuction.CNullToStr(CondHashtable["txtCarNumber"]);
                str = str + " and a.ID IN ( Select CustomerID From Wygl_Tenement_AutoRecord WITH(NOLOCK) \n"
                   + " Where SiteID like '%" + strCar + "%' \n"
                   + " Or AutoID like '%" + strCar + "%' \n"
                   + " Or AutoBodyID like '%" + strCar + "%' \n"
                   + " Or AutoMotorID like '%" + strCar + "%' \n" + " ) \n";
            }
            // House search by ID depends on the cte that GetCteString emits for the same
            // condition, so both must be built from one condition string.
            if (!PublicFuction.CNullToStr(CondHashtable["txtHouseID"]).Equals(""))
            {
                string strIsCurOwner = PublicFuction.CNullToStr(CondHashtable["ckbIsCurOwner"]).Equals("1") ? " And S.TenementStatus='1' " : "";
                string strIsCurRenter = PublicFuction.CNullToStr(CondHashtable["ckbIsCurRenter"]).Equals("1") ? " And R.IsCeased='1' " : "";
                // Both groups start as "(1=1" so optional tests can be appended with "and" and
                // then closed.
                string strIsCur1 = "(1=1";
                string strIsCur2 = "(1=1";
                // Checking "current owner" requires TenementStatus '1' in the view.
                if (PublicFuction.CNullToStr(CondHashtable["ckbIsCurOwner"]).Equals("1"))
                {
                    strIsCur1 += " and TenementStatus='1'";
                }
                if (PublicFuction.CNullToStr(CondHashtable["ckbIsCurRenter"]).Equals("1"))
                {
                    strIsCur2 += " and IsCeased='1'";
                }
                // Closes each group. With both boxes ticked the filter reads "((1=1 and
                // TenementStatus='1') or (1=1 and IsCeased='1'))".
                strIsCur1 += ")";
                strIsCur2 += ")";
                
                string ancestorID = PublicFuction.CNullToStr(CondHashtable["txtHouseID"]);
                //房号及其下级房号
                str += " and a.ID IN (SELECT ID FROM dbo.Wygl_Tenement_CustomerHouse_View WITH(NOLOCK) WHERE HouseID IN(SELECT ID FROM cte)";
                
                // The two groups are OR-ed inside the view subquery, so a customer qualifies as
                // either owner or renter.
                str = str + " and (" + strIsCur1 + " or " + strIsCur2 + ")";
                str += ")";
            }
            // House-name search looks in ResID, ResName and HouseName of houses linked by any sale
            // or rental.
            if (!PublicFuction.CNullToStr(CondHashtable["txtHouseName"]).Equals(""))
            {
                // The name goes through CStrToSqlStr before being placed in the LIKE patterns.
                string strHouse = PublicFuction.CStrToSqlStr(PublicFuction.CNullToStr(CondHashtable["txtHouseName"]));
                str = str + " and a.ID IN ( Select A.ID From Wygl_Tenement_CustomerInfo A WITH(NOLOCK) \n"
                   + " Left Join Wygl_Tenement_Sales S WITH(NOLOCK) On A.ID=S.CustomerID --And S.TenementStatus='1' \n"
                   + " Left Join Wygl_Tenement_RentMaster R WITH(NOLOCK) On A.ID=R.RentCustomerID --And R.IsCeased='1' \n"
                   + " Where S.HouseID IN( Select ID From Crm_HouseInfo y WITH(NOLOCK) \n"
                   + "	Where  ResID like  '%" + strHouse + "%' Or ResName like  '%" + strHouse + "%' Or HouseName like  '%" + strHouse + "%'\n"
                   + " ) \n Or R.HouseID  IN( Select ID From Crm_HouseInfo y WITH(NOLOCK) \n"
                   + "	Where ResID like  '%" + strHouse + "%' Or ResName like  '%" + strHouse + "%' Or HouseName like  '%" + strHouse + "%' \n"
                   + " ) \n ) \n";
            }
            // Relation name search uses the cus join from GetCustomeJoinSql.
            if (PublicFuction.CNullToStr(CondHashtable["txtRelationCustomer"]) != "")
            {
                string strRelationCustomer = CondHashtable["txtRelationCustomer"].ToString();
                str = str + " and cus.CustomerName like '%" + strRelationCustomer + "%' \n";
            }
            if (PublicFuction.CNullToStr(CondHashtable["txtRelationCustomerPhone"]) != "")
            {
                string strRelationCustomerPhone = CondHashtable["txtRelationCustomerPhone"].ToString();
                str = str + " and (ind.WorkPhone like '%" + strRelationCustomerPhone + "%' \n"
                            + " OR ind.HomePhone like '%" + strRelationCustomerPhone + "%' OR ind.MobilePhone like '%" + strRelationCustomerPhone + "%' \n"
                            + " OR ind.Pas like '%" + strRelationCustomerPhone + "%') \n";
            }
            // Presence is tested on LastEditor, but the value written is taken from hidLastEditor
            // and inserted unquoted.
            if (PublicFuction.CNullToStr(CondHashtable["LastEditor"]) != "")
            {
                // hidLastEditor is expected to hold the editor's numeric user ID.
                String strLastEditor = PublicFuction.CNullToStr(CondHashtable["hidLastEditor"]);
                str = str + " and a.UpdateUserID=" + strLastEditor;
            }
            // BirthDayType is a number of days ahead to look for birthdays.
            if (PublicFuction.CNullToStr(CondHashtable["BirthDayType"]) != "")
            {//生日时间
                String BirthDayType = CondHashtable["BirthDayType"].ToString();
                // Moves each birthday into the current year with DATEADD and counts days from
                // today. A difference from 0 up to BirthDayType keeps the customer. With
                // BirthDayType 7 and today being the 10th, birthdays from the 10th through the
                // 17th of this month qualify; birthdays earlier this year give a negative
                // difference and are excluded.
                str = str + " and Exists (\r\n                            SELECT 1 FROM Wygl_Tenement_IndividualInfo T WITH(NOLOCK) \r\n                            WHERE DATEDIFF(day,GetDate(),DATEADD(year,(Year(GetDate())-Year(T.Birthday)),T.Birthday)) <= '" + BirthDayType + "' AND DATEDIFF(day,GetDate(),DATEADD(year,(Year(GetDate())-Year(T.Birthday)),T.Birthday)) >= 0 \r\n                                and A.ID = T.CustomerID\r\n                            )";
            }
            // Returns the accumulated fragments; each starts with " and" or " And".
            return str;
        }
        /// <summary>
        /// 根据传入DataTable的字段名数组进行解密
        /// </summary>
        /// <param name="dtCustomer">需要解密的DataTable</param>
        /// <param name="DecryptColumnNames">需要解密的字段名称</param>
        /// <returns>解密</returns>
        public DataTable DecryptPhone(DataTable dtCustomer, string[] DecryptColumnNames)
        {
            // Decrypts, in place, those requested columns that exist in the table.
            string[] Decrypt = DecryptColumnNames;//需要解密的文件
            // Sized to the request list. Slots left null when a name has no matching column are
            // skipped later.
            string[] arrayColumnName = new string[Decrypt.Length];
            int count = 0;
            //循环需要解密的列,如果存在匹配,则将字段名写入arrayColumnName,便于下面解密
            foreach (DataColumn dc in dtCustomer.Columns)
            {
                // Column names are compared case-insensitively, and the first matching requested
                // name is recorded.
                foreach (string col in Decrypt)
                {
                    // Requested "mobilephone" matches a column named "MobilePhone".
                    if (dc.ColumnName.ToLower() == col.ToLower())
                    {
                        // Stores the requested spelling; the DataRow indexer below resolves it to
                        // the column case-insensitively.
                        arrayColumnName.SetValue(col, count++);
                        // The break records each table column at most once, even when the request
                        // list repeats a name (the default list has LinkMobilePhone twice).
                        break;
                    }
                }
            }

            string decryptValue;
            //对arrayColumnName中有值的列进行解密
            foreach (DataRow dr in dtCustomer.Rows)
            {
                // Reset per row. Each column below overwrites it anyway.
                decryptValue = "";
                foreach (string col in arrayColumnName)
                {
                    // Unfilled slots are null and are skipped.
                    if (!string.IsNullOrEmpty(col))
                    {
                        // Empty or DBNull cells are left untouched.
                        if (!string.IsNullOrEmpty(dr[col].ToString()))
                        {
                            // The "Phone" column, in that exact case, can hold several encrypted
                            // numbers separated by spaces, such as the concatenation QueryByHouse
                            // builds, so it is split before decrypting.
                            if (col == "Phone")
                                decryptValue = DecryptLinkPhone(dr[col].ToString());//联系电话支持以空格分开多个加密电话
                            else
                                decryptValue = PublicFuction.Decrypt(dr[col].ToString());
                            // If decryption yields nothing, the stored value is kept. Plain values
                            // in a table that mixes encrypted and plain data therefore survive.
                            if (!String.IsNullOrEmpty(decryptValue))
                            {
                                dr[col] = decryptValue;
                            }
                        }
                    }
                }
            }
            // The same table instance is returned after the in-place changes.
            return dtCustomer;
        }
        /// <summary>
        /// 把电话解密，使用这个函数之前必须判断是否加密，这个操作
        /// 不再判断是否加密
        /// </summary>
        /// <param name="dtCustomer">需要解密的DataTable</param>
        public DataTable DecryptPhone(DataTable dtCustomer)
        {
            // Default phone-like column names for customer tables. Requesting a name absent from a
            // table has no effect.
            string[] columnNames = new string[] { "MobilePhone", "WorkPhone" , "HomePhone", "Phone", "Fax", "Pas", "LinkMobilePhone", "LinkPhone", "LinkMobilePhone" };

            // Delegates to the column-list version.
            return DecryptPhone(dtCustomer, columnNames);
        }

        /// <summary>对报修、借调、缴费客户信息单种的电话进行解密，使用这个函数之前必须判断是否加密，这个操作
        /// 不再判断是否加密</summary>
        public DataTable DecryptPhoneForSales(DataTable dtCustomer)
        {
            // Phone column names used by the sales, repair and payment forms, including the
            // Chinese column headers of exported tables.
            string[] columnNames = new string[] { "MobilePhone", "CustomerMPhone", "MPhone", "手机1", "手机2", "手机3", "手机号码", "ReferrerMobilePhone", "CustomerMobilePhone", "CustomerMobile" };

            return DecryptPhone(dtCustomer, columnNames);
        }

        /// <summary>对报修、借调、缴费客户信息单种的电话进行加密</summary>
        /// <remarks>对报修、借调、缴费客户信息单种的电话进行加密</remarks>
        public string EncryptPhoneForSales(string phone)
        {
            // Encrypts only when encryption is on and the phone is non-empty. Otherwise the input
            // comes back unchanged, null included.
            if (IsPhoneNumberEncrypt.HasValue && IsPhoneNumberEncrypt.Value && !String.IsNullOrEmpty(phone))
            {
                return PublicFuction.Encrypt(phone);

            }
            else
            {
                return phone;
            }
        }
        
        // 查找客户档案
        public DataTable QueryCustomer(string Condition,string UserID,String OrderStr)
        {
             // Any error is rewrapped as a plain Exception with the message.
             try
             {
                 // Parsed locally, not through ConvertCondition, so duplicate keys keep their
                 // first value instead of throwing.
                 Hashtable CondHashtable = new Hashtable();
                 // Same "key=value§" format: the last piece after the trailing '§' is skipped, and
                 // each piece needs an '='.
                 string[] CondArray = Condition.Split('§');
                 for (int i = 0; i < CondArray.Length - 1; i++)
                 {
                     string[] strKeyAndValueArr = CondArray[i].Split('=');
                     // Later duplicates are silently ignored.
                     if (!CondHashtable.Contains(strKeyAndValueArr[0]))
                     {
                         CondHashtable.Add(strKeyAndValueArr[0], strKeyAndValueArr[1]);
                     }
                 }
                 // strDepartID fills a temp table with the managed departments, and strDepart is
                 // the matching WHERE fragment. Both stay empty when no department restriction
                 // applies.
                 String strDepartID = "";
                 string strDepart = "";
                 string managerDepartStr = "";                 
                 string strTemp = ""; 
              
                //管理权限控制
                if (UserID != "1")
                {                  
                    // User "1" skips this; other users get their managed department list.
                    managerDepartStr = getManagerDepart(UserID).Trim();
                    // "0" or an empty list means no department restriction.
                    if (!managerDepartStr.Equals("0") && !managerDepartStr.Equals(""))
                    {                       
                        // The comma list is split into rows of #TempDepartment at the start of the
                        // batch. The later filter then reads the temp table instead of repeating
                        // the list.
                        strDepartID = " insert into #TempDepartment(DepartmentID)\r\n" +
                                    "                                    SELECT F1 FROM dbo.f_splitstr('" + managerDepartStr + "',',')";

                        // Customers whose department is in the list, or who are not tied to a
                        // department (-1), are kept.
                        strDepart = " and ( b.DepartmentID in (select DepartmentID from #TempDepartment) or a.DepartMentID = -1 ) ";

                    }
                } 

                 // The temp table is always created, even when no rows are put into it, so the
                 // batch starts the same way for every user.
                 String strSqlStr = "Create table #TempDepartment(DepartmentID varchar(1000)) \r\n" + strDepartID +
                     "select distinct A.*,\n" +
                     " case a.CustomerKind when '1' then '个人客户' else '企业客户' end KindName, \n" +
                     " case d.Gender when '1' then '男' when '0' then '女' else  '' end Gender, \n";
                 
                 // Checks whether the logged-in user (SystemUsers.UserID, not the UserID argument)
                 // has a role holding the right for menu 30250000. That choice decides which form
                 // of the ID and phone columns is selected.
                 strTemp = "select * from System_RoleRight sr with(nolock) \r\n" +
                                        "                                        inner join System_RoleUser su with(nolock) on sr.RoleID=su.RoleID  \r\n" +
                                        "                                        where sr.MenuID='30250000' and su.UserID=" + BelleRia.Ado.SystemUsers.UserID;

                 DataTable dtTemp = new DataTable();
                 ReturnCode codeTemp = DataSource.Query(strTemp, null, dtTemp);               

                 // With such a role right, ID numbers, licences and phones are run through
                 // dbo.f_convertstr with asterisk fill strings instead of being shown raw.
                 if (dtTemp.Rows.Count > 0)
                 {
                     // Individuals (kind '1') show the personal ID number and companies the
                     // licence. LinkPhone joins mobile, work and home phones for individuals, and
                     // link phone and fax for companies.
                     strSqlStr += " Case \n"
                                    + "		When A.CustomerKind='1' Then (case when len(D.IDNumber)>0 then dbo.f_convertstr(D.IDNumber,3,3,'********') else D.IDNumber end) \n"
                                   + " Else (case when len(C.Licence)>0 then dbo.f_convertstr(C.Licence,3,3,'********') else C.Licence end) End As IDNumber ,\n"
                                   + " case a.CustomerKind when '1' then (case when len(d.MobilePhone)>0 then dbo.f_convertstr(d.MobilePhone,5,2,'****') else d.MobilePhone end) \n"
                                   + "		else '' \n"
                                   + " end  As MobilePhone,\n"
                                   + " case a.CustomerKind when '1' then ((case when len(d.MobilePhone)>0 then dbo.f_convertstr(d.MobilePhone,5,2,'****')else d.MobilePhone end)+' '+(case when len(d.WorkPhone)>0 then dbo.f_convertstr(d.WorkPhone,3,2,'****')else d.WorkPhone end)+' '+(case when len(d.HomePhone)>0 then dbo.f_convertstr(d.HomePhone,3,2,'****')else d.HomePhone end)) \n"
                                   + "		else ((case when len(c.LinkPhone)>0 then dbo.f_convertstr(c.LinkPhone,5,2,'****')else c.LinkPhone end)+''+(case when len(C.linkFax)>0 then dbo.f_convertstr(C.linkFax,3,2,'****')else C.linkFax end)) \n"
                                     + " end  As LinkPhone,\n";

                 }
                 else
                 {


                        // Without the role right the raw values are selected, with IsNull turning
                        // missing phones into empty text before concatenation.
                        strSqlStr += " Case \n"
                                   + "		When A.CustomerKind='1' Then D.IDNumber \n"
                                   + " Else C.Licence End As IDNumber ,\n"
                                   + " case a.CustomerKind when '1' then IsNull(d.MobilePhone,'') \n"
                                   + "		else '' \n"
                                   + " end  As MobilePhone,\n"
                                   + " case a.CustomerKind when '1' then IsNull(d.MobilePhone,'')+' '+IsNull(d.WorkPhone,'')+' '+IsNull(d.HomePhone,'') \n"
                                   + "		else IsNull(c.LinkPhone,'')+''+IsNull(C.linkFax,'') \n"
                                   + " end  As LinkPhone,\n";
                 }
                
                 // Birthday is formatted as yyyy-mm-dd.
                 strSqlStr += " Y.HouseName ,Y.ResKind,convert(varchar(10), d.Birthday,120) Birthday \n";
                   //根据不同的用途导入不同的数据
                    if (!OrderStr.Equals(""))
                    {
                      // Any non-empty OrderStr adds move-in, join and rent-begin dates (yyyymmdd,
                      // style 112) and the house sort key. These need the extra joins added
                      // further down.
                      strSqlStr += ",  \n"
                                    + "convert(varchar(12),w.MoveInDate, 112)as ResideDate,--入住时间 \n"
                                    + "convert(varchar(12),z.MoveInDate, 112)as JoinDate,--入伙时间 \n"
                                    + "convert(varchar(12),x.BeginDate, 112)as RentBeginDate, --承租时间 \n"
                                    + "y.OrderStr \n";
                    }
                strSqlStr += "" +
                 " from Wygl_Tenement_CustomerInfo a with(nolock)  \n" +
                 " left join System_Department b with(nolock)   on a.DepartmentID=b.ID \n" +
                 " left join Wygl_Tenement_GroupInfo c with(nolock)   on a.ID=c.CustomerID \n" +
                 " left join Wygl_Tenement_IndividualInfo d with(nolock)   on a.ID=d.CustomerID \n" +
                 " left join CRM_CustomerRelation relation with(nolock)   on a.CustomerID=relation.CustomerID \n" +
                 " left join Wygl_Tenement_CustomerInfo cus with(nolock)   on relation.AnotherCustomerID=cus.CustomerID \n" +
                 " left join Wygl_Tenement_IndividualInfo ind with(nolock)   on cus.ID=ind.CustomerID \n";
                 // With no OrderStr the house comes from the customer's own HouseID. Otherwise it
                 // comes from current sales, so one customer can appear once per house owned.
                 if (OrderStr.Equals(""))
                 {
                        strSqlStr +=
                   " Left Join Crm_HouseInfo y with(nolock)   On A.HouseID=Y.ID \n";
                 }
                 else
                 {
                     // The w, z and x joins pick resident (not moved out), move-in (flag '0') and
                     // active rental records for the same house and customer. They supply the
                     // extra date columns.
                     strSqlStr +=
                     " left join Wygl_Tenement_Sales s with(nolock)   on a.ID =s.CustomerID and TenementStatus='1'  \n" +
                     "	Left Join Crm_HouseInfo y with(nolock)   On s.HouseID=Y.ID \n"+
                     " left join Wygl_Tenement_ResidentMaster w with(nolock) on y.ID=w.HouseID and a.ID= w.CustomerID and w.IsMoveOut='0' \n" +
                     " left join Wygl_Tenement_MoveInMaster z with(nolock) on y.ID=z.HouseID and a.ID= z.CustomerID and z.MoveInFlag='0' \n" +
                     " left join Wygl_Tenement_RentMaster x with(nolock) on y.ID=x.HouseID and a.ID= x.RentCustomerID and x.IsCeased=1  \n";                    
                 }
                 // "where 1=1" lets every filter below begin with "and".
                 strSqlStr += " where 1=1 \n";

                 if (PublicFuction.CNullToStr(CondHashtable["txtCustomerID"]) != "")
                 {
                     strSqlStr = strSqlStr + " and a.CustomerID='" + PublicFuction.CNullToStr(CondHashtable["txtCustomerID"]) + "'";
                 }
                 // This query reads hidDepartmentID where GetConditionSql reads sDepartmentID. "0"
                 // and empty apply no department filter.
                 if (PublicFuction.CNullToStr(CondHashtable["hidDepartmentID"]) != "" && PublicFuction.CNullToStr(CondHashtable["hidDepartmentID"]) != "0")
                 {
                     strSqlStr = strSqlStr + " and b.DepartmentID IN (" + PublicFuction.CNullToStr(CondHashtable["hidDepartmentID"]) + ")";
                 }
                 if (PublicFuction.CNullToStr(CondHashtable["txtCustomerName"]) != "")
                 {
                     strSqlStr = strSqlStr + " and a.CustomerName like '%" + PublicFuction.CNullToStr(CondHashtable["txtCustomerName"]) + "%'";
                 }
                 if (PublicFuction.CNullToStr(CondHashtable["txtLogName"]) != "")
                 {
                     strSqlStr = strSqlStr + " and a.LogName like '%" + PublicFuction.CNullToStr(CondHashtable["txtLogName"]) + "%'";
                 }
                 if (PublicFuction.CNullToStr(CondHashtable["txtNickName"]) != "")
                 {
                     strSqlStr = strSqlStr + " and a.NickName like '%" + PublicFuction.CNullToStr(CondHashtable["txtNickName"]) + "%'";
                 }
                 if (PublicFuction.CNullToStr(CondHashtable["CblCustomerKind"]) != "")
                 {
                     strSqlStr = strSqlStr + " and a.CustomerKind in ('" + PublicFuction.CNullToStr(CondHashtable["CblCustomerKind"]).Replace(",", "','") + "')";
                 }
                 if (PublicFuction.CNullToStr(CondHashtable["txtPhone"]) != "")
                 {
                     string strPhone = PublicFuction.CNullToStr(CondHashtable["txtPhone"]);
                     strSqlStr = strSqlStr
                             + " And ( \n"
                             + " Isnull(D.WorkPhone,'') like '%" + strPhone + "%' \n"
                             + " Or Isnull(D.HomePhone,'') like '%" + strPhone + "%' \n"
                             + " Or Isnull(D.MobilePhone,'') like '%" + strPhone + "%' \n"
                             + " Or Isnull(C.LinkPhone,'' )like '%" + strPhone + "%' \n"
                             + " Or Isnull(C.LinkFax,'') like '%" + strPhone + "%' \n"
                             + " Or Isnull(D.Pas,'') like '%" + strPhone + "%' \n"
                        + " ) \n";
                 }
                 if (PublicFuction.CNullToStr(CondHashtable["CblCustomerType"]) != "")
                 {
                     string strCustomerType = "";
                     if (!(PublicFuction.CNullToStr(CondHashtable["CblCustomerType"]).IndexOf("1") < 0))
                     {
                         strCustomerType += " And ( Substring(a.CustomerType,1,1)='1' ";
                     }
                     if (!(PublicFuction.CNullToStr(CondHashtable["CblCustomerType"]).IndexOf("2") < 0))
                     {
                         strCustomerType += strCustomerType.Equals("") ? " And ( " : " OR ";
                         strCustomerType += " Substring(a.CustomerType,2,1)='1' ";
                     }
                     if (!(PublicFuction.CNullToStr(CondHashtable["CblCustomerType"]).IndexOf("3") < 0))
                     {
                         strCustomerType += strCustomerType.Equals("") ? " And ( " : " OR ";
                         strCustomerType += " Substring(a.CustomerType,3,1)='1' ";
                     }
                     if (!(PublicFuction.CNullToStr(CondHashtable["CblCustomerType"]).IndexOf("4") < 0))
                     {
                         strCustomerType += strCustomerType.Equals("") ? " And ( " : " OR ";
                         strCustomerType += " Substring(a.CustomerType,4,1)='1' ";
                     }
                     if (!(PublicFuction.CNullToStr(CondHashtable["CblCustomerType"]).IndexOf("5") < 0))
                     {
                         strCustomerType += strCustomerType.Equals("") ? " And ( " : " OR ";
                         strCustomerType += " Substring(a.CustomerType,5,1)='1' ";
                     }
                     if (!(PublicFuction.CNullToStr(CondHashtable["CblCustomerType"]).IndexOf("6") < 0))
                     {
                         strCustomerType += strCustomerType.Equals("") ? " And ( " : " OR ";
                         strCustomerType += " Substring(a.CustomerType,6,1)='1' ";
                     }
                     strSqlStr = strSqlStr + strCustomerType + " ) \n";
                 }
                 if (PublicFuction.CNullToStr(CondHashtable["txtCardNumber"]) != "")
                 {
                     strSqlStr = strSqlStr + " and a.CardNumber like '%" + PublicFuction.CNullToStr(CondHashtable["txtCardNumber"]) + "%'";
                 }

                 //管理权限控制
                 if (UserID != "1")
                 {
                     // The department fragment is added only for the same users and lists that
                     // filled #TempDepartment above.
                     if (!managerDepartStr.Equals("0") && !managerDepartStr.Equals(""))
                     {                         
                          strSqlStr += strDepart;
                     }
                 }

                 if (!PublicFuction.CNullToStr(CondHashtable["txtCarNumber"]).Equals(""))
                 {
                     String strCar = PublicFuction.CNullToStr(CondHashtable["txtCarNumber"]);
                     strSqlStr = strSqlStr + " and a.ID IN ( Select CustomerID From Wygl_Tenement_AutoRecord WITH(NOLOCK) \n"
                        + " Where SiteID like '%" + strCar + "%' \n"
                        + " Or AutoID like '%" + strCar + "%' \n"
                        + " Or AutoBodyID like '%" + strCar + "%' \n"
                        + " Or AutoMotorID like '%" + strCar + "%' \n" + " ) \n";
                 }
                 // House search here matches the ancestor path text instead of the recursive CTE
                 // used by GetConditionSql. For ancestorID 12, a house with AncestorID "|0|12|"
                 // and ID 45 forms "|0|12|45|", which contains "|12|" and qualifies.
                 if (!PublicFuction.CNullToStr(CondHashtable["txtHouseID"]).Equals(""))
                 {
                        //根据房号的ID查询该层房号
                     string ancestorID = PublicFuction.CNullToStr(CondHashtable["txtHouseID"]);
                     //房号的祖宗ID
                     strSqlStr += " and a.ID IN ( Select A.ID From Wygl_Tenement_CustomerInfo A with(nolock) \n"
                        + " Left Join Wygl_Tenement_Sales S with(nolock) On A.ID=S.CustomerID --And S.TenementStatus='1' \n"
                        + " Left Join Wygl_Tenement_RentMaster R with(nolock) On A.ID=R.RentCustomerID --And R.IsCeased='1' \n"
                        + " Where S.HouseID IN( Select ID From Crm_HouseInfo y with(nolock) \n"
                        + "	Where y.ancestorid + convert(varchar(20),y.id )+ '|'  like  '%|" + ancestorID + "|%' \n"
                        + " ) \n Or R.HouseID  IN( Select ID From Crm_HouseInfo y with(nolock) \n"
                        + "	Where y.ancestorid + convert(varchar(20),y.id )+ '|'  like  '%|" + ancestorID + "|%' \n"
                        + " ) \n ) \n";
                 }
                 if (!PublicFuction.CNullToStr(CondHashtable["txtHouseName"]).Equals(""))
                 {
                     String strHouse = PublicFuction.CStrToSqlStr(PublicFuction.CNullToStr(CondHashtable["txtHouseName"]));
                     strSqlStr += " and a.ID IN ( Select A.ID From Wygl_Tenement_CustomerInfo A with(nolock) \n"
                        + " Left Join Wygl_Tenement_Sales S with(nolock) On A.ID=S.CustomerID --And S.TenementStatus='1' \n"
                        + " Left Join Wygl_Tenement_RentMaster R with(nolock) On A.ID=R.RentCustomerID --And R.IsCeased='1' \n"
                        + " Where S.HouseID IN( Select ID From Crm_HouseInfo y with(nolock) \n"
                        + "	Where  ResID like  '%" + strHouse + "%' Or ResName like  '%" + strHouse + "%' Or HouseName like  '%" + strHouse + "%'\n"
                        + " ) \n Or R.HouseID  IN( Select ID From Crm_HouseInfo y with(nolock) \n"
                        + "	Where ResID like  '%" + strHouse + "%' Or ResName like  '%" + strHouse + "%' Or HouseName like  '%" + strHouse + "%' \n"
                        + " ) \n ) \n";
                 }
                 if (PublicFuction.CNullToStr(CondHashtable["txtRelationCustomer"]) != "")
                 {
                     String strRelationCustomer = CondHashtable["txtRelationCustomer"].ToString();
                     strSqlStr = strSqlStr + " and cus.CustomerName like '%" + strRelationCustomer + "%' \n";
                 }
                 if (PublicFuction.CNullToStr(CondHashtable["txtRelationCustomerPhone"]) != "")
                 {
                     String strRelationCustomerPhone = CondHashtable["txtRelationCustomerPhone"].ToString();
                     strSqlStr = strSqlStr + " and (ind.WorkPhone like '%" + strRelationCustomerPhone + "%' \n"
                                 + " OR ind.HomePhone like '%" + strRelationCustomerPhone + "%' OR ind.MobilePhone like '%" + strRelationCustomerPhone + "%' \n"
                                 + " OR ind.Pas like '%" + strRelationCustomerPhone + "%') \n";
                 }

                    // The default list is ordered newest first.
                    if (OrderStr.Equals(""))
                    {
                       strSqlStr += " order by a.ID desc";                        
                    }
                    else
                    {
                       // "print" orders by the house sort key. Any other non-empty OrderStr leaves
                       // the result unordered.
                       if (OrderStr.Equals("print"))
                       {
                          strSqlStr += " order by y.OrderStr asc";   
                       }
                    }
                // Query runs the whole batch, temp table creation included.
                DataTable dt = new DataTable();
                ReturnCode code = DataSource.Query(strSqlStr, null, dt);               
              
                if (code.Code < 0)
                {
                    throw new Exception(code.Message);
                }
                else
                {
                    return dt;
                }
            }
            catch (Exception ee)
            {
                // The original exception type is not preserved.
                throw new Exception(ee.Message);
            }
           
        }
        /// <summary>
        /// Call-center search through the stored procedure Tenement_Customer_Find_ForCallCenter.
        /// The procedure returns the page in the first table and the total in the second.
        /// </summary>
        public DataTable CallCenterQuery(Hashtable ht, out int Total)
        {
            // Total stays 0 if the second table is absent.
            Total = 0;
            DataSet ds = new DataSet();
            ParameterList input = new ParameterList();
            // An exact phone is sent both plain and encrypted, so the procedure can match stored
            // values in either form.
            if (ht["Phone"] != null && !string.IsNullOrEmpty(ht["Phone"].ToString()))
            {
                input.addParameter("@Phone", SqlDbType.VarChar, 50, ht["Phone"].ToString());
                // Size 200 leaves room for the encrypted form, which is longer than the 50 allowed
                // for the plain phone.
                input.addParameter("@EnPhone", SqlDbType.VarChar, 200, BelleRia.Base.PublicFuction.Encrypt(ht["Phone"].ToString()));
            }
            // A free-text search is unescaped first, then likewise sent in plain and encrypted
            // form.
            if (ht["txtPhone"] != null && !string.IsNullOrEmpty(ht["txtPhone"].ToString()))
            {
                // PublicFunction.unescape decodes the escaped text the page sent.
                string txtPhone=BelleRia.Base.PublicFunction.unescape(ht["txtPhone"].ToString());
                input.addParameter("@Search", SqlDbType.VarChar, 500, txtPhone);
                input.addParameter("@EnSearch", SqlDbType.VarChar,500,BelleRia.Base.PublicFuction.Encrypt(txtPhone));
            }
            if (ht["CustomerID"] != null && !string.IsNullOrEmpty(ht["CustomerID"].ToString()))
            {
                // CustomerID is bound as BigInt from its text form.
                input.addParameter("@CustomerID", SqlDbType.BigInt, 0, ht["CustomerID"].ToString());
            }
            // Missing page values are converted with CNullToInt.
            input.addParameter("@PageSize", SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["PageSize"]));
            input.addParameter("@CurrentPage", SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["CurrentPage"]));
            // The logged-in user is passed so the procedure can apply that user's scope.
            input.addParameter("@UserID", SqlDbType.BigInt, 0, BelleRia.Ado.SystemUsers.UserID);
            DataSource.RunProc("Tenement_Customer_Find_ForCallCenter", input, ds);
            input.clareParameters();
            // Only a non-null second table is read, and its first cell becomes Total.
            if (ds.Tables[1] != null)
            {
                Total = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            }
            // The first table is returned without phone decryption.
            return ds.Tables[0];
        }

        /// <summary>
        /// Convenience overload that discards the total.
        /// </summary>
        public DataTable CallCenterQuery(Hashtable ht)
        {
            int Total = 0;
            return CallCenterQuery(ht, out Total);
        }

        public DataTable QueryCustomer(string Condition)
        {
            try
            {
                int Total = 0;
                // Delegates to the out-total version and drops the count.
                return QueryCustomer(Condition, out Total);
            }
            catch (Exception ee)
            {
                throw new Exception(ee.Message);
            }
        }

        /// <summary>
        /// Lists house owners in a precinct through Tenement_Customer_Query. Keyword and HouseID
        /// narrow the list and paging comes from PageSize and CurrentPage.
        /// </summary>
        public DataTable QueryHouseOwnerInPrecinct(string Keyword, long HouseID, long PrecinctID, int PageSize, int CurrentPage, out int Total)
        {
            Total = 0;
            DataSet ds = new DataSet();
            ParameterList input = new ParameterList();
            input.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PrecinctID);
            input.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
            // A null keyword is sent as empty text.
            input.addParameter("@Search", SqlDbType.VarChar, 500,Keyword==null?"":Keyword);
            input.addParameter("@PageSize", SqlDbType.Int, 0, PageSize);
            input.addParameter("@CurrentPage", SqlDbType.Int, 0, CurrentPage);
            // The session user ID is passed as text to a BigInt parameter, so Session["UserID"]
            // must be set.
            input.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
            DataSource.RunProc("Tenement_Customer_Query", input, ds);
            input.clareParameters();
            if (ds.Tables[1] != null)
            {
                Total = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            }
            // Decrypts the page in place before returning the same table.
            DecryptPhone(ds.Tables[0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// Single-customer lookup for the PDA procedure.
        /// </summary>
        public DataTable GetByCustomerID(long customerID)
        {
            ParameterList ps = new ParameterList();
            ps.addParameter("@CustomerID", SqlDbType.BigInt, 8, customerID);
            DataTable dt = new DataTable();
            ReturnCode code = DataSource.RunProc("Wygl_Tenement_CustomerInfo_PDAGetByCustomerID", ps, dt);
            // Decrypts only when the procedure reported success.
            if (code.Code >= 0)
            {
                DecryptPhone(dt);
            }
            return dt;
        }

        /// <summary>
        /// Returns both tables from the procedure: the page and, presumably for the caller, its
        /// second table.
        /// </summary>
        public DataSet QueryHistoryView(long precinctID, long userID, int PageSize, int CurrentPage)
        {
            ParameterList ps = new ParameterList();
            ps.addParameter("@PrecinctID", SqlDbType.BigInt, 8, precinctID);
            ps.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            ps.addParameter("@PageSize", SqlDbType.BigInt, 8, PageSize);
            ps.addParameter("@CurrentPage", SqlDbType.BigInt, 8, CurrentPage);
            DataSet ds = new DataSet();
            ReturnCode code = DataSource.RunProc("Tenement_Customer_QueryHistoryView", ps, ds);
            // Decryption runs only on success and when exactly two tables came back.
            if (code.Code >= 0 && ds.Tables.Count == 2)
            {
                DecryptPhone(ds.Tables[0]);
            }
            return ds;
        }

        /// <summary>
        /// Owners with unpaid charges in a precinct, through Tenement_Customer_QueryUnPaidCharge.
        /// </summary>
        public DataTable QueryUnPaidChargeHouseOwner(long PrecinctID, int PageSize, int CurrentPage, out int Total)
        {
            Total = 0;
            DataSet ds = new DataSet();
            ParameterList input = new ParameterList();
            input.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PrecinctID);
            input.addParameter("@PageSize", SqlDbType.Int, 0, PageSize);
            input.addParameter("@CurrentPage", SqlDbType.Int, 0, CurrentPage);
            input.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
            ReturnCode code = DataSource.RunProc("Tenement_Customer_QueryUnPaidCharge", input, ds);
            input.clareParameters();
            // Total and decryption are applied only on success with exactly two tables, and Total
            // stays 0 otherwise.
            if (code.Code >= 0 && ds.Tables.Count == 2)
            {
                DecryptPhone(ds.Tables[0]);
                if (ds.Tables[1] != null)
                {
                    Total = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
                }
            }
            // Tables[0] is returned whether or not the check above passed.
            return ds.Tables[0];
        }

        /// <summary>
        /// Same procedure as the precinct-only overload, with a keyword and a house filter added.
        /// </summary>
        public DataTable QueryUnPaidChargeHouseOwner(string Keyword,long PrecinctID,long HouseID, int PageSize, int CurrentPage, out int Total)
        {
            Total = 0;
            DataSet ds = new DataSet();
            ParameterList input = new ParameterList();
            input.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PrecinctID);
            // CNullToInt64 is applied to a value that is already a long.
            input.addParameter("@HouseID", SqlDbType.BigInt, 0,PublicFuction.CNullToInt64(HouseID));
            input.addParameter("@Search", SqlDbType.VarChar, 500, PublicFuction.CNullToStr(Keyword));
            input.addParameter("@PageSize", SqlDbType.Int, 0, PageSize);
            input.addParameter("@CurrentPage", SqlDbType.Int, 0, CurrentPage);
            input.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
            ReturnCode code = DataSource.RunProc("Tenement_Customer_QueryUnPaidCharge", input, ds);
            input.clareParameters();
            if (code.Code >= 0 && ds.Tables.Count == 2)
            {
                DecryptPhone(ds.Tables[0]);
                if (ds.Tables[1] != null)
                {
                    Total = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
                }
            }
            return ds.Tables[0];
        }

        public DataTable QueryComplaintedHouseOwner(long PrecinctID, int PageSize, int CurrentPage, out int Total)
        {
            Total = 0;
            DataSet ds = new DataSet();
            ParameterList input = new ParameterList();
            input.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PrecinctID);
            input.addParameter("@PageSize", SqlDbType.Int, 0, PageSize);
            input.addParameter("@CurrentPage", SqlDbType.Int, 0, CurrentPage);
            input.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
            // The fixed category value "8" chooses which service records count for this list.
            input.addParameter("@StyleCatalog", SqlDbType.VarChar, 10,"8");
            ReturnCode code = DataSource.RunProc("Tenement_Customer_QueryHasServices", input, ds);
            input.clareParameters();
            if (code.Code >= 0 && ds.Tables.Count == 2)
            {
                DecryptPhone(ds.Tables[0]);
                if (ds.Tables[1] != null)
                {
                    Total = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
                }
            }
            return ds.Tables[0];
        }

        /// <summary>
        /// Same procedure as QueryComplaintedHouseOwner with a different category value.
        /// </summary>
        public DataTable QueryRepairedHouseOwner(long PrecinctID, int PageSize, int CurrentPage, out int Total)
        {
            Total = 0;
            DataSet ds = new DataSet();
            ParameterList input = new ParameterList();
            input.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PrecinctID);
            input.addParameter("@PageSize", SqlDbType.Int, 0, PageSize);
            input.addParameter("@CurrentPage", SqlDbType.Int, 0, CurrentPage);
            input.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
            // The fixed category value "W" chooses which service records count for this list.
            input.addParameter("@StyleCatalog", SqlDbType.VarChar, 10, "W");
            ReturnCode code = DataSource.RunProc("Tenement_Customer_QueryHasServices", input, ds);
            input.clareParameters();
            if (code.Code >= 0 && ds.Tables.Count == 2)
            {
                DecryptPhone(ds.Tables[0]);
                if (ds.Tables[1] != null)
                {
                    Total = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
                }
            }
            return ds.Tables[0];
        }

        /// <summary>
        /// Owners in a precinct returned by Tenement_Customer_QueryInDecorate, paged the same way
        /// as the other precinct lists.
        /// </summary>
        public DataTable QueryInDecorateHouseOwner(long PrecinctID, int PageSize, int CurrentPage, out int Total)
        {
            Total = 0;
            DataSet ds = new DataSet();
            ParameterList input = new ParameterList();
            input.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PrecinctID);
            input.addParameter("@PageSize", SqlDbType.Int, 0, PageSize);
            input.addParameter("@CurrentPage", SqlDbType.Int, 0, CurrentPage);
            input.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
            ReturnCode code = DataSource.RunProc("Tenement_Customer_QueryInDecorate", input, ds);
            input.clareParameters();
            if (code.Code >= 0 && ds.Tables.Count == 2)
            {
                DecryptPhone(ds.Tables[0]);
                if (ds.Tables[1] != null)
                {
                    Total = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
                }
            }
            return ds.Tables[0];
        }

        public DataTable QueryCustomer(string Condition,out int Total)
        {
            try
            {
                Total = 0;
                // Every '=' in the condition is replaced with '∝' before Str2HashTable builds the
                // Hashtable, which is then passed to CallCenterQuery.
                Hashtable ht = BelleRia.Base.PublicFunction.Str2HashTable(Condition.Replace('=', '∝'));
                DataTable dt = CallCenterQuery(ht, out Total);
                return dt;
            }
            catch (Exception ee)
            {
                throw new Exception(ee.Message);
            }
        }

        // 查找客户所在地的名称
        public string GetHouseInfo(long houseID)
        {
            string strHouse = string.Empty;

            // Looks up a house by its numeric ID.
            string strSqlStr = "  select * from CRM_HouseInfo WITH(NOLOCK) where ID=" + houseID;

            DataTable dt = new DataTable();
            ReturnCode code = DataSource.Query(strSqlStr, null, dt);

            // An unknown house gives empty text.
            if (dt.Rows.Count > 0)
            {
                strHouse = dt.Rows[0]["HouseName"].ToString();
            }
            return strHouse;

        }

        // 查找客户名称
        public string GetCustomerName(string CustomerID)
        {
            string strName = string.Empty;

            // Reads one base row by identity ID.
            string strSqlStr = "  select ID,CustomerID,CustomerName,CustomerKind,case CustomerKind when '1' then '个人客户' else '企业客户' end KindName, \n"
                + " CardNumber,LogName,NickName,RegisteTime \n"
                + " from Wygl_Tenement_CustomerInfo WITH(NOLOCK) \n"
                + " where ID = " + CustomerID;

            DataTable dt = new DataTable();
            ReturnCode code = DataSource.Query(strSqlStr, null, dt);

            // An unknown ID gives empty text.
            if (dt.Rows.Count > 0)
            {
                strName = dt.Rows[0]["CustomerName"].ToString();
            }
            return strName;

        }
        // 查找客户名称
        public string FindCustomerName(string CustomerID)
        {
            // Every failure, including a missing row (Rows[0] on an empty table), returns empty
            // text instead of throwing.
            try
            {
                string strSqlStr = "  select ID,CustomerID,CustomerName,CustomerKind,case CustomerKind when '1' then '个人客户' else '企业客户' end KindName, \n"
                    + " CardNumber,LogName,NickName,RegisteTime \n"
                    + " from Wygl_Tenement_CustomerInfo WITH(NOLOCK) \n"
                    + " where ID = " + CustomerID;
                DataTable dt = new DataTable();
                ReturnCode code = DataSource.Query(strSqlStr, null, dt);
                if (code.Code < 0)
                {
                    throw new Exception(code.Message);
                }
                else
                {
                    // A missing row throws inside the try and ends in the catch below.
                    return dt.Rows[0]["CustomerName"].ToString();
                }
            }
            catch (Exception)
            {
                // All errors collapse to empty text, so callers cannot tell "no name" from a
                // failure.
                return string.Empty;
            }
        }
        // 检查是否可以把房号设为主房号
        public string TestMainHouse(long HouseID, long CustomerID)
        {
            try
            {
                // Returns the text 'true' when the customer's main HouseID already equals HouseID
                // or is 0. Otherwise it returns the name of the current main house, so the caller
                // can show which house holds the flag.
                string strSqlStr = "if exists (select * from Wygl_Tenement_CustomerInfo WITH(NOLOCK) where ID=" + CustomerID + " and (HouseID=" + HouseID + " or HouseID=0)) \n"
                        + " begin \n"
                        + " select 'true' HouseName \n"
                        + " end \n"
                        + " else \n"
                        + " begin \n"
                        + " select a.HouseName from CRM_HouseInfo a WITH(NOLOCK) \n"
                        + " left join Wygl_Tenement_CustomerInfo b WITH(NOLOCK) on a.ID=b.HouseID \n"
                        + " where b.ID=" + CustomerID + " \n"
                        + " end";

                DataTable dt = new DataTable();
                ReturnCode code = BelleRia.DataSource.Query(strSqlStr, null, dt);
                // Anything other than exactly one row is treated as a failure.
                if (dt == null || dt.Rows.Count != 1)
                {
                    throw new Exception(code.Message);
                }
                // Either 'true' or the current main house name.
                return dt.Rows[0]["HouseName"].ToString();
            }
            catch (Exception ee)
            {
                throw new Exception(ee.Message);
            }
        }
        
        // 查找客户的房号
        public DataTable FindHouse(string CustomerID)
        {
            DataTable dt = new DataTable();
            try
            {
                // Lists houses owned (current sales, TableFlag '0') and rented (active rentals,
                // TableFlag '1'). The TableFlag value tells SetMainHouse and the positional edits
                // which table to flag. Rentals have no From and To dates, so empty text fills
                // those columns.
                string strSqlStr = " select a.HouseID,b.HouseName,a.ContractID,a.ContractDate,a.FromDate,a.ToDate,'0' TableFlag from Wygl_Tenement_Sales a WITH(NOLOCK) \n"
                    + " left join CRM_HouseInfo b WITH(NOLOCK) on a.HouseID=b.ID \n"
                    + " where a.CustomerID=" + CustomerID + " and a.TenementStatus='1' \n"
                    + " union \n"
                    + " select a.HouseID,b.HouseName,a.ContractID,a.BeginDate ContractDate,'' FromDate,'' ToDate,'1' TableFlag from Wygl_Tenement_RentMaster a WITH(NOLOCK) \n"
                    + " left join  CRM_HouseInfo b WITH(NOLOCK) on a.HouseID=b.ID \n"
                    + " where a.RentCustomerID=" + CustomerID + " and a.IsCeased='1' \n";
                ReturnCode code = DataSource.Query(strSqlStr, null, dt);
                // The table is created before the query, so this check does not fire when the
                // query merely returns no rows.
                if (dt == null)
                {
                    throw new Exception(code.Message);
                }
                return dt;
            }
            catch (Exception ee)
            {
                throw new Exception(ee.Message);
            }
        }

        /// <summary>判断能否删除客户记录</summary>
        public string CanDelCustomer(long CustomerID)
        {
            ReturnCode code = new ReturnCode();
            try
            {
                ParameterList ps = new ParameterList();
                ps.addParameter("@CustomerID", SqlDbType.BigInt, 0, CustomerID);
                // The procedure returns its verdict as a code: 0 for deletable, and a negative
                // value naming the blocking record type.
                code = DataSource.RunProc("Tenement_Customer_CanDel", ps);
                ps.clareParameters();
                // Codes below -99 are treated as a procedure failure rather than a business
                // reason.
                if (code.Code < -99)
                {
                    throw new Exception();
                }
                // -5, for example, becomes the rental-record message.
                return ReturnMessage(code.Code);
            }
            catch (Exception ee)
            {
                throw new Exception(ee.Message);
            }
        }
        /// <summary>判断是否可以删除客户记录</summary>
        public string ReturnMessage(int Code)
        {
            string message;
            // Maps the deletion-check code to the text the user sees.
            switch (Code)
            {
                case 0:
                    // The text "true" signals success to the caller.
                    message = "true";
                    break;
                case -1:
                    message = "该客户已登记为业主，不能删除！";
                    break;
                case -2:
                    message = "该客户已存在入伙记录，不能删除！";
                    break;
                case -3:
                    message = "该客户已存在入住记录，不能删除！";
                    break;
                case -4:
                    message = "该客户已存在装修记录，不能删除！";
                    break;
                case -5:
                    message = "该客户已存在租用记录，不能删除！";
                    break;
                case -6:
                    message = "该客户已登记车辆，不能删除！";
                    break;
                case -7:
                    message = "该客户已存在费用记录，不能删除！";
                    break;
                case -8:
                    message = "该客户已存在缴款记录，不能删除！";
                    break;
                case -9:
                    message = "该客户已登记预收款记录，不能删除！";
                    break;
                case -10:
                    message = "该客户已登记押金记录，不能删除！";
                    break;
                case -11:
                    message = "该客户已登记家庭成员，不能删除！";
                    break;
                case -12:
                    message = "该客户已入会成为会员，不能删除！";
                    break;
                case -13:
                    message = "该客户已成为财务收费->合同管理的客户，不能删除！";
                    break;
                case -15:
                    message = "该客户已存在家庭基本信息，不能删除！";
                    break;
                case -16:
                    message = "该客户已存在于长者信息中，不能删除！";
                    break;
                // Any other code, -14 or a positive value for example, gives the generic "cannot
                // delete now" message.
                default:
                    message = "该客户暂时不能删除！";
                    break;
            }
            return message;
        }
        /// <summary>删除客户资料</summary>
        public void DeleteCustomer(string CustomerKind, long CustomerID)
        {
            try
            {
                // The order matters. Detail rows (individual or company, chosen by CustomerKind
                // '1' or not) and dependent rows keyed by the numeric ID are removed first. Then
                // the customer code, salon card number and salon ID are read while the base row
                // still exists, and the rows keyed by those values are removed and the card number
                // reset. The base row is deleted last. The batch has no transaction.
                string strSqlStr = " if '"+CustomerKind+"'='1' \n"
                    + " begin \n"
                    + "     delete from Wygl_Tenement_IndividualInfo where CustomerID = "+CustomerID+" \n"
                    + " end \n"
                    + " else \n"
                    + " begin \n"
                    + "     delete from Wygl_Tenement_GroupInfo where CustomerID = "+CustomerID+" \n"
                    + " end \n"
                //删除小组长为此人的记录
                    + " delete from Wygl_Tenement_GroupLeader where CustomerID= "+CustomerID+"  \n"
                //删除客户宠物、长者登记
                    + " delete from Wygl_Tenement_IndividualPet where CustomerID= "+CustomerID+"  \n"
                    +" delete from Wygl_Tenement_IndividualNurse where CustomerID= "+CustomerID+"  \n"
                    + " declare @CustomerCode varchar(36) select @CustomerCode=CustomerID from Wygl_Tenement_CustomerInfo where ID= "+CustomerID+" \n"
                    + " declare @cardNumber varchar(36),@CustomerSalonID bigint select @cardNumber =CardNumber,@CustomerSalonID=ID from CRM_CustomerSalon where CustomerID=@CustomerCode \r\n"
                    + " delete from CRM_CustomerInvestigate where CustomerID = @CustomerCode \r\n"
                    + " delete from CRM_CustomerBusiness where CustomerID=@CustomerCode \r\n"
                    + " update Crm_CardNumberStatus set status=1 where  CardNumber=@CardNumber --更新会员卡号为未使用\r\n" 
                    + " delete from Crm_CardIssue where CustomerSalonID=@CustomerSalonID --删除发做卡表  \r\n"
	                + " delete from CRM_CustomerSalon where CustomerID = @CustomerCode --删除会员\r\n"
                  
                    + " delete from Wygl_Tenement_CustomerInfo where ID=" + CustomerID + " \n";
                // Execute returns only a code, and a negative code becomes an exception.
                ReturnCode code = DataSource.Execute(strSqlStr, null);
                if (code.Code < 0)
                {
                    throw new Exception(code.Message);
                }
            }
            catch (Exception ee)
            {
                throw new Exception(ee.Message);
            }
        }
        /// <summary>查找客户资料</summary>
        public DataTable FindCustomer(string CustomerID)
        {
            DataTable dt = new DataTable();
            try
            {
                // Reads the base row by identity ID.
                string strSqlStr = " select * from Wygl_Tenement_CustomerInfo WITH(NOLOCK) where ID=" + CustomerID + " \n";
                ReturnCode code = DataSource.Query(strSqlStr, null, dt);
                if (dt == null)
                {
                    throw new Exception(code.Message);
                }
                return dt;
            }
            catch (Exception ee)
            {
                throw new Exception(ee.Message);
            }
        }
        /// <summary>修改业主密码</summary>
        public void updatePassWord(string CustomerID, string Password)
        {
            // Password and ID are bound as parameters. The value is stored exactly as given.
            string strSqlstr = " update Wygl_Tenement_CustomerInfo set LogPwd=@LogPwd where ID=@ID";
            try
            {
                ParameterList ps = new ParameterList();
                ps.addParameter("@LogPwd", SqlDbType.VarChar, 200, PublicFuction.CNullToStr(Password));
                ps.addParameter("@ID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(CustomerID));
                ReturnCode code = DataSource.Execute(strSqlstr, ps);
                if (code.Code < 0)
                {
                    throw new Exception(code.Message);
                }
            }
            catch (Exception ee)
            {
                throw new Exception(ee.Message);
            }
        }
        public DataTable findCustomerNews(string ID)
        {
            string strSqlStr = "select * from WEB_Resource WITH(NOLOCK) where Kindid='01070100' \n";
            // Empty ID lists the items active today: StartDate on or before now and StartDate plus
            // LimitDay days on or after now. A start of the 1st with LimitDay 10 stays listed
            // through the 11th.
            if (ID.Length == 0)
            {
                strSqlStr = strSqlStr + " and StartDate<=getdate() and DateAdd(day,LimitDay,StartDate)>=getdate() \n";
            }
            else
            {
                // A given ID selects that one item regardless of its dates.
                strSqlStr = strSqlStr + " and ID=" + ID + "";
            }
            strSqlStr = strSqlStr + " order by StartDate desc";
            DataTable dt = new DataTable();
            try
            {
                ReturnCode code = DataSource.Query(strSqlStr, null, dt);
                return dt;
            }
            catch (Exception ee)
            {
                throw new Exception(ee.Message);
            }
        }

        /// <summary>设置主房号</summary>
        public void SetMainHouse(string CustomerID, string HouseID, string TableFlag)
        {
            try
            {
                // Sets HouseID on the base row, clears every main-house flag in RentMaster and
                // Sales, and then sets the new one. TableFlag '0' marks the current sale and '1'
                // the active rental; any other value leaves no flag set.
                string strSqlStr = "begin transaction \n"// 事务开始
                        + "update Wygl_Tenement_CustomerInfo set HouseID='" + HouseID + "' where ID=" + CustomerID + " \n"
                        + "if @@Error<>0 \n"// 客户基本信息
                        + "begin \n"// 如果错误
                        + "  rollback transaction \n"// 回滚
                        + "end \n"
                        + "update Wygl_Tenement_RentMaster set IsMainHouse='0' where RentCustomerID=" + CustomerID + " and IsMainHouse='1' \n"
                        + "update Wygl_Tenement_Sales set IsMainHouse='0' where CustomerID=" + CustomerID + " and IsMainHouse='1' \n"
                        + "if ('" + TableFlag + "'='0') \n"
                        + "begin \n"
                        + "update Wygl_Tenement_Sales set IsMainHouse='1' where CustomerID=" + CustomerID + " and HouseID=" + HouseID + " and TenementStatus='1' end \n"
                        + "else if('" + TableFlag + "'='1')\n"
                        + "begin \n"
                        + "update Wygl_Tenement_RentMaster set IsMainHouse='1' where RentCustomerID=" + CustomerID + " and HouseID=" + HouseID + " and IsCeased='1'  end \n"
                        + "commit transaction \r\n";// 事务提交
                ReturnCode code = BelleRia.DataSource.Execute(strSqlStr, null);
                if (code.Code < 0)
                {
                    throw new Exception(code.Message);
                }
            }
            catch (Exception ee)
            {
                throw new Exception(ee.Message);
            }
        }
        /// <summary>
        /// 得到用户管理的部门
        /// </summary>
        /// <param name="UserID">用户编号</param>
        public string getManagerDepart(string UserID)
        {
            try
            {
                // Reads ManageDepartmentsID from the user's first permission row.
                return new BelleRia.Ado.SystemUserPermission().findByUser(UserID, "").Rows[0]["ManageDepartmentsID"].ToString();
            }
            catch
            {
                // Any failure, including a user without permission rows, returns the quoted text
                // '0'.
                return "'0'";
            }

        }

        /// <summary>返回加密后的电话号码：如果已经开启了电话加密</summary>
        /// <remarks>如果未开启电话加密，则返回原值</remarks>
        private string GetRealPhoneNumber(string phoneNumber)
        {
            // Uses the cached setting. A null value counts as encryption off.
            if (IsPhoneNumberEncrypt.HasValue && IsPhoneNumberEncrypt.Value)
            {
                return PublicFuction.Encrypt(phoneNumber);
            }
            else
            {
                return phoneNumber;
            }
        }

        /// <summary>按性别显示</summary>
        /// <returns>性别：字符类型，“男”，“女”，“未知”</returns>
        public static string GetGenderName(int value)
        {
            // Any value other than 1 or 0 gives "未知".
            string gender="未知";
            switch (value)
            {
                case 1:
                    gender = "男";
                    break;
                case 0:
                    gender = "女";
                    break;
            }
            return gender;
        }

        /// <summary>按照条件查询客户记录数量</summary>
        /// <param name="condition">查询条件</param>
        public int GetByQueryCount(string condition)
        {
            // condition is appended as raw SQL after "where 1=1", so it must begin with " and
            // ...". The alias a is available to it.
            string strSqlStr = "select COUNT(*) from Wygl_Tenement_CustomerInfo a WITH(NOLOCK) where 1=1 " + condition;
            DataSet ds = new DataSet();
            // This overload fills a DataSet, and the count is read from its first table.
            DataSource.Query(strSqlStr.ToString(), ds);
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }

        // 返回小区的所有客户
        public DataTable findCustomerID(int selfID)
        {
            // 定义变量
            ReturnCode code = new ReturnCode();
            DataTable dt = new DataTable();
            try
            {
                ParameterList ps = new ParameterList();
                // The house ID is passed as @SelfID; the procedure finds the customers of that
                // house.
                ps.addParameter("@SelfID", SqlDbType.Int, 0, selfID);
                //根据房号查询客户、使用的房号是小区
                code = DataSource.RunProc("Tenement_Customer_FindByHouse", ps, dt);
                // 释放参数
                ps.clareParameters();
                // The procedure's return code is not checked.
                return dt;
            }
            catch (Exception ee)
            {
                throw new Exception(ee.Message);
            }
        }
        // 查找生日提醒客户
        public DataTable findCustomerID(string CustomerID)
        {
            DataTable dt = new DataTable();
            // Builds one contact row for the customer. For individuals LinkPhone joins mobile,
            // work, home and urgent phones with spaces, and for companies it is the company link
            // phone. Address is chosen the same way, and the special identity is named from
            // parameter type 1006.
            string strSql = String.Format(@" select b.ID,b.CustomerName,b.HouseID,b.DepartmentID,c.Gender,
case b.CustomerKind when '1' then c.LinkMan when '2' then d.LinkMan else '' end LinkMan,
case b.CustomerKind when '1' then IsNull(c.MobilePhone,'')+' '
+IsNull(c.WorkPhone,'')+' '+IsNull(c.HomePhone,'')+' '+IsNull(c.HurryPhone,'') when '2' then d.LinkPhone else '' end LinkPhone,
case b.CustomerKind when '1' then c.Address when '2' then d.MailAddress else '' end LinkAddress,
Cb.SpecialIdentity,
cbp.ParamValueName As SpecialIdentityName,
c.Remark
from Wygl_Tenement_CustomerInfo b
left join Wygl_Tenement_IndividualInfo c on b.ID=c.CustomerID
left join Wygl_Tenement_GroupInfo d on b.ID=d.CustomerID
Left Join CRM_CustomerBusiness cb on b.CustomerID=cb.CustomerID
left join System_ParamValue cbp on cbp.ParamTypeID='1006' and cb.SpecialIdentity=cbp.ParamValueID
               where b.ID={0}", CustomerID);
            try
            {
                ReturnCode code = DataSource.Query(strSql, null, dt);
                return dt;
            }
            catch (Exception ee)
            {
                throw new Exception(ee.Message);
            }
        }
        // 根据客户要求 查询该客户详细房号
        public DataTable QueryCustomerHouse(long ID)
        {
            // 定义变量
            DataTable dt = new DataTable();
            // The precinct is the top-level house (ParentID 0) whose ID is the first entry after
            // '|0|' in the house's AncestorID. AncestorID "|0|12|45|" links to precinct 12.
            String strSql = " select a.ID,A.CustomerName,a.HouseID,b.HouseName,c.HouseName As PrecinctName,c.ID PrecinctID  from Wygl_Tenement_CustomerInfo a \n" +
                "  Left Join Crm_HouseInfo b On a.HouseID=b.ID \n"+
                "  Left Join Crm_HouseInfo c On c.ParentID=0 And b.AncestorID like '|0|'+convert(varchar(20),c.ID)+'|%' \n"+
                " where a.ID=" + ID.ToString();
            try
            {
                ReturnCode code = DataSource.Query(strSql, null, dt);
                return dt;
            }
            catch (Exception ee)
            {
                throw new Exception(ee.Message);
            }
        }
        /// <summary>按照房号查询客户</summary>
        /// <param name="HouseID">房号编号</param>
        /// <param name="includeRenter">是否包含租客</param>
        public DataTable QueryByHouse(long HouseID, bool includeRenter)
        {
            // Matches customers whose main house is HouseID or any house beneath it, found by
            // ancestor-path text. Phone joins the personal numbers with spaces for individuals and
            // uses the company link phone for companies.
            string strSqlStr = "select ci.*,hi.OrderStr,hi.HouseName,case ci.CustomerKind when '1' then IsNull(ii.MobilePhone,'')+' '+IsNull(ii.WorkPhone,'')+' '+IsNull(ii.HomePhone,'')+' '+IsNull(ii.HurryPhone,'') when '2' then gi.LinkPhone else '' end as Phone from Wygl_Tenement_CustomerInfo ci left join Crm_HouseInfo hi  on hi.ID = ci.HouseID left join Wygl_Tenement_IndividualInfo ii on ci.ID = ii.CustomerID left join Wygl_Tenement_GroupInfo gi on ci.ID=gi.CustomerID where (HouseID = @HouseID or HouseID in (Select ID From Crm_HouseInfo y  Where y.ancestorid + convert(varchar(20),y.id )+ '|'  like  '%|'+ convert(varchar,@HouseID)+'|%' ))";

            // Renters are removed by CustomerType pattern unless asked for.
            if (!includeRenter)
            {
                // Keeps types whose second character is '0' (first character '0' or '1') and the
                // one-character type "1". "100" and "1" stay, and "110" is removed.
                strSqlStr += " and (ci.CustomerType like '[0-1]0%' or ci.CustomerType='1')";
            }
            strSqlStr += " order by hi.OrderStr";
            ParameterList ps = new ParameterList();
            ps.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
            DataTable dt = new DataTable();
            DataSource.Query(strSqlStr, ps, dt);
            // Phone is the space-joined column that DecryptPhone passes through DecryptLinkPhone,
            // so each joined number is decrypted separately.
            return DecryptPhone(dt);
        }

        // 客户编号转换成ID
        public static string CustomerIDToID(string CustomerID)
        {
            DataTable dt = new DataTable();
            // Converts a customer code to its identity ID with a parameterised query.
            string strSqlStr = " select ID \n"
             + " from Wygl_Tenement_CustomerInfo \n"
             + " where CustomerID = @CustomerID";
            try
            {
                ParameterList ps = new ParameterList();
                ps.addParameter("@CustomerID", SqlDbType.VarChar, 36, PublicFuction.CNullToStr(CustomerID));
                ReturnCode code = DataSource.Query(strSqlStr, ps, dt);
                // The ID is returned as text.
                return dt.Rows[0]["ID"].ToString();
            }
            catch (Exception)
            {
                // Any failure, including an unknown code, gives "-1".
                return "-1";
            }
        }

        /// <summary>查询客户个人信息</summary>
        public DataTable CustomerInfoSelect(string whereCondition, string orderByExpression)
        {
            // Filtering and ordering text are handed to the procedure unchanged.
            ParameterList ps = new ParameterList();
            ps.addParameter("@WhereCondition", SqlDbType.NVarChar, 4000, whereCondition);
            ps.addParameter("@OrderByExpression", SqlDbType.NVarChar, 250, orderByExpression);
            DataTable dt = new DataTable();
            ReturnCode code = DataSource.RunProc("Tenement_CustomerInfoSelect", ps, dt);
            return dt;
        }

        public DataTable Find(string mobilePhone)
        {
            // Exact match on the stored mobile phone, joined to the individual row by ID.
            string sql
                = " select ci.*,ii.CustomerSurName,ii.CustomerFirstName,ii.Appellation,ii.IDType"
    + ",ii.IDNumber,ii.Gender,ii.Birthday,ii.NativePlace,ii.CountryID,ii.ProvinceID"
    + ",ii.CityID,ii.PostCode,ii.Address,ii.MailAddress,ii.IDAddress,ii.HttpAddress"
    + ",ii.WorkPhone,ii.HomePhone,ii.MobilePhone,ii.Email,ii.Msn,ii.QQ,ii.LinkMan"
    + ",ii.HurryPhone,ii.PhotofileID,ii.SignfileID,ii.AssociateType\tPas,ii.Fax,ii.Remark"
    + ",ii.WorkUnit,ii.WorkPlace,ii.BankID"
    + ",ii.BankCardNumber,ii.BirthPlace,ii.Nationality,ii.LivingCity,ii.WorkUnitPropertyID from Wygl_Tenement_CustomerInfo ci,Wygl_Tenement_IndividualInfo ii"
    + " where ci.ID = ii.CustomerID and ii.MobilePhone=@MobilePhone";

            // The search value is encrypted when encryption is on, so it compares against the
            // stored form.
            mobilePhone = GetRealPhoneNumber(mobilePhone);
            ParameterList ps = new ParameterList();

            // The parameter size follows the value length, so a null phone throws here.
            ps.addParameter("@MobilePhone", SqlDbType.NVarChar, mobilePhone.Length + 1, mobilePhone);
            DataTable dt = new DataTable();
            DataSource.Query(sql, ps, dt);
            // Decrypts the results only when encryption is on.
            if (IsPhoneNumberEncrypt.HasValue && IsPhoneNumberEncrypt.Value)
            {
                DecryptPhone(dt);
            }
            return dt;
        }

        /// <summary>查询最相近的客户记录，采用主键姓名手机</summary>
        public CustomerEntityX FindMostMatchCustomerX(string mobilePhone, string customerName)
        {
            CustomerEntityX result = new CustomerEntityX();
            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            // ID 0 tells the procedure to search by phone and name instead of by ID.
            pl.addParameter("@CustomerID", SqlDbType.BigInt, 0, 0);
            // The phone is encrypted only when encryption is on and the value is non-empty.
            pl.addParameter("@MobilePhone", SqlDbType.VarChar, 56, EncryptPhoneForSales(mobilePhone));
            pl.addParameter("@CustomerName", SqlDbType.NVarChar, 56, customerName);
            ReturnCode code = DataSource.RunProc("Tenement_Customer_FindMostMatchCustomer", pl, dt);
            // The best match is taken as is, so its similarity stays at the starting value of 1.
            bool calcSimilarDegree = false;
            return ConvertToCustomerEntityX(dt, calcSimilarDegree, null);
        }

        /// <summary>查询相近的客户记录多个，采用相似度排序，采用手机号独立判断，找所有，即sdegree=0~4</summary>
        public List<CustomerEntityX> FindSimilarCustomerXList(string mobilePhone, string customerName)
        {
            // Encrypts the phone when encryption is on, so it matches stored values.
            mobilePhone = GetRealPhoneNumber(mobilePhone);

            CustomerEntityX result = new CustomerEntityX();
            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            // ID 0 again means search by phone, the only criterion sent here. The name is used
            // afterwards for scoring.
            pl.addParameter("@CustomerID", SqlDbType.BigInt, 0, 0);
            pl.addParameter("@MobilePhone", SqlDbType.VarChar, 56, mobilePhone);
            ReturnCode code = DataSource.RunProc("Tenement_Customer_FindSimilarCustomer", pl, dt);
            // Similarity scoring is on, so the name match and the member and sale flags raise the
            // ranking.
            return ConvertToCustomerEntityXList(dt, customerName, true);
        }

        /// <summary>查询最相近的客户记录</summary>
        public CustomerEntityX FindCustomerX( long CustomerID)
        {
            
            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            // Lookup by ID only; the same procedure is used as for the phone and name search.
            pl.addParameter("@CustomerID", SqlDbType.BigInt, 0, CustomerID);

            ReturnCode code = DataSource.RunProc("Tenement_Customer_FindMostMatchCustomer", pl, dt);
            bool calcSimilarDegree = false;
            return ConvertToCustomerEntityX(dt, calcSimilarDegree, null);

        }

        private List<CustomerEntityX> ConvertToCustomerEntityXList(DataTable dt, string customerName, bool calcSimilarDegree)
        {
            List<CustomerEntityX> result = new List<CustomerEntityX>();
            // An empty table gives an empty list.
            if (dt.Rows.Count > 0)
            {
                // The whole table is decrypted once before its rows are converted.
                if (IsPhoneNumberEncrypt.HasValue && IsPhoneNumberEncrypt.Value)
                {
                    DecryptPhone(dt);
                }
                
                // One entity per row, scored against customerName.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    CustomerEntityX customer = ConvertToCustomerEntityX(dt.Rows[i], calcSimilarDegree, customerName);
                    result.Add(customer);
                }
            }
            // Sorts in place by descending similarity: degrees 1, 3 and 2 become 3, 2 and 1.
            // List.Sort is not stable, so ties may come out in any order.
            result.Sort(delegate(CustomerEntityX obj1, CustomerEntityX obj2)
            {
                // Subtracting obj1 from obj2 gives the descending order.
                return obj2.SimilarDegree - obj1.SimilarDegree;
            });
            return result;
        }

        private CustomerEntityX ConvertToCustomerEntityX(DataTable dt, bool calcSimilarDegree, string customerName)
        {
            
            CustomerEntityX result = null;
            // Only the first row is converted; any further rows are ignored.
            if (dt.Rows.Count > 0)
            {
                // Decrypts the whole table first when encryption is on.
                if (IsPhoneNumberEncrypt.HasValue && IsPhoneNumberEncrypt.Value)
                {
                    DecryptPhone(dt);
                }
                // The first row becomes the result.
                result = ConvertToCustomerEntityX(dt.Rows[0], calcSimilarDegree, customerName);
            }
            else
            {
                // No row gives an entity with isExists false instead of null.
                result = new CustomerEntityX();
                result.isExists = false;
            }
            return result;
        }

        private CustomerEntityX ConvertToCustomerEntityX(DataRow dr, bool calcSimilarDegree, string customerName)
        {
            CustomerEntityX result = new CustomerEntityX();
            result.isExists = true;
            // The source row is kept on the entity as theValue.
            result.theValue = dr;
            // The customer counts as not modifiable when any sales info exists (HasSaleInfo is not
            // "0") or JoinStatus is "1".
            if (!dr["HasSaleInfo"].ToString().Equals("0") || dr["JoinStatus"].ToString().Equals("1"))
            {
                result.isCanModify = false;
            }
            else
            {
                result.isCanModify = true;
            }
            // Every matched customer starts at 1.
            int sDegree = 1;
            if (calcSimilarDegree)
            {
                // Each of exact name match, membership and sales info adds one, so the score runs
                // 1 to 4. A row that matches the name and has sales but no membership scores 3.
                if (result.Name.Equals(customerName))
                {
                    sDegree++;
                }
                if (result.IsMember.HasValue && result.IsMember.Value)
                {
                    sDegree++;
                }
                if (result.HasSaleInfo.HasValue && result.HasSaleInfo.Value)
                {
                    sDegree++;
                }
            }
            // With scoring off the value stays 1.
            result.SimilarDegree = sDegree;
            return result;
        }

        // 校验客户登录
        public string CheckLogName(string LogName, string LogPwd)
        {
            ReturnCode code = new ReturnCode();
            try
            {
                ParameterList ps = new ParameterList();

                // Login name and password go in as parameters; the password is limited to 20
                // characters.
                ps.addParameter("@LogName", SqlDbType.VarChar, 200, LogName);
                ps.addParameter("@LogPwd", SqlDbType.VarChar, 20, LogPwd);

                // 调用存过
                code = DataSource.RunProc("Tenement_Customer_LogIn", ps);
                // 释放参数
                ps.clareParameters();
                // Codes below -99 are treated as failures and raise an exception.
                if (code.Code < -99)
                {
                    throw new Exception();
                }
                // Other codes are returned to the caller as text.
                return PublicFuction.CNullToStr(code.Code);
            }
            catch (Exception ee)
            {
                throw new Exception(ee.Message);
            }
        }

        public string selectCustomerID(string HouseID)
        {
            // Lists distinct customers that have charge details for a house.
            string strSqlStr = " select distinct a.CustomerID,b.CustomerName from \n"
            + " Wygl_Charge_CustomerChargeDetail a WITH(NOLOCK) \n"
            + " left join querystr b on a.CustomerID=b.ID \n"
            + " where a.HouseID=" + HouseID;
            DataTable dt = new DataTable();
            try
            {
                string strReturn = string.Empty;
                ReturnCode code = DataSource.Query(strSqlStr, null, dt);
                // The pairs are encoded as "code|name" and joined with '#'. Rows (5,A) and (9,B)
                // give "5|A#9|B".
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (i == 0)
                    {
                        // The first pair has no leading '#'.
                        strReturn = dt.Rows[i]["CustomerID"].ToString() + "|" + dt.Rows[i]["CustomerName"].ToString();
                    }
                    else
                    {
                        strReturn = strReturn + "#" + dt.Rows[i]["CustomerID"].ToString() + "|" + dt.Rows[i]["CustomerName"].ToString();
                    }
                }
                return strReturn;
            }
            catch
            {
                // Any failure returns empty text, the same as no rows.
                return string.Empty;
            }
        }

        public DataTable selectCustomer(string CustomerName, string UserID)
        {
            string strSqlStr = string.Empty;
            // User "1" searches all customers. The name is bound as a parameter and wrapped in
            // wildcards by the SQL.
            if (UserID == "1")
            {
                strSqlStr = "select top 10 a.ID,a.CustomerName from Wygl_Tenement_CustomerInfo a WITH(NOLOCK) where a.CustomerName like '%'+@CustomerName+'%' \n";
            }
            else
            {
                // Other users are joined to the department table so the managed-department filter
                // can be applied.
                strSqlStr = "select distinct top 10 a.ID,a.CustomerName from Wygl_Tenement_CustomerInfo a WITH(NOLOCK) \n"
                    + " left join System_Department b WITH(NOLOCK) on a.DepartmentID=b.ID \n"
                    + "  where 1=1 and a.CustomerName like '%'+@CustomerName+'%'\n";
                // The managed department list is inserted into the IN clause below as given.
                string ManagerDepart = getManagerDepart(UserID).Trim();
                // "0" or an empty list leaves all departments visible.
                if (!ManagerDepart.Equals("0") && !ManagerDepart.Equals(""))
                {
                    strSqlStr +=" and (b.DepartmentID in (" + ManagerDepart + ") or a.DepartmentID=-1) ";                   
                }
            }
            // The first ten matches by lowest identity.
            strSqlStr +=" order by a.ID";
            DataTable dt = new DataTable();
            try
            {
                ParameterList ps = new ParameterList();
                ps.addParameter("@CustomerName", SqlDbType.VarChar, 200, PublicFuction.CNullToStr(CustomerName));
                ReturnCode code = DataSource.Query(strSqlStr, ps, dt);
                return dt;
            }
            catch
            {
                // On failure an empty or partly filled table is returned instead of an exception.
                return dt;
            }
        }

        public DataTable selectCustomerByHelp(string HelpInput, string UserID, string Condition)
        {
            string strSqlStr = string.Empty;
            // User "1" searches all rooms by HelpInput substring and gets at most ten.
            if (UserID == "1")
            {
                strSqlStr = "select top 10 a.HouseID,b.HouseName,b.OrderStr,a.PrecinctID \n"
                + " from CRM_RoomInfo a WITH(NOLOCK) \n"
                + " left join CRM_HouseInfo b WITH(NOLOCK) on a.HouseID=b.ID \n"
                + " where a.HelpInput like '%" + HelpInput + "%' \n";
            }
            else
            {
                StringBuilder sbsql = new StringBuilder();

                sbsql.AppendLine(" select top 10 a.HouseID,b.HouseName,b.OrderStr,a.PrecinctID ");
                sbsql.AppendLine(" from CRM_RoomInfo a WITH(NOLOCK) ");
                // Other users only see rooms whose precinct is one of their operator houses.
                sbsql.AppendLine(" inner join crm_operatorhouse x WITH(NOLOCK) on x.operatorcode = '" + UserID + "' and a.PrecinctID=x.HouseID ");
                sbsql.AppendLine(" inner join CRM_HouseInfo b WITH(NOLOCK) on a.HouseID=b.ID ");
                sbsql.AppendLine(" where a.HelpInput like '%" + HelpInput + "%'");

                strSqlStr = sbsql.ToString();
            }
            // Condition is appended raw, so it must begin with " and ..." or another clause that
            // fits after the WHERE.
            if (Condition.Length != 0)
            {
                strSqlStr += Condition;
            }
            DataTable dt = new DataTable();
            try
            {
                ReturnCode code = DataSource.Query(strSqlStr, null, dt);
                return dt;
            }
            catch
            {
                return dt;
            }
        }

        public void UpdateColumn(string TableName, string ColumnName, string strWhere, string updateValue)
        {
            string strSqlStr = string.Empty;
            // Generic single-column update. Every part is inserted as raw SQL text, so updateValue
            // must already be quoted when it is text.
            strSqlStr = "update " + TableName + " set " + ColumnName + "=" + updateValue + " where " + strWhere;
            try
            {
                ReturnCode code = DataSource.Execute(strSqlStr, null);
            }
            catch (Exception ee)
            {
                throw new Exception(ee.Message);
            }
        }

        public bool TestCustomerCharge(string HouseID, string CustomerID)
        {
            try
            {
                // Unpaid charges are charge detail rows for this house and customer whose IsPaid
                // is not 2. Both IDs are converted to numbers first.
                string strSqlStr = "select * from Wygl_Charge_CustomerChargeDetail WITH(NOLOCK) where HouseID="
                    + PublicFuction.CNullToInt64(HouseID) + " and CustomerID=" + PublicFuction.CNullToInt64(CustomerID)
                    + " and IsPaid<>2 ";
                DataTable dt = new DataTable();
                ReturnCode code = DataSource.Query(strSqlStr, null, dt);
                // Any such row means the customer has charges outstanding, and false is returned.
                if (dt.Rows.Count > 0)
                {
                    return false;
                }
                return true;
            }
            catch
            {
                // Every failure is reported as a fixed Chinese message, and the original error is
                // dropped.
                throw new Exception("查询客户欠费情况失败！");
            }
        }

        /// <summary>
        /// 得到住户的信息
        /// </summary>
        public DataTable GetHouseStatusInfo(string HouseIDs, string BeginDate, string EndDate)
        {
            DataTable dt = new DataTable();

            ParameterList pl = new ParameterList();
            pl.addParameter("@HouseIDs", SqlDbType.VarChar, 1000, HouseIDs);
            // Date text is converted with CStrToDate before being bound as DateTime.
            pl.addParameter("@BeginDate", SqlDbType.DateTime, 0, PublicFuction.CStrToDate(BeginDate));
            pl.addParameter("@EndDate", SqlDbType.DateTime, 0, PublicFuction.CStrToDate(EndDate));

            DataSource.RunProc("Tenement_Status_Stat", pl, dt);

            pl.clareParameters();

            return dt;
        }

        /// <summary>
        /// 解密电话,电话号码格式输入的多个,
        /// </summary>
        /// <param name="LinkPhone"></param>
        /// <returns></returns>
        public static string DecryptLinkPhone(string LinkPhone)
        {
            StringBuilder sb = new StringBuilder();
            // Empty input is returned unchanged; null input throws on Length.
            if (LinkPhone.Length > 0)
            {
                // Values are split on single spaces, so each token is decrypted separately.
                string[] strs = LinkPhone.Split(' ');
                string str = "";
                for (int i = 0; i < strs.Length; i++)
                {
                    // Each token is decrypted on its own.
                    str = PublicFuction.Decrypt(strs[i]);
                    // A token that does not decrypt is kept as it is. "x y" with only x
                    // decryptable to p gives "p y".
                    if (string.IsNullOrEmpty(str))
                    {
                        sb.Append(strs[i] + " ");//没有解密的电话后面+' '
                    }
                    else
                    {
                        sb.Append(str + " ");//每个解密的电话后面+' '
                    }
                }
                // One space is added after each token and the last one trimmed off, so the tokens
                // come back separated by single spaces.
                return sb.ToString().TrimEnd(' ');
            }
            else
                return LinkPhone;
        }

        #region 重构 方法

        /// <summary>
        /// 获得客户的基本、个人及企业信息
        /// </summary>
        /// <param name="customerId"></param>
        public DataTable GetCustomerInfo(Int64 customerId)
        {
            // Base columns plus the individual and company columns for one ID. The company columns
            // get Group-prefixed aliases so they do not clash with the individual ones.
            StringBuilder sbSQL = new StringBuilder();
            sbSQL.AppendLine("select a.ID,a.CustomerID,a.CustomerName,a.CustomerType,a.CustomerKind,a.DepartmentID,");
            sbSQL.AppendLine("b.IDType,b.IDNumber,b.Gender,CONVERT(varchar(10),b.Birthday,120) as Birthday,b.HomePhone,b.MobilePhone,b.Address,b.LinkMan,b.HurryPhone,b.WorkUnit,b.WorkPlace,");
            // Aliases such as GroupLinkPhone and GroupMobilePhone keep the company phones apart
            // from the individual HomePhone and MobilePhone.
            sbSQL.AppendLine("c.ArtificialPerson,c.LinkMan as GroupLinkMan,c.LinkPhone as GroupLinkPhone,c.LinkFax as GroupLinkFax,c.PostCode as GroupPostCode,c.MailAddress as GroupMailAddress,c.RegisteAddress as GroupRegisteAddress,c.LinkMobilePhone as GroupMobilePhone ");
            sbSQL.AppendLine("");
            sbSQL.AppendLine("from Wygl_Tenement_CustomerInfo a WITH(NOLOCK) ");
            sbSQL.AppendLine("     left join Wygl_Tenement_IndividualInfo b WITH(NOLOCK) on a.ID=b.CustomerID");
            sbSQL.AppendLine("     left join Wygl_Tenement_GroupInfo c WITH(NOLOCK) on a.ID=c.CustomerID");
            sbSQL.AppendLine("where a.ID=  " + customerId);

            DataTable dataTable = new DataTable();
            DataSource.Query(sbSQL.ToString(), null, dataTable);
            return dataTable;
        }

        public DataTable Find(string name, string mobilePhone, string homePhone)
        {
            // Matches the exact name plus either the mobile or the home phone.
            string sql
                = " select ci.*,ii.CustomerSurName,ii.CustomerFirstName,ii.Appellation,ii.IDType"
    + ",ii.IDNumber,ii.Gender,ii.Birthday,ii.NativePlace,ii.CountryID,ii.ProvinceID"
    + ",ii.CityID,ii.PostCode,ii.Address,ii.MailAddress,ii.IDAddress,ii.HttpAddress"
    + ",ii.WorkPhone,ii.HomePhone,ii.MobilePhone,ii.Email,ii.Msn,ii.QQ,ii.LinkMan"
    + ",ii.HurryPhone,ii.PhotofileID,ii.SignfileID,ii.AssociateType\tPas,ii.Fax,ii.Remark"
    + ",ii.WorkUnit,ii.WorkPlace,ii.BankID"
    + ",ii.BankCardNumber,ii.BirthPlace,ii.Nationality,ii.LivingCity,ii.WorkUnitPropertyID from Wygl_Tenement_CustomerInfo ci WITH(NOLOCK) ,Wygl_Tenement_IndividualInfo ii WITH(NOLOCK) "
    + " where ci.ID = ii.CustomerID and ci.CustomerName=@Name and (ii.MobilePhone=@MobilePhone or ii.HomePhone=@HomePhone)";
            // Requires the parameter row. With "1" both search phones are encrypted, so they
            // compare against the stored form.
            DataTable dtParameter = new BelleRia.Ado.SystemParamValue().findByType("30250008");
            if (dtParameter.Rows[0]["ParamValue"].ToString() == "1")
            {
                mobilePhone = PublicFuction.Encrypt(mobilePhone);
                homePhone = PublicFuction.Encrypt(homePhone);
            }
            // Parameters are sized to 20, so longer values are cut to that length when bound.
            ParameterList ps = new ParameterList();
            ps.addParameter("@Name", SqlDbType.NVarChar, 20, name);
            ps.addParameter("@MobilePhone", SqlDbType.NVarChar, 20, mobilePhone);
            ps.addParameter("@HomePhone", SqlDbType.NVarChar, 20, homePhone);
            DataTable dt = new DataTable();
            DataSource.Query(sql, ps, dt);
            // Results are returned without decryption, unlike Find(mobilePhone).
            return dt;
        }
        public ReturnCode AddCustomerChangeDetail(string CustomerID, string Business, string ChangeDetail, long UserID, string Remark)
        {
            // Parameterised insert of one change record.
            string sqlStmt 
                =" insert Wygl_Tenement_CustomerChangeDetail(CustomerID,Business,ChangeDetail,UserID,Remark)"
                +" values(@CustomerID,@Business,@ChangeDetail,@UserID,@Remark)";
            ParameterList ps = new ParameterList();

            // The text ID is bound to a BigInt parameter.
            ps.addParameter("@CustomerID", SqlDbType.BigInt, 0, CustomerID);
            ps.addParameter("@Business", SqlDbType.VarChar, 50, Business);
            ps.addParameter("@ChangeDetail", SqlDbType.VarChar, 8000, ChangeDetail);
            ps.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
            ps.addParameter("@Remark", SqlDbType.VarChar, 1000, Remark);


            // The DataSource code is returned so the caller decides how to react.
            return DataSource.Execute(sqlStmt, ps);

        }
        public DataTable FindCustomerBusiness(string CustomerID)
        {
            DataTable dt = new DataTable();
            try
            {
                // Business info is keyed by the customer code, not the identity ID.
                string strSqlStr = " select CustomerType,SpecialIdentity from CRM_CustomerBusiness WITH(NOLOCK) where CustomerID = @CustomerID ";
                ParameterList ps = new ParameterList();
                ps.addParameter("@CustomerID", SqlDbType.VarChar, 36, PublicFuction.CNullToStr(CustomerID));
                ReturnCode code = DataSource.Query(strSqlStr, ps, dt);
                if (dt == null)
                {
                    throw new Exception(code.Message);
                }
                return dt;
            }
            catch (Exception ee)
            {
                throw new Exception(ee.Message);
            }
        }
        // 保存客户业务信息
        private string GetBusinessSaveString(string customerID, string customerType, string specialIdentity)
        {
            // Builds an upsert of CRM_CustomerBusiness for embedding in a larger batch. customerID
            // may be a T-SQL variable name such as "@ID" or "@MaxID", or a literal ID, because it
            // is inserted as raw text.
            StringBuilder strSqlStr = new StringBuilder();
            // The batch declares @CustomerID, so this text can appear only once per batch; a
            // second copy would declare the variable again.
            strSqlStr.AppendLine(" declare @CustomerID varchar(36) ");
            // Converts the identity ID into the customer code, which is the table's key.
            strSqlStr.AppendLine(" select @CustomerID=CustomerID from Wygl_Tenement_CustomerInfo WITH(NOLOCK) where ID=" + customerID);
            // Inserts when no business row exists for the code, and updates otherwise.
            strSqlStr.AppendLine(" if not exists(select * from CRM_CustomerBusiness WITH(NOLOCK) where CustomerID = @CustomerID) ");
            strSqlStr.AppendLine(" begin ");
            strSqlStr.AppendLine("     insert into CRM_CustomerBusiness (CustomerID,CustomerType,SpecialIdentity) values (@CustomerID,'" + customerType + "','" + specialIdentity + "') ");
            strSqlStr.AppendLine(" end ");
            strSqlStr.AppendLine(" else ");
            strSqlStr.AppendLine(" begin ");
            // Both fields are overwritten with the values passed, including empty text.
            strSqlStr.AppendLine("     update CRM_CustomerBusiness set SpecialIdentity = '" + specialIdentity + "',CustomerType = '" + customerType + "' where CustomerID = @CustomerID");
            strSqlStr.AppendLine(" end");
            return strSqlStr.ToString();
        }

        //判断手机号码是否相同
        public int GetExistPhone(string departmentID, string MobilePhone,string CustomerID)
        {
             string phone = String.Empty;//电话号码
             int result = 0;
              // Empty input gives 0 without querying.
              if (MobilePhone != "")
              {
                    // Several phones are separated by '|'.
                    string[] Phone = MobilePhone.Split('|');
                    foreach (string phones in Phone)
                    {
                        phone = phones.ToString();
                        // Each phone is counted in turn.
                        result = count(departmentID, phone, CustomerID);
                        // Stops at the first phone with a positive count and returns that count.
                        if (result > 0)
                        break;
                    }
              }
              return result;
       }
        public int count(string departID,string str1,string CustomerID)
        {
            StringBuilder sbSQL = new StringBuilder();
            DataTable dt = new DataTable();
            sbSQL.Append(" select COUNT(1) from Wygl_Tenement_CustomerInfo a WITH(NOLOCK)");
            sbSQL.Append(" left join Wygl_Tenement_IndividualInfo b WITH(NOLOCK) on a.ID=b.CustomerID ");
            // Counts other customers in the same department, excluding the one being edited.
            sbSQL.Append(" where DepartmentID=" + departID + " and a.ID<>'" + CustomerID + "'");
            // With an empty phone no phone filter is added, so an empty piece (from "a||b", for
            // example) counts every other customer in the department.
            if (str1 != "")
            {
                // Prefix match: "1380" matches any stored mobile that starts with it.
                sbSQL.Append(" and MobilePhone like '" + str1 + "%'");
            }
            DataSource.Query(sbSQL.ToString(), null, dt);
            // Reads the single count value.
            int count = PublicFuction.CNullToInt(dt.Rows[0][0]);
            return count;


        }

        /// <summary>
        /// 判断家人电话是否相同
        /// </summary>
        /// <returns></returns>
        public int GetExistHPhone(string departmentID, String LinkMan, string HurryPhone, string customerName)
        {
            string phone = String.Empty;//电话号码
            int result = 0;
            // Empty input gives 0.
            if (HurryPhone != "")//家人电话不为空
            {
                string[] Phone = HurryPhone.Split('|');//把家人电话以|分开
                foreach (string phones in Phone)
                {
                    phone = phones.ToString();
                    // Stops at the first urgent phone that another customer already uses.
                    result = count2(departmentID, LinkMan, phone, customerName);
                    if (result > 0)
                        break;
                }
            }
            return result;
        }

        //判断家人电话相同
        public int count2(string departID, string LinkMan, string str1, string customerName)
        {
            StringBuilder sbSQL = new StringBuilder();
            DataTable dt = new DataTable();

            // The counting query is built only when a phone piece is non-empty.
            if (str1 != "")
            {
                sbSQL.Append(" select COUNT(1) from Wygl_Tenement_customerInfo a  ");
                sbSQL.Append(" left join Wygl_Tenement_IndividualInfo  b  ");
                sbSQL.Append(" on a.id=b.customerid  ");
                // Matches customers with a different name in the same department whose urgent
                // phone starts with the given value.
                sbSQL.Append(" where a.customername<>'" + customerName + "' and departmentid=" + departID + "and  hurryphone like '" + str1 + "%'");
                // A match needs a non-empty contact name that differs from the given LinkMan.
                sbSQL.Append(" and LinkMan <>'' and linkman <>'" + LinkMan + "' ");
            }

            DataSource.Query(sbSQL.ToString(), null, dt);
            int count = PublicFuction.CNullToInt(dt.Rows[0][0]);
            return count;
        }

        /// <summary>
        /// 获得客户房号信息
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <returns></returns>
        public DataTable GetCustomerHouse(string CustomerID, int HouseType,long CustomerAuditID)
        {
            string strSqlStr;
            // House kind filter for the live-data branch: '5' by default and '8' when HouseType is
            // 2.
            string strWhere="and ResKind ='5'";
            // Only HouseType 2 switches the kind.
            if (HouseType == 2)
            {
                strWhere= "and ResKind ='8'";
            }
            DataTable dt = new DataTable();
            try
            {
                 // If the audit record is in AuditState 9, the houses come from the audit table
                 // for this HouseType. Otherwise they come from the customer's current sales of
                 // the chosen kind.
                 strSqlStr = "IF  EXISTS(SELECT 1 FROM Wygl_Tenement_HouseAudit AS a WITH(NOLOCK) LEFT JOIN Wygl_Tenement_CustomerInfoAudit AS b WITH(NOLOCK) ON b.CustomerAuditID = a.CustomerAuditID  \n"  
                        + "WHERE a.CustomerAuditID="+CustomerAuditID+"  AND b.AuditState=9) \n"
                        + "BEGIN  \n"
                        + "SELECT HouseID,b.HouseName FROM Wygl_Tenement_HouseAudit AS a WITH(NOLOCK)   \n"
                        + "LEFT JOIN CRM_HouseInfo b WITH(NOLOCK) ON a.HouseID=b.ID  \n"
                        + "WHERE CustomerAuditID="+CustomerAuditID+" AND HouseType="+HouseType+"  \n"
                        + "END  \n"
                        + "ELSE  \n"
                        + "BEGIN  \n"
                        + " select a.HouseID,b.HouseName from Wygl_Tenement_Sales a WITH(NOLOCK) \n"
                        + " left join CRM_HouseInfo b WITH(NOLOCK) on a.HouseID=b.ID \n"
                        + " where a.CustomerID=" + CustomerID + " and a.TenementStatus='1'  "+strWhere+" \n"
                        + "END  \n";
                ReturnCode code = DataSource.Query(strSqlStr, null, dt);
                if (dt == null)
                {
                    throw new Exception(code.Message);
                }
                return dt;
            }
            catch (Exception ee)
            {
                throw new Exception(ee.Message);
            }
      }

        /// <summary>
        /// 获得客户信息
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <returns></returns>
        public DataTable GetCustomerInfo(string CustomerID, long CustomerAuditID)
        {
            string strSqlStr; 
            DataTable dt = new DataTable();
            //获取默认文件
            long fileID = FileUoload.GetMaxFileID;
            try
            {
                // Same audit-or-live choice as GetCustomerHouse. The audit branch reads the audit
                // row and names IDType, EduLevel, Nationality, EthnicGroup and IsMarriage from
                // their parameter types. The live branch joins Nationality and EthnicGroup by
                // parameter name, because the individual row stores names there. The audit branch
                // shows an empty gender label for unknown values, while the live branch labels
                // anything other than 0 as male. A missing or zero file ID falls back to
                // FileUoload.GetMaxFileID.
                strSqlStr = " IF  EXISTS(SELECT 1 FROM Wygl_Tenement_CustomerInfoAudit  WHERE CustomerAuditID=" + CustomerAuditID + " AND AuditState=9)  \n"
                       + " BEGIN \n"
                        + "SELECT a.CustomerName,CASE a.Gender WHEN 0 THEN '女' WHEN 1 THEN '男' ELSE '' END AS GenderName, \n"
                        + "a.Gender,a.Birthday,a.IDNumber,a.IDType,b.ParamValueName AS IDTypeName,a.LinkMan,a.HurryPhone, \n"
                        + "a.EduLevel,c.ParamValueName AS EduLevelName,a.Nationality,d.ParamValueName AS NationalityName,  \n"
                        + "a.EthnicGroup,e.ParamValueName AS EthnicGroupName,a.IsMarriage,f.ParamValueName AS IsMarriageName, \n"
                        + "a.ResidencePlace,a.FamilyProvinceCity,a.AddressProvinceCity,a.[Address],a.NativePlace,a.ProvinceID,a.CityID,a.CountryID,case when isnull(a.FileID,0)=0 then "+fileID+" else a.FileID end as FileID  \n"
                        + "FROM Wygl_Tenement_CustomerInfoAudit AS a WITH(NOLOCK)   \n"
                        + "LEFT JOIN System_ParamValue AS b WITH(NOLOCK) ON a.IDType=b.ParamValue AND b.ParamTypeID = '1003'  \n"
                        + "LEFT JOIN System_ParamValue AS c WITH(NOLOCK) ON a.EduLevel=c.ParamValue AND c.ParamTypeID = '30250201'  \n"
                        + "LEFT JOIN System_ParamValue AS d WITH(NOLOCK) ON a.Nationality=d.ParamValue AND d.ParamTypeID = '45'  \n"
                        + "LEFT JOIN System_ParamValue AS e WITH(NOLOCK) ON a.EthnicGroup=e.ParamValue AND e.ParamTypeID = '10400502'  \n"
                        + "LEFT JOIN System_ParamValue AS f WITH(NOLOCK) ON a.IsMarriage=f.ParamValue AND f.ParamTypeID = '7'  \n"
                        + "WHERE a.CustomerAuditID=" + CustomerAuditID + "  \n"
                        + " END  \n"
                        + " ELSE  \n"
                        + " BEGIN  \n"
                        + " SELECT t1.CustomerName,CASE WHEN t2.Gender=0 THEN '女' ELSE '男' END AS GenderName,t2.Gender,t2.Birthday,t2.IDNumber,t2.IDType,  \n"
                        + " t3.ParamValueName AS IDTypeName,t2.LinkMan,t2.HurryPhone,t2.EduLevel,t4.ParamValueName AS EduLevelName, \n"
                        + " t6.ParamValue as Nationality,t6.ParamValueName AS NationalityName,t8.ParamValue as EthnicGroup,t8.ParamValueName AS EthnicGroupName, \n"
                        + " t5.IsMarriage,t7.ParamValueName AS IsMarriageName,t2.ResidencePlace,t2.FamilyProvinceCity,t2.AddressProvinceCity,t2.[Address],NativePlace,t2.ProvinceID,t2.CityID,t2.CountryID,case when isnull(t2.PhotofileID,0)=0 then  "+fileID+" else t2.PhotofileID end as FileID \n"
                        + " FROM Wygl_Tenement_CustomerInfo AS t1  \n"
                        + "	LEFT JOIN Wygl_Tenement_IndividualInfo AS t2 WITH(NOLOCK) ON t2.CustomerID = t1.ID \n"
                        + " LEFT JOIN System_ParamValue AS t3 WITH(NOLOCK) ON t2.IDType=t3.ParamValue AND t3.ParamTypeID = '1003' \n"
                        + " LEFT JOIN System_ParamValue AS t4 WITH(NOLOCK) ON t2.EduLevel=t4.ParamValue AND t4.ParamTypeID = '30250201' \n"
                        + " LEFT JOIN CRM_CustomerInvestigate AS t5 WITH(NOLOCK) ON t5.CustomerID = t1.CustomerID \n"
                        + " LEFT JOIN System_ParamValue AS t6 WITH(NOLOCK) ON t2.Nationality=t6.ParamValueName AND t6.ParamTypeID = '45' \n"
                        + " LEFT JOIN System_ParamValue AS t7 WITH(NOLOCK) ON t5.IsMarriage=t7.ParamValue AND t7.ParamTypeID = '7' \n"
                        + " LEFT JOIN System_ParamValue AS t8 WITH(NOLOCK) ON t2.EthnicGroup=t8.ParamValueName AND t8.ParamTypeID = '10400502' \n"
                        + " WHERE t1.ID=" + CustomerID + " \n"
                        + " END  \n";
                ReturnCode code = DataSource.Query(strSqlStr, null, dt);
                if (dt == null)
                {
                    throw new Exception(code.Message);
                }
                return dt;
            }
            catch (Exception ee)
            {
                throw new Exception(ee.Message);
            }
        }
        /// <summary>
        /// 获得客户家庭成员信息
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <returns></returns>
        public DataTable GetCustomerFamilys(string CustomerID,long CustomerAuditID)
        {
            DataTable dt = new DataTable();
            try
            {
                // Audit state 9 selects family members from the audit table. Otherwise they come
                // from CRM_CustomerRelation, joined through the customer code to each relative's
                // individual row, with the phones joined by spaces.
                string strSqlStr = "IF  EXISTS(SELECT 1 FROM Wygl_Tenement_FamilyAudit AS a WITH(NOLOCK) LEFT JOIN Wygl_Tenement_CustomerInfoAudit AS b WITH(NOLOCK) ON b.CustomerAuditID = a.CustomerAuditID  \n"
                        + "WHERE a.CustomerAuditID=" + CustomerAuditID + "  AND b.AuditState=9) \n"
                        + "BEGIN  \n"
                        + "SELECT a.CustomerFamilyName,a.BetweenRelation,b.ParamValueName AS BetweenRelationName,   \n"
                        + "a.Gender,CASE a.Gender WHEN 0 THEN '女' WHEN 1 THEN '男' ELSE '' END AS GenderName,  \n"
                        + "a.LinkPhone,IsAge60  \n"
                        + "FROM Wygl_Tenement_FamilyAudit AS a WITH(NOLOCK)  \n"
                        + "LEFT JOIN System_ParamValue AS b with(nolock) ON a.BetweenRelation=b.ParamValueID AND b.ParamTypeID='251105'  \n"
                        + "WHERE CustomerAuditID=" + CustomerAuditID + "  \n"
                        + "END  \n"
                        + "ELSE  \n"
                        + "BEGIN  \n"
                        + " SELECT t2.CustomerName AS CustomerFamilyName,t1.BetweenRelation,t4.ParamValueName AS BetweenRelationName,  \n"
                        + " t3.Gender,CASE WHEN t3.Gender=0 THEN '女' ELSE '男' END AS GenderName, \n"
                        + " IsNull(t3.MobilePhone,'')+' '+IsNull(t3.WorkPhone,'')+' '+IsNull(t3.HomePhone,'') as LinkPhone,t3.IsAge60 \n"
                        + " FROM CRM_CustomerRelation AS t1 with(nolock)  \n"
                        + "	LEFT JOIN Wygl_Tenement_CustomerInfo AS t2 with(nolock) ON t1.AnotherCustomerID= t2.CustomerID  \n"
                        + "	LEFT JOIN Wygl_Tenement_IndividualInfo AS t3 with(nolock) ON t3.CustomerID= t2.ID  \n"
                        + "	LEFT JOIN System_ParamValue AS t4 with(nolock) ON t4.ParamTypeID='251105' AND t4.ParamValueID=t1.BetweenRelation \n"
                        + "	LEFT JOIN Wygl_Tenement_CustomerInfo AS t5 with(nolock) ON t1.CustomerID= t5.CustomerID  \n"
                        + "	WHERE t5.ID=" + CustomerID + " \n"
                        + "END  \n";
                ReturnCode code = DataSource.Query(strSqlStr, null, dt);
                if (dt == null)
                {
                    throw new Exception(code.Message);
                }
                return dt;
            }
            catch (Exception ee)
            {
                throw new Exception(ee.Message);
            }
        }
        /// <summary>
        /// 获得客户车辆信息
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <returns></returns>
        public DataTable GetCustomerCars(string CustomerID, long CustomerAuditID)
        {
            DataTable dt = new DataTable();
            try
            {
                // Audit state 9 selects cars from the audit table. Otherwise cars come from
                // parking spaces (ResKind 9) the customer currently owns, each joined to its auto
                // record by parking space.
                string strSqlStr = "IF  EXISTS(SELECT 1 FROM Wygl_Tenement_CarAudit AS a LEFT JOIN Wygl_Tenement_CustomerInfoAudit AS b ON b.CustomerAuditID = a.CustomerAuditID  \n"
                        + "WHERE a.CustomerAuditID="+CustomerAuditID+"  AND b.AuditState=9) \n"
                        + "BEGIN  \n"
                        + "SELECT a.ParkingSpaceID,b.HouseName AS ParkingSpaceName,a.AutoID,a.AutoColorID,   \n"
                        + "c.ParamValueName AS ColorName,a.CarBrand,a.CarSeries  \n"
                        + "FROM Wygl_Tenement_CarAudit AS a WITH(NOLOCK)  \n"
                        + "LEFT JOIN CRM_HouseInfo b WITH(NOLOCK) ON a.ParkingSpaceID=b.ID  \n"
                        + "LEFT JOIN System_ParamValue AS c WITH(NOLOCK) ON a.AutoColorID=c.ParamValue AND c.ParamTypeID = '30250000'  \n"
                        + "WHERE a.CustomerAuditID="+CustomerAuditID+"   \n"
                        + "END  \n"
                        + "ELSE  \n"
                        + "BEGIN  \n"
                        + " SELECT t1.ID AS ParkingSpaceID,t1.HouseName AS ParkingSpaceName,t2.AutoID,t2.AutoColorID,t3.ParamValueName AS ColorName,t2.CarBrand,t2.CarSeries  \n"
                        + " FROM  Wygl_Tenement_Sales t0 WITH(NOLOCK)    \n"
                        + " LEFT JOIN CRM_HouseInfo AS t1 with(nolock) ON t0.HouseID=t1.ID \n"
                        + " LEFT JOIN  Wygl_Tenement_AutoRecord AS t2 with(nolock) ON t2.ParkingSpaceID=t1.ID \n"
                        + " LEFT JOIN System_ParamValue t3 with(nolock) ON t3.ParamTypeID = 30250000 And t2.AutoColorID=t3.ParamValueID  \n"        
                        + " Where t1.ResKind=9 AND t0.TenementStatus='1' AND t0.CustomerID=" + CustomerID + " \n"
                        + "END  \n";
                ReturnCode code = DataSource.Query(strSqlStr, null, dt);
                if (dt == null)
                {
                    throw new Exception(code.Message);
                }
                return dt;
            }
            catch (Exception ee)
            {
                throw new Exception(ee.Message);
            }
        }
        /// <summary>
        /// 查询可以重复的客户有哪些信息或状态
        /// </summary>
        /// <param name="MobilePhone">手机号</param>
        /// <param name="ItemID">项目编号</param>
        /// <param name="Number">编号</param>
        /// <returns>datatable</returns>
        public DataTable GetCustomerState(string MobilePhone, long ItemID, string Number)
        {
            ReturnCode code = new ReturnCode();
            DataTable dt = new DataTable();
            try
            {
                ParameterList ps = new ParameterList();
                // The phone is sent as given, without encryption.
                ps.addParameter("@MobilePhone", SqlDbType.VarChar, 200, MobilePhone);
                ps.addParameter("@ItemID", SqlDbType.BigInt, 0, ItemID);
                ps.addParameter("@Number", SqlDbType.VarChar, 200, Number);
                //调用存过
                DataSource.RunProc("Wygl_Tenement_GetCustomerInfoState", ps, dt);
                // 释放参数
                ps.clareParameters();
                return dt;
            }
            catch (Exception ee)
            {
                throw new Exception(ee.Message);
            }
        }

        /// <summary>
        /// 通过类型及值去判断是否已存在
        /// </summary>
        /// <param name="departmentID"></param>
        /// <param name="newCustomerName"></param>
        /// <param name="newIDType"></param>
        /// <param name="newIDNumber"></param>
        /// <param name="customerKind"></param>
        /// <returns>返回0:不存在,返回1:存在，客户名相同,返回2:证件相同,返回3:企业客户名相同</returns>
        public int GetExistCustomerInfo(string departmentID, string newCustomerName, string newIDType, string newIDNumber, string customerKind)
        {
            // Forwards with ID 0, so no existing record is excluded.
            return GetExistCustomerInfo(departmentID, newCustomerName, newIDType, newIDNumber, customerKind, 0);
        }

        public int GetExistCustomerInfo(string departmentID, string newCustomerName, string newIDType, string newIDNumber, string customerKind, long ID)
        {
            string IDType = "";
            string IDNumber = "";
            int Result = 0;
            StringBuilder sbSQL = new StringBuilder();
            // Kind "1" checks individuals by name within the department; any other kind checks
            // companies.
            if (customerKind == "1")//个人
            {
                sbSQL.AppendLine(" select a.id,a.CustomerID,c.IDNumber,c.IDType ");
                sbSQL.AppendLine(" from Wygl_Tenement_CustomerInfo a WITH(NOLOCK) ");
                sbSQL.AppendLine(" left join Wygl_Tenement_IndividualInfo c WITH(NOLOCK) on a.ID=c.CustomerID ");
                sbSQL.AppendLine(" inner join System_Department b WITH(NOLOCK) on a.DepartmentID=b.ID ");

                // Name match is exact and limited to the given department.
                sbSQL.AppendLine(" where a.CustomerKind=1 and a.DepartmentID='" + departmentID + "' and CustomerName='" + newCustomerName + "' ");
                // A positive ID excludes the record being edited from the check.
                if (ID > 0)
                {
                    sbSQL.AppendLine(" and a.ID<>'" + ID.ToString() + "' ");
                }
            }
            else
            {
                // Companies have no ID number, so empty columns are selected to keep the later
                // reads uniform.
                sbSQL.AppendLine(" select a.id,a.CustomerID,'' IDNumber,'' IDType");
                sbSQL.AppendLine(" from Wygl_Tenement_CustomerInfo a WITH(NOLOCK) ");
                sbSQL.AppendLine(" inner join System_Department b WITH(NOLOCK) on a.DepartmentID=b.ID ");

                sbSQL.AppendLine(" where a.CustomerKind=2 and a.DepartmentID='" + departmentID + "' and CustomerName='" + newCustomerName + "' ");
                if (ID > 0)
                {
                    sbSQL.AppendLine(" and a.ID<>'" + ID.ToString() + "' ");
                }
            }
            DataTable dt = new DataTable();
            DataSource.Query(sbSQL.ToString(), null, dt);
            // Only the first matching row is examined.
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    // Null values become empty text through CNullToStr.
                    IDType = PublicFuction.CNullToStr(dt.Rows[0]["IDType"]);
                    IDNumber = PublicFuction.CNullToStr(dt.Rows[0]["IDNumber"]);
                    if (customerKind == "1")
                    {
                        // Same name and no ID number on file gives 1.
                        if (IDNumber == "")
                        {
                            Result = 1;
                        }
                        else
                        {
                            // Same name and no new ID number gives 1.
                            if (newIDNumber == "")
                            {
                                Result = 1;
                            }
                            else
                            {
                                // Same name with the same ID type and number gives 2. For example,
                                // type "1" and number "X" on both sides returns 2, while a
                                // different number returns 1.
                                if (IDType == newIDType && IDNumber == newIDNumber)
                                {
                                    Result = 2;
                                }
                                else
                                {
                                    Result = 1;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Any company with the same name in the department gives 3.
                        Result = 3;
                    }
                }
            }
            return Result;
        }
        /// <summary>
        /// 保存客户日志
        /// </summary>
        /// <param name="changeStr">记录的内容</param>
        /// <returns></returns>
        public ReturnCode SaveCustomerChangeLog(string customerID, int customerKind, string changeStr, long userID)
        {
            ReturnCode code = new ReturnCode();

            // Insert-select copies the current CustomerName from the base row, so the log keeps
            // the name as it was at logging time.
            string strSqlStr = "insert into Wygl_Tenement_CustomerChangeLog(CustomerID,CustomerKind,CustomerName,Content,CreateDate,CreateUserID) \r\n";
            // The change text goes through CStrToSqlStr; customerKind and userID are written as
            // quoted text.
            strSqlStr += "select '" + customerID + "','" + customerKind + "',CustomerName,'" + PublicFuction.CStrToSqlStr(changeStr) + "',GETDATE(),'" + userID + "' \r\n";
            strSqlStr += "from Wygl_Tenement_CustomerInfo WITH(NOLOCK) where ID=" + customerID;

            code = DataSource.Execute(strSqlStr, null);
            return code;
        }

        /// <summary>
        /// 获取客户日志
        /// </summary>
        public DataTable GetCustomerChangeLog(int pageSize, int currentPage, string condition, out int totalCount)
        {
            ReturnCode code = new ReturnCode();
            StringBuilder strfrom = new StringBuilder();

            // The shared FROM/WHERE text is used by both the page query and the count query, so
            // they stay in step.
            strfrom.AppendLine(" from Wygl_Tenement_CustomerChangeLog a WITH(NOLOCK) ");
            strfrom.AppendLine(" left join System_Users c WITH(NOLOCK) on c.UserID = a.CreateUserID ");
            // condition is raw SQL that must begin with " and ...".
            strfrom.AppendLine(" where 1=1 " + condition);

            StringBuilder strInfo = new StringBuilder();
            strInfo.AppendLine(" select * from ( ");
            // Rows are numbered newest first to form the page index.
            strInfo.AppendLine(" select row_number()over (order by a.ID desc) rowIndex,a.ID,a.CustomerID,a.CustomerName,a.CustomerKind,a.Content,Convert(varchar(10),a.CreateDate,120) CreateDate,a.CreateUserID,c.UserName ");
            strInfo.AppendLine(strfrom.ToString());
            strInfo.AppendLine(" ) info ");
            // Zero-based pages: pageSize 10 and currentPage 0 give rows 1 to 10.
            strInfo.AppendLine(" where info.rowIndex between " + (pageSize * currentPage + 1) + " and  " + pageSize * (currentPage + 1));
            // A second result set holds the total for the same filter.
            strInfo.AppendLine(" select COUNT(*) ");
            strInfo.AppendLine(strfrom.ToString());

            DataSet ds = new DataSet();
            DataSource.Query(strInfo.ToString(), ds);
            // Tables[1] holds the count and Tables[0] the page.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }
        /// <summary>
        /// 保存客户写日志
        /// </summary>
        /// <returns></returns>
        public ReturnCode SaveGroupAddLog(string GroupName, int customerKind, string changeStr, long userID)
        {
            ReturnCode code = new ReturnCode();

            string strSqlStr = "insert into Wygl_Tenement_CustomerChangeLog(CustomerID,CustomerKind,CustomerName,Content,CreateDate,CreateUserID) \r\n";
            // Logs one entry for every customer with exactly this name.
            strSqlStr += "select customerID, '" + customerKind + "',CustomerName,'" + changeStr + "',GETDATE(),'" + userID + "' \r\n";
            // Name matching is exact, so customers sharing the name are all logged.
            strSqlStr += "from Wygl_Tenement_CustomerInfo WITH(NOLOCK) where CustomerName='" + GroupName + "'";

            code = DataSource.Execute(strSqlStr, null);
            return code;
        }

        /// <summary>
        /// 保存客户写日志
        /// </summary>
        /// <returns></returns>
        public ReturnCode SaveCustomerAddLog(int customerKind, string changeStr, long userID)
        {
            ReturnCode code = new ReturnCode();

            string strSqlStr = "insert into Wygl_Tenement_CustomerChangeLog(CustomerID,CustomerKind,CustomerName,Content,CreateDate,CreateUserID) \r\n";
            // top 1 with the highest numeric code picks the customer that the max-plus-one code
            // scheme created last.
            strSqlStr += "select top 1 customerID, '" + customerKind + "',CustomerName,'" + changeStr + "',GETDATE(),'" + userID + "' \r\n";
            // Sorting converts CustomerID to bigint, so every code in the table must be numeric
            // text for this query to run.
            strSqlStr += "from Wygl_Tenement_CustomerInfo WITH(NOLOCK) order by convert(bigint,CustomerID) desc";
            code = DataSource.Execute(strSqlStr, null);
            return code;
        }

        /// <summary>
        /// 根据部门编号获得部门ID
        /// </summary>
        public long GetDepartmentID(string departmentID)
        {
            long deptID = 0;

            // Looks up a department by its DepartmentID code.
            string strSqlStr = "select * from System_Department WITH(NOLOCK) where DepartmentID=@DepartmentID";
            ParameterList ps = new ParameterList();
            ps.addParameter("@DepartmentID", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(departmentID));
            DataTable dt = new DataTable();
            DataSource.Query(strSqlStr, ps, dt);


            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    // Takes the first column of the first row, so the result depends on
                    // System_Department's column order.
                    deptID = PublicFuction.CNullToInt64(dt.Rows[0][0]);
                }
            }
            return deptID;

        }
         /// <summary>
        /// 获得客户自定义列
        /// </summary>
        /// <returns></returns>
        public DataTable GetCustomerColumns()
        {
            DataTable dt = new DataTable();
            //定义变量
            string strSqlStr = string.Empty;
            // Custom columns are returned in OrderID order.
            strSqlStr = "select * from Customer_Columns WITH(NOLOCK) order by OrderID";
            DataSource.Query(strSqlStr, null, dt);
            return dt;
        }

        /// <summary>
        /// 获得客户调配日志
        /// </summary>
        public DataTable GetTransferChangeLog(int pageSize, int currentPage, string Condition, out int totalCount)
        {
            totalCount = 0;
            try
            {
                DataTable dt = new DataTable();
                return dt;
            }
            catch (Exception ee)
            {
                throw new Exception(ee.Message);
            }
        }

        /// <summary>
        /// 获得公司ID
        /// </summary>
        /// <returns></returns>
        public long GetCompanyID()
        {
            //变量
            long CompanyID = 0;
            // Reads the company table without a filter.
            string strSqlStr = "SELECT CompanyID FROM dbo.System_Company WITH(NOLOCK) ";
            DataTable dt = new DataTable();
            DataSource.Query(strSqlStr, null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                // The first row's CompanyID wins, and 0 is returned when there are none.
                CompanyID = PublicFuction.CNullToInt64(dt.Rows[0]["CompanyID"]);
            }

            return CompanyID;
        }

        /// <summary>
        /// 替换非法字符
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public string StrReplace(string text)
        {
            //替换控制字符
            text = text.Replace("\x1", " ");
            // Six specific control characters are each replaced with a space before the
            // punctuation mapping.
            text = text.Replace("\xB", " ");
            text = text.Replace("\x10", " ");
            text = text.Replace("\x3", " ");
            text = text.Replace("\x6", " ");
            text = text.Replace("\x16", " ");


            //替换非法字符
            char[] s = text.ToCharArray();
            // Each character is looked up in the ASCII list and, when found, replaced by the
            // full-width character at the same position.
            for (int i = 0; i < s.Length; i++)
            {
                // IndexOf returns the first position, so every '"' maps to “ and every ' maps to
                // ‘. The ” and ’ entries are never chosen.
                int charcode = ":\"\"''&#<>".IndexOf(s[i]);
                // "a<b" becomes "a＜b" and "x:y" becomes "x：y".
                if (charcode != -1) s[i] = "：“”‘’＆＃＜＞" [charcode];
            }
            return new string(s);
        }
        /// <summary>
        /// 获取客户合并日志
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public DataTable GetCustomerMergeLog(int pageSize, int currentPage, string condition, out int totalCount)
        {
            ReturnCode code = new ReturnCode();
            StringBuilder sbFrom = new StringBuilder();

            // The shared FROM/WHERE text names both the merged-from and merged-to customers and
            // the acting user.
            sbFrom.AppendLine(" FROM Wygl_Tenement_Customer_MergeLog a WITH(NOLOCK) ");
            sbFrom.AppendLine(" LEFT JOIN dbo.Wygl_Tenement_CustomerInfo b WITH(NOLOCK) ON a.FromCustomerID=b.ID");
            sbFrom.AppendLine(" LEFT JOIN dbo.Wygl_Tenement_CustomerInfo c WITH(NOLOCK) ON a.ToCustomerID=c.ID");
            sbFrom.AppendLine(" LEFT JOIN dbo.System_Users u WITH(NOLOCK) ON a.UserID=u.UserID");
            // condition is raw SQL and must start with " and ...".
            sbFrom.AppendLine(" where 1=1 " + condition);

            StringBuilder sbInfo = new StringBuilder();
            sbInfo.AppendLine(" SELECT * FROM ( ");
            // Rows are numbered newest first for paging.
            sbInfo.AppendLine(" SELECT row_number()over (order by a.ID desc) RowIndex,a.ID, ");
            sbInfo.AppendLine(" a.FromCustomerID AS FromCID,b.CustomerName AS FromCustomerName,b.CustomerID AS FromCustomerID,");
            sbInfo.AppendLine(" a.ToCustomerID AS ToCID,c.CustomerName AS ToCustomerName,c.CustomerID AS ToCustomerID,a.UpdateField,");
            sbInfo.AppendLine(" a.TableName,a.TableInfo,a.TableUpdateID,a.UpdateTime,a.UpdateType,a.Remark,u.UserName,a.IsCanceld ");
            sbInfo.AppendLine(sbFrom.ToString());
            sbInfo.AppendLine(" ) info ");
            // Zero-based page window: pageSize 20 and currentPage 1 give rows 21 to 40.
            sbInfo.AppendLine(" where info.rowIndex between " + (pageSize * currentPage + 1) + " and  " + pageSize * (currentPage + 1));
            sbInfo.AppendLine(" select COUNT(*) ");
            sbInfo.AppendLine(sbFrom.ToString());

            DataSet ds = new DataSet();
            DataSource.Query(sbInfo.ToString(), ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }
        /// <summary>
        /// 取消客户合并
        /// </summary>
        /// <param name="logID"></param>
        /// <returns></returns>
        public ReturnCode CancelMerge(long logID)
        {
            ParameterList ps = new ParameterList();
            //定义变量
            ps.addParameter("@LogID", SqlDbType.BigInt, 0, logID);
            // The current logged-in user is recorded with the cancellation.
            ps.addParameter("@UserID", SqlDbType.BigInt, 0, BelleRia.Ado.SystemUsers.UserID);
            DataTable dt = new DataTable();
            // The merge procedure is called with the log ID and user, and its return code goes
            // back to the caller.
            ReturnCode code = DataSource.RunProc("Tenement_Customer_Merge", ps, dt);
            return code;
        }
        #endregion


    }

}
