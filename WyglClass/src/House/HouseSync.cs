/*
 * Turns a JSON array of house, owner and contract records into rows of a property data table and
 * reports one result per record. HouseSyncDeal logs the message length, deserializes the array
 * into HouseSyncEntity objects, then runs one parameterized INSERT per record. Each INSERT is
 * followed by SELECT SCOPE_IDENTITY() so the method can read back the new identity and turn it
 * into a result code. Results are collected as HouseSyncRet objects in input order. Any exception
 * stops the loop and is written to both logs, and the method returns the results gathered so far
 * rather than rethrowing. Both loggers are static, so every instance and every call writes through
 * the same two objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Data;
using BelleRia;
using BelleRia.Log;
using BelleRia.Ado;
using BelleRia.Base;
using Newtonsoft.Json;

namespace WyglClass.House
{
    /// <summary>
    /// Takes a JSON array of room, owner and contract records, inserts each into the staging table,
    /// and returns one result per record, keyed by the row number the sender supplied.
    /// </summary>
    public class HouseSync
    {
        /// <summary>
        /// Static, so it is created once when the class is first used and shared by all
        /// HouseSyncDeal calls on any instance; every message written here is also written to
        /// dbOperationLog.
        /// </summary>
        private static ILogger dbLog = new DBLogger();
        /// <summary>
        /// Second log sink, written alongside dbLog at the same two points: message length on entry
        /// and the exception message on failure.
        /// </summary>
        private static SystemOperationLog dbOperationLog = new SystemOperationLog();

        /// <summary>
        /// Never passes an exception from inside the try to the caller; failure shows only as a
        /// short result list. For example, with five records where the third insert throws, the
        /// list holds entries for rows one and two only, and rows three to five get no entry at
        /// all.
        /// </summary>
        public List<HouseSyncRet> HouseSyncDeal(string dataJson)
        {
            // Created before the try so that the catch can return the same list, including any
            // results added before the exception.
            List<HouseSyncRet> retList = new List<WyglClass.House.HouseSyncRet>();

            // Deserialization is inside the try as well, so malformed JSON ends in the catch and
            // yields an empty list, just as an empty array would.
            try 
            {
		        // The length of the incoming message is written to both logs before parsing, so even a
		        // message that fails to deserialize is recorded.
		        dbLog.LogMessage(string.Format("朗诗主数据同步，接收报文长度：{0}", dataJson == null ? 0 : dataJson.Length));
                // A null dataJson is logged as length 0 rather than causing an error in the log
                // call itself.
                dbOperationLog.add(string.Format("朗诗主数据同步,接收报文长度：{0}", dataJson == null ? 0 : dataJson.Length));

                // Every record is an independent insert with no surrounding transaction, so
                // records written before a failure stay in the table.
                List<HouseSyncEntity> items = JsonConvert.DeserializeObject<List<HouseSyncEntity>>(dataJson);
                // When the JSON is the literal null, items is null and Count throws; the catch
                // then returns an empty list, so the caller gets no result rows and cannot tell
                // which records were processed.
                for (var i = 0; i < items.Count; i++)
                {
                    // A fresh ParameterList for each record, so no value from the previous record
                    // can reach this insert; each name added here matches an @ placeholder in the
                    // VALUES list below.
                    ParameterList parameter = new ParameterList();
                    // Every value goes in as VarChar(255), including dates and areas, so
                    // conversion to the column types is left to SQL Server and a bad value fails
                    // the whole statement and ends the batch in the catch below.
                    parameter.addParameter(@"@Departmentname", System.Data.SqlDbType.VarChar, 255, items[i].Departmentname);
                    parameter.addParameter(@"@Ancestorname", System.Data.SqlDbType.VarChar, 255, items[i].Ancestorname);
                    parameter.addParameter(@"@HouseShortName", System.Data.SqlDbType.VarChar, 255, items[i].HouseShortName);
                    parameter.addParameter(@"@Precinctid", System.Data.SqlDbType.VarChar, 255, items[i].Precinctid);
                    parameter.addParameter(@"@Precinctname", System.Data.SqlDbType.VarChar, 255, items[i].Precinctname);
                    parameter.addParameter(@"@Blockingid", System.Data.SqlDbType.VarChar, 255, items[i].Blockingid);
                    parameter.addParameter(@"@Blockingname", System.Data.SqlDbType.VarChar, 255, items[i].Blockingname);
                    parameter.addParameter(@"@Buildingid", System.Data.SqlDbType.VarChar, 255, items[i].Buildingid);
                    parameter.addParameter(@"@Buildingname", System.Data.SqlDbType.VarChar, 255, items[i].Buildingname);
                    parameter.addParameter(@"@Unit", System.Data.SqlDbType.VarChar, 255, items[i].Unit);
                    parameter.addParameter(@"@Unitname", System.Data.SqlDbType.VarChar, 255, items[i].Unitname);
                    parameter.addParameter(@"@Floor", System.Data.SqlDbType.VarChar, 255, items[i].Floor);
                    parameter.addParameter(@"@Room", System.Data.SqlDbType.VarChar, 255, items[i].Room);
                    parameter.addParameter(@"@VillaRoom", System.Data.SqlDbType.VarChar, 255, items[i].VillaRoom);
                    parameter.addParameter(@"@StorageRoom", System.Data.SqlDbType.VarChar, 255, items[i].StorageRoom);
                    parameter.addParameter(@"@CarbarnID", System.Data.SqlDbType.VarChar, 255, items[i].CarbarnID);
                    parameter.addParameter(@"@CarbarnName", System.Data.SqlDbType.VarChar, 255, items[i].CarbarnName);
                    parameter.addParameter(@"@CarAreaID", System.Data.SqlDbType.VarChar, 255, items[i].CarAreaID);
                    parameter.addParameter(@"@CarAreaName", System.Data.SqlDbType.VarChar, 255, items[i].CarAreaName);
                    parameter.addParameter(@"@CarPositionID", System.Data.SqlDbType.VarChar, 255, items[i].CarPositionID);
                    parameter.addParameter(@"@RoomArea", System.Data.SqlDbType.VarChar, 255, items[i].RoomArea);
                    parameter.addParameter(@"@ChargeAreaSecondStr", System.Data.SqlDbType.VarChar, 255, items[i].ChargeAreaSecondStr);
                    parameter.addParameter(@"@FloorSpace", System.Data.SqlDbType.VarChar, 255, items[i].FloorSpace);
                    parameter.addParameter(@"@RoomPattern", System.Data.SqlDbType.VarChar, 255, items[i].RoomPattern);
                    parameter.addParameter(@"@IsMainHouse", System.Data.SqlDbType.VarChar, 255, items[i].IsMainHouse);
                    parameter.addParameter(@"@GardenArea", System.Data.SqlDbType.VarChar, 255, items[i].GardenArea);
                    parameter.addParameter(@"@BuildingArea", System.Data.SqlDbType.VarChar, 255, items[i].BuildingArea);
                    parameter.addParameter(@"@CustomerName", System.Data.SqlDbType.VarChar, 255, items[i].CustomerName);
                    parameter.addParameter(@"@CardID", System.Data.SqlDbType.VarChar, 255, items[i].CardID);
                    parameter.addParameter(@"@OwnerIcCard", System.Data.SqlDbType.VarChar, 255, items[i].OwnerIcCard);
                    parameter.addParameter(@"@CardTypeID", System.Data.SqlDbType.VarChar, 255, items[i].CardTypeID);
                    parameter.addParameter(@"@Gender", System.Data.SqlDbType.VarChar, 255, items[i].Gender);
                    parameter.addParameter(@"@MobilePhone", System.Data.SqlDbType.VarChar, 255, items[i].MobilePhone);
                    parameter.addParameter(@"@BusinessPhone", System.Data.SqlDbType.VarChar, 255, items[i].BusinessPhone);
                    parameter.addParameter(@"@HomePhone", System.Data.SqlDbType.VarChar, 255, items[i].HomePhone);
                    parameter.addParameter(@"@HurryName", System.Data.SqlDbType.VarChar, 255, items[i].HurryName);
                    parameter.addParameter(@"@HurryPhone", System.Data.SqlDbType.VarChar, 255, items[i].HurryPhone);
                    parameter.addParameter(@"@Address", System.Data.SqlDbType.VarChar, 255, items[i].Address);
                    parameter.addParameter(@"@PostCode", System.Data.SqlDbType.VarChar, 255, items[i].PostCode);
                    parameter.addParameter(@"@Education", System.Data.SqlDbType.VarChar, 255, items[i].Education);
                    parameter.addParameter(@"@WorkPlace", System.Data.SqlDbType.VarChar, 255, items[i].WorkPlace);
                    parameter.addParameter(@"@EMail", System.Data.SqlDbType.VarChar, 255, items[i].EMail);
                    parameter.addParameter(@"@Hobby", System.Data.SqlDbType.VarChar, 255, items[i].Hobby);
                    parameter.addParameter(@"@CustomerType", System.Data.SqlDbType.VarChar, 255, items[i].CustomerType);
                    parameter.addParameter(@"@BankName", System.Data.SqlDbType.VarChar, 255, items[i].BankName);
                    parameter.addParameter(@"@BankCardNumber", System.Data.SqlDbType.VarChar, 255, items[i].BankCardNumber);
                    parameter.addParameter(@"@CompanyName", System.Data.SqlDbType.VarChar, 255, items[i].CompanyName);
                    parameter.addParameter(@"@ArtificialPerson", System.Data.SqlDbType.VarChar, 255, items[i].ArtificialPerson);
                    parameter.addParameter(@"@LinkMan", System.Data.SqlDbType.VarChar, 255, items[i].LinkMan);
                    parameter.addParameter(@"@LinkPhone", System.Data.SqlDbType.VarChar, 255, items[i].LinkPhone);
                    parameter.addParameter(@"@LinkFax", System.Data.SqlDbType.VarChar, 255, items[i].LinkFax);
                    parameter.addParameter(@"@LinkPostCode", System.Data.SqlDbType.VarChar, 255, items[i].LinkPostCode);
                    parameter.addParameter(@"@ContractID", System.Data.SqlDbType.VarChar, 255, items[i].ContractID);
                    parameter.addParameter(@"@LicenseID", System.Data.SqlDbType.VarChar, 255, items[i].LicenseID);
                    parameter.addParameter(@"@ContractDate", System.Data.SqlDbType.VarChar, 255, items[i].ContractDate);
                    parameter.addParameter(@"@FromDate", System.Data.SqlDbType.VarChar, 255, items[i].FromDate);
                    parameter.addParameter(@"@ToDate", System.Data.SqlDbType.VarChar, 255, items[i].ToDate);
                    parameter.addParameter(@"@DeliverDate", System.Data.SqlDbType.VarChar, 255, items[i].DeliverDate);
                    parameter.addParameter(@"@GetHouseDate", System.Data.SqlDbType.VarChar, 255, items[i].GetHouseDate);
                    parameter.addParameter(@"@MoveInDate", System.Data.SqlDbType.VarChar, 255, items[i].MoveInDate);
                    parameter.addParameter(@"@NotifyID", System.Data.SqlDbType.VarChar, 255, items[i].NotifyID);
                    parameter.addParameter(@"@ResidentDate", System.Data.SqlDbType.VarChar, 255, items[i].ResidentDate);
                    parameter.addParameter(@"@FitmentApplyDate", System.Data.SqlDbType.VarChar, 255, items[i].FitmentApplyDate);
                    parameter.addParameter(@"@FitmentEndDate", System.Data.SqlDbType.VarChar, 255, items[i].FitmentEndDate);
                    parameter.addParameter(@"@FitmentState", System.Data.SqlDbType.VarChar, 255, items[i].FitmentState);
                    parameter.addParameter(@"@IndividualCustomerName", System.Data.SqlDbType.VarChar, 255, items[i].IndividualCustomerName);
                    parameter.addParameter(@"@CompanyCustomerName", System.Data.SqlDbType.VarChar, 255, items[i].CompanyCustomerName);
                    parameter.addParameter(@"@LinkMobilePhone", System.Data.SqlDbType.VarChar, 255, items[i].LinkMobilePhone);
                    parameter.addParameter(@"@CheckDate", System.Data.SqlDbType.VarChar, 255, items[i].CheckDate);
                    parameter.addParameter(@"@HouseType", System.Data.SqlDbType.VarChar, 255, items[i].HouseType);
                    parameter.addParameter(@"@PaymentDate", System.Data.SqlDbType.VarChar, 255, items[i].PaymentDate);
                    parameter.addParameter(@"@StatsArea", System.Data.SqlDbType.VarChar, 255, items[i].StatsArea);
                    parameter.addParameter(@"@ApportionArea", System.Data.SqlDbType.VarChar, 255, items[i].ApportionArea);
                    parameter.addParameter(@"@HouseKind", System.Data.SqlDbType.VarChar, 255, items[i].HouseKind);
                    parameter.addParameter(@"@IsGetHouse", System.Data.SqlDbType.VarChar, 255, items[i].IsGetHouse);
                    parameter.addParameter(@"@FitmentType", System.Data.SqlDbType.VarChar, 255, items[i].FitmentType);
                    // @MailAddress is added last, but in the VALUES list it sits between @LinkFax
                    // and @LinkPostCode, so it is stored in the 企业联系地址 column.
                    parameter.addParameter(@"@MailAddress", System.Data.SqlDbType.VarChar, 255, items[i].MailAddress);

                    // The SQL text is the same for every record; only the parameter values change
                    // between iterations.
                    StringBuilder sql = new StringBuilder();
                    // The column list and the values list are matched by position, not by name;
                    // any parameter added or moved in one list must be moved at the same index in
                    // the other or values land in the wrong column.
                    sql.Append(" Insert into 物业基础数据样表(管理处,管理处全称,房产简称,小区编号,小区名称,组团编号,组团名称,大楼编号,大楼名称,单元编号,单元名称,楼层编号,房间编号,别墅编号,储藏室编号,停车场编号,停车场名称,车区编号,车区名称,车位编号,计费面积,辅助计费面积,建筑面积,户型,是否是主房号,花园面积,套内面积,客户姓名,证件号码,业主IC卡,证件类型,性别,手机号码,商务电话, ");
                    // [E-Mail] and [兴趣爱好/特长] are bracketed because a hyphen or slash would not be
                    // valid in a bare column name.
                    sql.Append(" 家庭电话,紧急联系人,紧急联系电话,业主原住址,邮政编码,学历,工作单位,[E-Mail],[兴趣爱好/特长],客户性质,开户银行,银行卡号,企业名称,企业法人代表,企业联系人,企业联系电话,企业传真号码,企业联系地址,企业邮政编码,出售合同号,许可证号,签约日期,起始日期,结束日期,交付日期,收房日期,入伙日期,入伙通知书编号,入住日期,装修申请日期,装修完成日期,装修状态,个人业主名称,");
                    sql.Append(" 企业业主名称,联系电话,验房日期,房产性质,起费日期,统计面积,分摊面积,房产类型,是否收楼,装修类型) ");
                    // Positional pairing example: the first three placeholders @Departmentname,
                    // @Ancestorname and @HouseShortName fill 管理处, 管理处全称 and 房产简称.
                    sql.Append(" values(@Departmentname,@Ancestorname,@HouseShortName,@Precinctid,@Precinctname,@Blockingid,@Blockingname,@Buildingid,@Buildingname,@Unit,@Unitname,@Floor,@Room,@VillaRoom,@StorageRoom,@CarbarnID,@CarbarnName,@CarAreaID,@CarAreaName,@CarPositionID,@RoomArea,@ChargeAreaSecondStr,@FloorSpace,@RoomPattern,@IsMainHouse,@GardenArea,@BuildingArea,");
                    sql.Append(" @CustomerName,@CardID,@OwnerIcCard,@CardTypeID,@Gender,@MobilePhone,@BusinessPhone,@HomePhone,@HurryName,@HurryPhone,@Address,@PostCode,@Education,@WorkPlace,@EMail,@Hobby,@CustomerType,@BankName,@BankCardNumber,@CompanyName,@ArtificialPerson,@LinkMan,@LinkPhone,@LinkFax,@MailAddress,@LinkPostCode,@ContractID,");
                    // @LinkMobilePhone here lines up with the 联系电话 column, and @FitmentType, the
                    // last placeholder, lines up with 装修类型.
                    sql.Append(" @LicenseID,@ContractDate,@FromDate,@ToDate,@DeliverDate,@GetHouseDate,@MoveInDate,@NotifyID,@ResidentDate,@FitmentApplyDate,@FitmentEndDate,@FitmentState,@IndividualCustomerName,@CompanyCustomerName,@LinkMobilePhone,@CheckDate,@HouseType,@PaymentDate,@StatsArea,@ApportionArea,@HouseKind,@IsGetHouse,@FitmentType) ");
                    // SCOPE_IDENTITY() returns the identity created by this insert in this scope,
                    // so a positive value shows the row was written.
                    sql.AppendLine("select SCOPE_IDENTITY()");

                    // Holds the identity read back for this record; a value above zero is the only
                    // test of success used below.
                    long ret = 0;
                    // A new DataTable per record, so its Rows reflect only this record's SELECT
                    // SCOPE_IDENTITY() and never a previous iteration's result.
                    DataTable dt = new System.Data.DataTable();
                    // The INSERT and the SELECT run as one batch, and the single value selected
                    // lands in dt.
                    ReturnCode retCode = DataSource.Query(sql.ToString(), parameter, dt);
                    // No row back, or a null identity, leaves ret at 0, which is reported as a
                    // failed record below.
                    if (dt.Rows.Count > 0)
                    {
                        // Reads the first column of the first row, the identity just created.
                        // Example: identity 1024 gives ret = 1024 and later RetCode "0".
                        ret = PublicFuction.CNullToInt64(dt.Rows[0][0]);
                    }
                    else
                    {
                        // Reached when the batch returned no rows.
                        ret = 0;
                    }

                    // One result object per record that got this far; a record whose insert throws
                    // never reaches here.
                    HouseSyncRet retInfo = new HouseSyncRet();
                    // Copied from the record as sent; duplicates or gaps in the sender's row
                    // numbers are neither checked nor corrected.
                    retInfo.RowNumber = items[i].RowNumber;
                    // "0" means the record was stored; "-100" means the insert returned no new
                    // identity. RetMsg is always empty, so the code alone carries the outcome.
                    if (ret > 0)
                    {
                        // Success code, set only when a positive identity came back.
                        retInfo.RetCode = "0";
                    }
                    else
                    {
                        // Covers both an empty result table and an identity of zero or less, so
                        // the caller cannot tell these cases apart.
                        retInfo.RetCode = "-100";
                    }
                    // Set to an empty string rather than left null, so callers reading RetMsg get
                    // a non-null string.
                    retInfo.RetMsg = "";
                    // Appended in loop order, so the list order matches the order of records in
                    // the incoming array.
                    retList.Add(retInfo);
                }

                // Normal exit: the list has exactly one entry per deserialized record, and an
                // empty JSON array gives an empty list.
                return retList;
            }
            catch(Exception ex)
            {
                // Only ex.Message is logged, with no record index; which record failed can be
                // worked out from how many results were returned.
                dbLog.LogMessage(string.Format("朗诗主数据同步错误，返回值：{0}", ex.Message));
                // Same text as the dbLog entry above, so both logs show the failure.
                dbOperationLog.add(string.Format("朗诗主数据同步错误，返回值：{0}", ex.Message));

                // Returns the partial list: results for records completed before the exception,
                // with nothing for the failing record or any after it.
                return retList;
            }
        }
    }

    /// <summary>
    /// One result per incoming record; RowNumber echoes the sender's row number so the caller can
    /// match results to its own rows.
    /// </summary>
    public class HouseSyncRet
    {
        /// <summary>
        /// 报文行号
        /// </summary>
        private string rowNumber;

        /// <summary>
        /// 返回结果代码
        /// </summary>
        private string retCode;

        /// <summary>
        /// 返回消息
        /// </summary>
        private string retMsg;

        /// <summary>
        /// Kept as a string, so it is passed back exactly as the record carried it, with no numeric
        /// parsing.
        /// </summary>
        public string RowNumber
        {
            get { return rowNumber; }
            set { rowNumber = value; }
        }

        /// <summary>
        /// HouseSyncDeal sets "0" when the insert returned a positive identity and "-100"
        /// otherwise.
        /// </summary>
        public string RetCode
        {
            get { return retCode; }
            set { retCode = value; }
        }

        /// <summary>
        /// HouseSyncDeal always sets this to an empty string, so it carries no information today.
        /// </summary>
        public string RetMsg
        {
            get { return retMsg; }
            set { retMsg = value; }
        }
    }
}
