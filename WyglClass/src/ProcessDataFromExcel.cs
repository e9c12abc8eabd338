/*
 * Turns uploaded spreadsheet and text files into data the rest of the program works with. Each
 * public method builds a path under a fixed upload folder beneath FilePath and loads the file
 * through the BelleRia Excel helper or PublicFunction.Excel2DataS. It then deletes the file and
 * either returns the loaded DataTable, sometimes tidied, or writes the rows into a staging table
 * with one batched SQL script and reads the staged rows back. Staging tables are cleared first,
 * either wholesale by truncate or per user through the session UserID or SystemUsers.UserID, so a
 * new upload replaces the user's earlier one instead of merging with it. InitData and
 * InitDataForNewWyglCharge take an already loaded DataTable, fill a named table (on another
 * database when dBAccessID selects one), then count rows to confirm the import. Failures surface
 * as exceptions carrying either a fixed message or the Summary of the ReturnCode from DataSource.
 */
using System;
using System.Collections;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.IO;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;
using BelleRia.Tools;
using WyglClass.Tenement;
namespace WyglClass
{
    /// <summary>
    /// Declares no fields. Every method works only from its arguments, the HTTP session and static
    /// helpers, so one instance can serve any number of calls in any order.
    /// </summary>
    public class ProcessDataFromExcel
    {
        public ProcessDataFromExcel()
        {      
        }

        /// <summary>
        /// Replaces the whole Wygl_Charge_UfidaSubject table with the rows of one uploaded sheet.
        /// Every row becomes an insert in a single script that starts with a truncate, and the
        /// script runs as one DataSource.Execute call. UserID is written into every inserted row.
        /// </summary>
        public void ProcessDataForSubject(string FilePath, string FileName, string UserID)
        {
            // The same upload subfolder is used by every method in this class; FileName is
            // appended exactly as passed, so it must name a file already saved there.
            string strFile = FilePath + @"\Upload\CrmManagement\MemberManagement\" + FileName;
            Excel objE = new BelleRia.Tools.Excel();
            DataTable dt = objE.Load(strFile, string.Empty);

            // The emptiness check runs before File.Delete, so an upload with no rows throws here
            // and the file stays on disk; later methods that delete first do not leave the file
            // behind.
            if (dt.Rows.Count == 0)
            {
                throw new Exception("上传文件没有数据！");
            }
            File.Delete(strFile);

            // Truncate empties the table for every user, not just the caller, and it runs in the
            // same batch as the inserts, so the old rows go only when the new script is submitted.
            StringBuilder strbSQL = new StringBuilder("truncate table Wygl_Charge_UfidaSubject").Append("\r\n");
            strbSQL.Append("\r\n");

            foreach(DataRow dr in dt.Rows)
            {
                // These five columns are read by name without a presence check, so a sheet missing
                // any of them throws when its first row is read.
                string SubjectCode = dr["科目编码"].ToString().Trim();
                string SubjectName = dr["科目名称"].ToString().Trim();
                string SubjectType = dr["科目类型"].ToString().Trim();
                string Direction = dr["方向"].ToString().Trim();
                string Layer = dr["级次"].ToString().Trim();
                string DisplayName = string.Empty;
                string Auxiliary = string.Empty;

                // The display-name and auxiliary columns are optional; when absent they stay empty
                // strings and are stored as empty text.
                if(dt.Columns.Contains("显示名称"))
                {
                    DisplayName = dr["显示名称"].ToString().Trim();
                }
                if (dt.Columns.Contains("辅助核算"))
                {
                    Auxiliary = dr["辅助核算"].ToString().Trim();
                }

                // A blank subject code is recovered from the display name up to its first
                // backslash: a display name of 1001\Cash yields code 1001. A row with a blank code
                // and no backslash in its display name is skipped and produces no insert.
                if (SubjectCode.Trim().Length == 0)
                {
                    int iIndex = DisplayName.IndexOf("\\");

                    if (iIndex == -1)
                    {
                        continue;
                    }
                    SubjectCode = DisplayName.Substring(0, iIndex);
                }

                // Every text value has single quotes doubled so it stays inside its SQL literal,
                // for example O'Neil becomes O''Neil. UserID is pasted without quotes, so it must
                // be numeric text or the whole batch fails.
                string strSql = "insert into Wygl_Charge_UfidaSubject (SubjectCode, SubjectName, DisplayName, SubjectType, Direction, Layer, Auxiliary, UserID) values ('" + SubjectCode.Replace("'", "''") + "', '" + SubjectName.Replace("'", "''") + "', '" + DisplayName.Replace("'", "''") + "', '" + SubjectType.Replace("'", "''") + "', '" + Direction.Replace("'", "''") + "', '" + Layer.Replace("'", "''") + "', '" + Auxiliary.Replace("'", "''") + "', " + UserID + ")";
                strbSQL.Append(strSql).Append("\r\n");
            }

            // A negative Code from the batch is turned into an exception carrying the Summary; any
            // other Code is treated as success and the method returns normally.
            ReturnCode rc = DataSource.Execute(strbSQL.ToString(), null);

            if (rc.Code < 0)
            {
                throw new Exception(rc.Summary);
            }
        }


        /// <summary>
        /// Merges an uploaded subject list into Wygl_Charge_K3Subject without clearing it first:
        /// existing subject codes get their name, type and both auxiliary fields updated, new codes
        /// are inserted with UserID. Rows missing any of the code, name or type are skipped.
        /// </summary>
        public void ProcessDataForK3Subject(string FilePath, string FileName, string UserID)
        {
            string strFile = FilePath + @"\Upload\CrmManagement\MemberManagement\" + FileName;
            Excel objE = new BelleRia.Tools.Excel();
            DataTable dt = objE.Load(strFile, string.Empty);
            // Here the file is deleted before the row check, so even an empty upload is removed
            // from disk before the exception is thrown.
            File.Delete(strFile);

            if (dt.Rows.Count == 0)
            {
                throw new Exception("上传文件没有数据！");
            }

           StringBuilder strbSQL=new StringBuilder();
            strbSQL.Append("\r\n");

            foreach(DataRow dr in dt.Rows)
            {
                // Single quotes are stripped rather than doubled, so a name such as O'Neil is
                // stored as ONeil. All five columns must exist in the sheet or the first row
                // throws.
                string SubjectCode = dr["科目代码"].ToString().Replace("'", "").Trim();
                string SubjectName = dr["科目名称"].ToString().Replace("'", "").Trim();
                string SubjectType = dr["科目类别"].ToString().Replace("'", "").Trim();
                string AuxiliaryItem = dr["辅助核算"].ToString().Replace("'", "").Trim();
                string OppositeAuxiliaryItem = dr["反向科目辅助核算"].ToString().Replace("'", "").Trim();

                // Code, name and type must all be non-empty after trimming; a row lacking any one
                // of them is dropped silently rather than reported.
                if (SubjectCode.Length > 0 && SubjectName.Length > 0 && SubjectType.Length > 0)
                {
                    // Each row gets its own if-exists block, so a code that appears twice in the
                    // sheet is inserted on its first occurrence and updated by the second, leaving
                    // the later row's values.
                    string strSql = "if exists(select 1 from Wygl_Charge_K3Subject where SubjectCode = '" + SubjectCode + "') \r\n" +
                    "begin \r\n" +
                    "update Wygl_Charge_K3Subject set SubjectName = '" + SubjectName + "',SubjectType = '" + SubjectType + "',AuxiliaryItem = '" + AuxiliaryItem + "',OppositeAuxiliaryItem = '" + OppositeAuxiliaryItem + "' where SubjectCode = '" + SubjectCode + "' \r\n" +
                    "end \r\n" +
                    "else \r\n" +
                    "begin \r\n" +
                    "insert into Wygl_Charge_K3Subject (SubjectCode, SubjectName, SubjectType,AuxiliaryItem,OppositeAuxiliaryItem, UserID) values ('" + SubjectCode + "', '" + SubjectName + "', '" + SubjectType + "','" + AuxiliaryItem + "','" + OppositeAuxiliaryItem + "'," + UserID + ") \r\n" +
                    "end \r\n";
                    // The per-row blocks are joined with blank lines and sent together, so one
                    // failing statement surfaces as a single negative ReturnCode for the whole
                    // upload.
                    strbSQL.Append(strSql).Append("\r\n");
                }
            }

            // The leading blank line in strbSQL means the batch is never empty text even when
            // every row was skipped; in that case no statement changes any data.
            ReturnCode rc = DataSource.Execute(strbSQL.ToString(), null);

            if (rc.Code < 0)
            {
                throw new Exception(rc.Summary);
            }
        }

        /// <summary>
        /// Rebuilds the AuxiliaryItem field of Wygl_Charge_K3Subject from an uploaded list of
        /// subject code and auxiliary code pairs. All AuxiliaryItem values are blanked first, then
        /// each pair appends its bracketed code to the matching subject.
        /// </summary>
        public void ProcessDataForK3Auxiliary(string FilePath, string FileName, string UserID)
        {
            string strFile = FilePath + @"\Upload\CrmManagement\MemberManagement\" + FileName;
            Excel objE = new BelleRia.Tools.Excel();
            DataTable dt = objE.Load(strFile, string.Empty);

            if (dt.Rows.Count == 0)
            {
                throw new Exception("上传文件没有数据！");
            }
            File.Delete(strFile);

            // The reset covers every subject in the table, so a subject not mentioned in the new
            // sheet ends with an empty AuxiliaryItem after the batch runs.
            StringBuilder strbSQL = new StringBuilder("update Wygl_Charge_K3Subject set AuxiliaryItem = ''").Append("\r\n");
            strbSQL.Append("\r\n");

            foreach (DataRow dr in dt.Rows)
            {
                string SubjectCode = dr["科目代码"].ToString().Replace("'", "").Trim();
                string AuxiliaryCode = dr["核算项目代码"].ToString().Replace("'", "").Trim();

                // Pairs with either part blank after trimming and quote stripping are ignored.
                if (SubjectCode.Length > 0 && AuxiliaryCode.Length>0)
                {
                    // Codes are wrapped in brackets and concatenated in sheet order: two rows for
                    // subject 1001 with codes A and B leave AuxiliaryItem as [A][B].
                    AuxiliaryCode = "[" + AuxiliaryCode + "]";

                    // A subject code that has no row in the table matches nothing, so its
                    // auxiliary codes are discarded without error.
                    string strSql = "update Wygl_Charge_K3Subject set AuxiliaryItem = AuxiliaryItem + '" + AuxiliaryCode + "' where SubjectCode = '" + SubjectCode + "'";
                    strbSQL.Append(strSql).Append("\r\n");
                }
            }

            ReturnCode rc = DataSource.Execute(strbSQL.ToString(), null);

            if (rc.Code < 0)
            {
                throw new Exception(rc.Summary);
            }
        }

        /// <summary>
        /// Loads a sheet for a caller that processes the rows itself and returns a two-element
        /// list: index 0 is an ArrayList of distinct item names found in the sheet, index 1 is the
        /// DataTable with some blank rows removed. Nothing is written to the database.
        /// </summary>
        public ArrayList ProcessData(string FilePath, string FileName)
        {
            ArrayList value = new ArrayList();

            //文件类型检查
            if (FileName.IndexOf("xls") == -1)
            {
                // The type check only looks for xls anywhere in the name, so data.xlsx and
                // data.xls both pass, as does any name that merely contains those three letters.
                throw new Exception("上传文件不符合接口规范！");
            }

            string strFile = FilePath + @"\Upload\CrmManagement\MemberManagement\" + FileName;
            Excel objE = new BelleRia.Tools.Excel();
            // LoadFromExcel is used here while ProcessDataForHR uses Load with an empty sheet
            // argument; the two loaders are separate helpers and may shape the table differently.
            DataTable dt = objE.LoadFromExcel(strFile);

            if (dt.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }
            //删除临时文件
            File.Delete(strFile);

            // arrItemName keeps each non-empty name once, in first-seen order, because IndexOf is
            // checked before every Add. arrDel collects the indexes of rows whose cells are all
            // blank.
            ArrayList arrItemName = new ArrayList();
            ArrayList arrDel = new ArrayList();

            //格式整理
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string strName = "";

                #region 产品编号
                // The 房产项目 column is checked on its own, so its values are collected alongside
                // whichever of the next three columns applies.
                if (dt.Columns.IndexOf("房产项目") != -1)
                {
                    strName = dt.Rows[i]["房产项目"].ToString();

                    if (strName.Length > 0 && arrItemName.IndexOf(strName) == -1)
                    {
                        arrItemName.Add(strName);
                    }
                }
                // The remaining sources form a priority chain: 小区名称 wins when present, otherwise
                // 管理处, otherwise the prefix of 房号; only one of the three contributes per sheet.
                if (dt.Columns.IndexOf("小区名称") != -1)
                {
                    strName = dt.Rows[i]["小区名称"].ToString();

                    if (strName.Length > 0 && arrItemName.IndexOf(strName) == -1)
                    {
                        arrItemName.Add(strName);
                    }
                }
                else if (dt.Columns.IndexOf("管理处") != -1)
                {
                    strName = dt.Rows[i]["管理处"].ToString();

                    if (strName.Length > 0 && arrItemName.IndexOf(strName) == -1)
                    {
                        arrItemName.Add(strName);
                    }
                }
                else if (dt.Columns.IndexOf("房号") != -1)
                {
                    strName = "";

                    // Only the text before the first -> in 房号 is taken as the name: Block1->101
                    // yields Block1. A room number without the separator contributes nothing.
                    if (dt.Rows[i]["房号"].ToString().IndexOf("->") >= 0)
                        strName = dt.Rows[i]["房号"].ToString().Substring(0, dt.Rows[i]["房号"].ToString().IndexOf("->"));

                    if (strName.Length > 0 && arrItemName.IndexOf(strName) == -1)
                    {
                        arrItemName.Add(strName);
                    }
                }
                #endregion


                #region 隔行
                // A row counts as blank only when every cell is empty after trimming; the inner
                // loop stops at the first non-empty cell.
                bool bolZero = true;

                for (int j = 0; j < dt.Columns.Count; j++)
                {
                    strName = dt.Rows[i][j].ToString().Trim();

                    if (strName.Length > 0)
                    {
                        bolZero = false;
                        break;
                    }
                }

                if (bolZero)
                {
                    arrDel.Add(i);
                }
                #endregion
            }

            #region 删除多余行
            if (arrDel.Count > 0)
            {
                // Delete only marks a row as deleted and leaves it in the collection until
                // AcceptChanges, so the stored indexes still point at the right rows while this
                // loop runs.
                foreach (int Index in arrDel)
                {
                    // Only blank rows in the first half of the table are removed: with 10 rows,
                    // blank rows at indexes 0 to 4 are deleted and a blank row at index 7 is kept.
                    if (Index < dt.Rows.Count / 2)
                    {
                        dt.Rows[Index].Delete();
                    }
                }

                // AcceptChanges physically removes the marked rows and compacts the indexes, which
                // is why it must come after the whole loop rather than inside it.
                dt.AcceptChanges();
            }
            #endregion

            #region 返回明细信息，错误项
            // The list order is fixed, names first and table second, and callers index into it by
            // position.
            value.Add(arrItemName);
            value.Add(dt);
            #endregion

            return value;
        }

        /// <summary>
        /// Loads an HR sheet and returns the same two-element shape as ProcessData: distinct names
        /// from 小区名称 or, failing that, 管理处, followed by the table with every all-blank row removed.
        /// </summary>
        public ArrayList ProcessDataForHR(string FilePath, string FileName)
        {

            ArrayList value = new ArrayList();

            //文件类型检查
            if (FileName.IndexOf("xls") == -1)
            {
                throw new Exception("上传文件不符合接口规范！");
            }

            string strFile = FilePath + @"\Upload\CrmManagement\MemberManagement\" + FileName;
            Excel objE = new BelleRia.Tools.Excel();
            // Load is given an empty sheet argument here, as in ProcessDataForSubject, rather than
            // the LoadFromExcel call used by ProcessData.
            DataTable dt = objE.Load(strFile, string.Empty);

            if (dt.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }
            //删除临时文件
            File.Delete(strFile);

            ArrayList arrItemName = new ArrayList();
            ArrayList arrDel = new ArrayList();

            //格式整理
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string strName = "";

                #region 职级
                // Unlike ProcessData there is no 房产项目 or 房号 source; a sheet with neither column
                // yields an empty name list.
                if (dt.Columns.IndexOf("小区名称") != -1)
                {
                    strName = dt.Rows[i]["小区名称"].ToString();

                    if (strName.Length > 0 && arrItemName.IndexOf(strName) == -1)
                    {
                        arrItemName.Add(strName);
                    }
                }
                else if (dt.Columns.IndexOf("管理处") != -1)
                {
                    strName = dt.Rows[i]["管理处"].ToString();

                    if (strName.Length > 0 && arrItemName.IndexOf(strName) == -1)
                    {
                        arrItemName.Add(strName);
                    }
                }
                #endregion


                #region 隔行
                bool bolZero = true;

                for (int j = 0; j < dt.Columns.Count; j++)
                {
                    strName = dt.Rows[i][j].ToString().Trim();

                    if (strName.Length > 0)
                    {
                        bolZero = false;
                        break;
                    }
                }

                if (bolZero)
                {
                    arrDel.Add(i);
                }
                #endregion
            }

            #region 删除多余行
            if (arrDel.Count > 0)
            {
                foreach (int Index in arrDel)
                {
                    // Every blank row is deleted here, wherever it sits in the table, in contrast
                    // to ProcessData which keeps blank rows in the second half.
                    dt.Rows[Index].Delete();
                }

                dt.AcceptChanges();
            }
            #endregion

            #region 返回明细信息，错误项
            value.Add(arrItemName);
            value.Add(dt);
            #endregion

