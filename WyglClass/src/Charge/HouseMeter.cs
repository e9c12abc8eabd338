/*
 * Keeps meter rows in Wygl_Charge_HouseMeter together with the charge-standard and paying-customer
 * rows tied to them. The bulk add turns an XML meter template and a comma list of houses into one
 * T-SQL batch built over temp tables. The single add and update walk XML Item elements one at a
 * time: each fills base.Parameters, renumbers OrderID within the meter type, calls base.submit and
 * then a charge-standard procedure. MoveMeter runs update and, only when it succeeds, moves the
 * meter and its linked meters to another house. The read methods limit rows to a house subtree or
 * to the current operator's houses through a recursive CTE.
 */
namespace WyglClass.Charge
{
    using BelleRia;
    using BelleRia.Ado;
    using BelleRia.Base;
    using System;
    using System.Data;
    using System.Runtime.CompilerServices;
    using System.Text;
    using System.Web;
    using System.Xml;

    /// <summary>
    /// Meter business object; inserts, updates and single-row deletes go through the inherited
    /// Parameters collection and submit, while the bulk insert, queries and cross-table moves run
    /// their own SQL through DataSource.
    /// </summary>
    public class HouseMeter : BusinessBase
    {
        /// <summary>
        /// Hands the meter table's name to BusinessBase, which is the same table the hand-written
        /// SQL below reads and writes.
        /// </summary>
        public HouseMeter() : base("Wygl_Charge_HouseMeter")
        {
        }

