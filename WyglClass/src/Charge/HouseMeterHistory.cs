/*
 * Reads and writes the change history of house meters. query builds one T-SQL batch that lists
 * history rows with their charge standard, house, meter type name and changing user, scoped to the
 * session user's houses and optionally to a house subtree. add and CanAdd each read the first Item
 * element of an XML string into a Hashtable through XmlToHashtable, and embed its values in SQL
 * text through SqlText and IsSqlNumber. add copies the current meter rows into history before
 * overwriting them, and Del later undoes the newest such change by copying the values back and
 * deleting the history rows. Errors inside the try blocks come back as an empty table, -1, false
 * or a message instead of an exception.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Collections;
using BelleRia;
using System.Xml;
using System.Web;

namespace WyglClass.Charge
{
    /// <summary>
    /// 房间表计变更历史
    /// </summary>
    public class HouseMeterHistory : BusinessBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public HouseMeterHistory() : base("Wygl_Charge_HouseMeter")
        {
        }

        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="strWhere">查询条件</param>
        /// <param name="HouseID">房间ID</param>
        public DataTable query( string strWhere, int HouseID)
        {
            // dt is returned from both paths, so a failure gives the caller an empty or partly
            // filled table.
            DataTable dt = new DataTable();

            try
            {

                string strSQL = string.Empty;
                if (HouseID < 0)
                {
                    HouseID = 0;
                }

                strSQL += " Declare @HouseID varchar(200) \n";
                strSQL += " Set @HouseID='" + HouseID.ToString() + "' \n";
                strSQL += " Declare @UserID BigInt \n";
                // If the session has no UserID, ToString throws and the catch returns the empty
                // table.
                strSQL += " Set @UserID=" + HttpContext.Current.Session["UserID"].ToString() + " \n";
                strSQL += " Select A.*,Case \n";
                strSQL += " When A.IsUsing=1 Then '启用' \n";
                strSQL += " When A.IsUsing=0 Then '停用' \n";
                strSQL += " Else '停用' End As IsUsingName , B.ChargeName,B.Price,D.HouseName,BB.ParamValueName As MeterTypeName ,U.UserName As ChangeUserName \n";
                strSQL += " from Wygl_Charge_HouseMeterHistory A  with (nolock) \n";
                strSQL += " Left Join System_ParamValue BB  with (nolock) On BB.ParamTypeID=30350001 And A.MeterTypeID=BB.ParamValue \n";
                strSQL += " Left Join Wygl_Charge_ChargeStandard B  with (nolock) On A.ChargeID=B.ID \n";
                strSQL += " Left Join System_Users U  with (nolock) On A.ChangeUserID=U.UserID \n";
                strSQL += " Left Join CRM_HouseInfo D  with (nolock) On A.HouseID=D.ID  \n";
                strSQL += " Left Join Wygl_Charge_HouseMeter W  with (nolock) on A.MID=W.id \n";
                // The user with ID "1" sees every row, and any other user is limited through
                // crm_operatorhouse.
                if (!HttpContext.Current.Session["UserID"].ToString().Equals("1"))
                {
                    //非管理员登录，过滤数据
                    strSQL += " Left join crm_operatorhouse x  with (nolock) on x.AncestorID like '%|'+convert(varchar(20),D.id)+'|%'  \n ";
                    // A house D matches when D's ID is in the operator house's AncestorID, or when
                    // the operator's HouseID is D itself or one of D's ancestors. For example, D
                    // with AncestorID '|1|5|' and id 9 forms '|1|5|9|', which matches HouseID 5.
                    strSQL += "  or D.AncestorID + convert(varchar(20),D.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%' \n";
                    // Filtering x in WHERE drops rows that have no operator-house match, so this
                    // left join behaves like an inner join.
                    strSQL += " where  x.operatorcode = @UserID \n";
                }
                else
                {
                    strSQL += " Where 1=1 ";//由于上面添加过滤所以，这里方便sql拼接简单专门加上1=1查询条件
                }
                if (HouseID > 0)
                {
                    // For HouseID 5 the pattern is '%|5|%', which matches house 5 ('...|5|') and
                    // every house below it, such as '|1|5|9|'.
                    strSQL += " And (D.ancestorid + convert(varchar(20),D.id ) + '|'  like  '%|'+@HouseID+'|%' ) \n"; //使用ID过滤当前房间和它下级房间
                }

                if (strWhere != null && !strWhere.Equals(""))//存在查询条件
                {
                    // strWhere is appended as written after a WHERE clause, so it has to start
                    // with a connector such as " And ".
                    strSQL+=strWhere;
                }

                strSQL += " Order By A.ChangeDate Desc  ";

                BelleRia.DataSource.Query(strSQL, null, dt);
                return dt; //执行成功返回
            }
            catch
            {
                return dt;
            }

        }


        /// <summary>
        /// 类型转换Narray XmlNode To Hashtable
        /// </summary>
        /// <param name="xmlNode">Xml结点</param>
        public Hashtable XmlToHashtable(XmlNode xmlNode)
        {
            Hashtable ht = new Hashtable();
            // Only direct children are read, and nested text is flattened into InnerText. A
            // repeated child name makes Hashtable.Add throw.
            for (int i = 0; i < xmlNode.ChildNodes.Count; i++)
            {
                ht.Add(xmlNode.ChildNodes[i].Name, xmlNode.ChildNodes[i].InnerText);
            }
            return ht;
        }

        /// <summary>
        /// 转义SQL字符串值
        /// </summary>
        private static string SqlText(object value)
        {
            // Null becomes an empty string, and each single quote is doubled so the value stays
            // inside a T-SQL quoted literal, e.g. O'Hara becomes O''Hara.
            return value == null ? string.Empty : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// 判断是否为数值
        /// </summary>
        private static bool IsSqlNumber(object value)
        {
            decimal number;
            // Float style with the invariant culture accepts a sign, a '.' decimal point, an
            // exponent and surrounding spaces, such as " -1.5e2 ", but not a thousands separator
            // like "1,000".
            return value != null && decimal.TryParse(value.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out number);
        }


        /// <summary>
        /// 增加
        /// </summary>
        /// <param name="MeterXmlTable">MeterXmlTable</param>
        /// <returns></returns>
        public int add(string MeterXmlTable)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // Setting no resolver stops the document from fetching external DTDs or entities.
            xmlDoc.XmlResolver = null;
            // LoadXml runs outside the try block, so malformed XML throws to the caller.
            xmlDoc.LoadXml(MeterXmlTable);
            XmlNodeList xmlRow = xmlDoc.GetElementsByTagName("Item");
            if (xmlRow.Count < 1)
            {
                return -1;
            }
            else
            {
                // Only the first Item is used. The conversion also runs outside the try block.
                Hashtable RuleNodeValue = XmlToHashtable(xmlRow[0]); ; //Xml转换弱类型节点Hashtable
                try
                {
                    // These three values are concatenated into the SQL without quotes, so each has
                    // to parse as a number.
                    if (!IsSqlNumber(RuleNodeValue["ID"]) || !IsSqlNumber(RuleNodeValue["LastDegree"]) || !IsSqlNumber(RuleNodeValue["LastUseDegree"]))
                    {
                        return -1;
                    }
                    //复制历史数据sql
                    string HistorySQL = string.Empty;
                    // This is an INSERT…SELECT with no WHERE clause, and each use below appends
                    // its own. It copies the meter's current columns and adds the input's change
                    // user, change date, last degrees and the current @HistoryID.
                    HistorySQL = "Insert Into Wygl_Charge_HouseMeterHistory (\nMID,MeterID,HouseID,MeterTypeID,ChargeID,InstallDate,Specification,\nPosition,Dynameter,BaseDegree,MaxDegree,MeterKindID,IsUsing,Remark,\nChangeUserID,ChangeDate,LastDegree,LastUseDegree,RefHistoryID)"
                    + "\nSelect ID,MeterID,HouseID,MeterTypeID,ChargeID,InstallDate,Specification,"
                    + "\nPosition,Dynameter,BaseDegree,MaxDegree,MeterKindID,IsUsing,Remark,"
                    + "\n'" + SqlText(RuleNodeValue["ChangeUserID"]) + "','" + SqlText(RuleNodeValue["ChangeDate"]) + "'," + RuleNodeValue["LastDegree"] + "," + RuleNodeValue["LastUseDegree"] + ",@HistoryID \nFrom Wygl_Charge_HouseMeter \n";

                    // @HistoryID is 0 for the main meter's history row. It then takes that row's
                    // identity, so the dependent meters' history rows point back to it through
                    // RefHistoryID, which is the link Del follows.
                    string StrSQL = " DECLARE @HistoryID BIGINT \n";
                    StrSQL += " select @HistoryID=0 \n";
                    StrSQL += " Declare @MeterID bigint \n";
                    StrSQL += " Set @MeterID=" + RuleNodeValue["ID"] + " \n";
                    // The meters whose RefMeterID is the main meter are captured before anything
                    // changes.
                    StrSQL += " DECLARE @TempMeterID TABLE(MeterID bigint) \n";
                    StrSQL += " INSERT INTO @TempMeterID(MeterID) \n";
                    StrSQL += " SELECT ID FROM Wygl_Charge_HouseMeter WHERE RefMeterID=@MeterID \n";
                    StrSQL += HistorySQL;
                    StrSQL += " Where ID=@MeterID \n";
                    StrSQL += " SELECT @HistoryID=SCOPE_IDENTITY() ";
                    StrSQL += HistorySQL;
                    StrSQL += " Where ID in(select MeterID FROM @TempMeterID) \n";
                    // The main meter joins the temp set only after the dependent copies are made,
                    // so the update below reaches the main meter and its dependents alike.
                    StrSQL += " insert into @TempMeterID(MeterID) select @MeterID";
                    StrSQL += " Update Wygl_Charge_HouseMeter \n";
                    StrSQL += " Set InstallDate='" + SqlText(RuleNodeValue["InstallDate"]) + "',Specification='" + SqlText(RuleNodeValue["Specification"]) + "',Position='" + SqlText(RuleNodeValue["Position"]) + "',\n";
                    StrSQL += " Dynameter='" + SqlText(RuleNodeValue["Dynameter"]) + "',BaseDegree='" + SqlText(RuleNodeValue["BaseDegree"]) + "',MaxDegree='" + SqlText(RuleNodeValue["MaxDegree"]) + "',Remark='" + SqlText(RuleNodeValue["Remark"]) + "'\n";
                    StrSQL += " Where ID IN(SELECT MeterID FROM @TempMeterID) ";
                    // Only the main meter's newest degree reading (its highest ID) is linked to
                    // the new history row.
                    StrSQL += " UPDATE Wygl_Charge_HouseMeterDegrees SET HouseMeterHistoryID=@HistoryID";
                    StrSQL += " FROM Wygl_Charge_HouseMeterDegrees WHERE ID IN( ";
                    StrSQL += " SELECT MAX(ID) FROM Wygl_Charge_HouseMeterDegrees WHERE MeterID=@MeterID)";
                    return BelleRia.DataSource.Execute(StrSQL, null).Code;
                }
                catch
                {
                    // Any failure while building or running the batch gives -1.
                    return -1;
                }
            }
        }

        /// <summary>
        /// 判断表计本次是否存在欠费
        /// </summary>
        /// <param name="MeterXmlTable">表计换表信息</param>
        /// <returns></returns>
        public bool CanAdd(string MeterXmlTable)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(MeterXmlTable);
            XmlNodeList xmlRow = xmlDoc.GetElementsByTagName("Item");
            if (xmlRow.Count < 1)
            {
                return false;
            }
            else
            {
                Hashtable RuleNodeValue = XmlToHashtable(xmlRow[0]); ; //Xml转换弱类型节点Hashtable
                try
                {
                    // The ID goes into the SQL without quotes, so it has to be numeric.
                    if (!IsSqlNumber(RuleNodeValue["ID"]))
                    {
                        return false;
                    }
                    // With an earlier change at time T, the batch returns the readings from T up
                    // to but not including the new ChangeDate, and the result is true only if any
                    // exist. With no earlier change it returns a constant row, so the result is
                    // true.
                    string StrSQL = "Declare @LastChangeDate datetime "
                    + "\nSELECT @LastChangeDate=  MAX( [ChangeDate])  FROM [Wygl_Charge_HouseMeterHistory] WHERE [MID]=" + RuleNodeValue["ID"] + " AND [ChangeDate]<='" + SqlText(RuleNodeValue["ChangeDate"]) + "' "
                     + "\r\nIF @LastChangeDate IS NOT NULL "
                     + "\r\nSELECT * FROM [Wygl_Charge_HouseMeterDegrees] WHERE [MeterID]=" + RuleNodeValue["ID"] + " AND currentreaddate >=@LastChangeDate  AND currentreaddate <'" + SqlText(RuleNodeValue["ChangeDate"]) + "' "
                     + "\r\nELSE "
                     + "\r\n select 1 \r\n";

                    DataTable dt = new DataTable();
                    BelleRia.DataSource.Query(StrSQL, null, dt);
                    if (dt.Rows.Count > 0)
                    { return true; }
                    return false;
                }
                catch
                {
                    // Query or conversion errors give false.
                    return false;
                }
            }
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="ID">传入ID</param>
        /// <returns></returns>
        public string Del(string ID)
        {
            long historyID;
            // The ID must parse as a long; otherwise the error message is returned without
            // touching the database.
            if (!long.TryParse(ID, NumberStyles.Integer, CultureInfo.InvariantCulture, out historyID))
            {
                return "传入的参数有误！";
            }
            string SqlDel = " DECLARE @TempID TABLE(HisID bigint) ";
            SqlDel += " Declare @MeterID bigint \n";
            // @MeterID holds the history row's ID here.
            SqlDel += " Set @MeterID=" + historyID.ToString(CultureInfo.InvariantCulture) + " \n";
            SqlDel += " INSERT INTO @TempID(HisID) \n";
            SqlDel += " SELECT @MeterID \n";
            // The set is the given history row plus the history rows of dependent meters that
            // reference it. UNION removes duplicates.
            SqlDel += " UNION SELECT ID FROM Wygl_Charge_HouseMeterHistory Where RefHistoryID=@MeterID \n";

            // This counts later history rows for the same meter. Deletion runs only when there are
            // none, so only a meter's most recent change can be undone.
            SqlDel += " Declare @IsDel int \n Set @IsDel=0 \n Select @IsDel=Count(*) From Wygl_Charge_HouseMeterHistory \n Where ChangeDate>(Select ChangeDate From Wygl_Charge_HouseMeterHistory Where ID=@MeterID) \n and MID IN (Select MID From Wygl_Charge_HouseMeterHistory Where ID=@MeterID) \n";

            // History rows hold the values from before the change, so copying them back restores
            // the meter's installation fields.
            SqlDel += " IF @IsDel=0 \n Begin \n  Update Wygl_Charge_HouseMeter\n  Set InstallDate=B.InstallDate,Specification=B.Specification,Position=B.Position,\n  Dynameter=B.Dynameter,BaseDegree=B.BaseDegree,MaxDegree=B.MaxDegree \n  From Wygl_Charge_HouseMeter A Left Join Wygl_Charge_HouseMeterHistory B On A.ID=B.MID \n Where B.ID in(select HisID from @TempID) \n";
            // Readings linked to the deleted rows are reset to 0 so they don't point to missing
            // history.
            SqlDel += " UPDATE Wygl_Charge_HouseMeterDegrees SET HouseMeterHistoryID=0 \n";
            SqlDel += " WHERE HouseMeterHistoryID IN(select HisID from @TempID) \n";

            // End closes the IF block. When @IsDel is above 0, nothing changes, but Execute still
            // returns its code.
            SqlDel += " Delete Wygl_Charge_HouseMeterHistory Where ID in(select HisID from @TempID) \nEnd";
            try
            {
                // The execution code comes back as a string, and an exception comes back as the
                // parameter-error message.
                return BelleRia.DataSource.Execute( SqlDel, null).Code.ToString();
            }
            catch
            {
                return "传入的参数有误！";
            }
        }   
    }
}
