/*
 * Stores, replaces, deletes and reads the worker rows of a fitment order in
 * Wygl_Tenement_FitmentTeamDetail, keyed by the order's MasterID. Add reads Item elements from an
 * XML string and inserts one row per item through the base class's Parameters and submit. Update
 * first checks that XML, then deletes every row for the MasterID through DelAllByMasterID, and
 * then passes the same XML to Add. The delete and query methods build SQL text directly, passing
 * string input through SqlText. The query methods return null rather than throwing when the query
 * fails.
 */
using System;
using System.Data ;
using System.Xml;
namespace WyglClass.Tenement
{
	/// <summary>
	/// 装修负责人信息
	/// </summary>
	public class FitmentTeam:BelleRia.BusinessBase
	{
	
        /// <summary>
        /// 装修负责人信息
        /// </summary>
        public FitmentTeam()
            : base("Wygl_Tenement_FitmentTeamDetail")
        {
           
        }

        /// <summary>
        /// 将文本转为SQL字符串内容
        /// </summary>
        private static string SqlText(string value)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal, for
            // example a'b becomes a''b; null becomes an empty string.
            return value == null ? "" : value.Replace("'", "''");
        }


        /// <summary>
        /// 添加装修负责人信息
        /// </summary>
        /// <param name="MasterID">装修单主表ID</param>
        /// <param name="FitmentTeamXmlTale">装修负责人xml</param>
        /// <returns></returns>
        public string Add(string MasterID, string FitmentTeamXmlTale)
        {
           
            // Both counters go into the result string, so they must hold the numbers reached so
            // far if an exception jumps to the catch.
            int iCurrRecords = 0;
            int iSumRecords = 0; 
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                // LoadXml throws on malformed text before either counter is set, so the catch then
                // returns "0§0".
                xmlDoc.LoadXml(FitmentTeamXmlTale);
                // GetElementsByTagName matches Item elements at any depth, not only direct
                // children of the root.
                XmlNodeList xmlNodeLst = xmlDoc.GetElementsByTagName("Item");

                iSumRecords = xmlNodeLst.Count;

               

                for (int i = 0; i < xmlNodeLst.Count; i++)
                {
                    // Every item must have all nine child elements. For a missing one,
                    // SelectSingleNode returns null and reading InnerText throws. The catch then
                    // reports only the items inserted before it, and the remaining items are not
                    // inserted.
                    string InOutID = xmlNodeLst[i].SelectSingleNode("InOutID").InnerText.Trim(); // 进出证
					string Name = xmlNodeLst[i].SelectSingleNode("Name").InnerText.Trim(); // 姓名
					string Sex = xmlNodeLst[i].SelectSingleNode("Sex").InnerText.Trim(); // 性别
					string PersonalID = xmlNodeLst[i].SelectSingleNode("PersonalID").InnerText.Trim(); // 身份证号
					string FromDate = xmlNodeLst[i].SelectSingleNode("FromDate").InnerText.Trim(); // 开始时间
					string ToDate = xmlNodeLst[i].SelectSingleNode("ToDate").InnerText.Trim(); // 结束时间
					string Remark = xmlNodeLst[i].SelectSingleNode("Remark").InnerText.Trim(); // 备注
					string WorkType = xmlNodeLst[i].SelectSingleNode("WorkType").InnerText.Trim(); // 身份类型(新)
					string Contact = xmlNodeLst[i].SelectSingleNode("Contact").InnerText.Trim(); // 联系方式(新)

                    
					// Each value is passed as trimmed text together with its column's SqlDbType
					// and size; MasterID is declared BigInt although it arrives as a string.
					this.Parameters.addParameter("@MasterID",System.Data.SqlDbType.BigInt,0,MasterID);
					this.Parameters.addParameter("@InOutID",System.Data.SqlDbType.VarChar,20,InOutID);
					this.Parameters.addParameter("@Name",System.Data.SqlDbType.VarChar,20,Name);
					this.Parameters.addParameter("@Sex",System.Data.SqlDbType.Char,0,Sex);
					this.Parameters.addParameter("@PersonalID",System.Data.SqlDbType.VarChar,20,PersonalID);
					this.Parameters.addParameter("@FromDate",System.Data.SqlDbType.DateTime,0,FromDate);
					this.Parameters.addParameter("@ToDate",System.Data.SqlDbType.DateTime,0,ToDate);
					this.Parameters.addParameter("@Remark",System.Data.SqlDbType.VarChar,60,Remark);
					this.Parameters.addParameter("@WorkType",System.Data.SqlDbType.VarChar,20,WorkType);
					this.Parameters.addParameter("@Contact",System.Data.SqlDbType.VarChar,60,Contact);

                    // Only a submit that returns a positive count is counted as inserted; a
                    // non-positive result does not stop the loop.
                    if (this.submit(BelleRia.BusinessBase.OperatorType.Insert, BelleRia.BusinessBase.LoggerType.Insert) > 0)
                    {
                        iCurrRecords = iCurrRecords + 1;
                    }
                }

                // The result has the form "total§inserted". For example, three items with two
                // successful submits give "3§2", and equal numbers mean every item was inserted.
                return iSumRecords + "§" + iCurrRecords;
               
            }
            catch
            {
                // Any exception, from parsing, a missing child or submit, returns the counts
                // reached so far instead of propagating.
                return iSumRecords + "§" + iCurrRecords;
            }
        }

        /// <summary>
        /// 根据装修单主表ID删除详细信息
        /// </summary>
        /// <param name="MasterID">装修单主表ID</param>
        /// <returns></returns>
        public BelleRia.Base.ReturnCode DelAllByMasterID(string MasterID)
        {
            // Removes every worker row of the order; MasterID is compared as a quoted literal.
            string exeStr = "delete from Wygl_Tenement_FitmentTeamDetail where MasterID = '" + SqlText(MasterID) + "'";

            return BelleRia.DataSource.Execute(exeStr, null);
        }

        /// <summary>
        /// 根据ID删除多条记录
        /// </summary>
        /// <param name="IDs">ID字符串</param>
        /// <returns></returns>
        public BelleRia.Base.ReturnCode DelByIDs(string IDs)
        {
            // The ID list is rebuilt from only those comma-separated parts that parse as long
            // after trimming spaces and single quotes. For example, "5, '7',x" becomes "5,7", and
            // x is dropped.
            string safeIDs = "";
            if (IDs != null)
            {
                foreach (string part in IDs.Split(','))
                {
                    long id;
                    if (long.TryParse(part.Trim().Trim('\''), out id))
                    {
                        safeIDs += (safeIDs.Length > 0 ? "," : "") + id;
                    }
                }
            }

            // The rebuilt list is placed in a T-SQL variable and spliced into a dynamic DELETE …
            // IN (…), so the batch removes every row whose ID appears in the list.
            string exeStr = " Declare @ID varchar(1000)  " +
                            " Set @ID='" + BelleRia.Base.PublicFuction.CStrToSqlStr(safeIDs) + "' " +
                            " Declare @ExecStr varchar(8000) " +
                            " Set @ExecStr='Delete Wygl_Tenement_FitmentTeamDetail Where ID In ('+@ID+') ' " +
                            " Exec(@ExecStr) ";

            return BelleRia.DataSource.Execute(exeStr, null);
        }
        
        /// <summary>
        /// 更新装修负责人信息
        /// </summary>
        /// <param name="MasterID">装修单主表ID</param>
        /// <param name="FitmentTeamXmlTale">装修负责人xml</param>
        /// <returns></returns>
        public string Update(string MasterID, string FitmentTeamXmlTale)
        {
            // The new XML is parsed and checked before the old team is deleted, so a malformed
            // document leaves the existing workers in place and returns "-1".
            try
            {
                // This validation pass only parses the XML and looks for the nine child elements;
                // nothing is written until it succeeds.
                XmlDocument checkDoc = new XmlDocument();
                checkDoc.LoadXml(FitmentTeamXmlTale);
                foreach (XmlNode item in checkDoc.GetElementsByTagName("Item"))
                {
                    foreach (string child in new string[] { "InOutID", "Name", "Sex", "PersonalID", "FromDate", "ToDate", "Remark", "WorkType", "Contact" })
                    {
                        if (item.SelectSingleNode(child) == null)
                        {
                            return "-1";
                        }
                    }
                }
            }
            catch
            {
                return "-1";
            }

            // The delete runs before any insert, and a Code greater than zero is taken as success.
            BelleRia.Base.ReturnCode rc = DelAllByMasterID(MasterID);

            if(rc.Code >0)
            {
                try
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.LoadXml(FitmentTeamXmlTale);
                    XmlNodeList xmlNodeLst = xmlDoc.GetElementsByTagName("Item");
                    // An XML with no Item elements leaves the order with no workers and reports
                    // "1§1".
                    if (xmlNodeLst.Count < 1)
                    {
                        return "1§1";
                    }

                    // Add parses the XML again; Update parses it first to check it and to detect
                    // the empty case.
                    return Add(MasterID, FitmentTeamXmlTale);
                }
                catch
                {
                    // A failure here comes after the delete, so the order's old rows are already
                    // gone when "-1" is returned.
                    return "-1";
                }
            }
            else
            {
                // "-2" means the delete reported a Code of zero or less; nothing is inserted in
                // that case.
                return "-2";
            }
        }


        /// <summary>
        /// 根据装修单主表ID 查询装修负责人信息
        /// </summary>
        /// <param name="MasterID"></param>
        /// <returns></returns>
        public DataTable GetFitmentTeamByMasterID(string MasterID)
        {
            DataTable dt = new DataTable();

            // Returns an empty table when the order has no rows and null when the query throws.
            string sqlSel = "select * from Wygl_Tenement_FitmentTeamDetail where MasterID ='" + SqlText(MasterID) + "'";
            try
            {
                BelleRia.DataSource.Query(sqlSel, null, dt);
            }
            catch
            {
                dt = null;
            }

            return dt;
        }

        /// <summary>
        /// 查询装修负责人信息
        /// </summary>
        /// <param name="MasterID"></param>
        /// <returns></returns>
        public DataTable GetFitmentTeam(string MasterID)
        {
            DataTable dt = new DataTable();

            // The left joins add the work type name from System_ParamValue for a fixed
            // ParamTypeID, a sex label, and the order's house name and BeginDate/EndDate. Sex 1
            // gets the first label and any other value the second. MasterID is used in both the
            // join and the WHERE clause, so both use the same value.
            string sqlSel = @"select a.*,b.ParamValueName workTypeName,case when sex=1 then '男' else '女' end as sexName,b1.HouseName,a1.BeginDate,a1.EndDate 
                              from Wygl_Tenement_FitmentTeamDetail a 
                              left join System_ParamValue b on a.workType=b.paramValue and b.ParamTypeID=30252501 left join Wygl_Tenement_FitmentMaster a1 on a.MasterID= a1.ID and a1.ID= '" + SqlText(MasterID) + "' left join CRM_HouseInfo b1 on a1.HouseID=b1.ID where a.MasterID ='" + SqlText(MasterID) + "'";
            try
            {
                BelleRia.DataSource.Query(sqlSel, null, dt);
            }
            catch
            {
                dt = null;
            }

            return dt;
        }

        /// <summary>
        /// 装修负责人工种
        /// </summary>
        /// <param name="ParamTypeID"></param>
        /// <returns></returns>
        public DataTable GetWorkType(string ParamTypeID)
        {
            DataTable dt = new DataTable();

            // GetFitmentTeam joins on one fixed parameter type, while this method lets the caller
            // choose the type and returns all of its values, or null on failure.
            string sqlSel = "select * from System_ParamValue where ParamTypeID ='" + SqlText(ParamTypeID) + "'";
            try
            {
                BelleRia.DataSource.Query(sqlSel, null, dt);
            }
            catch
            {
                dt = null;
            }

            return dt;
        }
	}
}