        /// <summary>
        /// Bulk creation: every valid house in the comma-separated HouseID gets one meter per
        /// accepted XML Item. It returns the number of meters inserted, or -21 when building the
        /// house list fails, -22 when the XML cannot be read or a required element is missing, and
        /// -23 when the batch fails.
        /// </summary>
        public int add(string HouseID, string MeterXmlTable, int MenuType)
        {
            // MenuType is later spliced into the SQL text as a literal column value, and it also
            // decides whether charge-standard rows are created for the new meters.
            MenuType = PublicFuction.CNullToInt(MenuType);
            // Starts the batch with three temp tables: house IDs, meter templates keyed by CID
            // (the Item's index), and a second meter table whose identity OrderID numbers rows in
            // insertion order. All later SQL is appended to this one string and sent in a single
            // Query call, so the temp tables exist for the whole run.
            string get_maxOrderTable = " Create Table #HouseInfoTemp( \n\tHouseID bigint \n )\n Create Table #HouseMeterTemp( \n\tCID int,\n " + " \tMeterID\t\tvarchar(100)\t,\t--表号 \n " + " --\tHouseID\t\tbigint\t\t,\t--房间编号\n" + "\tMeterTypeID\tvarchar(20)\t,\t--表类型，数据字典中匹配，水表、电表、气表、油表等 \n" + "\tChargeID\tbigint\t\t,\t--费用编号，对应Wygl_Charge_ChargeStandard表中的ID\n" + "\tInstallDate\tdatetime\t,\t--安装日期\n" + "\tSpecification\tvarchar(100)\t,\t--规格\n" + "\tPosition\tvarchar(100)\t,\t--位置\n" + "\tDynameter\tdecimal(18,2)\t,\t--倍率 \n" + "\tBaseDegree\tdecimal(18,2)\t,\t--表底数\n" + "\tMaxDegree\tdecimal(18,2)\t,\t--回程，最大读数\n" + "\tMeterKindID\ttinyint default 1,\t--表性质，如1-分表、2-总表、3-公摊表,4-电力负荷表\n" + "\tIsUsing\t\ttinyint\t\t,\t--是否在使用 1-使用状态 0-未使用\n" + "\tRemark\t\tvarchar(250)\t--备注\t\n" + ") \n " + " Create Table #HouseMeterTemp2( \n " + " \tMeterID\t\tvarchar(100)\t,\t--表号 \n " + " \tHouseID\t\tbigint\t\t,\t--房间编号\n" + "\tMeterTypeID\tvarchar(20)\t,\t--表类型，数据字典中匹配，水表、电表、气表、油表等 \n" + "\tChargeID\tbigint\t\t,\t--费用编号，对应Wygl_Charge_ChargeStandard表中的ID\n" + "\tInstallDate\tdatetime\t,\t--安装日期\n" + "\tSpecification\tvarchar(100)\t,\t--规格\n" + "\tPosition\tvarchar(100)\t,\t--位置\n" + "\tDynameter\tdecimal(18,2)\t,\t--倍率 \n" + "\tBaseDegree\tdecimal(18,2)\t,\t--表底数\n" + "\tMaxDegree\tdecimal(18,2)\t,\t--回程，最大读数\n" + "\tMeterKindID\ttinyint default 1,\t--表性质，如1-分表、2-总表、3-公摊表，4-电力负荷表\n" + "\tIsUsing\t\ttinyint\t\t,\t--是否在使用 1-使用状态 0-未使用\n" + "\tRemark\t\tvarchar(250),\t--备注\t\n" + "\tOrderID     int identity(1,1) \n" + ") \n";
            // Empty entries and entries that do not convert to a positive number are skipped by
            // the filter inside the loop.
            string[] houseArray = HouseID.Split(new char[] { ',' });
            string houseValue = "";
            string subHouseSql = "";
            int i = 0;
            try
            {
                // Collects the IDs into INSERT ... SELECT statements of at most 100 IDs each. For
                // 250 IDs, groups close at i = 99, 199 and 249, giving statements with 100, 100
                // and 50 IDs. Only IDs that exist in Crm_HouseInfo reach #HouseInfoTemp, because
                // of the SELECT ... WHERE ID IN.
                for (i = 0; i < houseArray.Length; i++)
                {
                    // When a group ends up with no valid ID (for example HouseID is an empty
                    // string), houseValue stays empty, the Substring below throws, and the method
                    // returns -21.
                    if ((houseArray[i] != "") && (PublicFuction.CStrToInt(houseArray[i]) > 0))
                    {
                        houseValue = houseValue + PublicFuction.CNullToInt64(houseArray[i]).ToString() + ",";
                    }
                    // 0x63 is 99, so a group closes after every 100th position of the array,
                    // counting skipped entries too.
                    if ((i % 100) == 0x63)
                    {
                        // Drops the trailing comma left by the append above before the list goes
                        // into IN (...).
                        houseValue = houseValue.Substring(0, houseValue.Length - 1);
                        subHouseSql = subHouseSql + "Insert Into #HouseInfoTemp (HouseID) Select ID From Crm_HouseInfo WITH(NOLOCK) Where ID IN (" + houseValue + ") \n";
                        houseValue = "";
                    }
                    else if (i == (houseArray.Length - 1))
                    {
                        houseValue = houseValue.Substring(0, houseValue.Length - 1);
                        subHouseSql = subHouseSql + "Insert Into #HouseInfoTemp (HouseID) Select ID From Crm_HouseInfo WITH(NOLOCK) Where ID IN (" + houseValue + ") \n";
                    }
                }
            }
            catch
            {
                return -21;
            }
            // House inserts must follow the CREATE TABLE statements and come before the template
            // inserts and the join that uses both.
            get_maxOrderTable += subHouseSql;
            // After the loop this holds the last Item's meter type and is passed to
            // GetMaxOrderIDByMeterType.
            string meterTypeValue = "";
            try
            {
                // Each Item element is one meter template; its zero-based position becomes CID and
                // later decides its numeric suffix.
                XmlDocument loadDoc = new XmlDocument();
                loadDoc.LoadXml(MeterXmlTable);
                XmlNodeList itemNode = loadDoc.GetElementsByTagName("Item");
                string subSql = "";
                for (i = 0; i < itemNode.Count; i++)
                {
                    // A template is kept only when MeterID is non-empty, the MeterTypeID CID
                    // attribute is positive and the ChargeID CID is zero or more. Once one check
                    // fails the flag stays false, and the statement for that Item is dropped
                    // rather than failing the call.
                    bool temp = true;
                    // CID is the Item index, not a value from the XML.
                    string sql = "Insert Into #HouseMeterTemp(CID,MeterID,MeterTypeID,ChargeID,InstallDate,Specification,Position,Dynameter,BaseDegree,MaxDegree,MeterKindID,IsUsing,Remark)values(" + i.ToString() + ",";
                    // A missing MeterID element makes SelectSingleNode return null, so reading
                    // InnerText throws and the outer catch returns -22.
                    string meterID = itemNode[i].SelectSingleNode("MeterID").InnerText;
                    if (temp && (meterID.Length > 0))
                    {
                        sql = sql + "'" + PublicFuction.CStrToSqlStr(meterID) + "',";
                    }
                    else
                    {
                        temp = false;
                    }
                    // Reads the CID attribute of MeterTypeID or of any descendant of it, not the
                    // element text as the single-item add does.
                    meterTypeValue = itemNode[i].SelectSingleNode("MeterTypeID//@CID").InnerText;
                    if (temp && (PublicFuction.CStrToInt(meterTypeValue) > 0))
                    {
                        sql = sql + "'" + PublicFuction.CStrToSqlStr(meterTypeValue) + "',";
                    }
                    else
                    {
                        temp = false;
                    }
                    string chargeID = itemNode[i].SelectSingleNode("ChargeID//@CID").InnerText;
                    // ChargeID 0 is accepted, so a meter can be created without a charge standard.
                    if (temp && (PublicFuction.CStrToInt(chargeID) >= 0))
                    {
                        sql = sql + PublicFuction.CNullToInt64(chargeID).ToString() + ",";
                    }
                    else
                    {
                        temp = false;
                    }
                    // Each optional column has its own try, so a missing element or a value that
                    // fails to convert writes NULL (or a default) instead of dropping the meter.
                    try
                    {
                        string installDate = itemNode[i].SelectSingleNode("InstallDate").InnerText;
                        if (!installDate.Equals(""))
                        {
                            // The parsed date is written back as a quoted short-date string in the
                            // current culture's format, and SQL Server parses it when the batch
                            // runs.
                            sql = sql + "'" + PublicFuction.CStrToDate(installDate).ToShortDateString() + "',";
                        }
                        else
                        {
                            sql = sql + "NULL,";
                        }
                    }
                    catch
                    {
                        sql = sql + "NULL,";
                    }
                    try
                    {
                        // Line breaks become <BR/> and the text is cut to 100 characters to fit
                        // the varchar(100) column of the template table.
                        string specification = itemNode[i].SelectSingleNode("Specification").InnerText.Replace("\n", "<BR/>");
                        specification = specification.Length > 100 ? specification.Substring(0, 100) : specification;
                        sql = sql + "'" + PublicFuction.CStrToSqlStr(specification) + "',";
                    }
                    catch
                    {
                        sql = sql + "NULL,";
                    }
                    try
                    {
                        string position = itemNode[i].SelectSingleNode("Position").InnerText.Replace("\n", "<BR/>");
                        position = position.Length > 100 ? position.Substring(0, 100) : position;
                        sql = sql + "'" + PublicFuction.CStrToSqlStr(position) + "',";
                    }
                    catch
                    {
                        sql = sql + "NULL,";
                    }
                    try
                    {
                        string dynameter = itemNode[i].SelectSingleNode("Dynameter").InnerText;
                        // Decimal values go in unquoted as numeric literals.
                        sql = sql + " " + PublicFuction.CStrToDec(dynameter).ToString() + ",";
                    }
                    catch
                    {
                        sql = sql + "NULL,";
                    }
                    try
                    {
                        string baseDegree = itemNode[i].SelectSingleNode("BaseDegree").InnerText;
                        sql = sql + " " + PublicFuction.CStrToDec(baseDegree).ToString() + ",";
                    }
                    catch
                    {
                        sql = sql + "NULL,";
                    }
                    try
                    {
                        string maxDegree = itemNode[i].SelectSingleNode("MaxDegree").InnerText;
                        sql = sql + " " + PublicFuction.CStrToDec(maxDegree).ToString() + ",";
                    }
                    catch
                    {
                        sql = sql + "NULL,";
                    }
                    try
                    {
                        // The values 1 to 4 pass through unchanged; any other value, or a missing
                        // element caught below, stores 1.
                        string meterKind = itemNode[i].SelectSingleNode("MeterKindID//@CID").InnerText;
                        string meterKindValue = meterKind;
                        if (meterKindValue != null)
                        {
                            if (!(meterKindValue == "1"))
                            {
                                if (meterKindValue != "2")
                                {
                                    if (meterKindValue != "3")
                                    {
                                        if (meterKindValue == "4")
                                        {
                                            sql = sql + "4,";
                                        }
                                        else
                                        {
                                            sql = sql + "1,";
                                        }
                                    }
                                    else
                                    {
                                        sql = sql + "3,";
                                    }
                                }
                                else
                                {
                                    sql = sql + "2,";
                                }
                            }
                            else
                            {
                                sql = sql + "1,";
                            }
                        }
                    }
                    catch
                    {
                        sql = sql + "1,";
                    }
                    try
                    {
                        // Only the value "0" marks the meter as not in use; any other value, or no
                        // element at all, stores 1.
                        string isUsing = itemNode[i].SelectSingleNode("IsUsing//@CID").InnerText;
                        string isUsingValue = isUsing;
                        if ((isUsingValue != null) && (isUsingValue == "0"))
                        {
                            sql = sql + "0,";
                        }
                        else
                        {
                            sql = sql + "1,";
                        }
                    }
                    catch
                    {
                        sql = sql + "1,";
                    }
                    try
                    {
                        // Remark is capped at 250 characters, and its text closes the VALUES list.
                        string remark = itemNode[i].SelectSingleNode("Remark").InnerText.Replace("\n", "<BR/>");
                        remark = remark.Length > 250 ? remark.Substring(0, 250) : remark;
                        sql = sql + "'" + PublicFuction.CStrToSqlStr(remark) + "') \n";
                    }
                    catch
                    {
                        sql = sql + "NULL) \n";
                    }
                    // Appends only complete statements; rejected Items leave gaps in the CID
                    // sequence, and those gaps carry into the generated suffixes.
                    if (temp)
                    {
                        subSql = subSql + sql;
                    }
                }
                // Template inserts must come after the house inserts and before the join that
                // multiplies houses by templates.
                get_maxOrderTable = get_maxOrderTable + subSql;
            }
            catch
            {
                return -22;
            }
            string meterSql = GetMaxOrderIDByMeterType(meterTypeValue);
            // @MaxID captures the largest meter ID before inserting, so ID > @MaxID later picks
            // out exactly this batch's meters. #HouseMeter crosses every house with every template
            // and builds MeterID as HouseID + '-' + template text, with {房间编号} replaced by the
            // house's ResID and {仪表类型} replaced by the meter type. {0} then becomes the highest
            // numeric suffix already used after that prefix, plus CID + 1. For example, with
            // existing 1001-3 and 1001-7, template "{0}" with CID 0 gives 1001-8; with no match it
            // gives 1001-1. Rows get OrderID from the identity column, shifted by 5 after insert.
            get_maxOrderTable = get_maxOrderTable + " Declare @MeterAddCount Int,@MaxID BigInt \n Select @MaxID=Isnull(Max(ID),0) From Wygl_Charge_HouseMeter \n" + " --生成将要添加的仪表 \n Select C.CID, \n" + " convert(varchar(20),a.HouseID)+'-'+Replace(Replace(C.MeterID,'{房间编号}',B.ResID),'{仪表类型}',C.MeterTypeID) \n As MeterID, \n" + " A.HouseID,C.MeterTypeID,C.ChargeID,C.InstallDate, \n" + " C.Specification,C.Position,C.Dynameter,C.BaseDegree,C.MaxDegree, \n" + "\tC.MeterKindID,C.IsUsing,C.Remark ,Convert(varchar(20),'') As MeterCount \n" + " Into #HouseMeter \n From #HouseInfoTemp A  \n" + " Left Join Crm_HouseInfo B WITH(NOLOCK) On A.HouseID=B.ID  \n Left Join #HouseMeterTemp C WITH(NOLOCK) On 1=1 \n" + " --更新自增量编号 \n" + " Select A.MeterID,\n" + " --B.MeterID As B,\n" + " --substring(Replace(B.MeterID,Replace(A.MeterID,'{0}',''),''),1,1) As MaxMeterID \n" + " Max(Convert(bigint,Replace(B.MeterID,Replace(A.MeterID,'{0}',''),''))) As MaxMeterID  \n" + " Into #HouseMeter2  \n" + "  From #HouseMeter A \n" + " Left Join Wygl_Charge_HouseMeter B WITH(NOLOCK) On B.MeterID like Replace(A.MeterID,'{0}','')+'%'\n" + " and ISNUMERIC(Replace(B.MeterID,Replace(A.MeterID,'{0}',''),''))=1 \n" + " and Replace(B.MeterID,Replace(A.MeterID,'{0}',''),'')<>B.MeterID \n" + " Where substring(Replace(B.MeterID,Replace(A.MeterID,'{0}',''),''),1,1)>'0' \n" + " And substring(Replace(B.MeterID,Replace(A.MeterID,'{0}',''),''),1,1)<='9' \n" + " Group By A.MeterID \n" + " Update  #HouseMeter \n Set MeterCount=Convert(bigint,IsNull(B.MaxMeterID,1))+A.CID , \n" + " MeterID=Replace(A.MeterID,'{0}',Convert(varchar(10),Convert(bigint,IsNull(B.MaxMeterID,0))+A.CID+1)) \n" + " \n From #HouseMeter A  \n Left Join #HouseMeter2 B  \n  On A.MeterID=B.MeterID \n --Where A.MeterID<>'{0}' \n" + " Insert Into #HouseMeterTemp2(  \n MeterID,HouseID,MeterTypeID,ChargeID,InstallDate, \n Specification,Position,Dynameter,BaseDegree,MaxDegree, \n" + "\tMeterKindID,IsUsing,Remark )  \n" + " Select MeterID,HouseID,MeterTypeID,ChargeID,InstallDate, \n Specification,Position,Dynameter,BaseDegree,MaxDegree, \n" + " MeterKindID,IsUsing,Remark From #HouseMeter \n" + " Insert Into Wygl_Charge_HouseMeter(  \n" + " MeterID,HouseID,MeterTypeID,ChargeID,InstallDate, \n Specification,Position,Dynameter,BaseDegree,MaxDegree, \n" + "\tMeterKindID,IsUsing,Remark,OrderID,MenuType )  \n" + " Select MeterID,HouseID,MeterTypeID,ChargeID,InstallDate, \n Specification,Position,Dynameter,BaseDegree,MaxDegree, \n" + " MeterKindID,IsUsing,Remark ,OrderID," + MenuType + " From #HouseMeterTemp2 \n" + " update Wygl_Charge_HouseMeter set  OrderID =OrderID+5 where  ID>@MaxID \n" + " Declare @MaxHouseChargeID bigint \n" + " Select @MaxHouseChargeID=IsNull(Max(ID),0) From Wygl_Charge_HouseChargeStandard \n";
            // Creates one charge-standard row per new meter, starting at InstallDate or the
            // current time, except when MenuType is 1. In that case the customer step below finds
            // no rows newer than @MaxHouseChargeID from this batch.
            if (MenuType != 1)
            {
                get_maxOrderTable = get_maxOrderTable + " Insert Into Wygl_Charge_HouseChargeStandard (MeterID,HouseID,ChargeID,BeginDate)  \n" + "\tSelect ID,HouseID,ChargeID,IsNull(InstallDate,getDate()) From  Wygl_Charge_HouseMeter WITH(NOLOCK) Where ID>@MaxID \n";
            }
            // Adds a paying customer at rate 1 for each new charge standard: the rent customer
            // (type '2') wins over the sales customer (type '1'). Because the WHERE requires a
            // sales customer, houses without an active sales row get no customer row even when
            // rented. The last SELECT returns how many meters this batch inserted.
            get_maxOrderTable = get_maxOrderTable + " Insert Into Wygl_Charge_HouseChargeStandardCustomer (HouseChargeID,CustomerID,Rate,PaidCustomerType) \n" + "\t Select A.ID,Case  \n" + "\t  When C.RentCustomerID Is Not Null Then C.RentCustomerID \n" + "\t  When B.CustomerID IS NOT NULL Then B.CustomerID \n" + "\t  End As CustomerID ,1 As Rate, Case  \n" + "\t  When C.RentCustomerID Is Not Null Then '2' \n" + "\t  When B.CustomerID IS NOT NULL Then '1' \n" + "\t  End As PaidCustomerType \n" + "\t From Wygl_Charge_HouseChargeStandard A WITH(NOLOCK) \n" + "\t  Left Join Wygl_Tenement_Sales B WITH(NOLOCK) On A.HouseID=B.HouseID And B.TenementStatus IN ('1') \n" + "\t  Left Join Wygl_Tenement_RentMaster C WITH(NOLOCK) On A.HouseID=C.HouseID And C.IsCeased IN (1) \n" + "\t Where A.ID>@MaxHouseChargeID And B.CustomerID Is Not Null \n" + " Drop Table #HouseMeter \n Drop Table #HouseInfoTemp \n" + " Drop Table #HouseMeterTemp \n Drop Table #HouseMeter2 \n" + " Select IsNull(Count(*),0) From Wygl_Charge_HouseMeter WITH(NOLOCK) Where ID>@MaxID \n";
            try
            {
                DataTable houseNumberTemp = new DataTable();
                // The whole batch runs in a single Query call; any SQL error lands in the catch
                // and returns -23.
                DataSource.Query(get_maxOrderTable, null, houseNumberTemp);
                // The count of new meters becomes the return value, so 0 means the batch ran but
                // created nothing.
                return PublicFuction.CNullToInt(houseNumberTemp.Rows[0][0]);
            }
            catch
            {
                return -23;
            }
        }

