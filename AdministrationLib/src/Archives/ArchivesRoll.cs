/*
 * Reads and writes archive roll records in the Administration_Archives_Roll table through the
 * BusinessBase data layer. The query methods build SQL text from a base statement, a
 * caller-supplied condition string pasted in verbatim and optional filters bound as parameters,
 * then fill a new DataTable through DataSource.Query. The add and update overloads stage each
 * field in the inherited Parameters list and then call submit with the matching OperatorType. New
 * rows take their RollID from getMaxBusinessId plus one, and an empty roll date is stored as
 * 1900-1-1 on every add and update path.
 */
using System;
using System.Collections;
using System.Text;
using System.Data;
using BelleRia;
using BelleRia.Base;

namespace AdministrationLib.Archives
{
    public class ArchivesRoll : BusinessBase
    {
        /// <summary>
        /// Passes Administration_Archives_Roll to the base constructor as the table this class
        /// works against.
        /// </summary>
        public ArchivesRoll()
            : base("Administration_Archives_Roll")
        {
        }

        #region Archives

        /// <summary>
        /// 使用条件进行查询
        /// </summary>
        /// <param name="condition">查询条件</param>
        /// <param name="rollType">案卷类型</param>
        /// <param name="rollNum">案卷编号</param>
        /// <param name="rollTitle">案卷题名</param>
        /// <returns>查询的DataTable</returns>
        public DataTable findByRollCondition(string condition, string rollType, string rollNum, string rollTitle)
        {
            // "Where 1=1" lets every later clause begin with "and", so each filter can be added or
            // skipped on its own. Only a.* is selected, so the joined user and department tables
            // add no columns; rollPerson is compared as text with userId converted to varchar(20).
            string sqlStr = " select a.* from Administration_Archives_Roll a  \n Left Join system_users b on a.rollPerson=convert(varchar(20),b.userId) \n left join System_Department dd on a.DepartmentID=dd.DepartmentID \n  Where 1=1 \n";
            ParameterList pl = new ParameterList();
            // condition goes in right after Where 1=1 with nothing added, so it must start with an
            // operator such as "and" and refer to the roll table as a; null adds nothing.
            if (condition != null)
            {
                sqlStr = sqlStr + condition + "\n";
            }

            // Null and empty filters are both skipped. rollType must match exactly, while the
            // other two match anywhere in the column; note that the rollNum argument is tested
            // against a.archivesNum, e.g. "12" matches "A-120".
            if (rollType != null && rollType != "")
            {
                sqlStr = sqlStr + " and a.rollType = @rollType  \n";
                pl.addParameter("@rollType", rollType);
            }

            if (rollNum != null && rollNum != "")
            {
                sqlStr = sqlStr + " and a.archivesNum like '%' + @rollNum + '%'  \n";
                pl.addParameter("@rollNum", rollNum);
            }

            if (rollTitle != null && rollTitle != "")
            {
                sqlStr = sqlStr + " and a.rollTitle like '%' + @rollTitle + '%'  \n";
                pl.addParameter("@rollTitle", rollTitle);
            }

            // Rows are sorted by roll number, then archive number; every query method in this
            // class ends with the same ordering.
            sqlStr += " Order By A.rollNum,A.archivesNum \n ";
            DataTable dt = new DataTable();

            DataSource.Query(sqlStr, pl, dt);

            return dt;
        }
        /// <summary>
        /// Returns rolls with their archive type names, filecount (the number of file rows) and
        /// fileDate, the RegisterDateTime of the first file when ordered by OrderID, then ID
        /// descending. Both are left joins, so a roll without files still appears, with null
        /// filecount and fileDate. Condition follows Where 1=1 and runs with no parameter list, so
        /// any values must already be written into it.
        /// </summary>
        public DataTable findRoll(string Condition)
        {
            // RollType is text, so ArchivesID is converted to varchar(20) for the join; the nolock
            // hints read rows without waiting on other transactions' locks.
            string sqlStr = " select a.*,C.ArchivesName,C.AncestorName,tb.filecount from (SELECT *,(SELECT TOP 1 RegisterDateTime FROM Administration_Archives_File(nolock)  WHERE RollID=ra.RollID Order By OrderID,ID Desc) AS fileDate FROM Administration_Archives_Roll(nolock) AS ra) a  \n Left Join Administration_Archives(nolock) C On A.RollType=Convert(varchar(20),C.ArchivesID) \n Left Join (Select RollID,COUNT(1)as filecount from Administration_Archives_File(nolock) group by RollID) tb on a.RollID = tb.RollID Where 1=1 ";
            if (Condition != null)
            {
                sqlStr = sqlStr + Condition + "\n";
            }
           
            sqlStr += " Order By A.rollNum,A.archivesNum \n ";
            DataTable dt = new DataTable();

            DataSource.Query(sqlStr, null, dt);

            return dt;
        }
        /// <summary>
        /// Aggregates files in one grouped query instead of subqueries: filecount plus the earliest
        /// and latest FileDate per roll. COUNT(1) counts joined rows, so a roll without files
        /// reports 1 with a null frollId, which is how callers can tell it apart from a roll with
        /// one file.
        /// </summary>
        public DataTable findRoll1(string Condition)
        {
           
            string sqlStr = " select a.RollNum,a.ArchivesNum,c.AncestorName,a.RollTitle,a.RollDate,a.RollPerson,a.ID,a.RollID,f.RollID as frollId,COUNT(1) as filecount,min(f.FileDate) minFileDate,MAX(f.FileDate) maxFileDate \n" +
                            "from Administration_Archives_Roll a \n" +
                            "left join Administration_Archives_File f on a.RollID = f.RollID \n" +
                            " left join Administration_Archives c on a.RollType = c.ArchivesID \n Where 1=1 ";
            if (Condition != null)
            {
                // Condition lands before group by, so it filters individual roll and file rows
                // before aggregation and cannot hold aggregate tests.
                sqlStr = sqlStr + Condition + "\n";
            }
            // Every non-aggregated column in the select list is repeated here; a column added to
            // the select list must be added to this list too.
            sqlStr += "group by a.RollNum,a.ArchivesNum,c.AncestorName,a.RollTitle,a.RollDate,a.RollPerson,a.ID,a.RollID,f.RollID \n";
            sqlStr += " Order By A.rollNum,A.archivesNum \n ";
            DataTable dt = new DataTable();

            DataSource.Query(sqlStr, null, dt);

            return dt;
        }

        
        /// <summary>
        /// 使用条件进行查询文件表
        /// </summary>
        /// <param name="condition">查询条件</param>
        /// <param name="rollType">案卷类型</param>
        /// <param name="fileNum">文件编号</param>
        /// <param name="fileTitle">文件题名</param>
        /// <param name="fileDuty">责任者</param>
        /// <param name="fileKeyWords">关键字</param>
        /// <returns>查询的DataTable</returns>
        public DataTable findByFileCondition(string condition, string rollType, string fileNum, string fileTitle, string fileDuty, string fileKeyWords )
        {
            // The base text has no where clause, so condition has to supply one (for example "
            // where 1=1 "); if it does not, the appended "and" filters extend the left join's on
            // clause and only limit which files are joined. distinct folds the one-row-per-file
            // join back to one row per roll.
            string sqlStr = "  select distinct a.* from Administration_Archives_Roll a   left join Administration_Archives_File b on a.rollId=b.rollId  ";
            ParameterList pl = new ParameterList();
            if (condition != null)
            {
                sqlStr = sqlStr + condition + "\n";
            }

            if (rollType != null && rollType != "")
            {
                sqlStr = sqlStr + " and a.rollType = @rollType  \n";
                pl.addParameter("@rollType", rollType);
            }

            // fileNum and fileDuty must match exactly; fileTitle and fileKeyWords match as
            // substrings. Null and empty values add no filter.
            if (fileNum != null && fileNum != "")
            {
                sqlStr = sqlStr + " and b.fileNum = @fileNum  \n";
                pl.addParameter("@fileNum", fileNum);
            }

            if (fileTitle != null && fileTitle != "")
            {
                sqlStr = sqlStr + " and b.fileTitle like '%' + @fileTitle + '%'  \n";
                pl.addParameter("@fileTitle", fileTitle);
            }

            if (fileDuty != null && fileDuty != "")
            {
                sqlStr = sqlStr + " and b.fileDuty = @fileDuty  \n";
                pl.addParameter("@fileDuty", fileDuty);
            }

            if (fileKeyWords != null && fileKeyWords != "")
            {
                sqlStr = sqlStr + " and b.fileKeyWords like '%' + @fileKeyWords + '%'  \n";
                pl.addParameter("@fileKeyWords", fileKeyWords);
            }

            sqlStr += " Order By A.rollNum,A.archivesNum \n ";
            DataTable dt = new DataTable();

            DataSource.Query(sqlStr, pl, dt);

            return dt;
        }