            return value;
        }


        /// <summary>
        /// Returns a new table with the source's schema and only the first row of each group of
        /// rows judged equal; the source table is not modified. Rows count as equal when the string
        /// concatenation of their values has the same hash code.
        /// </summary>
        public static DataTable Distinct(DataTable source)
        {
            // Clone copies columns and constraints but no rows, giving an empty table with the
            // same shape to load into.
            DataTable dt = source.Clone();

            object[] objRow = null;
            Hashtable Hash = new Hashtable();

            // BeginLoadData suspends notifications, index maintenance and constraints until
            // EndLoadData, which speeds up the bulk LoadDataRow calls below.
            dt.BeginLoadData();


            foreach (DataRow dr in source.Rows)
            {
                // The key joins all cell values end to end before hashing, so rows (ab, c) and (a,
                // bc) produce the same string and the second is dropped as a duplicate.
                int key = string.Concat(dr.ItemArray).GetHashCode();
                if (Hash.Contains(key)) continue;
                else Hash.Add(key, key);


                objRow = new object[source.Columns.Count];
                Array.Copy(dr.ItemArray, objRow, source.Columns.Count);
                // Passing true accepts the change immediately, so loaded rows come back Unchanged
                // rather than Added.
                dt.LoadDataRow(objRow, true);
            }

            dt.EndLoadData();
            return dt;
        }


        /// <summary>
        /// Copies an in-memory table into the database table named by TableName and returns how
        /// many rows the table then holds. The target's own column list drives the insert, so sheet
        /// columns the table lacks are ignored and table columns the sheet lacks get defaults. It
        /// throws when the final count is zero or less.
        /// </summary>
        public int InitData(DataTable dt, string TableName)
        {
            int result = 0;
            // UserID is read once here for the delete and count filters, while each row's UserID
            // column is filled by reading SystemUsers.UserID again further down.
            long UserID = SystemUsers.UserID;
            string strTableName = TableName;
            string strSql = string.Empty;

            // One table is cleared only for the current user and counted only for that user; every
            // other table is truncated for all users and counted as a whole.
            if (strTableName == "设施设备数据样表")
            { strSql = " delete from " + strTableName + " where UserID =" + UserID + " select * from " + strTableName; }
            else
            {
                strSql = "truncate table " + strTableName + "\r\n" +
                             "select * from " + strTableName;
            }

            DataTable dtTable = new DataTable();
            // The batch clears the table and then selects from it, so dtTable receives no rows but
            // carries the target's column names and types, which drive the rest of the method.
            ReturnCode rc = DataSource.Query(strSql, null, dtTable);

            if (rc.Code < 0)
            {
                throw new Exception(rc.Summary);
            }


            //获取字段名
            string strField = string.Empty;

            foreach (DataColumn dc in dtTable.Columns)
            {
                // Identity columns and any column named ID in any letter case are left out, so the
                // database assigns them.
                if (dc.AutoIncrement || dc.ColumnName.ToUpper().Equals("ID"))
                {
                    continue;
                }

                // Column names are bracketed with any closing bracket doubled: a column named a]b
                // becomes [a]]b].
                strField = strField + "[" + dc.ColumnName.Replace("]", "]]") + "],";
            }

            // Removes the trailing comma; with no usable columns strField stays empty and the
            // insert has an empty column list.
            if (strField.Length > 0)
            {
                strField = strField.Substring(0, strField.Length - 1);
            }

            //插入数据
            string strInsert = "insert into " + strTableName + " (" + strField + ") values (FIELDVALUES)";

            // Each row's values replace the FIELDVALUES token in strInsert, and all finished
            // statements are joined into one batch in strTotal.
            StringBuilder strTotal = new StringBuilder();

            foreach (DataRow dr in dt.Rows)
            {
                StringBuilder strField1 = new StringBuilder();

                // When the sheet has a 姓名 column, rows with that cell blank or null are skipped
                // entirely; sheets without the column keep every row.
                if ((dt.Columns.IndexOf("姓名") != -1))
                {
                    if ((dr["姓名"] == null) || (dr["姓名"].ToString().Trim().Equals("")))
                    {
                        continue;
                    }
                }


                // Values are built by walking the target's columns in the same order and with the
                // same skips as strField, so each value lines up with its column name.
                foreach (DataColumn dc in dtTable.Columns)
                {
                    if (dc.AutoIncrement || dc.ColumnName.ToUpper().Equals("ID"))
                    {
                        continue;
                    }

                    // The 序号 column is written raw without quotes, taken from the sheet cell of
                    // the same name or left empty when the sheet lacks it.
                    if (dc.ColumnName.Trim().Equals("序号"))
                    {
                        string strFName = dc.ColumnName;
                        string strFValue = string.Empty;

                        if (dt.Columns.IndexOf(strFName) != -1)
                        {
                            strFValue = dr[strFName].ToString();
                        }

                        strField1.Append(strFValue + ",");
                    }
                    else if (dc.ColumnName.Trim().Equals("备注"))
                    {
                        // The 备注 column is always quoted with single quotes doubled, and becomes
                        // an empty string literal when the sheet has no such column.
                        string strFName = dc.ColumnName;
                        string strFValue = string.Empty;

                        if (dt.Columns.IndexOf(strFName) != -1)
                        {
                            strFValue = dr[strFName].ToString();
                            strFValue = strFValue.Replace("'", "''");
                        }

                        strFValue = "'" + strFValue + "'";

                        strField1.Append(strFValue + ",");
                    }
                    else if (dc.ColumnName.Trim().Equals("UserID"))
                    {
                        // The UserID column always receives the current SystemUsers.UserID,
                        // whatever the sheet holds.
                        strField1.Append(SystemUsers.UserID.ToString() + ",");
                    }
                    else
                    {
                        string strFName = dc.ColumnName;
                        string strFValue = string.Empty;

                        // Any other column takes the sheet cell with the same name, or an empty
                        // string when the sheet has none.
                        if (dt.Columns.IndexOf(strFName) != -1)
                        {
                            strFValue = dr[strFName].ToString();
                        }

                        if (dc.DataType.IsValueType)
                        {
                            // DateTime values are formatted through CNullToDate: when the time
                            // part renders as 00:00:00 only yyyy-MM-dd is kept, otherwise
                            // yyyy-MM-dd HH:mm:ss, and the result is quoted.
                            if (dc.DataType == Type.GetType("System.DateTime"))
                            {
                                strFValue = "'" + (PublicFuction.CNullToDate(strFValue, "HH:mm:ss").Equals("00:00:00") ?

                                    PublicFuction.CNullToDate(strFValue, "yyyy-MM-dd") : PublicFuction.CNullToDate(strFValue, "yyyy-MM-dd HH:mm:ss")) +

                                    "'";
                            }
                            else
                            {
                                // Other value-type columns are written unquoted, and an empty cell
                                // becomes 0 so the literal is still a valid number.
                                if (strFValue.Length == 0)
                                {
                                    strFValue = "0";
                                }
                            }
                        }
                        else
                        {
                            // Reference-type columns, strings in practice, are quoted with single
                            // quotes doubled.
                            strFValue = "'" + strFValue.Replace("'", "''") + "'";
                        }

                        strField1.Append(strFValue + ",");
                    }
                }

                if (strField1.Length > 0)
                {
                    // Drops the trailing comma left by the last value.
                    strField1 = strField1.Remove(strField1.Length - 1, 1);
                }

                string strInsertSql = strInsert.Replace("FIELDVALUES", strField1.ToString());

                strTotal.Append(strInsertSql).Append("\r\n");
            }


            // The batch is sent only when at least one row produced an insert; if every row was
            // skipped the table stays empty and the count check below throws.
            if (strTotal.ToString() != "")
            {
                rc = DataSource.Execute(strTotal.ToString(), null);

                if (rc.Code < 0)
                {
                    throw new Exception(rc.Summary);
                }
            }

            //检查是否成功存入
            if (strTableName == "设施设备数据样表")
            {
                // The count uses the same scope as the clearing step, current user only for the
                // special table and the whole table otherwise.
                strSql = "select count(*) from " + strTableName + " where UserID=" + UserID;
            }
            else
            { strSql = "select count(*) from " + strTableName; }

            DataTable dt2 = new DataTable();
            rc = DataSource.Query(strSql, null, dt2);
            if (rc.Code < 0)
            {
                throw new Exception(rc.Summary);
            }

            if (dt2.Rows.Count > 0)
            {
                // count(*) returns a single row and column; its text is parsed as an int.
                result = int.Parse(dt2.Rows[0][0].ToString());
            }
            // A zero count means nothing was stored, which is reported as no correct import data
            // rather than returned as 0.
            if (result <= 0)
            {
                throw new Exception("无正确的导入数据！");
            }
            return result;
        }

        /// <summary>
        /// Same import as InitData, except that every query and execute goes to the database chosen
        /// by dBAccessID when it converts to a number above zero, and to the default DataSource
        /// otherwise.
        /// </summary>
        public int InitData(DataTable dt, string TableName, string dBAccessID)
        {
            // The connection string is looked up from dBAccessID on every call, even when the
            // default DataSource ends up being used.
            string strConn = new DBAccessPageUrl().GetServerConnStringByDBID(PublicFuction.CNullToInt(dBAccessID));
            int result = 0;
            long UserID = SystemUsers.UserID;
            string strTableName = TableName;
            string strSql = string.Empty;

            if (strTableName == "设施设备数据样表")
            { strSql = " delete from " + strTableName + " where UserID =" + UserID + " select * from " + strTableName; }
            else
            {
                strSql = "truncate table " + strTableName + "\r\n" +
                             "select * from " + strTableName;
            }

            DataTable dtTable = new DataTable();
            ReturnCode rc = new ReturnCode();

            // dBAccessID is converted afresh at each branch point; it is a string, so the same
            // CNullToInt call decides every routing choice in this method.
            if (PublicFuction.CNullToInt(dBAccessID) > 0)
            {
                // The stored connection string is decrypted before use, and a new SqlConnection
                // object is built for each of the three database calls in this method.
                SqlConnection sqlConn = new SqlConnection(PublicFuction.Decrypt(strConn));
                rc = DataSource.Query(sqlConn, strSql, null, dtTable);
            }
            else
            {
                rc = DataSource.Query(strSql, null, dtTable);
            }

            if (rc.Code < 0)
            {
                throw new Exception(rc.Summary);
            }


            //获取字段名
            string strField = string.Empty;

            foreach (DataColumn dc in dtTable.Columns)
            {
                if (dc.AutoIncrement || dc.ColumnName.ToUpper().Equals("ID"))
                {
                    continue;
                }

                strField = strField + "[" + dc.ColumnName.Replace("]", "]]") + "],";
            }

            if (strField.Length > 0)
            {
                strField = strField.Substring(0, strField.Length - 1);
            }

            //插入数据
            string strInsert = "insert into " + strTableName + " (" + strField + ") values (FIELDVALUES)";

            StringBuilder strTotal = new StringBuilder();

            // Row handling from here on matches InitData exactly: blank 姓名 rows are skipped and
            // values are built per target column by the same type rules.
            foreach (DataRow dr in dt.Rows)
            {
                StringBuilder strField1 = new StringBuilder();

                if ((dt.Columns.IndexOf("姓名") != -1))
                {
                    if ((dr["姓名"] == null) || (dr["姓名"].ToString().Trim().Equals("")))
                    {
                        continue;
                    }
                }


                foreach (DataColumn dc in dtTable.Columns)
                {
                    if (dc.AutoIncrement || dc.ColumnName.ToUpper().Equals("ID"))
                    {
                        continue;
                    }

                    if (dc.ColumnName.Trim().Equals("序号"))
                    {
                        string strFName = dc.ColumnName;
                        string strFValue = string.Empty;

                        if (dt.Columns.IndexOf(strFName) != -1)
                        {
                            strFValue = dr[strFName].ToString();
                        }

                        strField1.Append(strFValue + ",");
                    }
                    else if (dc.ColumnName.Trim().Equals("备注"))
                    {
                        string strFName = dc.ColumnName;
                        string strFValue = string.Empty;

                        if (dt.Columns.IndexOf(strFName) != -1)
                        {
                            strFValue = dr[strFName].ToString();
                            strFValue = strFValue.Replace("'", "''");
                        }

                        strFValue = "'" + strFValue + "'";

                        strField1.Append(strFValue + ",");
                    }
                    else if (dc.ColumnName.Trim().Equals("UserID"))
                    {
                        strField1.Append(SystemUsers.UserID.ToString() + ",");
                    }
                    else
                    {
                        string strFName = dc.ColumnName;
                        string strFValue = string.Empty;

                        if (dt.Columns.IndexOf(strFName) != -1)
                        {
                            strFValue = dr[strFName].ToString();
                        }

                        if (dc.DataType.IsValueType)
                        {
                            if (dc.DataType == Type.GetType("System.DateTime"))
                            {
                                strFValue = "'" + (PublicFuction.CNullToDate(strFValue, "HH:mm:ss").Equals("00:00:00") ?

                                    PublicFuction.CNullToDate(strFValue, "yyyy-MM-dd") : PublicFuction.CNullToDate(strFValue, "yyyy-MM-dd HH:mm:ss")) +

                                    "'";
                            }
                            else
                            {
                                if (strFValue.Length == 0)
                                {
                                    strFValue = "0";
                                }
                            }
                        }
                        else
                        {
                            strFValue = "'" + strFValue.Replace("'", "''") + "'";
                        }

                        strField1.Append(strFValue + ",");
                    }
                }

                if (strField1.Length > 0)
                {
                    strField1 = strField1.Remove(strField1.Length - 1, 1);
                }

                string strInsertSql = strInsert.Replace("FIELDVALUES", strField1.ToString());

                strTotal.Append(strInsertSql).Append("\r\n");
            }


            if (strTotal.ToString() != "")
            {
                // Inserts go to the same database that was cleared above, because both steps use
                // the same dBAccessID test.
                if (PublicFuction.CNullToInt(dBAccessID) > 0)
                {
                    SqlConnection sqlConn = new SqlConnection(PublicFuction.Decrypt(strConn));
                    rc = DataSource.Execute(sqlConn, strTotal.ToString(), null);
                }
                else
                {
                    rc = DataSource.Execute(strTotal.ToString(), null);
                }

                if (rc.Code < 0)
                {
                    throw new Exception(rc.Summary);
                }
            }

            //检查是否成功存入
            if (strTableName == "设施设备数据样表")
            {
                strSql = "select count(*) from " + strTableName + " where UserID=" + UserID;
            }
            else
            { strSql = "select count(*) from " + strTableName; }

            DataTable dt2 = new DataTable();

            // The count is taken on that same database, so it reflects the rows just written
            // there.
            if (PublicFuction.CNullToInt(dBAccessID) > 0)
            {
                SqlConnection sqlConn = new SqlConnection(PublicFuction.Decrypt(strConn));
                rc = DataSource.Query(sqlConn, strSql, null, dt2);
            }
            else
            {
                rc = DataSource.Query(strSql, null, dt2);
            }


            if (rc.Code < 0)
            {
                throw new Exception(rc.Summary);
            }

            if (dt2.Rows.Count > 0)
            {
                result = int.Parse(dt2.Rows[0][0].ToString());
            }
            if (result <= 0)
            {
                throw new Exception("无正确的导入数据！");
            }
            return result;
        }

        /// <summary>
        /// Loads a sheet and returns it as the only element of the list, without the name list that
        /// ProcessData puts at index 0, so callers read index 0 for the table.
        /// </summary>
        public ArrayList ProcessDataForTalentPool(string FilePath, string FileName)
        {
            ArrayList value = new ArrayList();

            //文件类型检查
            if (FileName.IndexOf("xls") == -1)
            {
                throw new Exception("上传文件不符合接口规范！");
            }

            string strFile = FilePath + @"\Upload\CrmManagement\MemberManagement\" + FileName;
            Excel objE = new BelleRia.Tools.Excel();
            // No xls check is made on the file name itself; only the loader decides whether the
            // file can be read.
            DataTable dt = objE.Load(strFile, string.Empty);

            if (dt.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }
            //删除临时文件
            File.Delete(strFile);

            #region 返回明细信息，错误项
            value.Add(dt);
            #endregion

            return value;
        }

        #region 日志处理

        public void ProcessLog(string DataFlag)
        {
           
        }

        #endregion

        /// <summary>
        /// Loads a charge sheet and returns an empty name list at index 0 and the table at index 1,
        /// matching ProcessData's shape so callers can read both results the same way.
        /// </summary>
        public ArrayList ProcessDataForCharge(string FilePath, string FileName)
        {
            string strFile = FilePath + @"\Upload\CrmManagement\MemberManagement\" + FileName;
         
            Excel objE = new BelleRia.Tools.Excel();
            DataTable dt = objE.LoadFromExcel(strFile);
            // The file is deleted before the row check, so an empty upload is gone from disk when
            // the exception is thrown.
            File.Delete(strFile);
     
            if (dt.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }

            ArrayList value = new ArrayList();

            ArrayList arrItemName = new ArrayList();
            value.Add(arrItemName);
            value.Add(dt);
            return value;
        }



        /// <summary>
        /// Loads a receivables sheet, optionally drops zero-amount rows, and returns the
        /// ProcessData-shaped list of an empty name list and the table.
        /// </summary>
        public ArrayList ProcessDataForShouldCharge(string FilePath, string FileName)
        {
            string strFile = FilePath + @"\Upload\CrmManagement\MemberManagement\" + FileName;
            Excel objE = new BelleRia.Tools.Excel();
            DataTable dt = objE.LoadFromExcel(strFile);
            File.Delete(strFile);

            // System parameter 3035151301 controls whether zero amounts are kept; the second
            // argument 1 is passed with it, and only a value converting to 0 triggers the filter.
            int intSaveZeroAmount = PublicFuction.CNullToInt(new SystemParamValue().getParamValue("3035151301", "1"));
            if (intSaveZeroAmount == 0)
            {
                // Rows whose 金额 is null or equals 0 are removed. The sheet must have a 金额 column,
                // or Select throws when the filter applies.
                DataRow[] drrZero = dt.Select("isnull(金额,'0') = '0'");
                foreach (DataRow drZero in drrZero)
                {
                    drZero.Delete();//删除行
                }
                dt.AcceptChanges();
            }

            // The emptiness check comes after filtering, so a sheet whose rows all had zero
            // amounts is rejected as carrying no data.
            if (dt.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }

            ArrayList value = new ArrayList();
            ArrayList arrItemName = new ArrayList();
            value.Add(arrItemName);
            value.Add(dt);
            return value;
        }

        /// <summary>
        /// Loads a rent-profit sheet, drops rows with a negative 销售额 or 应收租金, and returns the
        /// ProcessData-shaped list.
        /// </summary>
        public ArrayList ProcessDataForRentProfit(string FilePath, string FileName)
        {
            string strFile = FilePath + @"\Upload\CrmManagement\MemberManagement\" + FileName;
            Excel objE = new BelleRia.Tools.Excel();
            DataTable dt = objE.LoadFromExcel(strFile);
            File.Delete(strFile);

            // The filter needs both columns to exist; rows with zero or positive values in both
            // are kept.
            DataRow[] drrZero = dt.Select("销售额 < 0 or 应收租金<0 ");
            foreach (DataRow drZero in drrZero)
            {
                drZero.Delete();//删除行
            }
            dt.AcceptChanges();


            if (dt.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }

            ArrayList value = new ArrayList();
            ArrayList arrItemName = new ArrayList();
            value.Add(arrItemName);
            value.Add(dt);
            return value;
        }

        /// <summary>
        /// Loads an Excel bank return file and returns the ProcessData-shaped list without further
        /// checks.
        /// </summary>
        public ArrayList ProcessDataForBankBack(string FilePath, string FileName)
        {
            string strFile = FilePath + @"\Upload\CrmManagement\MemberManagement\" + FileName;
            Excel objE = new BelleRia.Tools.Excel();
            DataTable dt = objE.LoadFromExcel(strFile);
            File.Delete(strFile);

            if (dt.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }

            ArrayList value = new ArrayList();
            ArrayList arrItemName = new ArrayList();
            value.Add(arrItemName);
            value.Add(dt);
            return value;
        }

        /// <summary>
        /// Stages a contract sheet for the current session user in 签约合同数据样表, normalizes invalid
        /// numbers and dates in SQL, reshapes instalment data by payment method, and returns the
        /// staged rows with phone numbers decrypted.
        /// </summary>
        public DataTable ProcessDataForContract(string FilePath, string FileName)
        {
            string strFile = FilePath + @"\Upload\CrmManagement\MemberManagement\" + FileName;

            Excel objE = new BelleRia.Tools.Excel();
            DataTable dtData = objE.LoadNew(strFile, string.Empty);
            File.Delete(strFile);

            if (dtData.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }

            // All statements collect in strbSQL and go to the database in one Query call, so the
            // delete, inserts, updates and final select run in that order as one batch. The delete
            // clears only rows owned by the session UserID, which must be present and numeric or
            // the conversion throws.
            StringBuilder strbSQL = new StringBuilder();

            //删除旧的
            strbSQL.Append("delete from 签约合同数据样表 where UserID = " + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + " \r\n");
            //插入新的
            for (int i = 0; i < dtData.Rows.Count; i++)
            {
                // Only the first data row is checked for the 本行留空 marker in 项目名称; a matching first
                // row is skipped, and the marker in any later row is inserted like data.
                if (i == 0 && dtData.Rows[i]["项目名称"].ToString() == "本行留空")
                {
                    continue;
                }

                // All three mobile numbers are passed through EncryptPhoneForSales before being
                // stored, and the other values are inserted as text exactly as loaded; every named
                // column must exist in the sheet.
                string strSql = "insert into 签约合同数据样表(项目名称,组团名称,楼幢名称,单元名称,房号,签约日期,关系人,相关房号, \r\n" +
                    "客户名称1,证件号码1,手机1,手机1_2,固定电话1,邮寄地址1,邮编1,\r\n" +
                    "客户名称2,证件号码2,手机2,固定电话2,邮寄地址2,邮编2,\r\n" +
                    "客户名称3,证件号码3,手机3,固定电话3,邮寄地址3,邮编3,\r\n" +
                    "置业顾问,合同编号,计价面积,折前单价,折前总价,折扣比例,特殊折扣金额,折扣金额,\r\n" +
                    "签约单价,合同金额,付款方式,\r\n" +
                    "首付款,首付款应收日期,首付款已收金额,首付款发票号码,首付款结算人员,首付款结算日期,首付款结算方式,\r\n" +
                    "按揭金额,按揭应收日期,按揭已收金额,按揭发票号码,按揭结算人员,按揭结算日期,按揭结算方式,按揭银行,按揭银行经办人,\r\n" +
                    "公积金金额,公积金应收日期,公积金已收金额,公积金发票号码,公积金结算人员,公积金结算日期,公积金结算方式,公积金单位,公积金经办人,\r\n" +
                    "一期金额,一期应收日期,一期已收金额,一期发票号码,一期结算人员,一期结算日期,一期结算方式,\r\n" +
                    "二期金额,二期应收日期,二期已收金额,二期发票号码,二期结算人员,二期结算日期,二期结算方式,\r\n" +
                    "三期金额,三期应收日期,三期已收金额,三期发票号码,三期结算人员,三期结算日期,三期结算方式,\r\n" +
                    "四期金额,四期应收日期,四期已收金额,四期发票号码,四期结算人员,四期结算日期,四期结算方式,\r\n" +
                    "五期金额,五期应收日期,五期已收金额,五期发票号码,五期结算人员,五期结算日期,五期结算方式,\r\n" +
                    "备注,UserID)\r\n" +
                    "values('" + dtData.Rows[i]["项目名称"].ToString() +
                    "','" + dtData.Rows[i]["组团名称"].ToString() + "','" + dtData.Rows[i]["楼幢名称"].ToString() + "','" + dtData.Rows[i]["单元名称"].ToString() + "','" + dtData.Rows[i]["房号"].ToString() +

                    "','" + dtData.Rows[i]["签约日期"].ToString() + "','" + dtData.Rows[i]["关系人"].ToString() + "','" + dtData.Rows[i]["相关房号"].ToString() + "', \r\n" +

                    "'" + dtData.Rows[i]["客户名称1"].ToString() + "','" + dtData.Rows[i]["证件号码1"].ToString() + "','" + new CustomerInfo().EncryptPhoneForSales(dtData.Rows[i]["手机1"].ToString()) + "','" + dtData.Rows[i]["手机1_2"].ToString() + "','" + dtData.Rows[i]["固定电话1"].ToString() +
                    "','" + dtData.Rows[i]["邮寄地址1"].ToString() + "','" + dtData.Rows[i]["邮编1"].ToString() + "', \r\n" +

                     "'" + dtData.Rows[i]["客户名称2"].ToString() + "','" + dtData.Rows[i]["证件号码2"].ToString() + "','" + new CustomerInfo().EncryptPhoneForSales(dtData.Rows[i]["手机2"].ToString())+ "','" + dtData.Rows[i]["固定电话2"].ToString() +


                    "','" + dtData.Rows[i]["邮寄地址2"].ToString() + "','" + dtData.Rows[i]["邮编2"].ToString() + "', \r\n" +

                    "'" + dtData.Rows[i]["客户名称3"].ToString() + "','" + dtData.Rows[i]["证件号码3"].ToString() + "','" + new CustomerInfo().EncryptPhoneForSales(dtData.Rows[i]["手机3"].ToString()) + "','" + dtData.Rows[i]["固定电话3"].ToString() +


                    "','" + dtData.Rows[i]["邮寄地址3"].ToString() + "','" + dtData.Rows[i]["邮编3"].ToString() + "', \r\n" +

                    "'" + dtData.Rows[i]["置业顾问"].ToString() + "','" + dtData.Rows[i]["合同编号"].ToString() +

                    "','" + dtData.Rows[i]["计价面积"].ToString() + "','" + dtData.Rows[i]["折前单价"].ToString() + "','" + dtData.Rows[i]["折前总价"].ToString() + "','" + dtData.Rows[i]["折扣比例"].ToString() +

                    "','" + dtData.Rows[i]["特殊折扣金额"].ToString() + "','" + dtData.Rows[i]["折扣金额"].ToString() + "', \r\n" +

                    "'" + dtData.Rows[i]["签约单价"].ToString() + "','" + dtData.Rows[i]["合同金额"].ToString() + "','" + dtData.Rows[i]["付款方式"].ToString() + "',\r\n" +

                    "'" + dtData.Rows[i]["首付款"].ToString() + "','" + dtData.Rows[i]["首付款应收日期"].ToString() + "','" + dtData.Rows[i]["首付款已收金额"].ToString() +
                    "','" + dtData.Rows[i]["首付款发票号码"].ToString() + "','" + dtData.Rows[i]["首付款结算人员"].ToString() +
                    "','" + dtData.Rows[i]["首付款结算日期"].ToString() + "','" + dtData.Rows[i]["首付款结算方式"].ToString() + "', \r\n" +


                    "'" + dtData.Rows[i]["按揭金额"].ToString() + "','" + dtData.Rows[i]["按揭应收日期"].ToString() + "','" + dtData.Rows[i]["按揭已收金额"].ToString() +
                    "','" + dtData.Rows[i]["按揭发票号码"].ToString() + "','" + dtData.Rows[i]["按揭结算人员"].ToString() +
                    "','" + dtData.Rows[i]["按揭结算日期"].ToString() + "','" + dtData.Rows[i]["按揭结算方式"].ToString() +
                    "','" + dtData.Rows[i]["按揭银行"].ToString() + "','" + dtData.Rows[i]["按揭银行经办人"].ToString() + "', \r\n" +

                    "'" + dtData.Rows[i]["公积金金额"].ToString() + "','" + dtData.Rows[i]["公积金应收日期"].ToString() + "','" + dtData.Rows[i]["公积金已收金额"].ToString() +
                    "','" + dtData.Rows[i]["公积金发票号码"].ToString() + "','" + dtData.Rows[i]["公积金结算人员"].ToString() +
                    "','" + dtData.Rows[i]["公积金结算日期"].ToString() + "','" + dtData.Rows[i]["公积金结算方式"].ToString() +
                    "','" + dtData.Rows[i]["公积金单位"].ToString() + "','" + dtData.Rows[i]["公积金经办人"].ToString() + "', \r\n" +

                    "'" + dtData.Rows[i]["一期金额"].ToString() + "','" + dtData.Rows[i]["一期应收日期"].ToString() + "','" + dtData.Rows[i]["一期已收金额"].ToString() +
                    "','" + dtData.Rows[i]["一期发票号码"].ToString() + "','" + dtData.Rows[i]["一期结算人员"].ToString() +
                    "','" + dtData.Rows[i]["一期结算日期"].ToString() + "','" + dtData.Rows[i]["一期结算方式"].ToString() + "', \r\n" +

                    "'" + dtData.Rows[i]["二期金额"].ToString() + "','" + dtData.Rows[i]["二期应收日期"].ToString() + "','" + dtData.Rows[i]["二期已收金额"].ToString() +
                    "','" + dtData.Rows[i]["二期发票号码"].ToString() + "','" + dtData.Rows[i]["二期结算人员"].ToString() +
                    "','" + dtData.Rows[i]["二期结算日期"].ToString() + "','" + dtData.Rows[i]["二期结算方式"].ToString() + "', \r\n" +


                    "'" + dtData.Rows[i]["三期金额"].ToString() + "','" + dtData.Rows[i]["三期应收日期"].ToString() + "','" + dtData.Rows[i]["三期已收金额"].ToString() +
                    "','" + dtData.Rows[i]["三期发票号码"].ToString() + "','" + dtData.Rows[i]["三期结算人员"].ToString() +
                    "','" + dtData.Rows[i]["三期结算日期"].ToString() + "','" + dtData.Rows[i]["三期结算方式"].ToString() + "', \r\n" +


                    "'" + dtData.Rows[i]["四期金额"].ToString() + "','" + dtData.Rows[i]["四期应收日期"].ToString() + "','" + dtData.Rows[i]["四期已收金额"].ToString() +
                    "','" + dtData.Rows[i]["四期发票号码"].ToString() + "','" + dtData.Rows[i]["四期结算人员"].ToString() +
                    "','" + dtData.Rows[i]["四期结算日期"].ToString() + "','" + dtData.Rows[i]["四期结算方式"].ToString() + "', \r\n" +

                    "'" + dtData.Rows[i]["五期金额"].ToString() + "','" + dtData.Rows[i]["五期应收日期"].ToString() + "','" + dtData.Rows[i]["五期已收金额"].ToString() +
                    "','" + dtData.Rows[i]["五期发票号码"].ToString() + "','" + dtData.Rows[i]["五期结算人员"].ToString() +
                    "','" + dtData.Rows[i]["五期结算日期"].ToString() + "','" + dtData.Rows[i]["五期结算方式"].ToString() + "', \r\n" +

                    "'" + dtData.Rows[i]["备注"].ToString() + "'," + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + ") \r\n";

                strbSQL.Append(strSql).Append("\r\n");
            }

            #region 日期校验与数字校验

            // Amount columns that ISNUMERIC rejects become 0, except 折扣比例, which becomes 100, and
            // date columns that ISDATE rejects become an empty string. The update runs after the
            // inserts so later steps work on cleaned values.
            string strSql3 = "update  签约合同数据样表 \r\n" +
                "set 计价面积 = case when ISNUMERIC(计价面积)=0 then '0' else 计价面积 end,\r\n" +
                "折前单价 = case when ISNUMERIC(折前单价)=0 then '0' else 折前单价 end, \r\n" +
               "折前总价 = case when ISNUMERIC(折前总价)=0 then '0' else 折前总价 end, \r\n" +
               "折扣比例 = case when ISNUMERIC(折扣比例)=0 then '100' else 折扣比例 end, \r\n" +
                "特殊折扣金额 = case when ISNUMERIC(特殊折扣金额)=0 then '0' else 特殊折扣金额 end, \r\n" +
               "折扣金额 = case when ISNUMERIC(折扣金额)=0 then '0' else 折扣金额 end, \r\n" +
                "签约单价 = case when ISNUMERIC(签约单价)=0 then '0' else 签约单价 end,\r\n" +
               "合同金额 = case when ISNUMERIC(合同金额)=0 then '0' else 合同金额 end, \r\n" +
                "首付款 = case when ISNUMERIC(首付款)=0 then '0' else 首付款 end,\r\n" +
               "首付款已收金额 = case when ISNUMERIC(首付款已收金额)=0 then '0' else 首付款已收金额 end,\r\n" +
                "按揭金额 = case when ISNUMERIC(按揭金额)=0 then '0' else 按揭金额 end,\r\n" +
               "按揭已收金额 = case when ISNUMERIC(按揭已收金额)=0 then '0' else 按揭已收金额 end,\r\n" +
               "公积金金额 = case when ISNUMERIC(公积金金额)=0 then '0' else 公积金金额 end,\r\n" +
               "公积金已收金额 = case when ISNUMERIC(公积金已收金额)=0 then '0' else 公积金已收金额 end,\r\n" +
               "一期金额 = case when ISNUMERIC(一期金额)=0 then '0' else 一期金额 end,\r\n" +
               "一期已收金额 = case when ISNUMERIC(一期已收金额)=0 then '0' else 一期已收金额 end,\r\n" +
               "二期金额 = case when ISNUMERIC(二期金额)=0 then '0' else 二期金额 end,\r\n" +
               "二期已收金额 = case when ISNUMERIC(二期已收金额)=0   then '0' else 二期已收金额 end,\r\n" +
               "三期金额 = case when ISNUMERIC(三期金额)=0 then '0' else 三期金额 end,\r\n" +
               "三期已收金额 = case when ISNUMERIC(三期已收金额)=0 then '0' else 三期已收金额 end,\r\n" +
               "四期金额 = case when ISNUMERIC(四期金额)=0 then '0' else 四期金额 end,\r\n" +
               "四期已收金额 = case when ISNUMERIC(四期已收金额)=0 then '0' else 四期已收金额 end,\r\n" +
               "五期金额 = case when ISNUMERIC(五期金额)=0 then '0' else 五期金额 end,\r\n" +
               "五期已收金额 = case when ISNUMERIC(五期已收金额)=0 then '0' else 五期已收金额 end,\r\n" +
               "签约日期 = case when Isdate(签约日期)=0 then '' else 签约日期 end,\r\n" +
                "首付款应收日期 = case when Isdate(首付款应收日期)=0 then '' else 首付款应收日期 end,\r\n" +
               "首付款结算日期 = case when Isdate(首付款结算日期)=0 then '' else 首付款结算日期 end,\r\n" +
                "按揭应收日期 = case when Isdate(按揭应收日期)=0 then '' else 按揭应收日期 end,\r\n" +
               "按揭结算日期 = case when Isdate(按揭结算日期)=0 then '' else 按揭结算日期 end,\r\n" +
               "公积金应收日期 = case when Isdate(公积金应收日期)=0 then '' else 公积金应收日期 end,\r\n" +
               "公积金结算日期 = case when Isdate(公积金结算日期)=0 then '' else 公积金结算日期 end,\r\n" +
               "一期应收日期 = case when Isdate(一期应收日期)=0 then '' else 一期应收日期 end,\r\n" +
               "一期结算日期 = case when Isdate(一期结算日期)=0 then '' else 一期结算日期 end,\r\n" +
               "二期应收日期 = case when Isdate(二期应收日期)=0 then '' else 二期应收日期 end,\r\n" +
               "二期结算日期 = case when Isdate(二期结算日期)=0 then '' else 二期结算日期 end,\r\n" +
               "三期应收日期 = case when Isdate(三期应收日期)=0 then '' else 三期应收日期 end,\r\n" +
               "三期结算日期 = case when Isdate(三期结算日期)=0 then '' else 三期结算日期 end,\r\n" +
               "四期应收日期 = case when Isdate(四期应收日期)=0 then '' else 四期应收日期 end,\r\n" +
               "四期结算日期 = case when Isdate(四期结算日期)=0 then '' else 四期结算日期 end,\r\n" +
               "五期应收日期 = case when Isdate(五期应收日期)=0 then '' else 五期应收日期 end,\r\n" +
               "五期结算日期 = case when Isdate(五期结算日期)=0 then '' else 五期结算日期 end \r\n" +
                "where UserID = " + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + "\r\n\r\n" +
                /***一次性付款和商业贷款 把一期金额置0重计算***/
                "update  签约合同数据样表 \r\n" +
                "set 一期金额 = 0,一期已收金额 = 0,\r\n" +
                "二期金额 = 0,二期已收金额 = 0,\r\n" +
                "三期金额 = 0,三期已收金额 = 0,\r\n" +
                "四期金额 = 0,四期已收金额 = 0,\r\n" +
                "五期金额 = 0,五期已收金额 = 0\r\n" +
                "where (付款方式 = '一次性付款' or 付款方式 = '商业贷款')\r\n" +
                "and UserID = " + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + "\r\n\r\n" +
                /***分期付款 把一期金额赋给首付款***/
                "update  签约合同数据样表 \r\n" +
                "set 首付款 = 一期金额,\r\n" +
                "首付款发票号码 = 一期发票号码,\r\n" +
                "首付款结算方式 = 一期结算方式, \r\n" +
                "首付款结算人员 = 一期结算人员, \r\n" +
                "首付款结算日期 = 一期结算日期, \r\n" +
                "首付款已收金额 = 一期已收金额,  \r\n" +
                "首付款应收日期 = 一期应收日期 \r\n" +
                "where 付款方式 = '分期付款'\r\n" +
                "and UserID = " + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + "\r\n\r\n"
               ;
            // The second and third statements in strSql3 depend on this order: the zeroing and the
            // copy into 首付款 read values that the normalizing update has already cleaned.
            strbSQL.Append(strSql3).Append("\r\n");
            #endregion


            // The closing select reads only this user's staged rows in id order, which is the
            // result that fills dt2.
            strbSQL.Append(strSql3).Append("select * from 签约合同数据样表 where UserID = " + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + " order by id \r\n");


            DataTable dt2 = new DataTable();
            try
            {
                // Query runs the whole batch and fills dt2 from the select; an empty result is
                // turned into the no-data exception.
                ReturnCode rc = DataSource.Query(strbSQL.ToString(), null, dt2);

                if (dt2.Rows.Count == 0)
                {
                    throw new Exception("上传文件没有发送数据！");
                }            

            }
            catch (Exception ex)
            {
                // Any failure, including the no-data case above, is rethrown as a plain Exception
                // that carries only the original message.
                throw new Exception(ex.Message);
            }
            // Phones stored encrypted are decrypted in the returned table, so callers see plain
            // numbers while the staging table keeps encrypted ones.
            return new CustomerInfo().DecryptPhoneForSales(dt2);
        }


        /// <summary>
        /// Same as ProcessDataForBankBack but reads a text file through LoadFromTxt.
        /// </summary>
        public ArrayList ProcessDataForBankBackTxt(string FilePath, string FileName)
        {
            string strFile = FilePath + @"\Upload\CrmManagement\MemberManagement\" + FileName;
            Excel objE = new BelleRia.Tools.Excel();
            DataTable dt = objE.LoadFromTxt(strFile);
            File.Delete(strFile);

            if (dt.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }

            ArrayList value = new ArrayList();
            ArrayList arrItemName = new ArrayList();
            value.Add(arrItemName);
            value.Add(dt);
            return value;
        }
        /// <summary>
        /// 初始化数据 - 新收费
        /// </summary>
        /// <returns></returns>
        public int InitDataForNewWyglCharge(DataTable dt, string TableName)
        {
            // Rebuilds TableName from a charge sheet by expanding each sheet row into one insert
            // per month that has amounts, plus a placeholder row when no month qualifies, and
            // returns the final row count. result counts sheet rows from 1 so error messages can
            // name them.
            int result = 0;//当前行号
            string MonthRows = "";//记录应收年份有误的行号
            // Count holds the final row count read back from the table, separate from result,
            // which only numbers the sheet rows.
            int Count = 0;
            string strTableName = TableName;

            // The truncate starts the batch, so the old contents go only when the whole script is
            // submitted; strSql is then reused to hold the insert prefix for each row.
            string strSql = "truncate table " + strTableName + "\r\n";

            StringBuilder strTotal = new StringBuilder();
            strTotal.Append(strSql);

            #region 获取第一部分插入值
            foreach (DataRow dr in dt.Rows)
            {
                result++;
                string Field1 = string.Empty;//对象类型和具体对象
                string Field2 = string.Empty;//金额和年份
                string IsAmount = "0";//用于判断金额是否为空

                // The sheet's shape decides the column set: with a 房号 column only room, object
                // type and charge item identify the row; otherwise the full location and customer
                // columns are written.
                if (dt.Columns.IndexOf("房号") != -1)
                {
                    strSql = "insert into " + strTableName + " ([房号] ,[收费对象类型],[收费项目] \r\n" +
                                    ",[应收金额],[已收金额],[单价] ,[计费周期起始日期],[计费周期结束日期],[缴款日期] \r\n " +
                                            ",[收费标准名称],[发票号码],[预收款余额],"+
                                            "[预收款收取日期],[预收款发票号码],[应收日期]) \r\n values ";
                    Field1 = "'" + dr["房号"].ToString() + "','" + dr["收费对象类型"].ToString() + "','" +
                            dr["收费项目"].ToString() + "',\r\n";
                }
                else
                {
                    strSql = "insert into " + strTableName + " ([管理处] ,[小区编号],[小区名称],[组团编号] ,[组团名称],[大楼编号],[大楼名称],[单元编号],[单元名称] \r\n " +
            ",[楼层编号],[房间编号],[别墅编号],[停车场编号],[停车场名称],[车区编号],[车区名称],[车位编号] \r\n " +
            ",[收费对象客户姓名],[收费对象证件号码],[应收金额],[已收金额],[单价] ,[计费周期起始日期],[计费周期结束日期],[缴款日期] \r\n " +
            ",[收费标准名称],[发票号码],[预收款余额],"+
            "[预收款收取日期],[预收款发票号码],[应收日期]) \r\n values ";
                    Field1 = "'" + dr["管理处"].ToString() + "','" +
            dr["小区编号"].ToString() + "','" + dr["小区名称"].ToString() +"','" +
            dr["组团编号"].ToString() + "', \r\n'" + dr["组团名称"].ToString() + "','" + dr["大楼编号"].ToString() + "','" + dr["大楼名称"].ToString() +"','" +
            dr["单元编号"].ToString() + "', \r\n'" + dr["单元名称"].ToString() + "','" + dr["楼层编号"].ToString() + "','" + dr["房间编号"].ToString() +"','" + dr["别墅编号"].ToString() +
            "','" + dr["停车场编号"].ToString() + "', \r\n'" + dr["停车场名称"].ToString() + "','" + dr["车区编号"].ToString() + "','" + dr["车区名称"].ToString() +
            "','" + dr["车位编号"].ToString() + "', \r\n'" + dr["收费对象客户姓名"].ToString() + "','" + dr["收费对象证件号码"].ToString() + "', \r\n";
                }

                int BillYear;
                // A blank 应收年份 or one not exactly four characters long falls back to the current
                // year and records the row number for an error raised after the batch runs.
                if (dr["应收年份"].ToString() == "" || dr["应收年份"].ToString().Length != 4)
                {
                    BillYear = DateTime.Now.Year;
                    MonthRows = MonthRows + result.ToString() + "，";
                }
                else
                {
                    try
                    {
                        // A four-character value that is not a number also falls back to the
                        // current year, but without recording the row, so it is accepted silently.
                        BillYear = Convert.ToInt32(dr["应收年份"].ToString());
                    }
                    catch
                    {
                        BillYear = DateTime.Now.Year;
                    }                    
                }

                #region 计费周期期间检查
                string arrearsBeginDate = "";//欠费开始日期
                string arrearsEndDate = "";//欠费结束日期
                int intStartMonth = 1;
                int intEndMonth = 12;
                // The arrears window applies only when the sheet has a 欠费开始日期 column; 欠费结束日期 is
                // then read as well and must exist. Without the column every row covers months 1
                // to 12.
                if (dt.Columns.IndexOf("欠费开始日期") != -1)
                {
                    // A start date in BillYear narrows the first month and keeps the exact start
                    // day; a non-blank start date in any other year stops the whole import with an
                    // exception naming this row.
                    if (PublicFuction.CStrToDate(dr["欠费开始日期"].ToString()).Year == BillYear)
                    {
                        arrearsBeginDate = PublicFuction.CStrToDate(dr["欠费开始日期"].ToString()).ToString("yyyy-MM-dd");
                        intStartMonth = PublicFuction.CStrToDate(dr["欠费开始日期"].ToString()).Month;
                    }
                    else if (dr["欠费开始日期"].ToString() != "" && PublicFuction.CStrToDate(dr["欠费开始日期"].ToString()).Year != BillYear)
                    {
                        //计费周期期间与应收年份不一致，报错跳出
                        throw new Exception("第" + result + "行应收年份跟欠费期间不一致，请确认!");
                    }


                    // The end date is handled the same way and sets the last month and the exact
                    // end day.
                    if (PublicFuction.CStrToDate(dr["欠费结束日期"].ToString()).Year == BillYear)
                    {
                        arrearsEndDate = PublicFuction.CStrToDate(dr["欠费结束日期"].ToString()).ToString("yyyy-MM-dd");
                        intEndMonth = PublicFuction.CStrToDate(dr["欠费结束日期"].ToString()).Month;
                    }
                    else if (dr["欠费结束日期"].ToString() != "" && PublicFuction.CStrToDate(dr["欠费结束日期"].ToString()).Year != BillYear)
                    {
                        //计费周期期间与应收年份不一致，报错跳出
                        throw new Exception("第" + result + "行应收年份跟欠费期间不一致，请确认!");
                    }
                }
                #endregion

                #region 各月信息简要
                // With an arrears start in month 3 and end in month 5, the loop visits months 3, 4
                // and 5; month 3 begins on the exact start day and month 5 ends on the exact end
                // day, while month 4 spans its whole calendar month.
                for (int i = intStartMonth; i <= intEndMonth; i++)
                {
                    DateTime dtStart = new DateTime(BillYear, i, 1);
                    string strStart = dtStart.ToString("yyyy-MM-dd");

                    if (i == intStartMonth && arrearsBeginDate != "")
                    {
                        strStart = arrearsBeginDate;
                    }


                    // The month's last day is the first day of the next month minus one day; for
                    // month 12 the next month is month 1 of the following year, so the end lands
                    // on day 31 of month 12.
                    DateTime dtEnd = new DateTime(i == 12 ? BillYear + 1 : BillYear, i == 12 ? 1 : i + 1, 1);
                    dtEnd = dtEnd.AddDays(-1);
                    string strEnd = dtEnd.ToString("yyyy-MM-dd");

                    if (i == intEndMonth && arrearsEndDate != "")
                    {
                        strEnd = arrearsEndDate;
                    }

                    #region 获取第二部分插入值
                    string YingsAmount = "";//应收款
                    string YishouAmount = "";//已收款
                    string PreAmount = "";//预收款余额
                    try
                    {
                        // The monthly columns are named by month number; if either is missing the
                        // indexer throws and that month is skipped without an insert.
                        YingsAmount = dr[i.ToString() + "月应收款"].ToString();
                        YishouAmount = dr[i.ToString() + "月已收款"].ToString();//已收款金额

                    }
                    catch
                    {
                        continue;
                    }
                    
                    PreAmount = "0";
                    // Only month 1 carries 预收款余额; every other month sends 0. A row whose arrears
                    // start after month 1 never visits month 1, so its prepayment balance is not
                    // written.
                    if (i == 1)
                    {
                        PreAmount = dr["预收款余额"].ToString();
                    }
                    
                    //金额项
                    if (dt.Columns.IndexOf("应收日期") != -1)
                    {
                        // When the sheet has 应收日期 its value is stored through CNullToStr; without
                        // the column an empty string takes its place, so the column list stays the
                        // same length.
                        Field2 = "'" + YingsAmount + "','" + YishouAmount + "','" +
                        dr["单价"].ToString() + "',\r\n'" + strStart + "','" + strEnd + "','" + dr["缴款日期"].ToString() + "', \r\n'" +
                        dr["收费标准名称"].ToString() + "','" + dr["发票号码"].ToString() + "','" + PreAmount + "','" +
                        dr["预收款收取日期"].ToString() + "','" + dr["预收款发票号码"].ToString() + "','" + PublicFuction.CNullToStr(dr["应收日期"]) + "'\r\n";
                    }
                    else
                    {
                        Field2 = "'" + YingsAmount + "','" + YishouAmount + "','" +
                        dr["单价"].ToString() + "',\r\n'" + strStart + "','" + strEnd + "','" + dr["缴款日期"].ToString() + "', \r\n'" +
                        dr["收费标准名称"].ToString() + "','" + dr["发票号码"].ToString() + "','" + PreAmount + "','" +
                        dr["预收款收取日期"].ToString() + "','" + dr["预收款发票号码"].ToString() + "','' \r\n";
                    }
                    
                    #endregion

                    // A month is written when its receivable or prepayment is not blank, 0 or
                    // 0.00. These are string comparisons, so a value such as 0.000 counts as
                    // non-zero.
                    if (((YingsAmount != "" && YingsAmount != "0" && YingsAmount != "0.00") || (PreAmount != "0" && PreAmount != "" && PreAmount != "0.00")))
                    {
                        strTotal.Append(strSql).Append("(" + Field1 + Field2 + ")").Append("\r\n");
                        IsAmount = "1";
                    }
                    // A month with a blank receivable but a received amount is also written, so
                    // payments without a matching receivable are kept.
                    if (YingsAmount == "" && YishouAmount != "")
                    {
                        strTotal.Append(strSql).Append("(" + Field1 + Field2 + ")").Append("\r\n");
                        IsAmount = "1";
                    }
                }
                #endregion


                //部分账目没有生成应收款记录，需另外添加一条记录
                if (IsAmount == "0")
                {
                    // A sheet row that produced no month insert still gets one placeholder row
                    // with blank amounts and dates, keeping its identifying columns, 单价 and
                    // 收费标准名称.
                    if (dt.Columns.IndexOf("应收日期") != -1)
                    {
                        Field2 = "'','','" +
                        dr["单价"].ToString() + "',\r\n'','','','" +
                        dr["收费标准名称"].ToString() + "','','','','','" + PublicFuction.CNullToStr(dr["应收日期"]) + "'\r\n";
                    }
                    else
                    {
                        Field2 = "'','','" +
                        dr["单价"].ToString() + "',\r\n'','','','" +
                        dr["收费标准名称"].ToString() + "','','','','',''\r\n";
                    }
                    
                    

                    strTotal.Append(strSql).Append("(" + Field1 + Field2 + ")").Append("\r\n");
                }
            }
            #endregion


            #region 保存并且返回数据
            // strTotal always begins with the truncate, so this batch always runs, even when no
            // row produced an insert.
            if (strTotal.ToString() != "")
            {
                ReturnCode rc = DataSource.Execute(strTotal.ToString(), null);

                if (rc.Code < 0)
                {
                    throw new Exception(rc.Summary);
                }
            }

            //如果年份有误，输出错误行数，不能存入
            if (MonthRows.Length > 0)
            {
                // The year check runs after the batch has executed, so the table already holds
                // this upload when the error is raised. The full-width separator is trimmed before
                // listing: rows 3 and 7 give 3，7.
                MonthRows = MonthRows.Substring(0, MonthRows.Length - 1);
                throw new Exception("第" + MonthRows + "行应收年份字段为空或填写有误，请确认!");
            }
       

            //检查是否成功存入
            strSql = "select count(*) from " + strTableName;

            DataTable dtCount = new DataTable();
            // The count covers the whole table, because this table was truncated rather than
            // cleared per user.
            ReturnCode rc2 = DataSource.Query(strSql, null, dtCount);
            if (rc2.Code < 0)
            {
                throw new Exception(rc2.Summary);
            }

            if (dtCount.Rows.Count > 0)
            {
                Count = int.Parse(dtCount.Rows[0][0].ToString());
            }
            if (Count <= 0)
            {
                throw new Exception("无正确的导入数据！");
            }
            return Count;
            #endregion
        }

        /// <summary>
        /// 初始化数据 - 新收费（兼容ConnString参数）
        /// </summary>
        /// <returns></returns>
        public int InitDataForNewWyglCharge(DataTable dt, string TableName, string dBAccessID)
        {
            // Same expansion as the two-argument version, with two differences: database calls go
            // to the database picked by dBAccessID when it is above zero, and arrears-year
            // mismatches are collected as row lists and reported after the batch instead of
            // stopping at the first bad row.
            string strConn = new DBAccessPageUrl().GetServerConnStringByDBID(PublicFuction.CNullToInt(dBAccessID));
            int result = 0;//当前行号
            string MonthRows = "";//记录应收年份有误的行号
            // DataLineRows collects rows whose arrears start date falls outside BillYear, and
            // DataLineRows1 those whose end date does; both use the same full-width comma
            // separator as MonthRows.
            string DataLineRows = "";//记录欠费开始日期有误的行号
            string DataLineRows1 = "";//记录欠费结束日期有误的行号
            int Count = 0;
            string strTableName = TableName;

            string strSql = "truncate table " + strTableName + "\r\n";

            StringBuilder strTotal = new StringBuilder();
            strTotal.Append(strSql);

            #region 获取第一部分插入值
            // Only when SystemCompany reports CompanyID 129 do the inserts include the two annual
            // billing-period columns; every other company uses the column set of the two-argument
            // version.
            if (new SystemCompany().CompanyID == 129)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    result++;

                    string Field1 = string.Empty;//对象类型和具体对象
                    string Field2 = string.Empty;//金额和年份
                    string IsAmount = "0";//用于判断金额是否为空

                    //insert 语句拼装
                    if (dt.Columns.IndexOf("房号") != -1)
                    {
                        // The column list here has two more entries than the other branch, and
                        // every Field2 built in this branch supplies matching values for them.
                        strSql = "insert into " + strTableName + " ([房号] ,[收费对象类型],[收费项目] \r\n" +
                                        ",[应收金额],[已收金额],[单价] ,[计费周期起始日期],[计费周期结束日期],[年度计费周期起始日期],[年度计费周期结束日期],[缴款日期] \r\n " +
                                                ",[收费标准名称],[发票号码],[预收款余额]," +
                                                "[预收款收取日期],[预收款发票号码],[应收日期]) \r\n values ";
                        Field1 = "'" + dr["房号"].ToString() + "','" + dr["收费对象类型"].ToString() + "','" +
                                dr["收费项目"].ToString() + "',\r\n";
                    }
                    else
                    {
                        strSql = "insert into " + strTableName + " ([管理处] ,[小区编号],[小区名称],[组团编号] ,[组团名称],[大楼编号],[大楼名称],[单元编号],[单元名称] \r\n " +
                ",[楼层编号],[房间编号],[别墅编号],[停车场编号],[停车场名称],[车区编号],[车区名称],[车位编号] \r\n " +
                ",[收费对象客户姓名],[收费对象证件号码],[应收金额],[已收金额],[单价] ,[计费周期起始日期],[计费周期结束日期],[年度计费周期起始日期],[年度计费周期结束日期],[缴款日期] \r\n " +
                ",[收费标准名称],[发票号码],[预收款余额]," +
                "[预收款收取日期],[预收款发票号码],[应收日期]) \r\n values ";
                        Field1 = "'" + dr["管理处"].ToString() + "','" +
                dr["小区编号"].ToString() + "','" + dr["小区名称"].ToString() + "','" +
                dr["组团编号"].ToString() + "', \r\n'" + dr["组团名称"].ToString() + "','" + dr["大楼编号"].ToString() + "','" + dr["大楼名称"].ToString() + "','" +
                dr["单元编号"].ToString() + "', \r\n'" + dr["单元名称"].ToString() + "','" + dr["楼层编号"].ToString() + "','" + dr["房间编号"].ToString() + "','" + dr["别墅编号"].ToString() +
                "','" + dr["停车场编号"].ToString() + "', \r\n'" + dr["停车场名称"].ToString() + "','" + dr["车区编号"].ToString() + "','" + dr["车区名称"].ToString() +
                "','" + dr["车位编号"].ToString() + "', \r\n'" + dr["收费对象客户姓名"].ToString() + "','" + dr["收费对象证件号码"].ToString() + "', \r\n";
                    }

                    int BillYear;
                    if (dr["应收年份"].ToString() == "" || dr["应收年份"].ToString().Length != 4)
                    {
                        BillYear = DateTime.Now.Year;
                        MonthRows = MonthRows + result.ToString() + "，";
                    }
                    else
                    {
                        try
                        {
                            BillYear = Convert.ToInt32(dr["应收年份"].ToString());
                        }
                        catch
                        {
                            BillYear = DateTime.Now.Year;
                        }
                    }

                    #region 计费周期期间检查
                    string arrearsBeginDate = "";//欠费开始日期
                    string arrearsEndDate = "";//欠费结束日期
                    int intStartMonth = 1;
                    int intEndMonth = 12;
                    if (dt.Columns.IndexOf("欠费开始日期") != -1)
                    {
                        if (PublicFuction.CStrToDate(dr["欠费开始日期"].ToString()).Year == BillYear)
                        {
                            arrearsBeginDate = PublicFuction.CStrToDate(dr["欠费开始日期"].ToString()).ToString("yyyy-MM-dd");
                            intStartMonth = PublicFuction.CStrToDate(dr["欠费开始日期"].ToString()).Month;
                        }
                        else if (dr["欠费开始日期"].ToString() != "" && PublicFuction.CStrToDate(dr["欠费开始日期"].ToString()).Year != BillYear)
                        {
                            // Instead of throwing as the two-argument version does, the row number
                            // is recorded and the row is still expanded using the default month
                            // range.
                            DataLineRows = DataLineRows + result.ToString() + "，";
                        }


                        if (PublicFuction.CStrToDate(dr["欠费结束日期"].ToString()).Year == BillYear)
                        {
                            arrearsEndDate = PublicFuction.CStrToDate(dr["欠费结束日期"].ToString()).ToString("yyyy-MM-dd");
                            intEndMonth = PublicFuction.CStrToDate(dr["欠费结束日期"].ToString()).Month;
                        }
                        else if (dr["欠费结束日期"].ToString() != "" && PublicFuction.CStrToDate(dr["欠费结束日期"].ToString()).Year != BillYear)
                        {
                            DataLineRows1 = DataLineRows1 + result.ToString() + "，";
                        }
                    }
                    #endregion

                    #region 各月信息简要
                    for (int i = intStartMonth; i <= intEndMonth; i++)
                    {
                        DateTime dtStart = new DateTime(BillYear, i, 1);
                        string strStart = dtStart.ToString("yyyy-MM-dd");

                        if (i == intStartMonth && arrearsBeginDate != "")
                        {
                            strStart = arrearsBeginDate;
                        }


                        DateTime dtEnd = new DateTime(i == 12 ? BillYear + 1 : BillYear, i == 12 ? 1 : i + 1, 1);
                        dtEnd = dtEnd.AddDays(-1);
                        string strEnd = dtEnd.ToString("yyyy-MM-dd");

                        if (i == intEndMonth && arrearsEndDate != "")
                        {
                            strEnd = arrearsEndDate;
                        }

                        string strStartDate;
                        // A blank annual start or end falls back to the current month's start or
                        // end, so each monthly row still gets values for both annual columns.
                        if (dr["年度计费周期起始日期"].ToString() == "") { strStartDate = strStart; }
                        else
                        { strStartDate = PublicFuction.CStrToDate(dr["年度计费周期起始日期"].ToString()).ToString("yyyy-MM-dd"); }

                        string strEndDate;
                        if (dr["年度计费周期结束日期"].ToString() == "") { strEndDate = strEnd; }
                        else
                        { strEndDate = PublicFuction.CStrToDate(dr["年度计费周期结束日期"].ToString()).ToString("yyyy-MM-dd"); }



                        #region 获取第二部分插入值
                        string YingsAmount = "";//应收款
                        string YishouAmount = "";//已收款
                        string PreAmount = "";//预收款余额
                        try
                        {
                            YingsAmount = dr[i.ToString() + "月应收款"].ToString();
                            YishouAmount = dr[i.ToString() + "月已收款"].ToString();//已收款金额

                        }
                        catch
                        {
                            continue;
                        }

                        PreAmount = "0";
                        if (i == 1)
                        {
                            PreAmount = dr["预收款余额"].ToString();
                        }

                        //金额项
                        if (dt.Columns.IndexOf("应收日期") != -1)
                        {
                            // Value order must match the insert's column list: amounts and price,
                            // month start and end, annual start and end, payment date, then
                            // standard name, invoice, prepayment fields and 应收日期.
                            Field2 = "'" + YingsAmount + "','" + YishouAmount + "','" +
                            dr["单价"].ToString() + "',\r\n'" + strStart + "','" + strEnd + "','" + strStartDate + "','" + strEndDate + "','" + dr["缴款日期"].ToString() + "', \r\n'" +
                            dr["收费标准名称"].ToString() + "','" + dr["发票号码"].ToString() + "','" + PreAmount + "','" +
                            dr["预收款收取日期"].ToString() + "','" + dr["预收款发票号码"].ToString() + "','" + PublicFuction.CNullToStr(dr["应收日期"]) + "'\r\n";
                        }
                        else
                        {
                            Field2 = "'" + YingsAmount + "','" + YishouAmount + "','" +
                            dr["单价"].ToString() + "',\r\n'" + strStart + "','" + strEnd + "','" + strStartDate + "','" + strEndDate + "','" + dr["缴款日期"].ToString() + "', \r\n'" +
                            dr["收费标准名称"].ToString() + "','" + dr["发票号码"].ToString() + "','" + PreAmount + "','" +
                            dr["预收款收取日期"].ToString() + "','" + dr["预收款发票号码"].ToString() + "','' \r\n";
                        }

                        #endregion

                        if (((YingsAmount != "" && YingsAmount != "0" && YingsAmount != "0.00") || (PreAmount != "0" && PreAmount != "" && PreAmount != "0.00")))
                        {
                            strTotal.Append(strSql).Append("(" + Field1 + Field2 + ")").Append("\r\n");
                            IsAmount = "1";
                        }
                        if (YingsAmount == "" && YishouAmount != "")
                        {
                            strTotal.Append(strSql).Append("(" + Field1 + Field2 + ")").Append("\r\n");
                            IsAmount = "1";
                        }
                    }
                    #endregion


                    //部分账目没有生成应收款记录，需另外添加一条记录
                    if (IsAmount == "0")
                    {
                        if (dt.Columns.IndexOf("应收日期") != -1)
                        {
                            // The placeholder row has two extra blank values, compared with the
                            // other branch, to fill the annual period columns.
                            Field2 = "'','','" +
                            dr["单价"].ToString() + "',\r\n'','','','','','" +
                            dr["收费标准名称"].ToString() + "','','','','','" + PublicFuction.CNullToStr(dr["应收日期"]) + "'\r\n";
                        }
                        else
                        {
                            Field2 = "'','','" +
                            dr["单价"].ToString() + "',\r\n'','','','','','" +
                            dr["收费标准名称"].ToString() + "','','','','',''\r\n";
                        }
                        strTotal.Append(strSql).Append("(" + Field1 + Field2 + ")").Append("\r\n");
                    }
                }
            }
            else
            {
                // This branch repeats the two-argument expansion exactly, except that arrears-year
                // mismatches are collected rather than thrown.
                foreach (DataRow dr in dt.Rows)
                {
                    result++;
                    string Field1 = string.Empty;//对象类型和具体对象
                    string Field2 = string.Empty;//金额和年份
                    string IsAmount = "0";//用于判断金额是否为空

                    if (dt.Columns.IndexOf("房号") != -1)
                    {
                        strSql = "insert into " + strTableName + " ([房号] ,[收费对象类型],[收费项目] \r\n" +
                                        ",[应收金额],[已收金额],[单价] ,[计费周期起始日期],[计费周期结束日期],[缴款日期] \r\n " +
                                                ",[收费标准名称],[发票号码],[预收款余额]," +
                                                "[预收款收取日期],[预收款发票号码],[应收日期]) \r\n values ";
                        Field1 = "'" + dr["房号"].ToString() + "','" + dr["收费对象类型"].ToString() + "','" +
                                dr["收费项目"].ToString() + "',\r\n";
                    }
                    else
                    {
                        strSql = "insert into " + strTableName + " ([管理处] ,[小区编号],[小区名称],[组团编号] ,[组团名称],[大楼编号],[大楼名称],[单元编号],[单元名称] \r\n " +
                ",[楼层编号],[房间编号],[别墅编号],[停车场编号],[停车场名称],[车区编号],[车区名称],[车位编号] \r\n " +
                ",[收费对象客户姓名],[收费对象证件号码],[应收金额],[已收金额],[单价] ,[计费周期起始日期],[计费周期结束日期],[缴款日期] \r\n " +
                ",[收费标准名称],[发票号码],[预收款余额]," +
                "[预收款收取日期],[预收款发票号码],[应收日期]) \r\n values ";
                        Field1 = "'" + dr["管理处"].ToString() + "','" +
                dr["小区编号"].ToString() + "','" + dr["小区名称"].ToString() + "','" +
                dr["组团编号"].ToString() + "', \r\n'" + dr["组团名称"].ToString() + "','" + dr["大楼编号"].ToString() + "','" + dr["大楼名称"].ToString() + "','" +
                dr["单元编号"].ToString() + "', \r\n'" + dr["单元名称"].ToString() + "','" + dr["楼层编号"].ToString() + "','" + dr["房间编号"].ToString() + "','" + dr["别墅编号"].ToString() +
                "','" + dr["停车场编号"].ToString() + "', \r\n'" + dr["停车场名称"].ToString() + "','" + dr["车区编号"].ToString() + "','" + dr["车区名称"].ToString() +
                "','" + dr["车位编号"].ToString() + "', \r\n'" + dr["收费对象客户姓名"].ToString() + "','" + dr["收费对象证件号码"].ToString() + "', \r\n";
                    }

                    int BillYear;
                    if (dr["应收年份"].ToString() == "" || dr["应收年份"].ToString().Length != 4)
                    {
                        BillYear = DateTime.Now.Year;
                        MonthRows = MonthRows + result.ToString() + "，";
                    }
                    else
                    {
                        try
                        {
                            BillYear = Convert.ToInt32(dr["应收年份"].ToString());
                        }
                        catch
                        {
                            BillYear = DateTime.Now.Year;
                        }
                    }

                    #region 计费周期期间检查
                    string arrearsBeginDate = "";//欠费开始日期
                    string arrearsEndDate = "";//欠费结束日期
                    int intStartMonth = 1;
                    int intEndMonth = 12;
                    if (dt.Columns.IndexOf("欠费开始日期") != -1)
                    {
                        if (PublicFuction.CStrToDate(dr["欠费开始日期"].ToString()).Year == BillYear)
                        {
                            arrearsBeginDate = PublicFuction.CStrToDate(dr["欠费开始日期"].ToString()).ToString("yyyy-MM-dd");
                            intStartMonth = PublicFuction.CStrToDate(dr["欠费开始日期"].ToString()).Month;
                        }
                        else if (dr["欠费开始日期"].ToString() != "" && PublicFuction.CStrToDate(dr["欠费开始日期"].ToString()).Year != BillYear)
                        {
                            DataLineRows = DataLineRows + result.ToString() + "，";
                        }


                        if (PublicFuction.CStrToDate(dr["欠费结束日期"].ToString()).Year == BillYear)
                        {
                            arrearsEndDate = PublicFuction.CStrToDate(dr["欠费结束日期"].ToString()).ToString("yyyy-MM-dd");
                            intEndMonth = PublicFuction.CStrToDate(dr["欠费结束日期"].ToString()).Month;
                        }
                        else if (dr["欠费结束日期"].ToString() != "" && PublicFuction.CStrToDate(dr["欠费结束日期"].ToString()).Year != BillYear)
                        {
                            DataLineRows1 = DataLineRows1 + result.ToString() + "，";
                        }
                    }
                    #endregion

                    #region 各月信息简要
                    for (int i = intStartMonth; i <= intEndMonth; i++)
                    {
                        DateTime dtStart = new DateTime(BillYear, i, 1);
                        string strStart = dtStart.ToString("yyyy-MM-dd");

                        if (i == intStartMonth && arrearsBeginDate != "")
                        {
                            strStart = arrearsBeginDate;
                        }


                        DateTime dtEnd = new DateTime(i == 12 ? BillYear + 1 : BillYear, i == 12 ? 1 : i + 1, 1);
                        dtEnd = dtEnd.AddDays(-1);
                        string strEnd = dtEnd.ToString("yyyy-MM-dd");

                        if (i == intEndMonth && arrearsEndDate != "")
                        {
                            strEnd = arrearsEndDate;
                        }

                        #region 获取第二部分插入值
                        string YingsAmount = "";//应收款
                        string YishouAmount = "";//已收款
                        string PreAmount = "";//预收款余额
                        try
                        {
                            YingsAmount = dr[i.ToString() + "月应收款"].ToString();
                            YishouAmount = dr[i.ToString() + "月已收款"].ToString();//已收款金额
                        }
                        catch
                        {
                            continue;
                        }
                        PreAmount = "0";
                        if (i == 1)
                        {
                            PreAmount = dr["预收款余额"].ToString();
                        }

                        //金额项
                        if (dt.Columns.IndexOf("应收日期") != -1)
                        {
                            Field2 = "'" + YingsAmount + "','" + YishouAmount + "','" +
                            dr["单价"].ToString() + "',\r\n'" + strStart + "','" + strEnd + "','" + dr["缴款日期"].ToString() + "', \r\n'" +
                            dr["收费标准名称"].ToString() + "','" + dr["发票号码"].ToString() + "','" + PreAmount + "','" +
                            dr["预收款收取日期"].ToString() + "','" + dr["预收款发票号码"].ToString() + "','" + PublicFuction.CNullToStr(dr["应收日期"]) + "'\r\n";
                        }
                        else
                        {
                            Field2 = "'" + YingsAmount + "','" + YishouAmount + "','" +
                            dr["单价"].ToString() + "',\r\n'" + strStart + "','" + strEnd + "','" + dr["缴款日期"].ToString() + "', \r\n'" +
                            dr["收费标准名称"].ToString() + "','" + dr["发票号码"].ToString() + "','" + PreAmount + "','" +
                            dr["预收款收取日期"].ToString() + "','" + dr["预收款发票号码"].ToString() + "','' \r\n";
                        }
                        #endregion

                        if (((YingsAmount != "" && YingsAmount != "0" && YingsAmount != "0.00") || (PreAmount != "0" && PreAmount != "" && PreAmount != "0.00")))
                        {
                            strTotal.Append(strSql).Append("(" + Field1 + Field2 + ")").Append("\r\n");
                            IsAmount = "1";
                        }
                        if (YingsAmount == "" && YishouAmount != "")
                        {
                            strTotal.Append(strSql).Append("(" + Field1 + Field2 + ")").Append("\r\n");
                            IsAmount = "1";
                        }
                    }
                    #endregion


                    //部分账目没有生成应收款记录，需另外添加一条记录
                    if (IsAmount == "0")
                    {
                        if (dt.Columns.IndexOf("应收日期") != -1)
                        {
                            Field2 = "'','','" +
                            dr["单价"].ToString() + "',\r\n'','','','" +
                            dr["收费标准名称"].ToString() + "','','','','','" + PublicFuction.CNullToStr(dr["应收日期"]) + "'\r\n";
                        }
                        else
                        {
                            Field2 = "'','','" +
                            dr["单价"].ToString() + "',\r\n'','','','" +
                            dr["收费标准名称"].ToString() + "','','','','',''\r\n";
                        }
                        strTotal.Append(strSql).Append("(" + Field1 + Field2 + ")").Append("\r\n");
                    }
                }
            }
            #endregion

            #region 保存并且返回数据
            ReturnCode rc;
            // strTotal always begins with the truncate, so this block always runs; the dBAccessID
            // test below picks the database that receives the batch.
            if (strTotal.ToString() != "")
            {
                if (PublicFuction.CNullToInt(dBAccessID) > 0)
                {
                    SqlConnection sqlConn = new SqlConnection(PublicFuction.Decrypt(strConn));
                    rc = DataSource.Execute(sqlConn, strTotal.ToString(), null);
                }
                else
                {
                    rc = DataSource.Execute(strTotal.ToString(), null);
                }

                if (rc.Code < 0)
                {
                    throw new Exception(rc.Summary);
                }
            }

            //如果年份有误，输出错误行数，不能存入
            if (MonthRows.Length > 0)
            {
                // After the batch runs the errors are reported in a fixed order, year problems
                // first, then start-date mismatches, then end-date mismatches, and only the first
                // non-empty list is raised.
                MonthRows = MonthRows.Substring(0, MonthRows.Length - 1);
                throw new Exception("第" + MonthRows + "行应收年份字段为空或填写有误，请确认!");
            }
            if (DataLineRows.Length > 0)
            {
                DataLineRows = DataLineRows.Substring(0, DataLineRows.Length - 1);
                throw new Exception("第" + DataLineRows + "行应收年份跟欠费期间不一致，请确认!");
            }
            if (DataLineRows1.Length > 0)
            {
                DataLineRows1 = DataLineRows1.Substring(0, DataLineRows1.Length - 1);
                throw new Exception("第" + DataLineRows1 + "行应收年份跟欠费期间不一致，请确认!");
            }

            //检查是否成功存入
            strSql = "select count(*) from " + strTableName;
            DataTable dtCount = new DataTable();
            // The count is read from the same database that received the batch.
            if (PublicFuction.CNullToInt(dBAccessID) > 0)
            {
                SqlConnection sqlConn = new SqlConnection(PublicFuction.Decrypt(strConn));
                rc = DataSource.Query(sqlConn, strSql, null, dtCount);
            }
            else
            {
                rc = DataSource.Query(strSql, null, dtCount);
            }
            if (rc.Code < 0)
            {
                throw new Exception(rc.Summary);
            }

            if (dtCount.Rows.Count > 0)
            {
                Count = int.Parse(dtCount.Rows[0][0].ToString());
            }
            if (Count <= 0)
            {
                throw new Exception("无正确的导入数据！");
            }
            return Count;
            #endregion
        }

        /// <summary>
        /// 合同附属房产数据样表 - 上传excel数据
        /// </summary>
        /// <param name="FilePath"></param>
        /// <param name="FileName"></param>
        /// <returns></returns>
        public DataTable ProcessDataForContractSonHouse(string FilePath, string FileName)
        {
            // Stages pairs of main and attached property names for the current session user in
            // 签约合同附属房产数据样表 and returns the staged rows in id order. No header or marker row is
            // skipped, and values are inserted exactly as loaded.
            string strFile = FilePath + @"\Upload\CrmManagement\MemberManagement\" + FileName;

            Excel objE = new BelleRia.Tools.Excel();
            DataTable dtData = objE.LoadNew(strFile, string.Empty);
            File.Delete(strFile);

            if (dtData.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }

            StringBuilder strbSQL = new StringBuilder();

            //删除旧的
            strbSQL.Append("delete from 签约合同附属房产数据样表 where UserID = " + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + " \r\n");
            //插入新的
            for (int i = 0; i < dtData.Rows.Count; i++)
            {
                
                string strSql = "insert into 签约合同附属房产数据样表(主房产名称,附属房产名称,UserID)\r\n" 
                    
                    + "values('" + dtData.Rows[i]["主房产名称"].ToString()
                    + "','" + dtData.Rows[i]["附属房产名称"].ToString() + "'," 
                    + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + ") \r\n";
                strbSQL.Append(strSql).Append("\r\n");
            }

            //返回用于参照的excel数据
            strbSQL.Append("select * from 签约合同附属房产数据样表 where UserID = " + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + " order by id \r\n");

            // As with the other staging methods, dt2 is filled by the closing select, and an empty
            // result becomes the no-data exception.
            DataTable dt2 = new DataTable();
            try
            {
                ReturnCode rc = DataSource.Query(strbSQL.ToString(), null, dt2);

                if (dt2.Rows.Count == 0)
                {
                    throw new Exception("上传文件没有发送数据！");
                }

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return dt2;
        }

        /// <summary>
        /// Loads a salary sheet through PublicFunction.Excel2DataS and returns it once the required
        /// columns are confirmed; nothing is written to the database.
        /// </summary>
        public DataTable ProcessDataForSalaryWell(string FilePath, string FileName)
        {
            string strFile = FilePath + @"\Upload\CrmManagement\MemberManagement\" + FileName;
            DataTable dtData = PublicFunction.Excel2DataS(strFile);
            File.Delete(strFile);

            if (dtData.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }


            //检查是否完整符合格式 
            string ColumnsList = "序号,部门,姓名";

            string[] arrColumn = ColumnsList.Split(',');
            for (int i = 0; i < arrColumn.Length; i++)
            {
                // The name indexer of DataColumnCollection returns null for a missing column, so
                // the first absent required column is reported by name.
                if (dtData.Columns[arrColumn[i]] == null)
                    throw new Exception("格式检查错误：数据列“" + arrColumn[i] + "”不存在！");
            }

            return dtData;
        }

        /// <summary>
        /// Drops TableName if it exists as a user table and recreates it with an identity ID column
        /// followed by one column per column of dt, typed from the DataTable's column types. The
        /// returned result is never changed, so a successful call returns 0.
        /// </summary>
        public int CreateDataFromExcel(DataTable dt,string TableName)
        {
            int result = 0;
            // The CreateFieldText token in this template is replaced by the generated column list,
            // which begins with a comma so it follows the ID definition directly.
            string strSql = " IF  EXISTS (SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[" + TableName + "]') AND type in (N'U'))\n" +
                                 " DROP TABLE [dbo].[" + TableName + "]\n" +
                                " CREATE TABLE [dbo].[" + TableName + "](\n" +
                                " [ID] [bigint] IDENTITY(1,1) NOT NULL " +
                                "CreateFieldText \n ) ON [PRIMARY]\n";

            string Field = string.Empty;
            foreach (DataColumn dc in dt.Columns)
            {
                if (dc.AutoIncrement || dc.ColumnName.ToUpper().Equals("ID"))
                {
                    continue;
                }
                string ColumnName = dc.ColumnName.Trim();
                // Columns headed # or 序 are renamed 序号; other names are bracketed with any closing
                // bracket doubled.
                Field = Field + ",\n[" + (ColumnName.Equals("#") || ColumnName.Equals("序") ? "序号" : ColumnName.Replace("]", "]]")) + "]";
                // Type mapping: DateTime becomes DATETIME, a value-type 序号 becomes INT, a
                // value-type 备注 becomes NVARCHAR(max), any other value type becomes DECIMAL(38,2),
                // and every reference type becomes NVARCHAR(255) with the Chinese_PRC_CI_AS
                // collation.
                if (dc.DataType.IsValueType)
                {
                    if (dc.DataType == Type.GetType("System.DateTime"))
                    {
                        Field += " [DATETIME] NULL";
                    }
                    else if (ColumnName.Equals("序号"))
                    {
                        Field += " [INT] NULL";
                    }
                    else if (ColumnName.Equals("备注"))
                    {
                        Field += " [NVARCHAR](max) NULL";
                    }
                    else
                    {
                        Field += " [DECIMAL](38,2) NULL";
                    }
                }
                else
                {
                    Field += " [NVARCHAR](255) COLLATE Chinese_PRC_CI_AS NULL";
                }
            }
            strSql = strSql.Replace("CreateFieldText", Field);
            // The drop and create run as one batch; a negative Code throws with its Summary.
            ReturnCode rc = DataSource.Execute(strSql, null);
            if (rc.Code < 0)
            {
                throw new Exception(rc.Summary);
            }
            return result;
        }

        /// <summary>
        /// Stages property sales receipt rows from Sheet1 for the current session user in
        /// 房产销售收款数据样表 and returns them in id order.
        /// </summary>
        public DataTable ProcessDataForPayment(string FilePath, string FileName)
        {
            string strFile = FilePath + @"\Upload\CrmManagement\MemberManagement\" + FileName;

            Excel objE = new BelleRia.Tools.Excel();
            // Unlike the contract import, the sheet name is given explicitly, so the workbook must
            // contain a sheet named Sheet1.
            DataTable dtData = objE.LoadNew(strFile, "Sheet1$");
            File.Delete(strFile);

            if (dtData.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }

            StringBuilder strbSQL = new StringBuilder();

            //删除旧的
            strbSQL.Append("delete from 房产销售收款数据样表 where UserID = " + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + " \r\n");
            //插入新的
            for (int i = 0; i < dtData.Rows.Count; i++)
            {

                // Every column named in the values must exist in the sheet; all values, the
                // amounts included, are inserted as quoted text exactly as loaded.
                string strSql = "insert into 房产销售收款数据样表(业务类型,业务编号,置业顾问,客户名称,房号,签约面积,签约单价,签约金额, \r\n" +
                                     "房款类型,应收金额,应收日期,已收金额,未收金额,本次收款金额,结算人员,结算方式,\r\n" +
                                     "结算日期,票据号码,银行账号,备注,应收款ID,\r\n" +
                                     "UserID)\r\n" +
                                     "values('" + dtData.Rows[i]["业务类型"].ToString()
                                     + "','" + dtData.Rows[i]["业务编号"].ToString()
                                     + "','" + dtData.Rows[i]["置业顾问"].ToString()
                                     + "','" + dtData.Rows[i]["客户名称"].ToString()
                                     + "','" + dtData.Rows[i]["房号"].ToString()
                                     + "','" + dtData.Rows[i]["签约面积"].ToString()
                                     + "','" + dtData.Rows[i]["签约单价"].ToString()
                                     + "','" + dtData.Rows[i]["签约金额"].ToString() + "', \r\n"

                                     + "'" + dtData.Rows[i]["房款类型"].ToString()
                                     + "','" + dtData.Rows[i]["应收金额"].ToString()
                                     + "','" + dtData.Rows[i]["应收日期"].ToString()
                                     + "','" + dtData.Rows[i]["已收金额"].ToString()
                                     + "','" + dtData.Rows[i]["未收金额"].ToString()
                                     + "','" + dtData.Rows[i]["本次收款金额"].ToString()
                                     + "','" + dtData.Rows[i]["结算人员"].ToString()
                                     + "','" + dtData.Rows[i]["结算方式"].ToString() + "', \r\n"

                                     + "'" + dtData.Rows[i]["结算日期"].ToString()
                                     + "','" + dtData.Rows[i]["票据号码"].ToString()
                                     + "','" + dtData.Rows[i]["银行账号"].ToString()
                                     + "','" + dtData.Rows[i]["备注"].ToString()
                                     + "','" + dtData.Rows[i]["应收款ID"].ToString() + "', \r\n"
                                     + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + ") \r\n";
                strbSQL.Append(strSql).Append("\r\n");
            }

            //返回用于参照的excel数据
            strbSQL.Append("select * from 房产销售收款数据样表 where UserID = " + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + " order by id \r\n");

            DataTable dt2 = new DataTable();
            try
            {
                ReturnCode rc = DataSource.Query(strbSQL.ToString(), null, dt2);

                if (dt2.Rows.Count == 0)
                {
                    throw new Exception("上传文件没有发送数据！");
                }

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return dt2;
        }

        /// <summary>
        /// Stages sales targets from Sheet1 for the current session user in 销售指标导入样表 and returns
        /// them in id order.
        /// </summary>
        public DataTable ProcessDataForSaleTarget(string FilePath, string FileName)
        {
            string strFile = FilePath + @"\Upload\CrmManagement\MemberManagement\" + FileName;

            Excel objE = new BelleRia.Tools.Excel();
            DataTable dtData = objE.LoadNew(strFile, "Sheet1$");
            File.Delete(strFile);

            if (dtData.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }

            StringBuilder strbSQL = new StringBuilder();

            //删除旧的
            strbSQL.Append("delete from 销售指标导入样表 where UserID = " + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + " \r\n");
            //插入新的
            for (int i = 0; i < dtData.Rows.Count; i++)
            {
                DataRow dr = dtData.Rows[i];

                // The nine target columns are read by name and inserted as text; the sheet row
                // order becomes the id order of the returned rows.
                string strSql = "insert into 销售指标导入样表(项目名称,经纪人名称,指标年月,当月销售指标,累计销售指标,年度销售指标,当月资金回笼指标,累计资金回笼指标,年度资金回笼指标,UserID)\r\n" +
                                     "values('" + dr["项目名称"].ToString() + "','" + dr["经纪人名称"].ToString() + "','" + dr["指标年月"].ToString()
                                     + "','" + dr["当月销售指标"].ToString() + "','" + dr["累计销售指标"].ToString() + "','" + dr["年度销售指标"].ToString()
                                     + "','" + dr["当月资金回笼指标"].ToString() + "','" + dr["累计资金回笼指标"].ToString() + "','" + dr["年度资金回笼指标"].ToString() + "', \r\n"
                                     + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + ") \r\n";                
                strbSQL.Append(strSql).Append("\r\n");
            }

            //返回用于参照的excel数据
            strbSQL.Append("select * from 销售指标导入样表 where UserID = " + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + " order by id \r\n");

            DataTable dt2 = new DataTable();
            try
            {
                ReturnCode rc = DataSource.Query(strbSQL.ToString(), null, dt2);

                if (dt2.Rows.Count == 0)
                {
                    throw new Exception("上传文件没有发送数据！");
                }

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return dt2;
        }


        /// <summary>
        /// Stages work assignments from Sheet1 for the current session user in 重要工作布置样表, tagging
        /// every row with SumID, and returns a shortened view of the staged rows.
        /// </summary>
        public DataTable ProcessDataForMonthImportWork(string FilePath, string FileName,string SumID)
        {
            string strFile = FilePath + @"\Upload\CrmManagement\MemberManagement\" + FileName;

            Excel objE = new BelleRia.Tools.Excel();
            DataTable dtData = objE.LoadNew(strFile, "Sheet1$");
            File.Delete(strFile);

            if (dtData.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }

            StringBuilder strbSQL = new StringBuilder();

            //删除旧的
            strbSQL.Append("delete from 重要工作布置样表 where UserID = " + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + " \r\n");
            //插入新的
            for (int i = 0; i < dtData.Rows.Count; i++)
            {
                string NodeNo = dtData.Rows[i]["关键词"].ToString();
                string FlowName = dtData.Rows[i]["工作内容"].ToString();
                string FlowDesc = dtData.Rows[i]["工作具体要求"].ToString();
                string BossLeader = dtData.Rows[i]["责任领导"].ToString();
                string Duty = dtData.Rows[i]["责任单位"].ToString();
                string Executant = dtData.Rows[i]["执行部门执行人"].ToString();
                string Finish = dtData.Rows[i]["完成时间"].ToString();
                string IsComProject = dtData.Rows[i]["是否项目公司"].ToString();
                string MeetingType = dtData.Rows[i]["会议名称"].ToString();


                // Three sheet columns land under different table names: 责任单位 goes to 执行部门, 执行部门执行人
                // to 执行人 and 完成时间 to 计划完成时间. SumID is pasted unquoted and must be numeric text.
                string strSql = "insert into 重要工作布置样表(关键词,工作内容,工作具体要求,责任领导,执行部门,执行人,计划完成时间,是否项目公司,会议名称,UserID,SumID)\r\n" +
                                     "values('" + NodeNo + "','"  + FlowName + "','" + FlowDesc + "','" + BossLeader + "','" + Duty + "','" + Executant + "','" + Finish + "','" + IsComProject + "','" + MeetingType + "'," + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + "," + SumID + ") \r\n";
                strbSQL.Append(strSql).Append("\r\n");
            }

            //返回用于参照的excel数据
            strbSQL.Append("select ID,UserID,关键词, Substring(工作内容,0,10) as 工作内容, Substring(工作具体要求,0,10) as 工作具体要求,责任领导,执行部门 as '责任单位',执行人 as '执行部门执行人',计划完成时间 as '完成时间', 是否项目公司,会议名称 from 重要工作布置样表 where UserID = " + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + " order by id \r\n");

            // The closing select renames those three columns back to the sheet's names and cuts
            // the two long text columns with Substring starting at 0, which in SQL Server yields
            // at most nine characters.
            DataTable dt2 = new DataTable();
            try
            {
                ReturnCode rc = DataSource.Query(strbSQL.ToString(), null, dt2);

                if (dt2.Rows.Count == 0)
                {
                    throw new Exception("上传文件没有发送数据！");
                }

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return dt2;
        }

        /// <summary>
        /// Stages owner and family-member data for the current session user in 个人客户信息导入样表 when Type
        /// is seperateCustomerInfo, and returns the staged rows. Columns are read by position
        /// rather than by name.
        /// </summary>
        public DataTable ProcessDataForCustomerInfo(string FilePath,string FileName,int Type)
        {
            string strFile = FilePath + @"\Upload\CrmManagement\MemberManagement\" + FileName;

            Excel objE = new BelleRia.Tools.Excel();
            DataTable dtData = objE.LoadFromExcel(strFile);
            File.Delete(strFile);

            if (dtData.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }

            StringBuilder strbSQL = new StringBuilder();

            // For any other Type no statements are added, and the return check below then decides
            // the outcome.
            if (Type == (int)BelleRia.Ado.SalesHouseDataSources.UploadType.seperateCustomerInfo)
            {
                //删除旧的
                strbSQL.Append("delete from 个人客户信息导入样表 where UserID = " + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + " \r\n");
                //插入新的
                DataRow drBefore = null;
                // The loop starts at row 2, so the first two loaded rows are treated as headers;
                // row 1 is still read for the value in column 32.
                for (int i = 2; i < dtData.Rows.Count; i++)
                {
                    DataRow dr = dtData.Rows[i];
                    // drBefore carries the most recent row whose column 2 is non-blank, so
                    // following rows with that cell blank inherit the owner's fields. If the first
                    // data row has column 2 blank, drBefore is still null and the insert below
                    // throws.
                    if (dr[2].ToString().Trim() != "")
                    {
                        drBefore = dr;
                    }

                    // Owner fields come from drBefore columns 0 to 13, 30 and 31; family and
                    // vehicle fields from the current row's columns 14 to 29; and one export-time
                    // value from row 1 column 32 is shared by every row.
                    string strSql = "insert into 个人客户信息导入样表(序号,项目名称,房号,业主姓名,出生年月,性别,民族,婚姻情况,身份证号码,联系电话,紧急联系人,紧急联系电话,常住联系地址,工作单位," +
                                     "姓名,与业主关系,身份证号码2,工作单位2,联系电话2,车型品牌,颜色,车牌号码,[车库/位号],[使用人],希望接收信息情况,售楼ID,导出时间,开户银行,开户行代码,代扣单位,银行卡号,开户行所在地,开户姓名,UserID)\r\n"
                                     +
                                     "values('" + drBefore[0].ToString() + "','" + drBefore[1].ToString() + "','" + drBefore[2].ToString() + "','" + drBefore[3].ToString() + "','" + drBefore[4].ToString() +

                                      "','" + drBefore[5].ToString() + "','" + drBefore[6].ToString() + "','" + drBefore[7].ToString() + "','" + drBefore[8].ToString() + "','" + drBefore[9].ToString() +

                                      "','" + drBefore[10].ToString() + "','" + drBefore[11].ToString() + "','" + drBefore[12].ToString() + "','" + drBefore[13].ToString() + "', \r\n" +

                                      "'" + dr[14].ToString() + "','" + dr[15].ToString() + "','" + dr[16].ToString() + "','" + dr[17].ToString() + "','" + dr[18].ToString() +

                                      "','" + dr[19].ToString() + "','" + dr[20].ToString() + "','" + dr[21].ToString() + "'," +

                                      "'" + dr[22].ToString() + "','" + dr[23].ToString() + "','" + drBefore[30].ToString() + "','" + drBefore[31].ToString() + "','" + dtData.Rows[1][32].ToString()+"',"+
                                      "'"+dr[24].ToString()+"','"+dr[25].ToString()+"','"+dr[26].ToString()+"','"+dr[27].ToString()+"','"+dr[28].ToString()+"','"+dr[29].ToString()+"', \r\n" +
                                      Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + ") \r\n";
                    strbSQL.Append(strSql).Append("\r\n");

                }

                //返回用于参照的excel数据
                strbSQL.Append("select ID, 项目名称,房号,业主姓名,出生年月,性别,民族,婚姻情况,身份证号码,联系电话,姓名 as 家庭成员,身份证号码2 as 身份证, 车型品牌,车牌号码,开户银行,开户行代码,代扣单位,银行卡号,开户行所在地,开户姓名,UserID from 个人客户信息导入样表 where UserID = " + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + " order by id \r\n");

            }
            DataTable dt2 = new DataTable();
            try
            {
                ReturnCode rc = DataSource.Query(strbSQL.ToString(), null, dt2);

                // Here a Code of 0 also counts as failure, unlike the staging methods that check
                // only the row count; the Summary is appended to the message.
                if (rc.Code <= 0 || dt2.Rows.Count == 0)
                {
                    throw new Exception("上传文件没有发送数据！" + rc.Summary);
                }

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return dt2;
        }

        /// <summary>
        /// Same owner and family staging as ProcessDataForCustomerInfo, reading Sheet1 and writing
        /// a shorter column set, with the owner's phone optionally encrypted according to a system
        /// parameter.
        /// </summary>
        public DataTable ProcessDataForCustomerServiceInfo(string FilePath, string FileName, int Type)
        {
            string strFile = FilePath + @"\Upload\CrmManagement\MemberManagement\" + FileName;

            
            Excel objE = new BelleRia.Tools.Excel();
            DataTable dtData = objE.LoadNew(strFile, "Sheet1$");
            File.Delete(strFile);

            if (dtData.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }

            StringBuilder strbSQL = new StringBuilder();
            // Parameter type 30250008 must return at least one row; its ParamValue equal to 1
            // switches encryption of the owner phone in column 9 through PublicFuction.Encrypt.
            DataTable vDt = new SystemParamValue().findByType("30250008");
            bool isEncrypt = vDt.Rows[0]["ParamValue"].ToString() == "1";
            if (Type == (int)BelleRia.Ado.SalesHouseDataSources.UploadType.seperateCustomerInfo)
            {
                //删除旧的
                strbSQL.Append("delete from 个人客户信息导入样表 where UserID = " + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + " \r\n");
                //插入新的
                DataRow drBefore = null;
                // Header handling and the carry-forward of owner rows work as in
                // ProcessDataForCustomerInfo, including the failure when the first data row has no
                // value in column 2.
                for (int i = 2; i < dtData.Rows.Count; i++)
                {
                    DataRow dr = dtData.Rows[i];
                    if (dr[2].ToString().Trim() != "")
                    {
                        drBefore = dr;
                    }

                    string strSql = "insert into 个人客户信息导入样表(序号,项目名称,房号,业主姓名,出生年月,性别,民族,婚姻情况,身份证号码,联系电话,紧急联系人,紧急联系电话,常住联系地址,工作单位," +
                                     "姓名,与业主关系,身份证号码2,工作单位2,联系电话2,车型品牌,颜色,车牌号码,[车库/位号],[使用人],希望接收信息情况,售楼ID,UserID)\r\n"
                                     +
                                     "values('" + drBefore[0].ToString() + "','" + drBefore[1].ToString() + "','" + drBefore[2].ToString() + "','" + drBefore[3].ToString() + "','" + drBefore[4].ToString() +

                                      "','" + drBefore[5].ToString() + "','" + drBefore[6].ToString() + "','" + drBefore[7].ToString() + "','" + drBefore[8].ToString() + "','" + (isEncrypt ? PublicFuction.Encrypt(drBefore[9].ToString()) : drBefore[9].ToString()) +

                                      "','" + drBefore[10].ToString() + "','" + drBefore[11].ToString() + "','" + drBefore[12].ToString() + "','" + drBefore[13].ToString() + "', \r\n" +

                                      "'" + dr[14].ToString() + "','" + dr[15].ToString() + "','" + dr[16].ToString() + "','" + dr[17].ToString() + "','" + dr[18].ToString() +

                                      "','" + dr[19].ToString() + "','" + dr[20].ToString() + "','" + dr[21].ToString() + "'," +

                                      "'" + dr[22].ToString() + "','" + dr[23].ToString() + "','" + drBefore[30].ToString() + "','" + drBefore[31].ToString() + "', \r\n" +
                                      Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + ") \r\n";
                    strbSQL.Append(strSql).Append("\r\n");

                }

                //返回用于参照的excel数据
                strbSQL.Append("select ID, 项目名称,房号,业主姓名,出生年月,性别,民族,婚姻情况,身份证号码,联系电话,姓名 as 家庭成员,身份证号码2 as 身份证, 车型品牌,车牌号码,UserID from 个人客户信息导入样表 where UserID = " + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + " order by id \r\n");

            }



            DataTable dt2 = new DataTable();
            try
            {
                ReturnCode rc = DataSource.Query(strbSQL.ToString(), null, dt2);

                // Only the row count is checked here, so a zero Code with rows returned is
                // accepted.
                if (dt2.Rows.Count == 0)
                {
                    throw new Exception("上传文件没有发送数据！");
                }

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return dt2;
        }

        /// <summary>
        /// Stages subscription records for the current session user in 认筹信息数据样表, encrypting the
        /// phone on the way in and decrypting it in the returned rows.
        /// </summary>
        public DataTable ProcessDataForSmallReserve(string FilePath, string FileName)
        {
            string strFile = FilePath + @"\Upload\CrmManagement\MemberManagement\" + FileName;

            Excel objE = new BelleRia.Tools.Excel();
            DataTable dtData = objE.Load(strFile, string.Empty);
            File.Delete(strFile);

            if (dtData.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }

            StringBuilder strbSQL = new StringBuilder();

            //删除旧的
            strbSQL.Append("delete from 认筹信息数据样表 where UserID = " + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + " \r\n");
            //插入新的
            for (int i = 0; i < dtData.Rows.Count; i++)
            {
                // As in the contract import, only a first row with the 本行留空 marker in 项目名称 is
                // skipped.
                if (i == 0 && dtData.Rows[i]["项目名称"].ToString() == "本行留空")
                {
                    continue;
                }
                
                // 手机号码 passes through EncryptPhoneForSales; the other six columns are inserted as
                // loaded.
                string strSql = "insert into 认筹信息数据样表(项目名称,认筹号,客户姓名,置业顾问,手机号码,证件号码,通信地址,UserID)\r\n" +
                    "values('" + dtData.Rows[i]["项目名称"].ToString() +
                    "','" + dtData.Rows[i]["认筹号"].ToString() + "','" + dtData.Rows[i]["客户姓名"].ToString() + "','" + dtData.Rows[i]["置业顾问"].ToString() +
                    "','" + new CustomerInfo().EncryptPhoneForSales(dtData.Rows[i]["手机号码"].ToString()) + "','" + dtData.Rows[i]["证件号码"].ToString() +
                    "','" + dtData.Rows[i]["通信地址"].ToString() +
                    "'," + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + ") \r\n";
                strbSQL.Append(strSql).Append("\r\n");
            }

            strbSQL.Append("select * from 认筹信息数据样表 where UserID = " + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + " order by id \r\n");

            DataTable dt2 = new DataTable();
            try
            {
                ReturnCode rc = DataSource.Query(strbSQL.ToString(), null, dt2);

                if (dt2.Rows.Count == 0)
                {
                    throw new Exception("上传文件没有发送数据！");
                }

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

            // DecryptPhoneForSales turns the stored phones back into readable numbers in the table
            // handed to the caller.
            return new CustomerInfo().DecryptPhoneForSales(dt2);
        }

        /// <summary>
        /// 协议数据样表 - 上传excel数据
        /// </summary>
        /// <param name="FilePath"></param>
        /// <param name="FileName"></param>
        /// <returns></returns>
        public DataTable ProcessDataForReserve(string FilePath, string FileName)
        {
            // Stages agreement records for the current session user in 协议数据样表, normalizes numeric
            // and date fields in SQL, and returns the rows with phones decrypted.
            string strFile = FilePath + @"\Upload\CrmManagement\MemberManagement\" + FileName;

            Excel objE = new BelleRia.Tools.Excel();
            DataTable dtData = objE.LoadNew(strFile, string.Empty);
            File.Delete(strFile);

            if (dtData.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }

            StringBuilder strbSQL = new StringBuilder();

            //删除旧的
            strbSQL.Append("delete from 协议数据样表 where UserID = " + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + " \r\n");
            //插入新的
            for (int i = 0; i < dtData.Rows.Count; i++)
            {
                // Only a first row carrying the 本行留空 marker in 项目名称 is skipped.
                if (i == 0 && dtData.Rows[i]["项目名称"].ToString() == "本行留空")
                {
                    continue;
                }

                // All three mobile numbers are encrypted before storage; every named column must
                // exist in the sheet.
                string strSql = "insert into 协议数据样表(项目名称,组团名称,楼幢名称,单元名称,房号,签订协议日期,协议转合同到期日期, \r\n" +
                    "客户名称1,证件号码1,手机1,固定电话1,邮寄地址1,邮编1,\r\n" +
                    "客户名称2,证件号码2,手机2,固定电话2,邮寄地址2,邮编2,\r\n" +
                    "客户名称3,证件号码3,手机3,固定电话3,邮寄地址3,邮编3,\r\n" +
                    "经纪人,折扣比例,特殊折扣金额,总折扣金额,\r\n" +
                    "签约单价,合同金额,付款方式,\r\n" +
                    "应收定金,已收定金,发票号码,结算人员,结算日期,结算方式,\r\n" +
                    "备注,UserID)\r\n" +
                    "values('" + dtData.Rows[i]["项目名称"].ToString() +
                    "','" + dtData.Rows[i]["组团名称"].ToString() + "','" + dtData.Rows[i]["楼幢名称"].ToString() + "','" + dtData.Rows[i]["单元名称"].ToString() + "','" + dtData.Rows[i]["房号"].ToString() +

                    "','" + dtData.Rows[i]["签订协议日期"].ToString() + "','" + dtData.Rows[i]["协议转合同到期日期"].ToString() + "', \r\n" +

                    "'" + dtData.Rows[i]["客户名称1"].ToString() + "','" + dtData.Rows[i]["证件号码1"].ToString() + "','" + new CustomerInfo().EncryptPhoneForSales(dtData.Rows[i]["手机1"].ToString()) + "','" + dtData.Rows[i]["固定电话1"].ToString() +
                    "','" + dtData.Rows[i]["邮寄地址1"].ToString() + "','" + dtData.Rows[i]["邮编1"].ToString() + "', \r\n" +

                     "'" + dtData.Rows[i]["客户名称2"].ToString() + "','" + dtData.Rows[i]["证件号码2"].ToString() + "','" + new CustomerInfo().EncryptPhoneForSales(dtData.Rows[i]["手机2"].ToString()) + "','" + dtData.Rows[i]["固定电话2"].ToString() +


                    "','" + dtData.Rows[i]["邮寄地址2"].ToString() + "','" + dtData.Rows[i]["邮编2"].ToString() + "', \r\n" +

                    "'" + dtData.Rows[i]["客户名称3"].ToString() + "','" + dtData.Rows[i]["证件号码3"].ToString() + "','" + new CustomerInfo().EncryptPhoneForSales(dtData.Rows[i]["手机3"].ToString()) + "','" + dtData.Rows[i]["固定电话3"].ToString() +


                    "','" + dtData.Rows[i]["邮寄地址3"].ToString() + "','" + dtData.Rows[i]["邮编3"].ToString() + "', \r\n" +

                    "'" + dtData.Rows[i]["经纪人"].ToString() + "','" + dtData.Rows[i]["折扣比例"].ToString() + "','" + dtData.Rows[i]["特殊折扣金额"].ToString() + "','" + dtData.Rows[i]["总折扣金额"].ToString() + "', \r\n" +

                    "'" + dtData.Rows[i]["签约单价"].ToString() + "','" + dtData.Rows[i]["合同金额"].ToString() + "','" + dtData.Rows[i]["付款方式"].ToString() + "',\r\n" +


                     "'" + dtData.Rows[i]["应收定金"].ToString() + "','" + dtData.Rows[i]["已收定金"].ToString() + "','" + dtData.Rows[i]["发票号码"].ToString() + "','" + dtData.Rows[i]["结算人员"].ToString() + "','" + dtData.Rows[i]["结算日期"].ToString() + "','" + dtData.Rows[i]["结算方式"].ToString() + "', \r\n" +

                     "'" + dtData.Rows[i]["备注"].ToString() + "'," + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + ") \r\n";

                strbSQL.Append(strSql).Append("\r\n");
            }

            #region 日期校验与数字校验

            // Non-numeric amounts become 0, except 折扣比例, which becomes 100, and the three date
            // fields become an empty string when ISDATE rejects them. Unlike the contract import
            // there is no reshaping by payment method.
            string strSql3 = "update  协议数据样表 \r\n" +
                "set \r\n" +               
                "折扣比例 = case when ISNUMERIC(折扣比例)=0 then '100' else 折扣比例 end, \r\n" +
               "特殊折扣金额 = case when ISNUMERIC(特殊折扣金额)=0 then '0' else 特殊折扣金额 end, \r\n" +
               "总折扣金额 = case when ISNUMERIC(总折扣金额)=0 then '0' else 总折扣金额 end, \r\n" +
                "签约单价 = case when ISNUMERIC(签约单价)=0 then '0' else 签约单价 end,\r\n" +
               "合同金额 = case when ISNUMERIC(合同金额)=0 then '0' else 合同金额 end, \r\n" +
               "应收定金 = case when ISNUMERIC(应收定金)=0 then '0' else 应收定金 end,\r\n" +
               "已收定金 = case when ISNUMERIC(已收定金)=0 then '0' else 已收定金 end,\r\n" +
               "签订协议日期 = case when Isdate(签订协议日期)=0 then '' else 签订协议日期 end,\r\n" +
                "协议转合同到期日期 = case when Isdate(协议转合同到期日期)=0 then '' else 协议转合同到期日期 end,\r\n" +
               "结算日期 = case when Isdate(结算日期)=0 then '' else 结算日期 end \r\n" +  
                "where UserID = " + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + "\r\n\r\n" ;
            
            strbSQL.Append(strSql3).Append("\r\n");
            
                //返回用于参照的excel数据
            strbSQL.Append(strSql3).Append("select * from 协议数据样表 where UserID = " + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + " order by id \r\n");
            #endregion

            

            DataTable dt2 = new DataTable();
            try
            {
                // The batch ends with the select, so dt2 holds this user's rows in id order after
                // normalization.
                ReturnCode rc = DataSource.Query(strbSQL.ToString(), null, dt2);

                if (dt2.Rows.Count == 0)
                {
                    throw new Exception("上传文件没有发送数据！");
                }

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

            return new CustomerInfo().DecryptPhoneForSales(dt2);
        }

        /// <summary>
        /// 零售管理明细批量导入 - 导入excel数据
        /// </summary>
        /// <param name="FilePath"></param>
        /// <param name="FileName"></param>
        /// <param name="BatchID"></param>
        /// <returns></returns>
        public DataTable ProcessDataForRetail(string FilePath, string FileName, long BatchID)
        {
            // Stages retail detail rows under BatchID in 零售管理明细批量导入样表 and returns one row per
            // staged record, so the caller can count them.
            string strFile = FilePath + @"\Upload\CrmManagement\MemberManagement\" + FileName;

            Excel objE = new BelleRia.Tools.Excel();
            DataTable dtData = objE.Load(strFile, string.Empty); //当前必须是下载模板
            File.Delete(strFile);

            if (dtData.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }

            // The opening delete removes rows of this batch plus rows whose BatchID is more than
            // 86400000 below the current one, which per the comment above is one day when BatchID
            // counts milliseconds.
            StringBuilder strbSQL = new StringBuilder();

            #region 导入之前删除不必要的数据
            //删除本批次及生成时间超过1天（ms）的批次
            strbSQL.Append("delete from 零售管理明细批量导入样表 " + 
                "where BatchID = " + BatchID + 
                " or " + BatchID + " - BatchID > 86400000 \r\n");
            #endregion

            string tempStr = string.Empty;
            // num numbers only the rows actually inserted, starting at 1, and becomes BatchNO;
            // skipped rows do not consume a number.
            int num = 1;
            for (int i = 0; i < dtData.Rows.Count; i++)
            {
                // Row 0 is always skipped, so the first loaded row is treated as part of the
                // template.
                if (i == 0)
                    continue;
                // Rows with a blank 产品信息 are skipped.
                if (dtData.Rows[i]["产品信息"].ToString().Trim() == string.Empty)
                    continue;
                DateTime DeliveryDate;
                // Dates that DateTime.TryParse can read are stored as yyyy-MM-dd; anything else
                // becomes an empty string rather than an error.
                string DeliveryDate2 = DateTime.TryParse(dtData.Rows[i]["交货日期"].ToString(), out DeliveryDate) ? DeliveryDate.ToString("yyyy-MM-dd") : "";
                DateTime ContractSignDate;
                string ContractSignDate2 = DateTime.TryParse(dtData.Rows[i]["合同签订日期"].ToString(), out ContractSignDate) ? ContractSignDate.ToString("yyyy-MM-dd") : "";
               
                // The three money columns go through CNullToDec and are written unquoted as
                // numbers; 交货方式, 付款方式 and 进货方式 are trimmed, and other text is inserted as loaded.
                tempStr = "insert into 零售管理明细批量导入样表(BatchID,BatchNO,Numbers,DeliveryNumber,VIPNo,CustomerName,CustomerTel,CustomerQQ,ReceiveAddress,DeliveryDate,DeliveryWay,ProductInfo,ProductSummary,TotalPrice,PaidMoney,PaidType,ContractSignDate,PurchasePrice,PurchaseUnit,PurchaseType) values(\r\n" +
                "" + BatchID + "," + (num++) + ",\'" + dtData.Rows[i]["编号"].ToString() + "\',\'" + dtData.Rows[i]["供货单号"].ToString() + "\',\'" + dtData.Rows[i]["VIP卡号"].ToString() + "\',\'" + dtData.Rows[i]["客户全称"].ToString() + "\'," +
                "\'" + dtData.Rows[i]["客户电话"].ToString() + "\',\'" + dtData.Rows[i]["客户QQ"].ToString() + "\',\'" + dtData.Rows[i]["收货地址"].ToString() + "\',\'" + DeliveryDate2 + "\',\'" + dtData.Rows[i]["交货方式"].ToString().Trim() + "\',\'" + dtData.Rows[i]["产品信息"].ToString() + "\'," +
                "\'" + dtData.Rows[i]["产品汇总描述"].ToString() + "\'," + PublicFuction.CNullToDec(dtData.Rows[i]["成交总价"].ToString()) + "," + PublicFuction.CNullToDec(dtData.Rows[i]["收款合计"].ToString()) + "," +
                "\'" + dtData.Rows[i]["付款方式"].ToString().Trim() + "\',\'" + ContractSignDate2 + "\'," + PublicFuction.CNullToDec(dtData.Rows[i]["进货价"].ToString()) + "," +
                "\'" + dtData.Rows[i]["进货单位"].ToString() + "\',\'" + dtData.Rows[i]["进货方式"].ToString().Trim() + "\') \r\n";
                strbSQL.Append(tempStr).Append("\r\n");
            }
            // The closing select returns the constant 1 for each row of this batch, so dt2 holds
            // only a row count in effect.
            strbSQL.Append("select 1 \r\n");
            strbSQL.Append("from 零售管理明细批量导入样表 where BatchID = " + BatchID + " \r\n");


            DataTable dt2 = new DataTable();
            try
            {
                ReturnCode rc = DataSource.Query(strbSQL.ToString(), null, dt2);

                if (dt2.Rows.Count == 0)
                {
                    throw new Exception("上传文件没有发送数据！");
                }

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return dt2;
        }


        /// <summary>
        /// 房屋出租样表 - 上传excel数据
        /// </summary>
        /// <param name="FilePath"></param>
        /// <param name="FileName"></param>
        /// <returns></returns>
        public DataTable ProcessDataForRent(string FilePath, string FileName)
        {
            // Stages tenant records in 房屋出租样表 and returns this session user's staged rows.
            string strFile = FilePath + @"\Upload\CrmManagement\MemberManagement\" + FileName;

            Excel objE = new BelleRia.Tools.Excel();
            DataTable dtData = objE.Load(strFile, string.Empty);
            File.Delete(strFile);

            if (dtData.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }

            // The table is truncated for all users, while the returned rows are filtered to the
            // current session user.
            StringBuilder strbSQL = new StringBuilder();

            //删除旧的
            strbSQL.Append("truncate table  房屋出租样表 ");
            //插入新的
            for (int i = 0; i < dtData.Rows.Count; i++)
            {

                string strSql = "insert into 房屋出租样表(房号,租户姓名,身份证号,手机号码,承租日期,上家退租日期, \r\n" +
                    "UserID)\r\n" +
                    "values('" + dtData.Rows[i]["房号"].ToString() +
                    "','" + dtData.Rows[i]["租户姓名"].ToString() + "','" + dtData.Rows[i]["身份证号"].ToString() +
                    "','" + dtData.Rows[i]["手机号码"].ToString() +
                    "','" + dtData.Rows[i]["承租日期"].ToString() +
                    "','" + dtData.Rows[i]["上家退租日期"].ToString() +
                    "',\r\n" + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + ") \r\n";
                strbSQL.Append(strSql).Append("\r\n");
            }

            //返回用于参照的excel数据
            strbSQL.Append("select * from 房屋出租样表 where UserID = " + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + " order by id \r\n");

            DataTable dt2 = new DataTable();
            try
            {
                ReturnCode rc = DataSource.Query(strbSQL.ToString(), null, dt2);

                if (dt2.Rows.Count == 0)
                {
                    throw new Exception("上传文件没有发送数据！");
                }

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return dt2;
        }

        /// <summary>
        /// Stages training records in 员工培训记录样表 when Type is 0 and returns them all in id order;
        /// columns are read by position 0 to 11.
        /// </summary>
        public DataTable ProcessDataForUserTraining(string FilePath, string FileName, int Type)
        {
            string strFile = FilePath + @"\Upload\CrmManagement\MemberManagement\" + FileName;

            Excel objE = new BelleRia.Tools.Excel();
            DataTable dtData = objE.LoadFromExcel(strFile);
            File.Delete(strFile);

            if (dtData.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }

            StringBuilder strbSQL = new StringBuilder();

            if (Type == 0)
            {
                //删除旧的
                strbSQL.Append("truncate table 员工培训记录样表 \r\n");
                //插入新的
                DataRow dr1 = null;
                // The table is truncated for all users before these inserts, and the select that
                // follows is not filtered by user.
                for (int i = 0; i < dtData.Rows.Count; i++)
                {
                    DataRow dr = dtData.Rows[i];
                    // dr1 tracks the latest row with a non-blank first column, and every value is
                    // taken from dr1, so a row with column 0 blank inserts a copy of the previous
                    // named row. A first row with column 0 blank leaves dr1 null and throws.
                    if (dr[0].ToString().Trim() != "")
                    {
                        dr1 = dr;
                    }

                    string strSql = "insert into 员工培训记录样表(姓名,部门,培训开始时间,培训结束时间,培训时间,培训类型,培训单位,培训方式,培训内容,培训结果,发证情况,备注,UserID)\r\n"
                        + " values('" + dr1[0].ToString() + "','" + dr1[1].ToString() + "','" + dr1[2].ToString() + "','" + dr1[3].ToString() + "','" + dr1[4].ToString() + "','" + dr1[5].ToString() + "','" + dr1[6].ToString() + "','" + dr1[7].ToString() + "','" + dr1[8].ToString() + "','" + dr1[9].ToString() + "','" + dr1[10].ToString() + "','" + dr1[11].ToString() + "','" + SystemUsers.UserID + "') \r\n";

                    strbSQL.Append(strSql).Append("\r\n");

                }

                //返回用于参照的excel数据
                strbSQL.Append("select ID, 姓名,部门,培训开始时间,培训结束时间,培训时间,培训类型,培训单位,培训方式,培训内容,培训结果,发证情况,备注  from 员工培训记录样表 order by id \r\n");
            }

            DataTable dt2 = new DataTable();
            try
            {
                ReturnCode rc = DataSource.Query(strbSQL.ToString(), null, dt2);

                // A Code of 0 counts as failure along with an empty result; any other Type reaches
                // here with an empty batch.
                if (rc.Code <= 0 || dt2.Rows.Count == 0)
                {
                    throw new Exception("上传文件没有发送数据！" + rc.Summary);
                }

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return dt2;

        }

        /// <summary>
        /// Stages reward and penalty records in 员工奖惩记录样表 when Type is 0, inserting every row as
        /// loaded, and returns them all in id order.
        /// </summary>
        public DataTable ProcessDataForPunishments(string FilePath, string FileName, int Type)
        {
            string strFile = FilePath + @"\Upload\CrmManagement\MemberManagement\" + FileName;

            Excel objE = new BelleRia.Tools.Excel();
            DataTable dtData = objE.LoadFromExcel(strFile);
            File.Delete(strFile);

            if (dtData.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }

            StringBuilder strbSQL = new StringBuilder();

            if (Type == 0)
            {
                //删除旧的
                strbSQL.Append("truncate table 员工奖惩记录样表 \r\n");
                //插入新的
                DataRow dr1 = null;
                for (int i = 0; i < dtData.Rows.Count; i++)
                {
                    DataRow dr = dtData.Rows[i];
                    dr1 = dr;
                    // The value order differs from the column order in the sheet: columns 0 to 5
                    // fill the first six fields, UserID comes seventh, then columns 6 and 7 fill
                    // 奖惩金额 and 奖惩说明.
                    string strSql = "insert into 员工奖惩记录样表(员工编号,奖惩人员,所在部门,奖惩名称,奖惩种类,奖惩日期,UserID,奖惩金额,奖惩说明)\r\n"
                        + " values('" + dr1[0].ToString() + "','" + dr1[1].ToString() + "','" + dr1[2].ToString() + "','" + dr1[3].ToString() + "','" + dr1[4].ToString() + "','" + dr1[5].ToString() + "','" + SystemUsers.UserID + "','" + dr1[6].ToString() + "','" + dr1[7].ToString() + "') \r\n";

                    strbSQL.Append(strSql).Append("\r\n");

                }

                //返回用于参照的excel数据
                strbSQL.Append("select ID,员工编号,奖惩人员,所在部门,奖惩名称,奖惩种类,奖惩日期,奖惩金额,奖惩说明  from 员工奖惩记录样表 order by id \r\n");
            }

            DataTable dt2 = new DataTable();
            try
            {
                ReturnCode rc = DataSource.Query(strbSQL.ToString(), null, dt2);

                if (rc.Code <= 0 || dt2.Rows.Count == 0)
                {
                    throw new Exception("上传文件没有发送数据！" + rc.Summary);
                }

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return dt2;
        }

        /// <summary>
        /// Stages evaluation records in 员工考评记录样表 when Type is 0 from columns 0 to 7 and returns
        /// them all in id order.
        /// </summary>
        public DataTable ProcessDataForUserEvaluation(string FilePath, string FileName, int Type)
        {
            string strFile = FilePath + @"\Upload\CrmManagement\MemberManagement\" + FileName;

            Excel objE = new BelleRia.Tools.Excel();
            DataTable dtData = objE.LoadFromExcel(strFile);
            File.Delete(strFile);

            if (dtData.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }

            StringBuilder strbSQL = new StringBuilder();

            if (Type == 0)
            {
                //删除旧的
                strbSQL.Append("truncate table 员工考评记录样表 \r\n");
                //插入新的
                DataRow dr1 = null;
                for (int i = 0; i < dtData.Rows.Count; i++)
                {
                    DataRow dr = dtData.Rows[i];
                    dr1 = dr;
                    // Every row is inserted as loaded, blank rows included, followed by the
                    // current SystemUsers.UserID.
                    string strSql = "insert into 员工考评记录样表(姓名,所在部门,身份证,年份,考评类型,考评等级,考评时间,备注,UserID)\r\n"
                        + " values('" + dr1[0].ToString() + "','" + dr1[1].ToString() + "','" + dr1[2].ToString() + "','" + dr1[3].ToString() + "','" + dr1[4].ToString() + "','" + dr1[5].ToString() + "','" + dr1[6].ToString() + "','" + dr1[7].ToString() + "','" + SystemUsers.UserID + "') \r\n";

                    strbSQL.Append(strSql).Append("\r\n");

                }

                //返回用于参照的excel数据
                strbSQL.Append("select ID, 姓名,所在部门,身份证,年份,考评类型,考评等级,考评时间,备注  from 员工考评记录样表 order by id \r\n");
            }

            DataTable dt2 = new DataTable();
            try
            {
                ReturnCode rc = DataSource.Query(strbSQL.ToString(), null, dt2);

                if (rc.Code <= 0 || dt2.Rows.Count == 0)
                {
                    throw new Exception("上传文件没有发送正确数据！" + rc.Summary);
                }

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return dt2;
        }

        /// <summary>
        /// 工资业务组上传数据
        /// </summary>
        /// <param name="FilePath"></param>
        /// <param name="FileName"></param>
        /// <returns></returns>
        public DataTable ProcessDataForSalarySY(string FilePath, string FileName)
        {
            //文件类型检查
            if (FileName.IndexOf("xls") == -1)
            {
                // Validates and loads a salary sheet, removes every all-blank row and returns the
                // table. The uploaded file is not deleted here, so it remains in the upload folder
                // after loading.
                throw new Exception("上传文件不符合接口规范！");
            }

            string strFile = FilePath + @"\Upload\CrmManagement\MemberManagement\" + FileName;
            Excel objE = new BelleRia.Tools.Excel();
            DataTable dt = objE.Load(strFile, string.Empty);

            if (dt.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }

            ArrayList arrDel = new ArrayList();
            //格式整理
            for (int i = 0; i < dt.Rows.Count; i++)
            {               
                #region 隔行
                bool bolZero = true;

                // A row is kept when any cell has text after trimming; the indexes of empty rows
                // are deleted afterwards.
                for (int j = 0; j < dt.Columns.Count; j++)
                {
                    string strName = dt.Rows[i][j].ToString().Trim();

                    if (strName.Length > 0)
                    {
                        bolZero = false;
                        break;
                    }
                }

                if (bolZero)
                {
                    arrDel.Add(i);
                }
                #endregion
            }

            #region 删除多余行
            if (arrDel.Count > 0)
            {
                foreach (int Index in arrDel)
                {
                    // Delete only marks rows, so the collected indexes stay valid until
                    // AcceptChanges removes them.
                    dt.Rows[Index].Delete();
                }

                dt.AcceptChanges();
            }
            #endregion

            return dt;

        }

        /// <summary>
        /// 附件上传
        /// </summary>
        /// <param name="FilePath"></param>
        /// <param name="FileName"></param>
        /// <param name="FileID"></param>
        /// <returns></returns>
        public string UpLoadFileForSalarySY(string FilePath, string FileName,long FileID)
        {
            //文件类型检查
            if (FileName.IndexOf("xls") == -1)
            {
                // The name must contain xls; past that check the upload is registered through
                // FileUoload under FileID and the VAC_FEEDEFRAY module source.
                throw new Exception("上传文件不符合接口规范！");
            }
            string strFile = FilePath + @"\Upload\CrmManagement\MemberManagement\" + FileName;
            new FileUoload().Upload(FileID, FileUoload.FILEMODULESOURCE.VAC_FEEDEFRAY);
            // The fixed string 100 is returned whenever Upload completes without throwing.
            return "100";

        }

        public DataTable ProcessDataForHxWyTarget(string FilePath, string FileName)
        {
            // Stages target rows in 华夏物业指标导入样表 for the current SystemUsers.UserID, one insert per
            // sheet row, and returns them in id order.
            string strFile = FilePath + @"\Upload\CrmManagement\MemberManagement\" + FileName;

            Excel objE = new BelleRia.Tools.Excel();
            DataTable dtData = objE.LoadFromExcel(strFile);
            File.Delete(strFile);

            if (dtData.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }

            StringBuilder strbSQL = new StringBuilder();

            //删除旧的
            strbSQL.Append("delete from 华夏物业指标导入样表 where UserID = " + SystemUsers.UserID + " \r\n");
            //插入新的
            for (int i = 0; i < dtData.Rows.Count; i++)
            {
                string CutName = dtData.Rows[i]["单位名称"].ToString();
                string YearMonth = dtData.Rows[i]["指标年月"].ToString();
                string ValueType = dtData.Rows[i]["指标项类型"].ToString();
                string ItemName = dtData.Rows[i]["指标项"].ToString();
                string ItemDesc = dtData.Rows[i]["指标单位"].ToString();
                string TargetValue = dtData.Rows[i]["目标值"].ToString();
                string Realvalue = dtData.Rows[i]["实际值"].ToString();
                // 填报类型 goes through CNullToStr while the other columns use ToString.
                string fillType = PublicFuction.CNullToStr(dtData.Rows[i]["填报类型"]);
                string strSql = "insert into 华夏物业指标导入样表(UserID,分公司全称,指标年月,指标项类型,指标项,指标单位,目标值,实际值,填报类型) \r\n"
                    + "values('" + SystemUsers.UserID + "','" + CutName + "','" + YearMonth + "','" + ValueType + "','" + ItemName + "','" + ItemDesc + "','" + TargetValue + "','" + Realvalue + "','" + fillType + "') \r\n";

                // AppendLine separates statements with the platform newline instead of the
                // explicit line breaks used elsewhere.
                strbSQL.AppendLine(strSql);
            }

            //返回用于参照的excel数据
            strbSQL.Append("select * from 华夏物业指标导入样表 where UserID = " + SystemUsers.UserID + " order by id \r\n");

            DataTable dt2 = new DataTable();
            try
            {
                ReturnCode rc = DataSource.Query(strbSQL.ToString(), null, dt2);

                if (dt2.Rows.Count == 0)
                {
                    throw new Exception("上传文件没有发送数据！");
                }

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return dt2;
        }

        /// <summary>
        /// 物业指标填报导入
        /// </summary>
        /// <param name="FilePath"></param>
        /// <param name="FileName"></param>
        /// <returns></returns>
        public DataTable ProcessDataForHxWyTarget2(string FilePath, string FileName)
        {
            // Stages a wide target sheet for the current user in 物业指标填报导入样表, turning each data row
            // into one insert per target item found by GetTargetItem, and returns the staged rows
            // in id order.
            string strFile = FilePath + @"\Upload\CrmManagement\MemberManagement\" + FileName;
            Excel objE = new BelleRia.Tools.Excel();
            DataTable dtData = objE.LoadFromExcel(strFile);
            File.Delete(strFile);
            if (dtData.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }
            StringBuilder strbSQL = new StringBuilder();
            //删除旧的
            strbSQL.Append("delete from 物业指标填报导入样表 where UserID = " + SystemUsers.UserID + " \r\n");
            //获取指标Item
            ArrayList alTargetItem = GetTargetItem(dtData);
            //插入新的
            long UserID = SystemUsers.UserID;
            // Data starts at row 2; rows 0 and 1 hold item names and sub-headers, and
            // GetTargetItem reads row 0.
            for (int i = 2; i < dtData.Rows.Count; i++)
            {
                DataRow dr = dtData.Rows[i];
                string CutName = PublicFuction.CNullToStr(dr["单位名称"]);
                string YearMonth = PublicFuction.CNullToStr(dr["指标年季月"]);
                string fillType = PublicFuction.CNullToStr(dr["填报类型"]);
                StringBuilder strSQLItem = new StringBuilder();
                // Each item occupies six consecutive columns from ItemIndex: unit, target, actual,
                // target rate, completion rate and cumulative completion rate, in that order.
                for (int j = 0; j < alTargetItem.Count; j++)
                {
                    TargetItem tItem = (TargetItem)alTargetItem[j];
                    string ValueType= tItem.TargeName;
                    string ItemName = tItem.ItemName;
                    // Cells are read by position through CNullToStr, so a group that runs past the
                    // last column throws when indexed.
                    string ItemDesc = PublicFuction.CNullToStr(dr[tItem.ItemIndex]);
                    string TargetValue = PublicFuction.CNullToStr(dr[tItem.ItemIndex+1]);
                    string Realvalue = PublicFuction.CNullToStr(dr[tItem.ItemIndex + 2]);
                    string TargetRate = PublicFuction.CNullToStr(dr[tItem.ItemIndex + 3]);
                    string CompRate = PublicFuction.CNullToStr(dr[tItem.ItemIndex + 4]);
                    string TotalCompRate = PublicFuction.CNullToStr(dr[tItem.ItemIndex + 5]);
                    strSQLItem.AppendLine("insert into 物业指标填报导入样表(UserID,分公司全称,指标年月,指标项类型,填报类型,指标项,指标单位,目标值,实际值,目标率,完成率,累计完成率)");
                    strSQLItem.AppendLine("VALUES('" + UserID + "','" + CutName + "','" + YearMonth + "','" + ValueType + "','" + fillType + "','" + ItemName + "','" + ItemDesc + "','" + TargetValue + "','" + Realvalue + "','" + TargetRate + "','" + CompRate + "','" + TotalCompRate + "')");
                }
                strbSQL.AppendLine(strSQLItem.ToString());
            }      
            //返回用于参照的excel数据
            strbSQL.Append("select * from 物业指标填报导入样表 where UserID = " + SystemUsers.UserID + " order by id \r\n");
            DataTable dt2 = new DataTable();
            try
            {
                ReturnCode rc = DataSource.Query(strbSQL.ToString(), null, dt2);
                if (dt2.Rows.Count == 0)
                {
                    throw new Exception("上传文件没有发送数据！");
                }

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return dt2;
        }

        /// <summary>
        /// 获取指标
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private ArrayList GetTargetItem(DataTable dt)
        {
            // Splits the columns from index 3 onward into items of six columns each and attaches
            // to each item the group header that covers it. Row 0 supplies item names, so the
            // table must have at least one row.
            ArrayList arrItem = new ArrayList();
            ArrayList result = new ArrayList();
            DataRow dr = dt.Rows[0];
            // Columns whose header does not contain Column mark the start of a group; their index
            // and header become a group entry.
            for (int i = 3; i < dt.Columns.Count;i++ )
            {
                string itemStr = dt.Columns[i].ColumnName;
                if (!itemStr.Contains("Column"))
                {
                    TargetItem item = new TargetItem();
                    item.TargeIndex=i;
                    item.TargeName = itemStr;
                    arrItem.Add(item);
                }
            }
            // Items start at column 3 and every six columns after it: with 27 columns there are
            // items at 3, 9, 15 and 21.
            for (int i = 3; i < dt.Columns.Count; )
            {
                TargetItem item = new TargetItem();
                item.ItemIndex = i;
                item.ItemName = PublicFuction.CNullToStr(dr[i]);
                result.Add(item);
                i = i + 6;
            }
            // Groups are applied in column order to every item at or after their start, so a later
            // group overwrites an earlier one. With groups at 3 and 15, items 3 and 9 keep group
            // 3, and items 15 and 21 take group 15.
            for (int i = 0; i < arrItem.Count; i++)
            {
                TargetItem titem = (TargetItem)arrItem[i];
                for (int j = 0; j < result.Count; j++)
                {
                    TargetItem ritem = (TargetItem)result[j];
                    if (ritem.ItemIndex >= titem.TargeIndex)
                    {
                        ritem.TargeIndex = titem.TargeIndex;
                        ritem.TargeName = titem.TargeName;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 员工测评记录样表 - 上传excel数据
        /// </summary>
        /// <param name="FilePath"></param>
        /// <param name="FileName"></param>
        /// <returns></returns>
        public DataTable ProcessDataForUserAssessment(string FilePath, string FileName, int Type)
        {
            // Stages assessment records in 员工测评信息样表 when Type is 0 from columns 0 to 6 and returns
            // them all in id order.
            string strFile = FilePath + @"\Upload\CrmManagement\MemberManagement\" + FileName;

            Excel objE = new BelleRia.Tools.Excel();
            DataTable dtData = objE.LoadFromExcel(strFile);
            File.Delete(strFile);

            if (dtData.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }

            StringBuilder strbSQL = new StringBuilder();

            if (Type == 0)
            {
                //删除旧的
                strbSQL.Append("truncate table 员工测评信息样表 \r\n");
                //插入新的
                DataRow dr1 = null;
                for (int i = 0; i < dtData.Rows.Count; i++)
                {
                    DataRow dr = dtData.Rows[i];
                    dr1 = dr;
                    // The table is truncated for all users first; each row adds the current
                    // SystemUsers.UserID.
                    string strSql = "insert into 员工测评信息样表(姓名,所在部门,身份证,测评时间,测评类型,测评成绩,备注,UserID)\r\n"
                        + " values('" + dr1[0].ToString() + "','" + dr1[1].ToString() + "','" + dr1[2].ToString() + "','" + dr1[3].ToString() + "','" + dr1[4].ToString() + "','" + dr1[5].ToString() + "','" + dr1[6].ToString() + "','" + SystemUsers.UserID + "') \r\n";

                    strbSQL.Append(strSql).Append("\r\n");

                }

                //返回用于参照的excel数据
                strbSQL.Append("select ID, 姓名,所在部门,身份证,测评时间,测评类型,测评成绩,备注  from 员工测评信息样表 order by id \r\n");
            }

            DataTable dt2 = new DataTable();
            try
            {
                ReturnCode rc = DataSource.Query(strbSQL.ToString(), null, dt2);

                if (rc.Code <= 0 || dt2.Rows.Count == 0)
                {
                    throw new Exception("上传文件没有发送正确数据！" + rc.Summary);
                }

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return dt2;
        }


        /// <summary>
        /// 员工银行卡记录样表 - 上传excel数据
        /// </summary>
        /// <param name="FilePath"></param>
        /// <param name="FileName"></param>
        /// <returns></returns>
        public DataTable ProcessDataForUserBank(string FilePath, string FileName, int Type)
        {
            // Stages bank-card records in 员工银行卡记录样表 when Type is 0 from columns 0 to 3 and returns
            // them all in id order.
            string strFile = FilePath + @"\Upload\CrmManagement\MemberManagement\" + FileName;

            Excel objE = new BelleRia.Tools.Excel();
            DataTable dtData = objE.LoadFromExcel(strFile);
            File.Delete(strFile);

            if (dtData.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }

            StringBuilder strbSQL = new StringBuilder();

            if (Type == 0)
            {
                //删除旧的
                strbSQL.Append("truncate table 员工银行卡记录样表 \r\n");
                //插入新的
                DataRow dr1 = null;
                for (int i = 0; i < dtData.Rows.Count; i++)
                {
                    DataRow dr = dtData.Rows[i];
                    dr1 = dr;
                    string strSql = "insert into 员工银行卡记录样表(姓名,身份证,发卡银行,银行卡号,UserID)\r\n"
                        + " values('" + dr1[0].ToString() + "','" + dr1[1].ToString() + "','" + dr1[2].ToString() + "','" + dr1[3].ToString() + "','" + SystemUsers.UserID + "') \r\n";

                    strbSQL.Append(strSql).Append("\r\n");

                }

                //返回用于参照的excel数据
                strbSQL.Append("select ID, 姓名,身份证,发卡银行,银行卡号  from 员工银行卡记录样表 order by id \r\n");
            }

            DataTable dt2 = new DataTable();
            try
            {
                ReturnCode rc = DataSource.Query(strbSQL.ToString(), null, dt2);

                if (rc.Code <= 0 || dt2.Rows.Count == 0)
                {
                    throw new Exception("上传文件没有发送正确数据！" + rc.Summary);
                }

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return dt2;
        }

        /// <summary>
        /// 员工合同记录样表 - 上传excel数据
        /// </summary>
        /// <param name="FilePath"></param>
        /// <param name="FileName"></param>
        /// <returns></returns>
        public DataTable ProcessDataForUserContract(string FilePath, string FileName, int Type)
        {
            // Stages employment contract records in 员工合同记录样表 when Type is 0 from columns 0 to 12
            // and returns them all in id order.
            string strFile = FilePath + @"\Upload\CrmManagement\MemberManagement\" + FileName;

            Excel objE = new BelleRia.Tools.Excel();
            DataTable dtData = objE.LoadFromExcel(strFile);
            File.Delete(strFile);

            if (dtData.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }

            StringBuilder strbSQL = new StringBuilder();

            if (Type == 0)
            {
                //删除旧的
                strbSQL.Append("truncate table 员工合同记录样表 \r\n");
                //插入新的
                DataRow dr1 = null;
                for (int i = 0; i < dtData.Rows.Count; i++)
                {
                    DataRow dr = dtData.Rows[i];
                    dr1 = dr;
                    // Thirteen positional columns map in order onto the thirteen named fields
                    // before UserID, so the sheet must keep exactly this column order.
                    string strSql = "insert into 员工合同记录样表(姓名,身份证,劳动合同编号,合同签订日期,合同状态,合同签订次数,\r\n" +
                                    "                                    其中2008年后的签订次数,合同类型,合同期限类型,是否签岗位协议,合同开始日期,合同结束日期,备注,UserID)"
                        + "  values('" + dr1[0].ToString() + "','" + dr1[1].ToString() + "','" + dr1[2].ToString() + "','" + dr1[3].ToString() + "','" + dr1[4].ToString() + "','" + dr1[5].ToString() + "','" + dr1[6].ToString() + "','" + dr1[7].ToString() + "','" + dr1[8].ToString() +
                        "','" + dr1[9].ToString() + "','" + dr1[10].ToString() + "','" + dr1[11].ToString() + "','" + dr1[12].ToString() + "','" + SystemUsers.UserID + "') \r\n";
                    strbSQL.Append(strSql).Append("\r\n");
                }

                //返回用于参照的excel数据
                strbSQL.Append("select ID, 姓名,身份证,劳动合同编号,合同签订日期,合同状态,合同签订次数,其中2008年后的签订次数,合同类型,合同期限类型,是否签岗位协议,合同开始日期,合同结束日期,备注 from 员工合同记录样表 order by id \r\n");
            }

            DataTable dt2 = new DataTable();
            try
            {
                ReturnCode rc = DataSource.Query(strbSQL.ToString(), null, dt2);

                if (rc.Code <= 0 || dt2.Rows.Count == 0)
                {
                    throw new Exception("上传文件没有发送正确数据！" + rc.Summary);
                }

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return dt2;
        }

        /// <summary>
        /// 员工离职记录样表 - 上传excel数据
        /// </summary>
        /// <param name="FilePath"></param>
        /// <param name="FileName"></param>
        /// <returns></returns>
        public DataTable ProcessDataForUserFire(string FilePath, string FileName, int Type)
        {
            // Stages leaving records in 员工离职记录样表 when Type is 0 from columns 0 to 3 and returns
            // them all in id order.
            string strFile = FilePath + @"\Upload\CrmManagement\MemberManagement\" + FileName;

            Excel objE = new BelleRia.Tools.Excel();
            DataTable dtData = objE.LoadFromExcel(strFile);
            File.Delete(strFile);

            if (dtData.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }

            StringBuilder strbSQL = new StringBuilder();

            if (Type == 0)
            {
                //删除旧的
                strbSQL.Append("truncate table 员工离职记录样表 \r\n");
                //插入新的
                DataRow dr1 = null;
                for (int i = 0; i < dtData.Rows.Count; i++)
                {
                    DataRow dr = dtData.Rows[i];
                    dr1 = dr;
                    string strSql = "insert into 员工离职记录样表(姓名,身份证,离职类型,离职日期,UserID) values('" + dr1[0].ToString() + "','" + dr1[1].ToString() + "','" + dr1[2].ToString() + "','" + dr1[3].ToString() + "','" + SystemUsers.UserID + "')";

                    strbSQL.Append(strSql).Append("\r\n");

                }

                //返回用于参照的excel数据
                strbSQL.Append("select ID,姓名,身份证,离职类型,离职日期 from 员工离职记录样表 order by id \r\n");
            }

            DataTable dt2 = new DataTable();
            try
            {
                ReturnCode rc = DataSource.Query(strbSQL.ToString(), null, dt2);

                if (rc.Code <= 0 || dt2.Rows.Count == 0)
                {
                    throw new Exception("上传文件没有发送正确数据！" + rc.Summary);
                }

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return dt2;
        }

        /// <summary>
        /// 督查督办工作项数据样表 - 上传excel数据
        /// </summary>
        /// <param name="FilePath"></param>
        /// <param name="FileName"></param>
        /// <returns></returns>
        public DataTable ProcessDataForWorkRequest(string FilePath, string FileName)
        {
            // Stages supervision work items for the current session user in 督查督办工作项数据样表 and
            // returns four columns of the staged rows.
            string strFile = FilePath + @"\Upload\CrmManagement\MemberManagement\" + FileName;

            Excel objE = new BelleRia.Tools.Excel();
            DataTable dtData = objE.LoadNew(strFile, string.Empty);
            File.Delete(strFile);

            if (dtData.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }

            StringBuilder strbSQL = new StringBuilder();

            //删除旧的
            strbSQL.Append("delete from 督查督办工作项数据样表 where UserID = " + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + " \r\n");
            //插入新的
            for (int i = 0; i < dtData.Rows.Count; i++)
            {
                string strSql = "insert into 督查督办工作项数据样表(具体工作要求,督办事项来源,时间要求,事项等级,UserID)\r\n" 
                    + "values('" + dtData.Rows[i]["具体工作要求"].ToString() + "','" + dtData.Rows[i]["督办事项来源"].ToString() + "','" + dtData.Rows[i]["时间要求"].ToString() + "','" + dtData.Rows[i]["事项等级"].ToString() +
                    "'," + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + ") \r\n";
                strbSQL.Append(strSql).Append("\r\n");
            }

            //返回用于参照的excel数据
            strbSQL.Append("select 具体工作要求,督办事项来源,convert(varchar(10),convert(datetime,时间要求),120) as 时间要求,事项等级 from 督查督办工作项数据样表 where UserID = " + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + " order by id \r\n");

            // The select converts 时间要求 to datetime and then to yyyy-mm-dd text using style 120; a
            // staged value SQL Server cannot read as a date makes the query fail, and that failure
            // is rethrown.
            DataTable dt2 = new DataTable();
            try
            {
                ReturnCode rc = DataSource.Query(strbSQL.ToString(), null, dt2);

                if (dt2.Rows.Count == 0)
                {
                    throw new Exception("上传文件没有发送数据！");
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return dt2;
        }


        public DataTable ProcessDataForJobSeek(string FilePath, string FileName, int Type)
        {
            // Stages candidate records in 人才库数据样表 when Type is 0, reading 41 positional columns, 0
            // to 40, and returns them all in id order without the ID and UserID columns.
            string strFile = FilePath + @"\Upload\CrmManagement\MemberManagement\" + FileName;

            Excel objE = new BelleRia.Tools.Excel();
            DataTable dtData = objE.LoadFromExcel(strFile);
            File.Delete(strFile);

            if (dtData.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }

            StringBuilder strbSQL = new StringBuilder();

            if (Type == 0)
            {
                //删除旧的
                strbSQL.Append("truncate table 人才库数据样表 \r\n");
                //插入新的
                DataRow req = null;
                
                for (int i = 0; i < dtData.Rows.Count; i++)
                {
                    DataRow dr = dtData.Rows[i];
                    // Every value is inserted as loaded, so the sheet must have at least 41
                    // columns or indexing throws.
                    req = dr;
                    //拼sql
                    string strSql = "insert into 人才库数据样表(应聘单位 ,应聘岗位,目前年收入 ,期望年收入 ,姓名 ,性别,出生年月,证件类型,证件号码 ,手机号码 ,民族 \r\n" +
                    "                                    ,籍贯 ,户籍地址 ,户籍性质 ,现居住地址 ,现居住地址邮编 ,电子邮箱 ,紧急联系人 ,紧急联系人电话 \r\n" +
                    "                                    ,政治面貌 ,婚姻状况 ,生育状况 ,身高 ,体重 ,血型 ,职称 ,最高学历 ,最高学历毕业学校 \r\n" +
                    "                                    ,最高学历所学专业 ,第一学历 ,第一学历毕业学校 ,第一学历所学专业 ,爱好与特长 ,个人重大疾病 \r\n" +
                    "                                    ,家族遗传史 ,个人过敏史 ,教育经历 ,工作经历 ,培训经历 ,资格证书 ,家庭信息,UserID)"
                    + " values('" + req[0].ToString() + "','" + req[1].ToString() + "','" + req[2].ToString() + "','" + req[3].ToString() + "','" + req[4].ToString() + "','" + req[5].ToString() + "','" + req[6].ToString() 
                    + "','" + req[7].ToString() + "','" + req[8].ToString()+ "','" + req[9].ToString() + "','" + req[10].ToString() + "','" + req[11].ToString() + "','" + req[12].ToString() + "','" + req[13].ToString()
                    + "','" + req[14].ToString() + "','" + req[15].ToString() + "','" + req[16].ToString() + "','" + req[17].ToString() + "','" + req[18].ToString() + "','" + req[19].ToString() + "','" + req[20].ToString()
                    + "','" + req[21].ToString() + "','" + req[22].ToString() + "','" + req[23].ToString() + "','" + req[24].ToString() + "','" + req[25].ToString() + "','" + req[26].ToString() + "','" + req[27].ToString() + "','" + req[28].ToString() + "','" + req[29].ToString() + "','" + req[30].ToString()
                    + "','" + req[31].ToString() + "','" + req[32].ToString() + "','" + req[33].ToString() + "','" + req[34].ToString() + "','" + req[35].ToString() + "','" + req[36].ToString() + "','" + req[37].ToString() + "','" + req[38].ToString() + "','" + req[39].ToString() + "','" + req[40].ToString() + "','" + SystemUsers.UserID + "')";
                    strbSQL.Append(strSql).Append("\r\n");
                }
                strbSQL.Append("select 应聘单位 ,应聘岗位,目前年收入 ,期望年收入 ,姓名 ,性别,出生年月,证件类型,证件号码 ,手机号码 ,民族 \r\n" +
                    "                                    ,籍贯 ,户籍地址 ,户籍性质 ,现居住地址 ,现居住地址邮编 ,电子邮箱 ,紧急联系人 ,紧急联系人电话 \r\n" +
                    "                                    ,政治面貌 ,婚姻状况 ,生育状况 ,身高 ,体重 ,血型 ,职称 ,最高学历 ,最高学历毕业学校 \r\n" +
                    "                                    ,最高学历所学专业 ,第一学历 ,第一学历毕业学校 ,第一学历所学专业 ,爱好与特长 ,个人重大疾病 \r\n" +
                    "                                    ,家族遗传史 ,个人过敏史 ,教育经历 ,工作经历 ,培训经历 ,资格证书 ,家庭信息 from 人才库数据样表 order by id \r\n");
            }

            DataTable dt2 = new DataTable();
            try
            {
                ReturnCode rc = DataSource.Query(strbSQL.ToString(), null, dt2);

                if (rc.Code <= 0 || dt2.Rows.Count == 0)
                {
                    throw new Exception("上传文件没有发送正确数据！" + rc.Summary);
                }

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return dt2;
        }

        public DataTable ProcessDataForUserSocialSecurity(string FilePath, string FileName, int Type)
        {
            // Stages insurance records in 员工加金保险信息记录样表 when Type is 0 from columns 0 to 8 and
            // returns them all in id order.
            string strFile = FilePath + @"\Upload\CrmManagement\MemberManagement\" + FileName;

            Excel objE = new BelleRia.Tools.Excel();
            DataTable dtData = objE.LoadFromExcel(strFile);
            File.Delete(strFile);

            if (dtData.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }

            StringBuilder strbSQL = new StringBuilder();

            if (Type == 0)
            {
                //删除旧的
                strbSQL.Append("truncate table 员工加金保险信息记录样表 \r\n");
                //插入新的
                DataRow req = null;

                for (int i = 0; i < dtData.Rows.Count; i++)
                {
                    DataRow dr = dtData.Rows[i];
                    req = dr;
                    //拼sql
                    string strSql = "insert into 员工加金保险信息记录样表(姓名,身份证,保险类型,参保情况,发生日期,金额,费用发生日期,保险到期日期,备注,UserID \r\n" +
                                    "                                    ) values('"
                    + req[0].ToString() + "','" + req[1].ToString() + "','" + req[2].ToString() + "','" + req[3].ToString() + "','" + req[4].ToString()
                    + "','" + req[5].ToString() + "','" + req[6].ToString() + "','" + req[7].ToString() + "','" + req[8].ToString() + "','" + SystemUsers.UserID.ToString() + "')";
                    strbSQL.Append(strSql).Append("\r\n");
                }
                strbSQL.Append("select 姓名,身份证,保险类型,参保情况,发生日期,金额,费用发生日期,保险到期日期,备注 from 员工加金保险信息记录样表 order by id \r\n");
            }

            DataTable dt2 = new DataTable();
            try
            {
                ReturnCode rc = DataSource.Query(strbSQL.ToString(), null, dt2);

                if (rc.Code <= 0 || dt2.Rows.Count == 0)
                {
                    throw new Exception("上传文件没有发送正确数据！" + rc.Summary);
                }

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return dt2;
        }

        /// <summary>
        /// 关系人信息-上传excel数据
        /// </summary>
        /// <param name="FilePath"></param>
        /// <param name="FileName"></param>
        /// <param name="Type"></param>
        /// <returns></returns>
        public DataTable ProcessDataForRelationInfo(string FilePath, string FileName, int Type)
        {
            // Stages household member records for the current session user in 家庭信息导入样表 when Type
            // is seperateCustomerInfo, reading columns 0 to 21 by position, and returns the staged
            // rows.
            string strFile = FilePath + @"\Upload\CrmManagement\MemberManagement\" + FileName;

            Excel objE = new BelleRia.Tools.Excel();
            DataTable dtData = objE.LoadFromExcel(strFile);
            File.Delete(strFile);

            if (dtData.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }

            StringBuilder strbSQL = new StringBuilder();

            if (Type == (int)BelleRia.Ado.SalesHouseDataSources.UploadType.seperateCustomerInfo)
            {
                //删除旧的
                strbSQL.Append("delete from 家庭信息导入样表 where UserID = " + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + " \r\n");
                //插入新的
                DataRow drBefore = null;
                // Unlike the owner import, every row, the first included, is inserted from its own
                // cells; drBefore just aliases the current row.
                for (int i = 0; i < dtData.Rows.Count; i++)
                {
                    DataRow dr = dtData.Rows[i];
                    drBefore = dr;

                    string strSql = "insert into 家庭信息导入样表(管理处,小区编号,小区名称,组团编号,组团名称,大楼编号,大楼名称,单元编号,单元名称," +
                                     "楼层编号,房间编号,业主姓名,业主证件类型,业主证件号码,姓名,与业主关系,证件类型,证件号码,工作单位,联系电话,车辆型号,车牌号码,UserID)\r\n"
                                     +
                                     "values('" + dr[0].ToString() + "','" + dr[1].ToString() + "','" + dr[2].ToString() + "','" + dr[3].ToString() + "','" + dr[4].ToString() +

                                      "','" + dr[5].ToString() + "','" + dr[6].ToString() + "','" + dr[7].ToString() + "','" + dr[8].ToString() + "','" + dr[9].ToString() +

                                      "','" + dr[10].ToString() + "','" + dr[11].ToString() + "','" + dr[12].ToString() + "','" + dr[13].ToString() + "','" + dr[14].ToString() +

                                      "','" + dr[15].ToString() + "','" + dr[16].ToString() + "','" + dr[17].ToString() + "','" + dr[18].ToString() + "','" + dr[19].ToString() + "','" + dr[20].ToString() + "','" + dr[21].ToString() + "'," + 

                                      Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + ") \r\n";
                    strbSQL.Append(strSql).Append("\r\n");

                }

                //返回用于参照的excel数据
                strbSQL.Append("select ID,管理处,小区编号,小区名称,组团编号,组团名称,大楼编号,大楼名称,单元编号,单元名称,楼层编号,房间编号,业主姓名," +
                    "业主证件类型,业主证件号码,姓名,与业主关系,证件类型,证件号码,工作单位,联系电话,车辆型号,车牌号码,UserID from 家庭信息导入样表 where UserID = " + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + " order by id \r\n");

            }

            DataTable dt2 = new DataTable();
            try
            {
                ReturnCode rc = DataSource.Query(strbSQL.ToString(), null, dt2);

                if (rc.Code <= 0 || dt2.Rows.Count == 0)
                {
                    throw new Exception("上传文件没有发送数据！" + rc.Summary);
                }

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return dt2;
        }

        /// <summary>
        /// 员工加项考核-上传excel数据
        /// </summary>
        /// <param name="FilePath"></param>
        /// <param name="FileName"></param>
        /// <returns></returns>
        public DataTable ProcessDataForWorkCheckAddItem(string FilePath, string FileName)
        {
            // Loads an added-item evaluation sheet through PublicFunction.Excel2DataS and returns
            // it once the 员工 and 证件号码 columns are confirmed; nothing is written to the database.
            string strFile = FilePath + @"\Upload\CrmManagement\MemberManagement\" + FileName;
            DataTable dtData = PublicFunction.Excel2DataS(strFile);
            File.Delete(strFile);

            if (dtData.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }

            //检查是否完整符合格式 
            string ColumnsList = "员工,证件号码";

            string[] arrColumn = ColumnsList.Split(',');
            for (int i = 0; i < arrColumn.Length; i++)
            {
                if (dtData.Columns[arrColumn[i]] == null)
                    throw new Exception("格式检查错误：数据列“" + arrColumn[i] + "”不存在！");
            }

            return dtData;
        }
        public DataTable ProcessDataForSalarySubsidyImport(string FilePath, string FileName)
        {
            // Same load and column check as ProcessDataForWorkCheckAddItem, for the subsidy
            // import.
            string strFile = FilePath + @"\Upload\CrmManagement\MemberManagement\" + FileName;
            DataTable dtData = PublicFunction.Excel2DataS(strFile);
            File.Delete(strFile);

            if (dtData.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }

            //检查是否完整符合格式 

            string ColumnsList = "员工,证件号码";

            string[] arrColumn = ColumnsList.Split(',');
            for (int i = 0; i < arrColumn.Length; i++)
            {
                if (dtData.Columns[arrColumn[i]] == null)
                    throw new Exception("格式检查错误：数据列“" + arrColumn[i] + "”不存在！");
            }

            return dtData;
        }
        #region 处理银联回盘文件

        public ArrayList ProcessDataForBankBackELRALOR(string FilePath, string FileName)
        {
            // Loads an Excel bank return file and returns the ProcessData-shaped list, an empty
            // name list followed by the table.
            string strFile = FilePath + @"\Upload\CrmManagement\MemberManagement\" + FileName;
            Excel objE = new BelleRia.Tools.Excel();
            DataTable dt = objE.LoadFromExcel(strFile);
            File.Delete(strFile);

            if (dt.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }

            ArrayList value = new ArrayList();
            ArrayList arrItemName = new ArrayList();
            value.Add(arrItemName);
            value.Add(dt);
            return value;
        }
        public DataTable ProcessDataForUserWorkClass(string FilePath, string FileName,string WorkMonth)
        {
            // Stages a monthly roster for the current user in 员工排班样表, stamping every row with
            // WorkMonth, and returns the staged rows with day columns relabelled 1 to 31.
            string strFile = FilePath + @"\Upload\CrmManagement\MemberManagement\" + FileName;

            Excel objE = new BelleRia.Tools.Excel();
            DataTable dtData = objE.LoadFromExcel(strFile);
            File.Delete(strFile);

            if (dtData.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }
            //删除当前用户导入的所有数据
            StringBuilder strbSQL = new StringBuilder();
            // Ownership here is the CreateUserID column, and only the current user's earlier
            // roster rows are removed.
            strbSQL.Append("delete from [员工排班样表] where CreateUserID = " + SystemUsers.UserID + " \r\n");
            //插入新的
            DataRow dr1 = null;
            for (int i = 0; i < dtData.Rows.Count; i++)
            {
                DataRow dr = dtData.Rows[i];
                // Column 0 fills 序, WorkMonth fills 排班年月, columns 1 to 4 fill 部门, 姓名, 证件号码 and
                // 员工编号, and columns 5 to 35 fill Day1 to Day31, so the sheet needs 36 columns.
                dr1 = dr;
                //拼sql
                string strSql = "insert into 员工排班样表(序,[排班年月],[部门],[姓名],[证件号码],[员工编号],Day1,Day2,Day3,\r\n" +
                        "                        Day4,Day5,Day6,Day7,Day8,Day9,Day10,Day11,Day12,Day13,Day14,Day15,Day16,Day17,Day18,Day19,Day20,Day21,\r\n" +
                        "                        Day22,Day23,Day24,Day25,Day26,Day27,Day28,Day29,Day30,Day31,CreateUserID) values('"
                    //从导入的文件中获取内容
                + dr1[0].ToString()+"','"+WorkMonth+"','"+dr1[1].ToString()+"','"+dr1[2].ToString()+"','"+dr1[3].ToString()+"','"
                + dr1[4].ToString() + "','" + dr1[5].ToString() + "','" + dr1[6].ToString() + "','" + dr1[7].ToString() + "','"
                + dr1[8].ToString() + "','" + dr1[9].ToString() + "','" + dr1[10].ToString() + "','" + dr1[11].ToString() + "','"
                + dr1[12].ToString() + "','" + dr1[13].ToString() + "','" + dr1[14].ToString() + "','" + dr1[15].ToString() + "','"
                + dr1[16].ToString() + "','" + dr1[17].ToString() + "','" + dr1[18].ToString() + "','" + dr1[19].ToString() + "','"
                + dr1[20].ToString() + "','" + dr1[21].ToString() + "','" + dr1[22].ToString() + "','" + dr1[23].ToString() + "','"
                + dr1[24].ToString() + "','" + dr1[25].ToString() + "','" + dr1[26].ToString() + "','" + dr1[27].ToString() + "','"
                + dr1[28].ToString() + "','" + dr1[29].ToString() + "','" + dr1[30].ToString() + "','" + dr1[31].ToString() + "','"
                + dr1[32].ToString() + "','" + dr1[33].ToString() + "','" + dr1[34].ToString() + "','" + dr1[35].ToString()
                //补充部分字段
                + "'," + SystemUsers.UserID + ") \r\n";

                strbSQL.Append(strSql).Append("\r\n");
            }

            //返回用于参照的excel数据
            strbSQL.Append("select 序,[排班年月],[姓名],[部门],[证件号码],[员工编号],Day1 AS '1',Day2 AS '2',Day3 AS '3',\r\n" +
                        "                        Day4 AS '4',Day5 AS '5',Day6 AS '6',Day7 AS '7',Day8 AS '8',Day9 AS '9',Day10 AS '10',Day11 AS '11',\r\n" +
                        "                        Day12 AS '12',Day13 AS '13',Day14 AS '14',Day15 AS '15',Day16 AS '16',Day17 AS '17',Day18 AS '18',\r\n" +
                        "                        Day19 AS '19',Day20 AS '20',Day21 AS '21',Day22 AS '22',Day23 AS '23',Day24 AS '24',Day25 AS '25',\r\n" +
                        "                        Day26 AS '26',Day27 AS '27',Day28 AS '28',Day29 AS '29',Day30 AS '30',Day31 AS '31' \r\n" +
                        "                        from 员工排班样表 where CreateUserID = " + SystemUsers.UserID + " order by id \r\n");

            // The closing select lists 姓名 before 部门, the reverse of the insert order, and aliases
            // DayN as N so the returned headers read 1 to 31.
            DataTable dt2 = new DataTable();
            try
            {
                ReturnCode rc = DataSource.Query(strbSQL.ToString(), null, dt2);

                if (rc.Code <= 0 || dt2.Rows.Count == 0)
                {
                    throw new Exception("上传文件没有发送数据！" + rc.Summary);
                }

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return dt2;
        }

        #endregion 处理银联回盘文件
    }
}