        /// <summary>
        /// Inserts one meter per Item with explicit values, including HouseID. It returns 100 when
        /// all Items succeed, or the first error code: -11 for an empty MeterID, -12 for a
        /// non-positive type or house, -13 for a negative ChargeID, then a distinct code per field.
        /// Items already submitted stay saved when a later Item fails.
        /// </summary>
        public int add(string MeterXmlTable)
        {
            try
            {
                XmlDocument loadDoc = new XmlDocument();
                loadDoc.LoadXml(MeterXmlTable);
                XmlNodeList itemNode = loadDoc.GetElementsByTagName("Item");
                for (int i = 0; i < itemNode.Count; i++)
                {
                    // A missing required element throws outside the per-field tries and ends in
                    // the outer catch, which returns -31.
                    string MeterID = itemNode[i].SelectSingleNode("MeterID").InnerText.Trim();
                    if (MeterID.Length > 0)
                    {
                        // Values collect in base.Parameters until base.submit at the end of the
                        // Item.
                        base.Parameters.addParameter("@MeterID", MeterID);
                    }
                    else
                    {
                        return -11;
                    }
                    // Here the type is the element's own text, unlike the CID attribute the bulk
                    // add reads.
                    string MeterTypeID = itemNode[i].SelectSingleNode("MeterTypeID").InnerText;
                    if (PublicFuction.CStrToInt(MeterTypeID) > 0)
                    {
                        base.Parameters.addParameter("@MeterTypeID", MeterTypeID);
                    }
                    else
                    {
                        return -12;
                    }
                    string HouseID = itemNode[i].SelectSingleNode("HouseID").InnerText;
                    if (PublicFuction.CStrToInt(HouseID) > 0)
                    {
                        base.Parameters.addParameter("@HouseID", HouseID);
                    }
                    else
                    {
                        return -12;
                    }

                    string ChargeID = itemNode[i].SelectSingleNode("ChargeID").InnerText;
                    if (PublicFuction.CStrToInt(ChargeID) >= 0)
                    {
                        base.Parameters.addParameter("@ChargeID", ChargeID);
                    }
                    else
                    {
                        return -13;
                    }
                    // The second and third charge IDs are optional. They are added to the insert
                    // only when positive, but they always go to the procedure, as 0 when absent.
                    Int64 ChargeID2 = 0;
                    if (itemNode[i].SelectSingleNode("ChargeID2") != null)
                    {
                        ChargeID2 = PublicFuction.CNullToInt64(itemNode[i].SelectSingleNode("ChargeID2").InnerText);
                        if (ChargeID2 > 0)
                        {
                            base.Parameters.addParameter("@ChargeID2", ChargeID2.ToString());
                        }
                    }
                    Int64 ChargeID3 = 0;
                    if (itemNode[i].SelectSingleNode("ChargeID3") != null)
                    {
                        ChargeID3 = PublicFuction.CNullToInt64(itemNode[i].SelectSingleNode("ChargeID3").InnerText);
                        if (ChargeID3 > 0)
                        {
                            base.Parameters.addParameter("@ChargeID3", ChargeID3.ToString());
                        }
                    }
                    try
                    {
                        // An empty date is stored as null; a missing element throws and returns
                        // -14.
                        string InstallDate = itemNode[i].SelectSingleNode("InstallDate").InnerText.Trim();
                        if (!InstallDate.Equals(""))
                        {
                            base.Parameters.addParameter("@InstallDate", InstallDate);
                        }
                        else
                        {
                            base.Parameters.addParameter("@InstallDate", null);
                        }

                    }
                    catch
                    {
                        return -14;
                    }
                    try
                    {
                        // These fields are required elements; each one has its own error code from
                        // -15 to -19, and values are passed as trimmed text with no cap.
                        string Specification = itemNode[i].SelectSingleNode("Specification").InnerText.Trim();
                        base.Parameters.addParameter("@Specification", Specification);
                    }
                    catch
                    {
                        return -15;
                    }
                    try
                    {
                        string Position = itemNode[i].SelectSingleNode("Position").InnerText.Trim();
                        base.Parameters.addParameter("@Position", Position);
                    }
                    catch
                    {
                        return -16;
                    }
                    try
                    {
                        string Dynameter = itemNode[i].SelectSingleNode("Dynameter").InnerText.Trim();
                        base.Parameters.addParameter("@Dynameter", Dynameter);
                    }
                    catch
                    {
                        return -17;
                    }
                    try
                    {
                        string BaseDegree = itemNode[i].SelectSingleNode("BaseDegree").InnerText.Trim();
                        base.Parameters.addParameter("@BaseDegree", BaseDegree);
                    }
                    catch
                    {
                        return -18;
                    }
                    try
                    {
                        string MaxDegree = itemNode[i].SelectSingleNode("MaxDegree").InnerText.Trim();
                        base.Parameters.addParameter("@MaxDegree", MaxDegree);
                    }
                    catch
                    {
                        return -19;
                    }
                    try
                    {
                        string MeterKindID = itemNode[i].SelectSingleNode("MeterKindID").InnerText;
                        // Any value outside 1 to 4 is stored as kind 1.
                        switch (PublicFuction.CStrToInt(MeterKindID))
                        {
                            case 1:
                                base.Parameters.addParameter("@MeterKindID", "1");
                                break;
                            case 2:
                                base.Parameters.addParameter("@MeterKindID", "2");
                                break;
                            case 3:
                                base.Parameters.addParameter("@MeterKindID", "3");
                                break;
                            case 4:
                                base.Parameters.addParameter("@MeterKindID", "4");
                                break;
                            default:
                                base.Parameters.addParameter("@MeterKindID", "1");
                                break;
                        }
                    }
                    catch
                    {
                        return -20;
                    }
                    try
                    {
                        string IsUsing = itemNode[i].SelectSingleNode("IsUsing").InnerText;
                        // Any value that converts to a non-zero number marks the meter in use.
                        if (PublicFuction.CStrToInt(IsUsing) != 0)
                        {
                            base.Parameters.addParameter("@IsUsing", "1");
                        }
                        else
                        {
                            base.Parameters.addParameter("@IsUsing", "0");
                        }
                    }
                    catch
                    {
                        return -21;
                    }
                    try
                    {
                        string Remark = itemNode[i].SelectSingleNode("Remark").InnerText.Trim();
                        Remark = Remark.Length > 250 ? Remark.Substring(0, 250) : Remark;
                        base.Parameters.addParameter("@Remark", Remark);
                    }
                    catch
                    {
                        return -22;
                    }
                    string OrderID = string.Empty;
                    try
                    {
                        // OrderID stays a string; it is stored with the meter and is also the
                        // position targeted by the renumbering below.
                        OrderID = itemNode[i].SelectSingleNode("OrderID").InnerText.Trim();

                        OrderID = OrderID.Length > 250 ? OrderID.Substring(0, 250) : OrderID;
                        base.Parameters.addParameter("@OrderID", OrderID);
                    }
                    catch
                    {
                        return -23;
                    }
                    string MeterName = string.Empty;
                    try
                    {
                        // MeterName is a required element (-28), while the fields after it become
                        // an empty string when their element is missing.
                        MeterName = itemNode[i].SelectSingleNode("MeterName").InnerText.Trim();
                        MeterName = MeterName.Length > 100 ? MeterName.Substring(0, 100) : MeterName;
                        base.Parameters.addParameter("@MeterName", MeterName);
                    }
                    catch
                    {
                        return -28;
                    }
                    string LineName = string.Empty;
                    try
                    {
                        LineName = itemNode[i].SelectSingleNode("LineName") == null ? "" : itemNode[i].SelectSingleNode("LineName").InnerText.Trim();
                        LineName = LineName.Length > 100 ? LineName.Substring(0, 100) : LineName;
                        base.Parameters.addParameter("@LineName", LineName);
                    }
                    catch
                    {
                        return -29;
                    }
                    string HouseholdsNumber = string.Empty;
                    try
                    {
                        HouseholdsNumber = itemNode[i].SelectSingleNode("HouseholdsNumber") == null ? "" : itemNode[i].SelectSingleNode("HouseholdsNumber").InnerText.Trim();
                        HouseholdsNumber = HouseholdsNumber.Length > 100 ? HouseholdsNumber.Substring(0, 100) : HouseholdsNumber;
                        base.Parameters.addParameter("@HouseholdsNumber", HouseholdsNumber);
                    }
                    catch
                    {
                        return -30;
                    }
                    string LicenseNumber = string.Empty;
                    try
                    {
                        LicenseNumber = itemNode[i].SelectSingleNode("LicenseNumber") == null ? "" : itemNode[i].SelectSingleNode("LicenseNumber").InnerText.Trim();
                        LicenseNumber = LicenseNumber.Length > 100 ? LicenseNumber.Substring(0, 100) : LicenseNumber;
                        base.Parameters.addParameter("@LicenseNumber", LicenseNumber);
                    }
                    catch
                    {
                        return -31;
                    }
                    string MenuType = string.Empty;
                    try
                    {
                        // This per-Item MenuType is stored as text, unlike the int argument of the
                        // bulk add.
                        MenuType = itemNode[i].SelectSingleNode("MenuType") == null ? "" : itemNode[i].SelectSingleNode("MenuType").InnerText.Trim();
                        MenuType = MenuType.Length > 100 ? MenuType.Substring(0, 100) : MenuType;
                        base.Parameters.addParameter("@MenuType", MenuType);
                    }
                    catch
                    {
                        return -32;
                    }
                    string PrimaryMeterID = string.Empty;
                    try
                    {
                        PrimaryMeterID = itemNode[i].SelectSingleNode("PrimaryMeterID") == null ? "" : itemNode[i].SelectSingleNode("PrimaryMeterID").InnerText.Trim();
                        base.Parameters.addParameter("@PrimaryMeterID", PrimaryMeterID);
                    }
                    catch
                    {
                        return -33;
                    }
                    // radioOrderID is required: a missing element throws past the inner tries and
                    // returns -31.
                    string RadioOrderIDStr = itemNode[i].SelectSingleNode("radioOrderID").InnerText.Trim();// 1:顺位 0:升位
                    string OrderIDUpdateSql = "";
                    // Text form of the type's highest OrderID plus 1; it is concatenated straight
                    // into the renumbering SQL.
                    string MaxDataDicOrderID = GetMaxOrderIDByMeterType(MeterTypeID);// 获取仪表类型最大的ID

                    ParameterList OrderIDParams = new ParameterList();
                    // These parameters are separate from base.Parameters and are used only by the
                    // renumbering statements.
                    OrderIDParams.addParameter("@MeterTypeID", System.Data.SqlDbType.Int, 0, PublicFuction.CStrToInt(MeterTypeID));
                    OrderIDParams.addParameter("@OrderID", System.Data.SqlDbType.VarChar, 250, OrderID);
                    // With "1", the meter already holding the requested number moves to the end of
                    // the type. With "0", every meter at or above it moves up by one. For example,
                    // with OrderIDs 1-5 and a request for 3, "1" moves the old 3 to 6, while "0"
                    // makes 3, 4, 5 into 4, 5, 6. Any other value leaves existing numbers as they
                    // are.
                    if (RadioOrderIDStr.Equals("1"))
                    {
                        OrderIDUpdateSql = " update Wygl_Charge_HouseMeter set OrderID=" + MaxDataDicOrderID + " where MeterTypeID=@MeterTypeID and OrderID=@OrderID";
                        // Runs before the insert, so the new meter is never caught by the
                        // renumbering.
                        DataSource.Execute(OrderIDUpdateSql, OrderIDParams);
                    }
                    else if (RadioOrderIDStr.Equals("0"))
                    {
                        OrderIDUpdateSql = " update Wygl_Charge_HouseMeter set OrderID=OrderID+1 where MeterTypeID=@MeterTypeID and OrderID>=@OrderID";
                        DataSource.Execute(OrderIDUpdateSql, OrderIDParams);
                    }
                    // Inserts the row from the accumulated parameters; the charge procedure must
                    // come after it because it looks the meter up.
                    base.submit(OperatorType.Insert, LoggerType.Class);

                    // The procedure receives the meter's text MeterID and the three charge IDs;
                    // update passes the row ID instead.
                    ParameterList HouseChargeParams = new ParameterList();
                    HouseChargeParams.addParameter("@MeterID", System.Data.SqlDbType.VarChar, 100, PublicFuction.CNullToStr(MeterID));
                    HouseChargeParams.addParameter("@ChargeID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ChargeID));
                    HouseChargeParams.addParameter("@ChargeID2", System.Data.SqlDbType.BigInt, 0, ChargeID2);
                    HouseChargeParams.addParameter("@ChargeID3", System.Data.SqlDbType.BigInt, 0, ChargeID3);
                    DataSource.RunProc("Charge_Calc_UpdateHouseChargeStandard", HouseChargeParams);
                }
                // 100 is the success code shared with update and editMeterMore.
                return 100;
            }
            catch
            {
                // Covers XML load failures and any uncaught error; -31 is also returned when
                // LicenseNumber fails, so the two cases cannot be told apart.
                return -31;
            }
        }
        /// <summary>
        /// 绑定计费标准
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public DataTable queryHouseMeter(string strWhere, int HouseID)
        {
            // Returns the meters with charge name, price, house name, type name and primary-meter
            // number; any exception yields an empty table, so failure looks like no rows.
            DataTable dt = new DataTable();
            try
            {
                StringBuilder sqlStr = new StringBuilder();
                // The current user's ID both selects the scoping CTE and is spliced into the SQL
                // as @UserID; user 1 sees every house.
                Int64 UserID = SystemUsers.UserID;
                // With a house given, the recursive CTE starts at that house and follows ParentID
                // down, covering the house and all its descendants.
                if (HouseID > 0)
                {
                    sqlStr.AppendLine(";with cte as (");
                    sqlStr.AppendLine("     select ID from CRM_HouseInfo with(nolock) where ID=@HouseID");
                    sqlStr.AppendLine("     union all");
                    sqlStr.AppendLine("     select a.ID from CRM_HouseInfo a with(nolock)");
                    sqlStr.AppendLine("     inner join cte b on a.ParentID=b.ID");
                    sqlStr.AppendLine(")");
                    sqlStr.AppendLine("");
                }
                else
                {
                    // Non-positive house IDs become 0 so the @HouseID declared in the SQL holds
                    // '0'.
                    HouseID = 0;

                    // Other users start the CTE from the houses linked to them in
                    // crm_operatorhouse, again including descendants.
                    if (UserID != 1)
                    {
                        sqlStr.AppendLine(";with cte as (");
                        sqlStr.AppendLine("     select ID from CRM_HouseInfo with(nolock) where ID in(select houseID from crm_operatorhouse WITH(NOLOCK) where OperatorCode=@UserID)");
                        sqlStr.AppendLine("     union all");
                        sqlStr.AppendLine("     select a.ID from CRM_HouseInfo a with(nolock)");
                        sqlStr.AppendLine("     inner join cte b on a.ParentID=b.ID");
                        sqlStr.AppendLine(")");
                        sqlStr.AppendLine("");
                    }
                }
                // @HouseID and @UserID are declared by splicing in numeric values so the CTE text
                // can reference them; the CTE has to sit directly before the SELECT that uses it.
                // MeterIDPlus appends the primary meter's number in brackets when PrimaryMeterID
                // points to another meter.
                String sql = "" +
                    "Declare @HouseID varchar(200) \r\n" +
                    "Set @HouseID='" + HouseID.ToString() + "' \r\n" +
                    "Declare @UserID BigInt \n" +
                    "Set @UserID=" + UserID + " \r\n" +
                    "" + sqlStr.ToString() + "" +
                    "Select A.*,Case \r\n" +
                    "When A.IsUsing=1 Then '启用' \r\n" +
                    "When A.IsUsing=0 Then '停用' \r\n" +
                    "Else '停用' End As IsUsingName , \r\n" +
                    "B.ChargeName,B.Price,D.HouseName,BB.ParamValueName As MeterTypeName,A1.MeterID PrimaryMeterName " +
                    ",case when len(isnull(A1.MeterID,''))>0 then A.MeterID+' (主表:'+A1.MeterID+')' else A.MeterID   end  MeterIDPlus \r\n" +
                    "from Wygl_Charge_HouseMeter A WITH(NOLOCK) \r\n" +
                    "inner Join CRM_HouseInfo D WITH(NOLOCK) On A.HouseID=D.ID \r\n" +
                    "Left Join System_ParamValue BB WITH(NOLOCK) On BB.ParamTypeID=30350001 And A.MeterTypeID=BB.ParamValue \r\n" +
                    "Left Join Wygl_Charge_ChargeStandard B WITH(NOLOCK) On A.ChargeID=B.ID \r\n" +
                    "Left Join Wygl_Charge_HouseMeter A1 WITH(NOLOCK) On A.PrimaryMeterID=A1.ID  \r\n" +
                    "Where 1=1 \r\n";

                // The cte exists only under the same conditions as above, so this filter and the
                // CTE branches must change together.
                if (HouseID > 0 || UserID != 1)
                {
                    sql += "and d.ID in(select ID from cte) \r\n";
                }
                // Meters that carry a RefMeterID are hidden; UpdatePaidCustomerAndHouseIDOfMeter
                // moves them along with the meter they reference.
                sql += " AND ISNULL(A.RefMeterID,0)=0 \r\n";
                // strWhere is appended as SQL text, so it must start with AND and use the aliases
                // A, B, D, BB or A1.
                if (strWhere != null && !strWhere.Equals(""))
                {
                    sql += strWhere;
                }
                // Sorts by house order, then meter type, then the per-type OrderID maintained by
                // add and update.
                sql += " Order By D.OrderStr,A.MeterTypeID,A.OrderID";
                DataSource.Query(sql, null, dt);
                return dt;
            }
            catch
            {
                return dt;
            }
        }

        public DataTable QueryHouseInfo(string strWhere, int HouseID)
        {
            // Same scoping as queryHouseMeter, but returns houses with a text flag showing whether
            // a room row exists; errors yield an empty table.
            DataTable dt = new DataTable();
            try
            {
                StringBuilder sqlStr = new StringBuilder();
                Int64 UserID = SystemUsers.UserID;
                if (HouseID > 0)
                {
                    sqlStr.AppendLine(";with cte as (");
                    sqlStr.AppendLine("     select ID from CRM_HouseInfo with(nolock) where ID=@HouseID");
                    sqlStr.AppendLine("     union all");
                    sqlStr.AppendLine("     select a.ID from CRM_HouseInfo a with(nolock)");
                    sqlStr.AppendLine("     inner join cte b on a.ParentID=b.ID");
                    sqlStr.AppendLine(")");
                    sqlStr.AppendLine("");
                }
                else
                {
                    HouseID = 0;

                    if (UserID != 1)
                    {
                        sqlStr.AppendLine(";with cte as (");
                        sqlStr.AppendLine("     select ID from CRM_HouseInfo with(nolock) where ID in(select houseID from crm_operatorhouse WITH(NOLOCK) where OperatorCode=@UserID)");
                        sqlStr.AppendLine("     union all");
                        sqlStr.AppendLine("     select a.ID from CRM_HouseInfo a with(nolock)");
                        sqlStr.AppendLine("     inner join cte b on a.ParentID=b.ID");
                        sqlStr.AppendLine(")");
                        sqlStr.AppendLine("");
                    }
                }
                string sql = " Declare @HouseID varchar(200) \r\n" +
                     " Set @HouseID='" + HouseID.ToString() + "' \r\n" +
                     " Declare @UserID BigInt \r\n" +
                     " Set @UserID=" + UserID + " \r\n" +
                     "" + sqlStr.ToString() + "" +
                     " Select A.*,Case When B.ID Is Not Null Then '是' Else '否' End As IsRoomName \r\n" +
                     " From Crm_HouseInfo A with(nolock) \n" +
                     " Left Join Crm_RoomInfo B with(nolock) On A.ID=B.HouseID \n" +
                     " Where 1=1 ";

                // Keeps houses whose room status has 0 as its sixth character, plus houses with no
                // room row at all.
                sql += " And (substring(B.roomstatus,6,1) = 0 OR B.ID is Null) \n";
                if (HouseID > 0 || UserID != 1)
                {
                    sql += "and A.ID in(select ID from cte) \r\n";
                }
                // strWhere is appended as SQL text, must start with AND, and must refer to the
                // aliases A or B.
                if (strWhere != null && !strWhere.Equals(""))
                {
                    sql += strWhere;
                }
                sql += " Order By A.OrderID";
                DataSource.Query(sql, null, dt);
                return dt;
            }
            catch
            {
                return dt;
            }
        }
        /// <summary>
        /// 判断表号是否重复
        /// </summary>
        /// <param name="MeterID"></param>
        /// <param name="OldID"></param>
        /// <returns></returns>
        public bool testMeterID(string MeterID, string OldID)
        {
            // Returns true when another meter already uses this MeterID; the IDs in OldID are left
            // out, so a meter is not compared with itself when edited.
            try
            {
                String strSql = " Select Count(ID) From Wygl_Charge_HouseMeter WITH(NOLOCK) ";

                // With an empty MeterID and no OldID, no WHERE is written and the whole table is
                // counted.
                if (MeterID != null && !MeterID.Equals(""))
                {
                    strSql += " Where MeterID In ('" + PublicFuction.CStrToSqlStr(MeterID.Trim()) + "') ";
                }
                if (OldID != null && !OldID.Equals(""))
                {
                    string oldIDList = "";
                    // Each comma-separated old ID goes through CNullToInt64 before it reaches NOT
                    // IN, so only numbers enter the SQL.
                    foreach (string oldIDItem in OldID.Trim().Split(new char[] { ',' }))
                    {
                        oldIDList = oldIDList + PublicFuction.CNullToInt64(oldIDItem.Trim()).ToString() + ",";
                    }
                    oldIDList = oldIDList.TrimEnd(new char[] { ',' });
                    strSql += " And ID Not In (" + oldIDList + ") ";
                }
                DataTable dt = new DataTable();
                DataSource.Query(strSql, null, dt);

                if (PublicFuction.CNullToInt(dt.Rows[0][0]) > 0)
                {
                    return true;
                }
                return false;
            }
            catch
            {
                // An error is treated as a duplicate, which makes update refuse the save with -24.
                return true;
            }
        }

        /// <summary>
        /// A null or empty list returns an empty table without a query; otherwise the IDs become an
        /// AND A.ID IN (...) filter for queryHouseMeter.
        /// </summary>
        public DataTable GetHouseMeterByIdList(string[] IdList, int HouseID)
        {
            DataTable dt = new DataTable();
            if (IdList != null && IdList.Length > 0)
            {
                string idStr = "";
                foreach (string id in IdList)
                {
                    idStr = idStr + PublicFuction.CNullToInt64(id).ToString() + ",";
                }
                if (idStr.Length > 0)
                {
                    idStr = idStr.Remove(idStr.Length - 1);
                }
                // Each entry went through CNullToInt64 above, so the IN list contains only
                // numbers.
                string strWhere = " AND A.ID IN (" + idStr + ")";
                dt = queryHouseMeter(strWhere, HouseID);
            }
            return dt;
        }

        /// <summary>
        /// Updates the meter named by each Item's ID, with the same field rules and codes as the
        /// single add, plus -23 for a bad ID, -24 for a duplicate MeterID, -27 for OrderID and -26
        /// when the charge procedure fails. HouseID is not changed here; MoveMeter handles that.
        /// </summary>
        public int update(string MeterXmlTable)
        {
            try
            {
                XmlDocument loadDoc = new XmlDocument();
                loadDoc.LoadXml(MeterXmlTable);
                XmlNodeList itemNode = loadDoc.GetElementsByTagName("Item");

                for (int i = 0; i < itemNode.Count; i++)
                {
                    string MeterID = itemNode[i].SelectSingleNode("MeterID").InnerText.Trim();
                    if (MeterID.Length > 0)
                    {
                        base.Parameters.addParameter("@MeterID", MeterID);
                    }
                    else
                    {
                        return -11;
                    }
                    string MeterTypeID = itemNode[i].SelectSingleNode("MeterTypeID").InnerText;
                    if (PublicFuction.CStrToInt(MeterTypeID) > 0)
                    {
                        base.Parameters.addParameter("@MeterTypeID", MeterTypeID);
                    }
                    else
                    {
                        return -12;
                    }

                    // ChargeID 0 is accepted, as in add.
                    string ChargeID = itemNode[i].SelectSingleNode("ChargeID").InnerText;
                    if (PublicFuction.CStrToInt(ChargeID) >= 0)
                    {
                        base.Parameters.addParameter("@ChargeID", ChargeID);
                    }
                    else
                    {
                        return -13;
                    }
                    // Unlike add, the extra charge IDs never go into the row update; they only
                    // reach the procedure.
                    Int64 ChargeID2 = 0;
                    if (itemNode[i].SelectSingleNode("ChargeID2") != null)
                    {
                        ChargeID2 = PublicFuction.CNullToInt64(itemNode[i].SelectSingleNode("ChargeID2").InnerText);
                    }
                    Int64 ChargeID3 = 0;
                    if (itemNode[i].SelectSingleNode("ChargeID3") != null)
                    {
                        ChargeID3 = PublicFuction.CNullToInt64(itemNode[i].SelectSingleNode("ChargeID3").InnerText);
                    }

                    try
                    {
                        string InstallDate = itemNode[i].SelectSingleNode("InstallDate").InnerText.Trim();
                        if (!InstallDate.Equals(""))
                        {
                            base.Parameters.addParameter("@InstallDate", InstallDate);
                        }
                        else
                        {
                            base.Parameters.addParameter("@InstallDate", null);
                        }

                    }
                    catch
                    {
                        return -14;
                    }
                    try
                    {
                        string Specification = itemNode[i].SelectSingleNode("Specification").InnerText.Trim();
                        base.Parameters.addParameter("@Specification", Specification);
                    }
                    catch
                    {
                        return -15;
                    }
                    try
                    {
                        string Position = itemNode[i].SelectSingleNode("Position").InnerText.Trim();
                        base.Parameters.addParameter("@Position", Position);
                    }
                    catch
                    {
                        return -16;
                    }
                    try
                    {
                        string Dynameter = itemNode[i].SelectSingleNode("Dynameter").InnerText.Trim();
                        base.Parameters.addParameter("@Dynameter", Dynameter);
                    }
                    catch
                    {
                        return -17;
                    }
                    try
                    {
                        string BaseDegree = itemNode[i].SelectSingleNode("BaseDegree").InnerText.Trim();
                        base.Parameters.addParameter("@BaseDegree", BaseDegree);
                    }
                    catch
                    {
                        return -18;
                    }
                    try
                    {
                        string MaxDegree = itemNode[i].SelectSingleNode("MaxDegree").InnerText.Trim();
                        base.Parameters.addParameter("@MaxDegree", MaxDegree);
                    }
                    catch
                    {
                        return -19;
                    }
                    try
                    {
                        string MeterKindID = itemNode[i].SelectSingleNode("MeterKindID").InnerText;
                        switch (PublicFuction.CStrToInt(MeterKindID))
                        {
                            case 1:
                                base.Parameters.addParameter("@MeterKindID", "1");
                                break;
                            case 2:
                                base.Parameters.addParameter("@MeterKindID", "2");
                                break;
                            case 3:
                                base.Parameters.addParameter("@MeterKindID", "3");
                                break;
                            case 4:
                                base.Parameters.addParameter("@MeterKindID", "4");
                                break;
                            default:
                                base.Parameters.addParameter("@MeterKindID", "1");
                                break;
                        }
                    }
                    catch
                    {
                        return -20;
                    }
                    try
                    {
                        string IsUsing = itemNode[i].SelectSingleNode("IsUsing").InnerText;
                        if (PublicFuction.CStrToInt(IsUsing) != 0)
                        {
                            base.Parameters.addParameter("@IsUsing", "1");
                        }
                        else
                        {
                            base.Parameters.addParameter("@IsUsing", "0");
                        }
                    }
                    catch
                    {
                        return -21;
                    }
                    try
                    {
                        string Remark = itemNode[i].SelectSingleNode("Remark").InnerText.Trim();
                        Remark = Remark.Length > 250 ? Remark.Substring(0, 250) : Remark;
                        base.Parameters.addParameter("@Remark", Remark);
                    }
                    catch
                    {
                        return -22;
                    }
                    // The ID is checked after the value fields but before the OrderID and name
                    // fields, so a missing ID throws and returns -31.
                    string IDStr = itemNode[i].SelectSingleNode("ID").InnerText;
                    if (PublicFuction.CStrToInt(IDStr) > 0)
                    {
                        // Excludes this row's own ID so that keeping the same MeterID does not
                        // count as a duplicate.
                        if (testMeterID(MeterID, IDStr))
                        {
                            return -24;
                        }
                        // Restricts base.submit to this one row.
                        base.Parameters.addConditions("AND", "ID=" + PublicFuction.CNullToInt64(IDStr));
                    }
                    else
                    {
                        return -23;
                    }

                    string OrderID = string.Empty;
                    try
                    {
                        OrderID = itemNode[i].SelectSingleNode("OrderID").InnerText.Trim();
                        OrderID = OrderID.Length > 250 ? OrderID.Substring(0, 250) : OrderID;
                        base.Parameters.addParameter("@OrderID", OrderID);
                    }
                    catch
                    {
                        return -27;
                    }
                    string MeterName = string.Empty;
                    try
                    {
                        MeterName = itemNode[i].SelectSingleNode("MeterName").InnerText.Trim();
                        MeterName = MeterName.Length > 100 ? MeterName.Substring(0, 100) : MeterName;
                        base.Parameters.addParameter("@MeterName", MeterName);
                    }
                    catch
                    {
                        return -28;
                    }
                    string LineName = string.Empty;
                    try
                    {
                        LineName = itemNode[i].SelectSingleNode("LineName") == null ? "" : itemNode[i].SelectSingleNode("LineName").InnerText.Trim();
                        LineName = LineName.Length > 100 ? LineName.Substring(0, 100) : LineName;
                        base.Parameters.addParameter("@LineName", LineName);
                    }
                    catch
                    {
                        return -29;
                    }
                    string HouseholdsNumber = string.Empty;
                    try
                    {
                        HouseholdsNumber = itemNode[i].SelectSingleNode("HouseholdsNumber") == null ? "" : itemNode[i].SelectSingleNode("HouseholdsNumber").InnerText.Trim();
                        HouseholdsNumber = HouseholdsNumber.Length > 100 ? HouseholdsNumber.Substring(0, 100) : HouseholdsNumber;
                        base.Parameters.addParameter("@HouseholdsNumber", HouseholdsNumber);
                    }
                    catch
                    {
                        return -30;
                    }
                    string LicenseNumber = string.Empty;
                    try
                    {
                        LicenseNumber = itemNode[i].SelectSingleNode("LicenseNumber") == null ? "" : itemNode[i].SelectSingleNode("LicenseNumber").InnerText.Trim();
                        LicenseNumber = LicenseNumber.Length > 100 ? LicenseNumber.Substring(0, 100) : LicenseNumber;
                        base.Parameters.addParameter("@LicenseNumber", LicenseNumber);
                    }
                    catch
                    {
                        return -31;
                    }

                    string PrimaryMeterID = string.Empty;
                    try
                    {
                        PrimaryMeterID = itemNode[i].SelectSingleNode("PrimaryMeterID") == null ? "" : itemNode[i].SelectSingleNode("PrimaryMeterID").InnerText.Trim();
                        base.Parameters.addParameter("@PrimaryMeterID", PrimaryMeterID);
                    }
                    catch
                    {
                        return -33;
                    }
                    string RadioOrderIDStr = itemNode[i].SelectSingleNode("radioOrderID").InnerText.Trim();// 1:顺位 0:升位
                    string OrderIDUpdateSql = "";

                    ParameterList OrderIDParams = new ParameterList();
                    OrderIDParams.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(IDStr));
                    OrderIDParams.addParameter("@MeterTypeID", System.Data.SqlDbType.Int, 0, PublicFuction.CStrToInt(MeterTypeID));
                    OrderIDParams.addParameter("@OrderID", System.Data.SqlDbType.VarChar, 250, OrderID);
                    // With "1", the meter holding the requested number takes this meter's current
                    // number, so the two swap once submit runs. For example, meter 10 at 4 asking
                    // for 2 moves the old holder of 2 to 4. With "0", every meter at or above the
                    // requested number shifts up by one first.
                    if (RadioOrderIDStr.Equals("1"))
                    {
                        OrderIDUpdateSql = "declare @CurrentOrderID int\r\n" +
                                " select @CurrentOrderID=OrderID from Wygl_Charge_HouseMeter WITH(NOLOCK) where ID=@ID\r\n" +
                                " update Wygl_Charge_HouseMeter set OrderID=@CurrentOrderID where 1=1 " +
                                " and MeterTypeID=@MeterTypeID and OrderID=@OrderID";
                        DataSource.Execute(OrderIDUpdateSql, OrderIDParams);
                    }
                    else if (RadioOrderIDStr.Equals("0"))
                    {
                        // This meter may shift too, but the submit below overwrites its OrderID
                        // with the requested value.
                        OrderIDUpdateSql = " update Wygl_Charge_HouseMeter set OrderID=OrderID+1 where MeterTypeID=@MeterTypeID and OrderID>=@OrderID";
                        DataSource.Execute(OrderIDUpdateSql, OrderIDParams);
                    }

                    // Writes the row after the renumbering, so its new OrderID is not moved again.
                    base.submit(OperatorType.Update, LoggerType.Class);

                    // A procedure failure returns -26 after the row is already updated, and any
                    // later Items are not processed.
                    try
                    {
                        ParameterList HouseChargeParams = new ParameterList();
                        HouseChargeParams.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(IDStr));
                        HouseChargeParams.addParameter("@ChargeID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ChargeID));
                        HouseChargeParams.addParameter("@ChargeID2", System.Data.SqlDbType.BigInt, 0, ChargeID2);
                        HouseChargeParams.addParameter("@ChargeID3", System.Data.SqlDbType.BigInt, 0, ChargeID3);
                        DataSource.RunProc("Charge_Calc_UpdateHouseChargeStandard", HouseChargeParams);
                    }
                    catch
                    {
                        return -26;
                    }
                }
                return 100;
            }
            catch (Exception ex)
            {
                // Also the code for a LicenseNumber failure above.
                return -31;
            }
        }