        /// <summary>
        /// Counts rolls per archive type and secrecy level, ranked from largest to smallest. Ht
        /// keys: BeginDate and EndDate bound RollDate inclusively, TypeIDList is a comma list of
        /// type IDs and Name is matched as a substring of RollTitle. A missing key reads as null
        /// from the Hashtable and, like an empty value, adds no filter.
        /// </summary>
        public DataTable Report(Hashtable Ht)
        {
            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            StringBuilder strb = new StringBuilder();
            // ROW_NUMBER orders by the same COUNT(1), so the group with the most rolls gets 1. The
            // secrecy caption comes from System_paramValue rows whose ParamTypeID is '11'; the
            // Chinese aliases are the report's column headings.
            strb.Append(@"select ROW_NUMBER()over( order by COUNT(1) desc) 序号,AA.AncestorName 档案类型,SP.ParamValueName 档案密级,COUNT(1) 存档数量 From Administration_Archives_Roll(nolock) AAR
						Left Join Administration_Archives(nolock) AA ON AAR.RollType = AA.ArchivesID
						Left Join System_paramValue(nolock) SP ON SP.paramvalue=AAR.rollSecret And ParamTypeID='11'
						Where 1=1 ");
            if (Ht["BeginDate"] != null || Ht["EndDate"] != null)
            {
                if (Ht["BeginDate"] != null && !string.IsNullOrEmpty(Ht["BeginDate"].ToString()))
                {
                    // Single quotes are doubled so the value stays inside the SQL string literal;
                    // the text is left for SQL Server to convert to a date when comparing.
                    strb.Append(" And  RollDate >= '" + Ht["BeginDate"].ToString().Replace("'", "''") + "' ");
                }
                if (Ht["EndDate"] != null && !string.IsNullOrEmpty(Ht["EndDate"].ToString()))
                {
                    strb.Append(" And  RollDate <= '" + Ht["EndDate"].ToString().Replace("'", "''") + "' ");
                }
            }
            if (Ht["TypeIDList"] != null && !string.IsNullOrEmpty(Ht["TypeIDList"].ToString()))
            {
                // Example: "3, 7" yields "RollType IN(@TypeID0,@TypeID1)" with the values "3" and
                // "7" after Trim. An empty entry, such as from a trailing comma, still becomes a
                // parameter holding an empty string.
                string[] typeIds = Ht["TypeIDList"].ToString().Split(',');
                string typeParams = string.Empty;
                for (int i = 0; i < typeIds.Length; i++)
                {
                    typeParams += (i > 0 ? "," : "") + "@TypeID" + i;
                    pl.addParameter("@TypeID" + i, typeIds[i].Trim());
                }
                strb.Append(" And RollType IN(" + typeParams + ") ");
            }
            if (Ht["Name"] != null && !string.IsNullOrEmpty(Ht["Name"].ToString()))
                strb.Append(" And RollTitle like '%" + Ht["Name"].ToString().Replace("'", "''") + "%' ");
            // Having AA.AncestorName>'' drops the group whose type name is null (no matching
            // archive row) or empty, since both fail the comparison.
            strb.Append(@" Group By AA.AncestorName,SP.ParamValueName
						  Having AA.AncestorName>''
						  Order By 存档数量 Desc");

            DataSource.Query(strb.ToString(), pl, dt);
            return dt;
        }
        #endregion

        #region  案卷

        /// <summary>
        /// Returns the highest RollID in the table; ISNULL turns an empty table into 0, so the
        /// first add gets RollID 1. The base implementation is used only when no row comes back.
        /// </summary>
        public override long getMaxBusinessId()
        {
            string sql = " SELECT ISNULL(MAX(RollID),0) AS MaxID FROM " + this.TableName;
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                return System.Convert.ToInt64(dt.Rows[0].ItemArray[0]);
            }
            else
                return base.getMaxBusinessId();

        }

        /// <summary>
        /// 添加
        /// </summary>
        public int add(
            string rollType,
            string rollNum,
            string archivesNum,
            string rollTitle,
            string rollKeywords,
            string departmentId,
            string RollForm,
            string rollSecret,
            string rollDate,
            string rollPerson,
            string rollYear,
            string rollStoreTerm,
            string rollPisition,
            string rollContent,
            string rollRemark,
            string registerPerson)
        {
            // The new RollID is read before the insert as the current maximum plus one, e.g. a
            // maximum of 41 gives 42.
            long i = this.getMaxBusinessId() + 1;
            this.Parameters.addParameter("@rollId", PublicFuction.CNullToStr(i));
            this.Parameters.addParameter("@rollType", rollType);
            // A null argument adds no parameter for its column, while an empty string is added as
            // is.
            if (rollNum != null)
            {
                this.Parameters.addParameter("@rollNum", rollNum);
            }

            if (archivesNum != null)
            {
                this.Parameters.addParameter("@archivesNum", archivesNum);
            }

            if (rollTitle != null)
            {
                this.Parameters.addParameter("@rollTitle", rollTitle);
            }

            if (rollKeywords != null)
            {
                this.Parameters.addParameter("@rollKeywords", rollKeywords);
            }

            if (departmentId != null)
            {
                this.Parameters.addParameter("@departmentId", departmentId);
            }

            if (RollForm != null)
            {
                this.Parameters.addParameter("@RollForm", RollForm);
            }

            if (rollSecret != null)
            {
                this.Parameters.addParameter("@rollSecret", rollSecret);
            }

            if (rollDate != null)
            {
                // An empty date becomes 1900-1-1; a null date adds no parameter.
                rollDate = rollDate.Equals("") ? "1900-1-1" : rollDate;
                this.Parameters.addParameter("@rollDate", rollDate);
            }

            if (rollPerson != null)
            {
                this.Parameters.addParameter("@rollPerson", rollPerson);
            }

            if (rollYear != null)
            {
                this.Parameters.addParameter("@rollYear", rollYear);
            }

            if (rollStoreTerm != null)
            {
                this.Parameters.addParameter("@rollStoreTerm", rollStoreTerm);
            }

            if (rollPisition != null)
            {
                this.Parameters.addParameter("@rollPisition", rollPisition);
            }

            if (rollContent != null)
            {
                this.Parameters.addParameter("@rollContent", rollContent);
            }

            if (rollRemark != null)
            {
                this.Parameters.addParameter("@rollRemark", rollRemark);
            }

            // registerPerson is added even when null, and the registration time is the machine's
            // current local time, formatted by PublicFuction.CDateToStr.
            this.Parameters.addParameter("@registerPerson", registerPerson);
            this.Parameters.addParameter("@registerDateTime", PublicFuction.CDateToStr(System.DateTime.Now));
            return this.submit(OperatorType.add);
        }


        /// <summary>
        /// 删除
        /// </summary>
        public int delete(string rollId)
        {
            // Deletes the roll's file rows before the roll itself inside one transaction, so no
            // file row is left pointing at a removed RollID. Returns the Code of the ReturnCode
            // from DataSource.Query.
            StringBuilder sb = new StringBuilder();
            sb.Append("Begin Transaction \n");
            sb.Append("DELETE FROM Administration_Archives_File WHERE RollID =@RollID\n");
            sb.Append("DELETE FROM Administration_Archives_Roll WHERE RollID=@RollID\n");
            sb.Append("Commit Transaction");
            ParameterList pl = new ParameterList();
            pl.addParameter("@RollID", rollId);
            DataTable dt = new DataTable();
            BelleRia.Base.ReturnCode rc = DataSource.Query(sb.ToString(), pl, dt);
            return rc.Code;
        }

        /// <summary>
        /// 根据ID删除归档信息
        /// </summary>
        public int delete(long id)
        {
            // Matches on the ID column rather than RollID and leaves the roll's file rows in
            // place. id is a long, so the condition text it adds is numeric.
            this.Parameters.addConditions("AND", "id=" + id);
            return this.submit(OperatorType.delete, LoggerType.done);
        }


        /// <summary>
        /// 新建时修改
        /// </summary>
        public int update(
            string rollType,
            string rollNum,
            string archivesNum,
            string rollTitle,
            string rollKeywords,
            string departmentId,
            string RollForm,
            string rollSecret,
            string rollDate,
            string rollPerson,
            string rollYear,
            string rollStoreTerm,
            string rollPisition,
            string rollContent,
            string rollRemark,
            string Id)
        {
            // Same null-skipping as the first add, except RollForm: a null RollForm is still
            // added, as a null value, while other null fields add no parameter.
            if (rollType != null)
            {
                this.Parameters.addParameter("@rollType", rollType);
            }

            if (rollNum != null)
            {
                this.Parameters.addParameter("@rollNum", rollNum);
            }

            if (archivesNum != null)
            {
                this.Parameters.addParameter("@archivesNum", archivesNum);
            }

            if (rollTitle != null)
            {
                this.Parameters.addParameter("@rollTitle", rollTitle);
            }

            if (rollKeywords != null)
            {
                this.Parameters.addParameter("@rollKeywords", rollKeywords);
            }

            if (departmentId != null)
            {
                this.Parameters.addParameter("@departmentId", departmentId);
            }

            if (RollForm != null)
            {
                this.Parameters.addParameter("@RollForm", RollForm);
            }
            else
            { 
                this.Parameters.addParameter("@RollForm", null); 
            }

            if (rollSecret != null)
            {
                this.Parameters.addParameter("@rollSecret", rollSecret);
            }

            if (rollDate != null)
            {
                rollDate = rollDate.Equals("") ? "1900-1-1" : rollDate;
                this.Parameters.addParameter("@rollDate", rollDate);
            }

            if (rollPerson != null)
            {
                this.Parameters.addParameter("@rollPerson", rollPerson);
            }

            if (rollYear != null)
            {
                this.Parameters.addParameter("@rollYear", rollYear);
            }

            if (rollStoreTerm != null)
            {
                this.Parameters.addParameter("@rollStoreTerm", rollStoreTerm);
            }

            if (rollPisition != null)
            {
                this.Parameters.addParameter("@rollPisition", rollPisition);
            }

            if (rollContent != null)
            {
                this.Parameters.addParameter("@rollContent", rollContent);
            }

            if (rollRemark != null)
            {
                this.Parameters.addParameter("@rollRemark", rollRemark);
            }

            // Convert.ToInt64 turns Id into a number before it enters the condition text; a
            // non-numeric Id throws FormatException and a null Id becomes 0, giving "Id=0".
            this.Parameters.addConditions("AND", "Id=" + System.Convert.ToInt64(Id));
            return this.submit(OperatorType.update);
        }

        /// <summary>
        /// 添加
        /// </summary>
        public int add(
            string rollType,
            string rollNum,
            string archivesNum,
            string rollTitle,
            string rollKeywords,
            string departmentId,
            string RollForm,
            string rollSecret,
            string rollDate,
            string rollPerson,
            string rollYear,
            string rollStoreTerm,
            string rollPisition,
            string rollContent,
            string rollRemark,
            string registerPerson,
            string TaskID,
            string Number)
        { 
            // Unlike the first add, every field is always added, each passed through
            // PublicFuction.CNullToStr, and TaskID and Number are stored as well.
            long i = this.getMaxBusinessId() + 1;
            this.Parameters.addParameter("@rollId", PublicFuction.CNullToStr(i));
            this.Parameters.addParameter("@rollType", PublicFuction.CNullToStr(rollType));
            this.Parameters.addParameter("@rollNum", PublicFuction.CNullToStr(rollNum));
            this.Parameters.addParameter("@archivesNum", PublicFuction.CNullToStr(archivesNum));
            this.Parameters.addParameter("@rollTitle", PublicFuction.CNullToStr(rollTitle));
            this.Parameters.addParameter("@rollKeywords", PublicFuction.CNullToStr(rollKeywords));
            this.Parameters.addParameter("@departmentId", PublicFuction.CNullToStr(departmentId));
            this.Parameters.addParameter("@RollForm", PublicFuction.CNullToStr(RollForm));
            this.Parameters.addParameter("@rollSecret", PublicFuction.CNullToStr(rollSecret));
            // rollDate falls back to 1900-1-1 when the converted value is empty.
            this.Parameters.addParameter("@rollDate", PublicFuction.CNullToStr(rollDate) == "" ? "1900-1-1" : PublicFuction.CNullToStr(rollDate));
            this.Parameters.addParameter("@rollPerson", PublicFuction.CNullToStr(rollPerson));
            this.Parameters.addParameter("@rollYear", PublicFuction.CNullToStr(rollYear));
            this.Parameters.addParameter("@rollStoreTerm", PublicFuction.CNullToStr(rollStoreTerm));
            this.Parameters.addParameter("@rollPisition", PublicFuction.CNullToStr(rollPisition));
            this.Parameters.addParameter("@rollContent", PublicFuction.CNullToStr(rollContent));
            this.Parameters.addParameter("@rollRemark", PublicFuction.CNullToStr(rollRemark));
            this.Parameters.addParameter("@TaskID", PublicFuction.CNullToStr(TaskID));
            this.Parameters.addParameter("@Number", PublicFuction.CNullToStr(Number));
            // registerPerson is the one value added without CNullToStr.
            this.Parameters.addParameter("@registerPerson", registerPerson);
            this.Parameters.addParameter("@registerDateTime", PublicFuction.CDateToStr(System.DateTime.Now));
            return this.submit(OperatorType.add);
        }

        /// <summary>
        /// 新建时修改
        /// </summary>
        public int update(
            string rollType,
            string rollNum,
            string archivesNum,
            string rollTitle,
            string rollKeywords,
            string departmentId,
            string RollForm,
            string rollSecret,
            string rollDate,
            string rollPerson,
            string rollYear,
            string rollStoreTerm,
            string rollPisition,
            string rollContent,
            string rollRemark,
            string TaskID,
            string Number,
            string Id)
        {

            // Every field is written on each call, TaskID and Number included; registerPerson and
            // registerDateTime are not touched.
            this.Parameters.addParameter("@rollType", PublicFuction.CNullToStr(rollType));
            this.Parameters.addParameter("@rollNum", PublicFuction.CNullToStr(rollNum));
            this.Parameters.addParameter("@archivesNum", PublicFuction.CNullToStr(archivesNum));
            this.Parameters.addParameter("@rollTitle", PublicFuction.CNullToStr(rollTitle));
            this.Parameters.addParameter("@rollKeywords", PublicFuction.CNullToStr(rollKeywords));
            this.Parameters.addParameter("@departmentId", PublicFuction.CNullToStr(departmentId));
            this.Parameters.addParameter("@RollForm", PublicFuction.CNullToStr(RollForm));
            this.Parameters.addParameter("@rollSecret", PublicFuction.CNullToStr(rollSecret));
            this.Parameters.addParameter("@rollDate", PublicFuction.CNullToStr(rollDate) == "" ? "1900-1-1" : PublicFuction.CNullToStr(rollDate));
            this.Parameters.addParameter("@rollPerson", PublicFuction.CNullToStr(rollPerson));
            this.Parameters.addParameter("@rollYear", PublicFuction.CNullToStr(rollYear));
            this.Parameters.addParameter("@rollStoreTerm", PublicFuction.CNullToStr(rollStoreTerm));
            this.Parameters.addParameter("@rollPisition", PublicFuction.CNullToStr(rollPisition));
            this.Parameters.addParameter("@rollContent", PublicFuction.CNullToStr(rollContent));
            this.Parameters.addParameter("@rollRemark", PublicFuction.CNullToStr(rollRemark));
            this.Parameters.addParameter("@TaskID", PublicFuction.CNullToStr(TaskID)); 
            this.Parameters.addParameter("@Number", PublicFuction.CNullToStr(Number));
            // Id is converted with Convert.ToInt64 exactly as in the first update overload.
            this.Parameters.addConditions("AND", "Id=" + System.Convert.ToInt64(Id));
            return this.submit(OperatorType.update);
        }
        #endregion
        
    }
}
