/*
 * Nested data shapes with no logic. The root, VoucherForSTModel, wraps a single dotModel under
 * dto. The dotModel carries header strings, a DocType name/code pair and a list of EntrysModel
 * lines. Each line refers to its account and currency through a CodeModel, and can carry a list of
 * AuxInfosModel items. Each of those items holds eighteen CodeModel slots. Every reference in this
 * file is a bare code string, and nothing here looks up or checks that a code exists. No
 * constructor allocates child objects or lists, so a builder must create each level before setting
 * values beneath it.
 */
using System.Collections.Generic;

namespace WyglClass.Charge.Entity
{
    public class VoucherForSTModel
    {
        /// <summary>
        /// Null until assigned, so reading dto.Entrys on a fresh instance throws
        /// NullReferenceException.
        /// </summary>
        private dotModel _dto;

        public dotModel dto { get => _dto; set => _dto = value; }
    }

    public class dotModel
    {
        private string _ExternalCode;
        private DocTypeModel _DocType;
        private string _Code;
        private string _AttachedVoucherNum;
        private string _Memo;
        /// <summary>
        /// Dates are held as text, so their format is whatever the caller writes; nothing here
        /// parses or checks them.
        /// </summary>
        private string _VoucherDate;
        /// <summary>
        /// Stays null until a caller assigns a list, and no count or balance across the entries is
        /// enforced here.
        /// </summary>
        private List<EntrysModel> _Entrys;

        public string ExternalCode { get => _ExternalCode; set => _ExternalCode = value; }
        public DocTypeModel DocType { get => _DocType; set => _DocType = value; }
        public string Code { get => _Code; set => _Code = value; }
        public string AttachedVoucherNum { get => _AttachedVoucherNum; set => _AttachedVoucherNum = value; }
        public string Memo { get => _Memo; set => _Memo = value; }
        public string VoucherDate { get => _VoucherDate; set => _VoucherDate = value; }
        public List<EntrysModel> Entrys { get => _Entrys; set => _Entrys = value; }
    }

    public class DocTypeModel
    {
        private string _Name;
        private string _Code;

        public string Name { get => _Name; set => _Name = value; }
        public string Code { get => _Code; set => _Code = value; }
    }

    public class EntrysModel
    {
        private string _Summary;
        private CodeModel _Account;
        /// <summary>
        /// Rate, quantity and all four amount fields are strings, so no rounding, numeric check or
        /// culture formatting happens in this class. For example, an amount of 1234.5 is stored
        /// exactly as whatever text the caller produced, such as "1234.50".
        /// </summary>
        private string _ExchangeRate;
        private string _Quantity;
        private string _OrigAmountDr;
        private string _AmountDr;
        private string _OrigAmountCr;
        private string _AmountCr;
        private CodeModel _Currency;
        /// <summary>
        /// Optional per line: a null list and an empty list are both possible, and nothing here
        /// tells them apart.
        /// </summary>
        private List<AuxInfosModel> _AuxInfos;

        public string Summary { get => _Summary; set => _Summary = value; }
        public CodeModel Account { get => _Account; set => _Account = value; }
        public string ExchangeRate { get => _ExchangeRate; set => _ExchangeRate = value; }
        public string Quantity { get => _Quantity; set => _Quantity = value; }
        public string OrigAmountDr { get => _OrigAmountDr; set => _OrigAmountDr = value; }
        public string AmountDr { get => _AmountDr; set => _AmountDr = value; }
        public string OrigAmountCr { get => _OrigAmountCr; set => _OrigAmountCr = value; }
        public string AmountCr { get => _AmountCr; set => _AmountCr = value; }
        public CodeModel Currency { get => _Currency; set => _Currency = value; }
        public List<AuxInfosModel> AuxInfos { get => _AuxInfos; set => _AuxInfos = value; }
    }

    public class AuxInfosModel
    {
        /// <summary>
        /// Eighteen independent slots: eight named ones and ExAuxAcc1 through ExAuxAcc10. Any
        /// subset may be set, and unset slots stay null.
        /// </summary>
        private CodeModel _Clerk;
        private CodeModel _SettleStyle;
        private CodeModel _BankAccount;
        private CodeModel _AuxAccDepartment;
        private CodeModel _AuxAccInventory;
        private CodeModel _AuxAccProject;
        private CodeModel _AuxAccPerson;
        private CodeModel _AuxAccCustomer;
        private CodeModel _ExAuxAcc1;
        private CodeModel _ExAuxAcc2;
        private CodeModel _ExAuxAcc3;
        private CodeModel _ExAuxAcc4;
        private CodeModel _ExAuxAcc5;
        private CodeModel _ExAuxAcc6;
        private CodeModel _ExAuxAcc7;
        private CodeModel _ExAuxAcc8;
        private CodeModel _ExAuxAcc9;
        private CodeModel _ExAuxAcc10;

        public CodeModel Clerk { get => _Clerk; set => _Clerk = value; }
        public CodeModel SettleStyle { get => _SettleStyle; set => _SettleStyle = value; }
        public CodeModel BankAccount { get => _BankAccount; set => _BankAccount = value; }
        public CodeModel AuxAccDepartment { get => _AuxAccDepartment; set => _AuxAccDepartment = value; }
        public CodeModel AuxAccInventory { get => _AuxAccInventory; set => _AuxAccInventory = value; }
        public CodeModel AuxAccProject { get => _AuxAccProject; set => _AuxAccProject = value; }
        public CodeModel AuxAccPerson { get => _AuxAccPerson; set => _AuxAccPerson = value; }
        public CodeModel AuxAccCustomer { get => _AuxAccCustomer; set => _AuxAccCustomer = value; }
        public CodeModel ExAuxAcc1 { get => _ExAuxAcc1; set => _ExAuxAcc1 = value; }
        public CodeModel ExAuxAcc2 { get => _ExAuxAcc2; set => _ExAuxAcc2 = value; }
        public CodeModel ExAuxAcc3 { get => _ExAuxAcc3; set => _ExAuxAcc3 = value; }
        public CodeModel ExAuxAcc4 { get => _ExAuxAcc4; set => _ExAuxAcc4 = value; }
        public CodeModel ExAuxAcc5 { get => _ExAuxAcc5; set => _ExAuxAcc5 = value; }
        public CodeModel ExAuxAcc6 { get => _ExAuxAcc6; set => _ExAuxAcc6 = value; }
        public CodeModel ExAuxAcc7 { get => _ExAuxAcc7; set => _ExAuxAcc7 = value; }
        public CodeModel ExAuxAcc8 { get => _ExAuxAcc8; set => _ExAuxAcc8 = value; }
        public CodeModel ExAuxAcc9 { get => _ExAuxAcc9; set => _ExAuxAcc9 = value; }
        public CodeModel ExAuxAcc10 { get => _ExAuxAcc10; set => _ExAuxAcc10 = value; }
    }

    /// <summary>
    /// A single Code string, used by Account, Currency and every auxiliary slot so that each is
    /// referenced by code alone.
    /// </summary>
    public class CodeModel
    {
        private string _Code;

        public string Code { get => _Code; set => _Code = value; }
    }
}