        /// <summary>
        /// 移表处理，其实给该类原来的update方法里面加多一个判断和save客户的费用项目就可以实现，
        /// 但由于该类update功能纯粹，所有单独开了一个方法
        /// </summary>
        /// <param name="MeterXmlTable"></param>
        /// <param name="MeterID"></param>
        /// <param name="HouseID"></param>
        /// <returns></returns>
        public int MoveMeter(string MeterXmlTable, string MeterID, string HouseID)
        {
            // Returns -99 when update does not return 100 (its own code is dropped), -100 on an
            // exception, and otherwise the result of moving the meter and its charges.
            try
            {

                // Moving is done only after the meter's fields were saved, so a failed update
                // leaves the house unchanged.
                if (update(MeterXmlTable) == 100)
                {
                    return UpdatePaidCustomerAndHouseIDOfMeter(MeterID, HouseID);
                }

                return -99;
            }
            catch (Exception ex)
            {
                return -100;
            }

        }

        /// <summary>
        /// 更新交费客户
        /// </summary>
        /// <param name="MeterID"></param>
        /// <param name="HouseID"></param>
        /// <returns></returns>
        public int UpdatePaidCustomerAndHouseIDOfMeter(string MeterID, string HouseID)
        {
            // @MeterID here is a meter row ID: the table variable holds that meter plus every
            // meter whose RefMeterID points to it, so linked meters move together.
            string strSql = " DECLARE @TempID TABLE(MeterID BIGINT) \n";
            strSql += " INSERT INTO @TempID(MeterID) \n";
            strSql = strSql + " SELECT @MeterID";
            strSql = strSql + " UNION SELECT ID FROM Wygl_Charge_HouseMeter WHERE RefMeterID=@MeterID \n";

            // Inside one transaction, the meters get the new house, their charge standards lose
            // all paying-customer rows, and the standards get the new house and start today. No
            // new customer rows are added here.
            strSql = strSql + "BEGIN TRANSACTION\r\n" +
           " UPDATE [Wygl_Charge_HouseMeter] SET [HouseID]=@HouseID WHERE [ID] IN(SELECT MeterID FROM @TempID) \r\n" +
           " DELETE FROM Wygl_Charge_HouseChargeStandardCustomer WHERE HouseChargeID In (select ID from Wygl_Charge_HouseChargeStandard WITH(NOLOCK) where MeterID IN(SELECT MeterID FROM @TempID)) \r\n" +
           "UPDATE Wygl_Charge_HouseChargeStandard set HouseID=@HouseID ,BeginDate = getDate() WHERE ID In (select ID from Wygl_Charge_HouseChargeStandard WITH(NOLOCK) where MeterID IN(SELECT MeterID FROM @TempID) )\r\n" +
           " COMMIT TRANSACTION";

            // Both values are sent as VarChar and converted by SQL Server where they meet bigint
            // columns.
            ParameterList MoveParams = new ParameterList();
            MoveParams.addParameter("@MeterID", System.Data.SqlDbType.VarChar, 0, MeterID);
            MoveParams.addParameter("@HouseID", System.Data.SqlDbType.VarChar, 0, HouseID);
            // The return code from Execute is passed back unchanged as the method result.
            ReturnCode rcode = DataSource.Execute(strSql, MoveParams);

            return rcode.Code;

        }

        /// <summary>
        /// Deletes only the meter row through base.submit; charge rows are left alone, unlike
        /// delAll.
        /// </summary>
        public int delete(string ID)
        {
            base.Parameters.addConditions("AND", "ID=" + PublicFuction.CNullToInt64(ID));
            return base.submit(OperatorType.Delete);
        }

        /// <summary>
        /// Deletes through Charge_Calc_DeleteHouseMeter and returns the first result row's two
        /// columns as "a|b". An empty result throws at Rows[0] and comes back as "-12|".
        /// </summary>
        public String delAll(String ID)
        {
            try
            {
                ParameterList ParticesReceivableParams = new ParameterList();
                ParticesReceivableParams.addParameter("@ID", System.Data.SqlDbType.VarChar, 0, ID);

                DataTable dt = new DataTable();

                DataSource.RunProc("Charge_Calc_DeleteHouseMeter", ParticesReceivableParams, dt);
                if (dt != null)
                {
                    // Only the first row and its first two columns are used.
                    return dt.Rows[0][0].ToString() + "|" + dt.Rows[0][1].ToString();
                }
                else
                {
                    return "0|0";
                }
            }
            catch (Exception ex)
            {
                return "-12|";
            }
        }

        /// <summary>
        /// 得到表格最大的编号
        /// </summary>
        /// <param name="MeterTypeID"></param>
        /// <returns></returns>
        public string GetMaxOrderIDByMeterType(string MeterTypeID)
        {
            // Gives the next free OrderID for the type as text. With no meters of that type, MAX
            // returns NULL, so the single row holds DBNull and the result is an empty string. A
            // query error gives "-1".
            string sql = "select Max(OrderID)+1 as OrderID from Wygl_Charge_HouseMeter WITH(NOLOCK) where MeterTypeID=@MeterTypeID";
            ParameterList MeterTypeParams = new ParameterList();
            MeterTypeParams.addParameter("@MeterTypeID", System.Data.SqlDbType.VarChar, 20, MeterTypeID);
            DataTable dtTemp = new DataTable();
            try
            {
                DataSource.Query(sql, MeterTypeParams, dtTemp);
                if (dtTemp.Rows.Count > 0)
                {
                    return dtTemp.Rows[0][0].ToString();
                }
                else
                {
                    return "1";
                }
            }
            catch
            {
                return "-1";
            }

        }
        /// <summary>
        /// 判断仪表编号是否重复使用
        /// </summary>
        /// <param name="MeterTypeID"></param>
        /// <param name="OrderID"></param>
        /// <returns></returns>
        public string TestIsExistsOrderID(string MeterTypeID, string OrderID)
        {
            // Returns "1" when some meter of the type already has this OrderID, "0" when none
            // does, and "-1" on error.
            string sql = "select top 1 1 from Wygl_Charge_HouseMeter WITH(NOLOCK) where MeterTypeID=@MeterTypeID and OrderID=@OrderID";
            ParameterList OrderIDParams = new ParameterList();
            OrderIDParams.addParameter("@MeterTypeID", System.Data.SqlDbType.VarChar, 20, MeterTypeID);
            OrderIDParams.addParameter("@OrderID", System.Data.SqlDbType.VarChar, 250, OrderID);
            DataTable dtTemp = new DataTable();
            try
            {
                DataSource.Query(sql, OrderIDParams, dtTemp);
                if (dtTemp.Rows.Count > 0)
                {
                    return "1";
                }
                else
                {
                    return "0";
                }
            }
            catch
            {
                return "-1";
            }

        }

        /// <summary>
        /// 判断绑定的主表和分表编号是否正确
        /// </summary>
        /// <param name="PrimaryMeterID"></param>
        /// <param name="ID"></param>
        /// <returns></returns>
        public int TestPrimaryMeterID(Int64 PrimaryMeterID, Int64 ID)
        {
            // Result 1: the chosen primary meter has a primary itself, so it is already a
            // sub-meter. Result 2: the meter being edited is already a primary for others. Result
            // 0: the link is allowed. Result 3: a query error. Both values are Int64, so only
            // digits enter the SQL.
            string sql = " select top 1 ID from Wygl_Charge_HouseMeter WITH(NOLOCK) where ID= " + PrimaryMeterID + " and isnull(PrimaryMeterID,0)>0 ";
            // The ID<>0 condition turns the second check off for a new meter that has no ID yet.
            string sql2 = " select top 1 ID from Wygl_Charge_HouseMeter WITH(NOLOCK) where PrimaryMeterID= " + ID + " and " + ID + "<>0";
            DataTable dtTemp = new DataTable();
            DataTable dtTemp2 = new DataTable();
            ReturnCode RC = new ReturnCode();
            try
            {
                DataSource.Query(sql, null, dtTemp);
                DataSource.Query(sql2, null, dtTemp2);
                // The first check wins, so when both cases apply the result is 1.
                if (PublicFuction.CNullToInt(dtTemp.Rows.Count) > 0)
                {
                    return 1;// 互相绑定
                }
                else if (PublicFuction.CNullToInt(dtTemp2.Rows.Count) > 0)
                {
                    return 2;// 有分表绑定
                }
                else
                {
                    return 0;// 允许
                }
            }
            catch
            {
                return 3;// 未知错误
            }
        }

        /// <summary>
        /// Hands a raw condition string, a charge ID and a house ID to
        /// Charge_Calc_UpdateMeterHouseChargeID; it returns 100 when the call completes and -100 on
        /// any exception.
        /// </summary>
        public int editMeterMore(string strWhere, long HouseID, long ChargeID)
        {
            try
            {
                ParameterList ParticesReceivableParams = new ParameterList();
                ParticesReceivableParams.addParameter("@StrWhere", System.Data.SqlDbType.VarChar, 0, PublicFuction.CNullToStr(strWhere));
                ParticesReceivableParams.addParameter("@ChargeID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ChargeID));
                ParticesReceivableParams.addParameter("@HouseID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(HouseID));
                DataSource.RunProc("Charge_Calc_UpdateMeterHouseChargeID", ParticesReceivableParams);
                return 100;
            }
            catch
            {
                return -100;
            }
        }

    }
}
