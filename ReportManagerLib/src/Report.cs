/*
 * Loads HTML report templates and their data-source settings from System_ReportDefinition and
 * renders them into printable HTML pages. ReportView picks a definition by ID or by menu and name
 * prefix and gets rows from the caller, from a SQL text, or from a procedure call. ReportReplace
 * then repeats the template row once per data row, splitting pages every PgaeSize rows, and
 * Convert fills session, date and company placeholders. The rest of the class lists, adds, updates
 * and deletes definitions through the base class's Parameters and submit, and builds report-server
 * URLs by probing a configured prefix. fieldByName reads the row that the last findReport call
 * loaded, so that call must come before any read of the current definition's columns.
 */
namespace ReportManagerLib
{
    #region 引用空间...
    using System;
    using System.Data;
    using System.Text;
    using System.Web;
    using System.Data.SqlClient;
    using System.Net;
    using BelleRia;
    using BelleRia.Ado;
    using BelleRia.Base;
    #endregion

    /// <summary>
    /// <para>功能：报表管理Ado</para>
    /// </summary>
    public class Report : BusinessBase
    {
        /// <summary>
        /// Placeholder names for ReportProc, matched by position against ParameterValue;
        /// ParameterValue needs at least as many entries as this array.
        /// </summary>
        public string[] ParameterName;
        /// <summary>
        /// Replacement text for the matching ParameterName entry, inserted into the procedure
        /// arguments exactly as written, quotes included.
        /// </summary>
        public string[] ParameterValue;
        /// <summary>
        /// Rows per printed page in ReportReplace; 0 turns paging off. ReportView overwrites it
        /// with the definition's PageSize when that is positive, and the new value stays on the
        /// object.
        /// </summary>
        public int PgaeSize = 20;                          //每页多少条记录
        /// <summary>
        /// Appended as-is to every statement ReportSql runs, so it must be valid continuation SQL
        /// such as an " And ..." clause.
        /// </summary>
        public string SqlCondition = string.Empty;         //Sql的附加条件

        /// <summary>
        /// Stays empty unless SetMenuID is called; while empty, ReportView looks the definition up
        /// by ID, otherwise by this menu and the ReportName prefix.
        /// </summary>
        private string MenuID = string.Empty;              //ID
        private string ReportName = string.Empty;          //名称      
        private string _PrecinctID = string.Empty;         //属于哪个小区的报表

        /// <summary>
        /// When true, ReportReplace passes non-empty decimal column values through
        /// PublicFuction.CStrDelDot0 before inserting them.
        /// </summary>
        private bool isDel0 = false;   //是否删除小数点的0

        /// <summary>
        /// 构造函数
        /// </summary>
        public Report()
            : base("System_ReportDefinition")
        {
        }

        //设置页面记录条数
        public void SetPageSize(int intPageSize)
        {
            // The value is used as-is; passing 0 disables page breaks.
            PgaeSize = intPageSize;
        }

        /// <summary>
        /// 报表名称后四个数字是单据编码
        /// </summary>
        public void SetMenuID(string menuID, string reportName)
        {
            // After this call, ReportView ignores its ReportID argument and matches on these two
            // values instead.
            MenuID = menuID;
            ReportName = reportName;
        }

        /// <summary>
        /// 小区。属于哪个小区的报表
        /// </summary>
        public string PrecinctID
        {
            get { return _PrecinctID; }
            set { _PrecinctID = value; }
        }

        /// <summary>
        /// 是否删除小数0  true-删除 false-不需删除
        /// </summary>
        public bool IsDel0
        {
            get { return isDel0; }
            set { isDel0 = value; }
        }

        /// <summary>
        /// 返回报表Sql
        /// </summary>
        /// <param name="sql">执行的Sql</param>
        /// <returns>返回结果</returns>
        public DataTable ReportSql(string sql)
        {
            // The condition is appended before the length check, so a non-empty SqlCondition alone
            // still produces a query.
            sql += SqlCondition;   //附加条件

            DataTable dt = new DataTable();
            // Any failure is swallowed and the table built so far is returned, so callers cannot
            // tell a failed query from one that returned no rows.
            try
            {
                if (sql.Length > 0)
                {
                    DataSource.Query(sql, null, dt);
                }
                return dt;
            }
            catch
            {
                return dt;
            }
        }

        /// <summary>
        /// 执行存储过程，返回报表Proc
        /// </summary>
        /// <param name="Proc">调用的存储过程</param>
        /// <returns>返回报表Proc</returns>
        public DataTable ReportProc(string Proc)
        {
            DataTable dt = new DataTable();

            // An empty string skips the database call entirely.
            if (Proc.Length < 1)
                return dt;

            try
            {
                // The first non-empty space-separated token is taken as the procedure name and
                // kept with a trailing space; every occurrence of that token is then removed from
                // Proc, which leaves only the argument list.
                string[] dtProc0 = Proc.Trim().Split(' ');
                string Proc1 = string.Empty;

                for (int i = 0; i < dtProc0.Length; i++)
                {
                    if (dtProc0[i].Length > 0)
                    {
                        Proc1 = Proc1 + dtProc0[i] + " ";
                        Proc = Proc.Replace(dtProc0[i], "");

                        break;
                    }
                }

                // Each comma-separated argument is upper-cased and then has every ParameterName
                // replaced by its value. Because ToUpper runs again on each pass, a value inserted
                // before the last pass is upper-cased too. Example: "p_Rpt @Start,@End" with names
                // {"@START","@END"} and values {"'A'","'B'"} gives "p_Rpt 'A','B',", and the
                // trailing comma is trimmed below.
                string[] dtProcName = Proc.Trim().Split(',');
                if (ParameterName != null)
                {
                    for (int i = 0; i < dtProcName.Length; i++)
                    {
                        for (int j = 0; j < ParameterName.Length; j++)
                        {
                            dtProcName[i] = dtProcName[i].ToUpper().Replace(ParameterName[j].ToUpper(), ParameterValue[j]);
                        }
                        Proc1 = Proc1 + dtProcName[i] + ",";
                    }
                }
                else
                {
                    // Without parameters, the argument text is kept unchanged after the name.
                    Proc1 = Proc1 + Proc.Trim();
                }

                // Removes the single trailing comma left by the argument loop.
                if (Proc1.Length > 2 && Proc1.Substring(Proc1.Length - 1, 1).Equals(","))
                    Proc1 = Proc1.Substring(0, Proc1.Length - 1);

                DataSource.Query(Proc1, null, dt);
                return dt;
            }
            catch
            {
                return dt;
            }
        }

        /// <summary>
        /// 按传入的ReportID返回ReportContent
        /// </summary>
        /// <param name="ReportID">ReportID</param>
        /// <returns>报表模板</returns>
        public string GetReportContent(long ReportID)
        {
            // ReportID is a long, so it is concatenated as a number without quotes.
            string sql = "Select ReportContent From System_ReportDefinition Where ID=" + ReportID;
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
            {
                return dt.Rows[0]["ReportContent"].ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// 通过MenuID获得报表内容
        /// </summary>
        /// <param name="MenuID"></param>
        /// <returns></returns>
        public string GetReportContent(string MenuID)
        {
            // findDefinitionList sorts by ID descending, so Rows[0] is the highest-ID definition
            // visible to the current session user.
            DataTable dt = findDefinitionList(MenuID);
            if (dt.Rows.Count > 0)
            {
                return dt.Rows[0]["ReportContent"].ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// 通过MenuID获得报表内容
        /// </summary>
        /// <param name="MenuID"></param>
        /// <returns></returns>
        public string GetReportContent(string MenuID, DataTable dt)
        {
            // Renders through ReportView using the ID of the highest-ID matching definition. If
            // SetMenuID was called earlier, ReportView matches on those stored values and ignores
            // this ID.
            DataTable ds = findDefinitionList(MenuID);
            if (ds.Rows.Count > 0)
            {
                return ReportView(ds.Rows[0]["ID"].ToString(), dt);
            }
            return string.Empty;
        }

        /// <summary>
        /// 直接将 Content 进行填充
        /// </summary>
        /// <param name="Content">内容格式 ， 没有循环体</param>
        /// <param name="dt">使用的记录集</param>
        /// <returns>新的内容</returns>
        public string ReportContentView(string Content, DataTable dt)
        {
            // Unlike ReportView, this loads no definition. ReportReplace still reads
            // fieldByName("ReportName") from whatever definition is currently loaded, and it
            // appends nothing when dt has no rows.
            StringBuilder strOutText = new StringBuilder();
            ReportReplace(ref strOutText, Content, dt);
            return Convert(strOutText.ToString()).ToString();
        }

        /// <summary>
        /// Expands the repeating row of a template into strOutText. The row runs from the last
        /// "&lt;tr" before "[begin]" to the end of the first "/tr&gt;" after "[end]". Example: in
        /// "&lt;table&gt;&lt;tr&gt;&lt;td&gt;[begin](A)[end]&lt;/td&gt;&lt;/tr&gt;&lt;/table&gt;"
        /// the row is "&lt;tr&gt;&lt;td&gt;[begin](A)[end]&lt;/td&gt;&lt;/tr&gt;". Without the
        /// markers, or when "&lt;tr" is at index 0 or missing, the whole Content becomes the
        /// repeated part.
        /// </summary>
        private string ReportReplace(ref StringBuilder strOutText, string Content, DataTable dt)
        {
            int nFindIndex = Content.IndexOf("[begin]");
            int nEndIndex = Content.IndexOf("[end]");
            string word_TempBegin = nFindIndex <= 0 ? "" : Content.Substring(0, nFindIndex);
            int preTr = word_TempBegin.ToLower().LastIndexOf("<tr");
            string word_TempEnd = !(Content.Length - nEndIndex > 0 && nEndIndex > 0) ? Content : Content.Substring(nEndIndex, Content.Length - nEndIndex);
            int lastTr = word_TempEnd.ToLower().IndexOf("/tr>");
            nFindIndex = preTr;
            nEndIndex = nEndIndex + lastTr;
            string word_Find = !(nEndIndex - nFindIndex + 4 > 0 && nFindIndex > 0) ? Content : Content.Substring(nFindIndex, nEndIndex - nFindIndex + 4);

            StringBuilder sb = new StringBuilder();
            // The page-break suppression below needs two things together: a System_Company row
            // with the quoted CompanyID, and the loaded definition's ReportName equal to the
            // literal shown.
            DataTable hasCompany = new DataTable();
            String CompanyString = "select 1 from System_Company where  CompanyID='49'";
            DataSource.Query(CompanyString, null, hasCompany);
            string isSentenceAddingPage = "";
            if (fieldByName("ReportName") != null && fieldByName("ReportName").ToString() == "事务明细表-滨江专用" && hasCompany.Rows.Count > 0)
            {
                isSentenceAddingPage = "49";
            }
            // Rows accumulate in sb as copies of word_Find. Each "(ColumnName)" in a copy takes
            // that row's value, an empty value becomes "&nbsp;", and "(RowNumber)" becomes the
            // 1-based row index, which keeps counting across pages.
            for (int i = 0, max = dt.Rows.Count; i < max; i++)
            {
                sb.Append(word_Find);
                for (int j = 0; j < dt.Columns.Count; j++)
                {
                    if (sb.ToString().IndexOf("(" + dt.Columns[j].ColumnName + ")") > 0)
                    {
                        if (!dt.Rows[i][j].ToString().Equals(""))
                        {
                            if (IsDel0 && dt.Columns[j].DataType.ToString().Equals("System.Decimal"))
                            {
                                sb = sb.Replace("(" + dt.Columns[j].ColumnName + ")", PublicFuction.CStrDelDot0(dt.Rows[i][j].ToString()));
                            }
                            else
                            {
                                sb = sb.Replace("(" + dt.Columns[j].ColumnName + ")", dt.Rows[i][j].ToString());
                            }
                        }
                        else
                        {
                            sb = sb.Replace("(" + dt.Columns[j].ColumnName + ")", "&nbsp;");
                        }
                    }
                }
                sb = sb.Replace("(RowNumber)", (i + 1).ToString());
                // A full page has been collected and more rows follow. Example: with PgaeSize 20
                // and 45 rows, pages are emitted after rows 20 and 40, and the last branch emits
                // the remaining 5 rows.
                if (PgaeSize != 0 && (i + 1) % PgaeSize == 0 && i != dt.Rows.Count - 1)
                {
                    String Content1 = Content;

                    // One page is one copy of the whole template, with the repeat block swapped
                    // for the collected rows and the markers stripped. Placeholders outside the
                    // block take the values of the page's last row.
                    Content1 = Content1.Replace(word_Find, sb.ToString());
                    Content1 = Content1.Replace("[begin]", "").Replace("[end]", "");

                    for (int j = 0; j < dt.Columns.Count; j++)
                    {
                        if (Content1.ToString().IndexOf("(" + dt.Columns[j].ColumnName + ")") > 0)
                        {
                            Content1 = Content1.Replace("(" + dt.Columns[j].ColumnName + ")", dt.Rows[i][j].ToString());
                        }
                    }
                    strOutText.Append(Content1);
                    // The page-break paragraph is added between pages only, never after the last
                    // one, and is left out when the suppression flag was set above.
                    if (isSentenceAddingPage != "49")
                    {
                        //加入分页标记
                        strOutText.Append("<p style=\"PAGE-BREAK-AFTER: always;\"></p>");
                    }

                    // Content has not changed, so these steps compute the same word_Find again;
                    // the essential step is clearing sb so the next page starts empty.
                    nFindIndex = Content.IndexOf("[begin]");
                    nEndIndex = Content.IndexOf("[end]");
                    word_TempBegin = nFindIndex <= 0 ? "" : Content.Substring(0, nFindIndex);
                    preTr = word_TempBegin.ToLower().LastIndexOf("<tr");
                    word_TempEnd = !(Content.Length - nEndIndex > 0 && nEndIndex > 0) ? Content : Content.Substring(nEndIndex, Content.Length - nEndIndex);
                    lastTr = word_TempEnd.ToLower().IndexOf("/tr>");
                    nFindIndex = preTr;
                    nEndIndex = nEndIndex + lastTr;
                    word_Find = !(nEndIndex - nFindIndex + 4 > 0 && nFindIndex > 0) ? Content : Content.Substring(nFindIndex, nEndIndex - nFindIndex + 4);
                    sb.Remove(0, sb.Length);
                }
                // The last row always goes through here, whether or not it also ended a page in
                // the branch above. Modifying Content is safe at this point because the loop ends
                // after this iteration.
                if (i == dt.Rows.Count - 1)
                {
                    Content = word_Find.Equals("") ? word_Find : Content.Replace(word_Find, sb.ToString());
                    Content = Content.Replace("[begin]", "").Replace("[end]", "");
                    for (int j = 0; j < dt.Columns.Count; j++)
                    {
                        if (Content.ToString().IndexOf("(" + dt.Columns[j].ColumnName + ")") > 0)
                        {
                            Content = Content.Replace("(" + dt.Columns[j].ColumnName + ")", dt.Rows[i][j].ToString());
                        }
                    }
                    if (isSentenceAddingPage == "49")
                    {
                        // With suppression active, the final page also drops its class="PageNext"
                        // attribute.
                        Content = Content.Replace("class=\"PageNext\"", "");
                    }
                    strOutText.Append(Content);
                }
            }
            // Page content is appended to strOutText through the ref parameter, which is what
            // ReportView and ReportContentView convert and return.
            return Convert(strOutText.ToString()).ToString();
        }

        /// <summary>
        /// 根据SQL返回报表页面,按ID获取
        /// </summary>
        /// <param name="ReportID">ID</param>
        /// <param name="dt">报表数据</param>
        /// <returns>返回报表页面</returns>
        /// 
        public string ReportView(string ReportID, DataTable dt)
        {
            StringBuilder strOutText = new StringBuilder();

            // Both lookups load the matched definition into the base class state, which Datatable
            // and fieldByName read below.
            if (MenuID == string.Empty)
            {
                findReport(ReportID);
            }
            else
            {

                findReport(MenuID, ReportName);
            }
            if (Datatable == null || Datatable.Rows.Count < 1)
            {
                strOutText.Append(ReportError("对不起，系统还未设置此报表！"));
                return strOutText.ToString();
            }
            // IsSql "1" replaces the caller's rows with the result of SqlText run as SQL (plus
            // SqlCondition), and "2" replaces them with SqlText run as a procedure call. Any other
            // value, or an empty SqlText, keeps the caller's dt.
            switch (fieldByName("IsSql").ToString().Trim())
            {
                case "1":
                    if (fieldByName("SqlText").ToString().Trim().Length > 0)
                    {
                        // The caller's own table is emptied before the reference is pointed at the
                        // new result, so the caller also sees it cleared.
                        dt.Clear();
                        dt = ReportSql(fieldByName("SqlText").ToString().Trim());
                    }
                    break;
                case "2":
                    if (fieldByName("SqlText").ToString().Trim().Length > 0)
                    {
                        dt.Clear();
                        dt = ReportProc(fieldByName("SqlText").ToString().Trim());
                    }
                    break;
            }
            if (fieldByName("ReportContent") == null)
            {
                strOutText.Append(ReportError("查询出错了！系统还没有设置此报表模板！"));
                return strOutText.ToString();
            }
            if (dt == null)
            {
                strOutText.Append(ReportError("对不起，查询出错了！"));
                return strOutText.ToString();
            }
            // Zero rows returns an error page, so ReportReplace is only reached here with at least
            // one row.
            if (dt.Rows.Count == 0)
            {
                strOutText.Append(ReportError("对不起，没有您要查询的数据！"));
                return strOutText.ToString();
            }
            // A positive PageSize on the definition overrides the current PgaeSize for this render
            // and any later one on this object.
            if (fieldByName("PageSize") != null && PublicFuction.CNullToInt(fieldByName("PageSize")) > 0)
            {
                PgaeSize = PublicFuction.CNullToInt(fieldByName("PageSize"));
            }
            string Content = fieldByName("ReportContent") != null ? fieldByName("ReportContent").ToString() : "";
            ReportReplace(ref strOutText, Content, dt);
            return Convert(strOutText.ToString()).ToString();
        }

        /// <summary>
        /// 替换开始和结束
        /// </summary>
        /// <param name="Content"></param>
        /// <param name="BeginName"></param>
        /// <param name="EndName"></param>
        /// <param name="dt"></param>
        /// <param name="BlankRow"></param>
        /// <returns></returns>
        public string ReplaceBeginEndBySelf(string Content, string BeginName, string EndName, DataTable dt, int BlankRow)
        {
            int nFindIndex = Content.IndexOf(BeginName);
            if (nFindIndex < 0) return Content;
            int nEndIndex = Content.IndexOf(EndName);
            string word_TempBegin = Content.Substring(0, nFindIndex);
            int preTr = word_TempBegin.ToLower().LastIndexOf("<tr");
            string word_TempEnd = Content.Substring(nEndIndex, Content.Length - nEndIndex);
            int lastTr = word_TempEnd.ToLower().IndexOf("/tr>");
            nFindIndex = preTr;
            nEndIndex = nEndIndex + lastTr;
            string word_Find = Content.Substring(nFindIndex, nEndIndex - nFindIndex + 4);

            StringBuilder Reportsb = new StringBuilder();
            string ConentSb = "";

            int BlankRow1 = dt.Rows.Count > 0 ? dt.Rows.Count : BlankRow;
            BlankRow1 = BlankRow1 < BlankRow ? BlankRow : BlankRow1;

            string word_Rowspan = "id=\"(" + BeginName.Replace("[", "").Replace("]", "") + ".RowSpan)\"";
            string word_Rowspan1 = "id=\"(" + BeginName.Replace("[", "").Replace("]", "") + ".RowSpan+1)\"";
            string word_Rowspan2 = "id=\"(" + BeginName.Replace("[", "").Replace("]", "") + ".RowSpan+2)\"";

            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    ConentSb = word_Find;
                    for (int j = 0; j < dt.Columns.Count; j++)
                    {
                        if ("PlansStartDate,PlansEndDate,ActualStartDate,ActualEndDate".IndexOf(dt.Columns[j].ColumnName) >= 0)
                            ConentSb = ConentSb.Replace("(" + dt.Columns[j].ColumnName + ")", PublicFuction.CDateToEmpty(dt.Rows[i][j].ToString()));
                        else
                            ConentSb = ConentSb.Replace("(" + dt.Columns[j].ColumnName + ")", dt.Rows[i][j].ToString());
                    }

                    //替换为行号
                    ConentSb = ConentSb.Replace("(" + BeginName.Replace("[", "").Replace("]", "") + ".RowNumber)", (i + 1).ToString());

                    Reportsb.Append(ConentSb);
                }
                for (int i = dt.Rows.Count; i < BlankRow; i++)
                {
                    ConentSb = word_Find;
                    for (int j = 0; j < dt.Columns.Count; j++)
                    {
                        ConentSb = ConentSb.Replace("(" + dt.Columns[j].ColumnName + ")", string.Empty);
                    }
                    //替换为行号
                    ConentSb = ConentSb.Replace("(" + BeginName.Replace("[", "").Replace("]", "") + ".RowNumber)", (i + 1).ToString());

                    Reportsb.Append(ConentSb);
                }
            }
            else
            {
                for (int i = 0; i < BlankRow; i++)
                {
                    ConentSb = word_Find;

                    for (int j = 0; j < dt.Columns.Count; j++)
                    {
                        ConentSb = ConentSb.Replace("(" + dt.Columns[j].ColumnName + ")", "");
                    }
                    //替换为行号
                    ConentSb = ConentSb.Replace("(" + BeginName.Replace("[", "").Replace("]", "") + ".RowNumber)", (i + 1).ToString());

                    Reportsb.Append(ConentSb);
                }
            }

            Content = Content.Replace(word_Find, Reportsb.ToString());
            Content = Content.Replace(BeginName, "").Replace(EndName, "");

            Content = Content.Replace(word_Rowspan, "rowspan=\"" + BlankRow1.ToString() + "\"");
            Content = Content.Replace(word_Rowspan1, "rowspan=\"" + (BlankRow1 + 1).ToString() + "\"");
            Content = Content.Replace(word_Rowspan2, "rowspan=\"" + (BlankRow1 + 2).ToString() + "\"");

            return Content;
        }

        /// <summary>
        /// 正式返回报表页面错误信息
        /// </summary>
        /// <param name="ErrorMsg">错误信息</param>
        /// <returns>返回报表页面</returns>         
        public string ReportError(string ErrorMsg)
        {
            StringBuilder strContent = new StringBuilder();

            strContent.Append("<br><fieldset style='width:320; height:180' align=center><legend>&nbsp;提示信息&nbsp;</legend><br><div align=center ><span style=\"color:red;font-size:16px;\">" + ErrorMsg + "</span><br><br><br><div><a href='javascript:window.close();' style=\"text-decoration:underline;\">关闭窗口</a>, 或八秒后自动关闭</div><br><br></fieldset> ");

            strContent.Append("<script>window.setTimeout(\"window.close()\",8000);</script>");

            return strContent.ToString();
        }

        /// <summary>
        /// Renders the report, then applies literal replacements from paramter, given as
        /// "key=value|key=value". Only the text between the first and second '=' is used as the
        /// value, and pairs with no '=' or an empty key are skipped. Replacements apply to the
        /// finished HTML, error pages included.
        /// </summary>
        public string ReportView(string ReportID, DataTable dt, string paramter)
        {
            string Content = ReportView(ReportID, dt);

            string[] ParaterArray = paramter.Split('|');
            if (ParaterArray.Length > 0)
            {
                for (int i = 0; i < ParaterArray.Length; i++)
                {
                    string[] ParaterArray1 = ParaterArray[i].Split('=');
                    if (ParaterArray1.Length > 1 && ParaterArray1[0].Length > 0)
                    {
                        Content = Content.Replace(ParaterArray1[0], ParaterArray1[1]);
                    }
                }
            }
            return Content;
        }

        /// <summary>
        /// 查询菜单
        /// </summary>
        /// <param name="strWhere">查询条件</param>
        /// <param name="strDeclare">声明段SQL语句</param>
        /// <returns>返回Datatable </returns>
        public DataTable ReportMenuList(string strWhere, string strDeclare)
        {
            // IsSet is '已设置' when the menu has at least one definition, or when System_Menu_Middle
            // holds a MenuID that equals this one after its last two characters are removed.
            string sql = @" Select A.*, 
 case when (B.CountNum>0 or C.CountNum>0) then '已设置' else '未设置' end as IsSet 
 From System_Menu A 
 Left Join (Select MenuID ,Count(ID) As CountNum From System_ReportDefinition Group By MenuID) B on A.MenuID=B.MenuID 
 Left Join (select substring(MenuID,1,len(MenuID)-2) MenuID, count(*) CountNum from System_Menu_Middle where len(MenuID) > 0 group by substring(MenuID,1,len(MenuID)-2)) C on A.MenuID=C.MenuID 
 Where 1 = 1 
";
            // strDeclare goes before the SELECT so it can declare variables; strWhere is appended
            // after "Where 1 = 1" and should therefore begin with AND.
            if (strDeclare != null && !strDeclare.Equals("")) sql = strDeclare + " \n" + sql;
            if (strWhere != null && !strWhere.Equals("")) sql = sql + " \n" + strWhere;
            sql += " ORDER BY A.MenuID ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 查询报表中英文对照
        /// </summary>
        /// <param name="MenuID">菜单ID</param>
        /// <returns>返回Datatable </returns>
        public DataTable findReportBilingual(string MenuID)
        {
            string sql = @" Select * 
 From System_ReportBilingual A 
";
            if (MenuID != null && !MenuID.Equals(""))
            {
                // Without a MenuID, every bilingual row is returned.
                sql = sql + " Where MenuID='" + EscapeSql(MenuID) + "' \n";
            }
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 查询报表定义列表
        /// </summary>
        /// <param name="MenuID">菜单ID</param>
        /// <returns>返回Datatable </returns>
        public DataTable ReportDefinitionList(string MenuID)
        {
            // ItemID is an empty placeholder column, so the synthetic rows added below fit the
            // same table shape.
            string sql = @" Select A.ID, A.ReportName, A.CreateDateTime, B.MenuName, ItemID = '',
 case when A.IsSys=1 then '是' else '否' end as IsSysSet 
 From System_ReportDefinition A 
 Left Join System_Menu B on A.MenuID=B.MenuID  
";
            if (MenuID != null && !MenuID.Equals(""))
            {
                sql = sql + " Where A.MenuID='" + EscapeSql(MenuID) + "' \n";
            }
            sql += " ORDER BY A.CreateDateTime Desc ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            
            #region 加入作为根节点的菜单名对应的报表

            // Finds child menus, meaning longer MenuIDs that start with this one, which have a
            // non-empty ItemID in System_Menu_Middle. Each becomes an extra row named after that
            // menu.
            sql = @"select a.MenuName, b.ItemID, b.CreationDate from System_Menu a
left join System_Menu_Middle b on b.MenuID = a.MenuID
where a.MenuID like '" + EscapeSql(MenuID) + "%' and len(a.MenuID) > " + MenuID.Length + " and len(isnull(b.ItemID,'')) > 0";

            DataTable rootDataTable = new DataTable();
            DataSource.Query(sql, null, rootDataTable);
            foreach (DataRow drRoot in rootDataTable.Rows)
            {
                string menuNameRoot = drRoot["MenuName"].ToString();
                string ItemID = drRoot["ItemID"].ToString();
                string CreationDate = drRoot["CreationDate"].ToString();
                long newID = 1;
                // New IDs count up from the ID of the table's current last row, and each added row
                // becomes the new last row. Example: last row ID 17 gives 18, then 19. Rows are
                // sorted by CreateDateTime, so that base is the oldest definition's ID, not
                // necessarily the largest.
                if (dt.Rows.Count > 0)
                {
                    newID = long.Parse(dt.Rows[dt.Rows.Count - 1]["ID"].ToString()) + 1;
                }
                DataRow dr = dt.NewRow();
                dr["ID"] = newID;
                dr["ReportName"] = menuNameRoot;
                dr["CreateDateTime"] = PublicFuction.CStrToDate(CreationDate);
                dr["MenuName"] = menuNameRoot;
                dr["IsSysSet"] = "否";
                dr["ItemID"] = ItemID;
                dt.Rows.Add(dr);
            }

            #endregion

            return dt;
        }

        /// <summary>
        /// 查询报表定义列表
        /// </summary>
        /// <param name="Condition">附加查询条件</param>
        /// <returns>返回Datatable </returns>
        public DataTable Query(string Condition)
        {
            // Only definitions with no company, or whose company exists in System_Company, are
            // returned.
            string sql = @" Select ID,MenuID,ReportName,IsDefault,IsSys,ReportServerUrl,FineReportURL 
 From System_ReportDefinition Where IsNull(CompanyID,0) IN (
     Select 0 As CompanyID union Select IsNull(CompanyID,0) As CompanyID From System_Company 
)
";
            // Condition is inserted raw after the closing parenthesis, so it must start with "And"
            // or be empty.
            sql = sql + Condition;

            // With a precinct set, only definitions with no department, department '0', or exactly
            // this precinct remain.
            if (!string.IsNullOrEmpty(PrecinctID))
            {
                sql = sql + @" And IsNull(DepartmentID,'0') IN( 
 Select '0' As ID union Select '" + EscapeSql(PrecinctID) + @"' As ID 
) 
 ";
            }
            sql += " ORDER BY ID  ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 查询报表定义列表
        /// </summary>
        /// <param name="MenuID">菜单ID</param>
        /// <returns>返回Datatable </returns>
        public DataTable findDefinitionList(string MenuID)
        {
            string sql = @" Select * 
 From System_ReportDefinition ";
            if (MenuID != null && !MenuID.Equals(""))
            {
                sql = sql + " Where MenuID='" + EscapeSql(MenuID) + "' \n";
            }
            else
            {
                sql = sql + " Where 1=1 \n";
            }
            // Restricts results to definitions with no department or tied to a top-level house
            // (ParentID=0) that the session's UserID can reach through CRM_OperatorHouse. Access
            // is either direct, or through '|id|' segments in either side's AncestorID path. A
            // current HttpContext session holding UserID is required.
            sql = sql + @" And IsNull(DepartmentID,'0') IN( 
 Select 0 As ID union Select A.ID From CRM_HouseInfo A 
 inner join CRM_OperatorHouse b 
 on b.AncestorID like '%|'+convert(varchar(20),a.id)+'|%' 
 or (a.id=b.HouseID) 
 or a.AncestorID like +'%|'+convert(varchar(20),b.HouseID)+'|%' 
 where b.OperatorCode = '" + EscapeSql(HttpContext.Current.Session["UserID"].ToString()) + @"' And A.ParentID=0 
 ) 
";
            sql = sql + @" And IsNull(CompanyID,0) IN (
     Select 0 As CompanyID union Select IsNull(CompanyID,0) As CompanyID From System_Company 
)
";
            if (!PrecinctID.Equals(string.Empty))
            {
                sql = sql + @" And IsNull(DepartmentID,'0') IN( 
 Select '0' As ID union Select '" + EscapeSql(PrecinctID) + @"' As ID 
) 
 ";
            }
            sql += " ORDER BY ID Desc ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        public DataTable QueryAll(string Condition)
        {
            string sql = @" Select A.* 
 From System_ReportDefinition A Where 1=1 ";
            if (Condition != null && !Condition.Equals(""))
            {
                sql = sql + Condition + " \n";
            }
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// Condition is appended right after the table name, so it must include its own WHERE; an
        /// empty or null Condition returns null rather than an empty table.
        /// </summary>
        public DataTable findDefinitionByCondition(string Condition)
        {
            string sql = @" Select * 
 From System_ReportDefinition ";
            if (Condition != null && !Condition.Equals(""))
            {
                sql = sql + Condition + " \n";
            }
            else
                return null;
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 判断是否是系统初始的报表，是返回True 
        /// </summary>
        /// <param name="ReportID">ReportID</param>
        /// <returns>返回</returns>
        public bool SecherReportIsSys(string ReportID)
        {
            // With an empty or null ReportID no filter is added, and the result is true whenever
            // the table holds any row.
            string sql = "Select * from System_ReportDefinition ";
            if (ReportID != null && !ReportID.Equals(""))
            {
                sql = sql + " Where ID='" + EscapeSql(ReportID) + "' And  IsSys=1 \n";
            }
            DataTable DT = new DataTable();
            DataSource.Query(sql, null, DT);
            if (DT.Rows.Count > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 根据SQL查询报表模板
        /// </summary>
        /// <param name="ReportID">ID</param>
        public virtual ReturnCode findReport(string ReportID)
        {
            string sql = @" Select *  From System_ReportDefinition 
 Where ID='" + EscapeSql(ReportID) + "'  \n";
            // The result goes into the base class dataSet, where ReportView reads it through
            // Datatable and fieldByName.
            ReturnCode rtn = DataSource.Query(sql, null, dataSet);
            return rtn;
        }

        /// <summary>
        /// 根据菜单查询报表模板
        /// </summary>
        /// <param name="menuID">ID</param>
        public virtual ReturnCode findReport(string menuID, string reportName)
        {
            // ReportName is matched as a prefix through LIKE, so "Sales" also matches "Sales
            // Detail".
            string sql = @" Select *  From System_ReportDefinition 
 Where MenuID='" + EscapeSql(menuID) + "' And  ReportName Like '" + EscapeSql(reportName) + @"%' 
";
            if (!PrecinctID.Equals(string.Empty))
            {
                // Builds a T-SQL IF: when no matching definition carries this precinct's
                // DepartmentID, the unfiltered match runs; otherwise only the precinct's
                // definitions are returned.
                sql = @" IF Not Exists(" + sql + @" And DepartmentID='" + EscapeSql(PrecinctID) + @"') 
Begin 
" + sql + @"
End 
Else 
Begin 
" + sql + @" And DepartmentID='" + EscapeSql(PrecinctID) + @"' 
End";
            }
            ReturnCode rtn = DataSource.Query(sql, null, dataSet);
            return rtn;
        }

        /// <summary>
        /// 转换数据源,物理地址和虚拟地址转换
        /// </summary>
        /// <param name="Content">返回的页面字符串</param>
        public string Convert(string Content)
        {
            // Convert runs on the finished output, so these tokens are replaced inside data values
            // as well as in template text. A missing UserName session entry yields an empty
            // string.
            Content = Content.Replace("{UserName}", HttpContext.Current.Session["UserName"] != null ? HttpContext.Current.Session["UserName"].ToString() : "");

            #region 部门名称部门编号部门祖先名称替换
            // Department placeholders are filled only when a UserID is in session, and become
            // empty unless the lookup returns exactly one row. Without a UserID they stay in the
            // output untouched.
            if (HttpContext.Current.Session["UserID"] != null)
            {
                DataTable department = new SystemDepartment().queryDepartmentLike(null, string.Format(" And  A.DepartmentID ='{0}'", SystemUsers.DepartmentID));
                Content = Content.Replace("{DepartmentName}", department.Rows.Count == 1 ? department.Rows[0]["DepartmentName"].ToString() : "");
                Content = Content.Replace("{DepartmentID}", department.Rows.Count == 1 ? department.Rows[0]["DepartmentID"].ToString() : "");
                Content = Content.Replace("{DepartmentAncestorName}", department.Rows.Count == 1 ? department.Rows[0]["AncestorName"].ToString() : "");
            }
            #endregion
            // Reading the clock once keeps every date token on the same instant.
            DateTime CurrDateTime = DateTime.Now;

            Content = Content.Replace("{PrintTime}", CurrDateTime.ToString("yyyy-MM-dd HH:mm:ss"));
            Content = Content.Replace("{PrintDate}", CurrDateTime.ToString("yyyy-MM-dd"));
            Content = Content.Replace("{PrintDateCN}", CurrDateTime.ToString("yyyy年MM月dd日"));
            Content = Content.Replace("{yyyy}", CurrDateTime.ToString("yyyy"));
            Content = Content.Replace("{MM}", CurrDateTime.ToString("MM"));
            Content = Content.Replace("{dd}", CurrDateTime.ToString("dd"));

            SystemCompany Company = new SystemCompany();
            Content = Content.Replace("{CompanyName}", Company.CompanyName);
            // "{CompanyLogo}" becomes a full img tag, while "(CompanyLogo)" becomes the bare logo
            // path for use inside a template's own attribute.
            Content = Content.Replace("{CompanyLogo}", "<img src=\"" + Company.Logo + "\" />");
            Content = Content.Replace("(CompanyLogo)", Company.Logo);
            return Content;
        }

        /// <summary>
        /// 得到报表中的报表URL部分
        /// </summary>
        public string GetReportUrlPrefix()
        {
            string ret = string.Empty;
            // Returns the first row's ParamValue for this parameter entry, or an empty string when
            // none exists.
            string sql = "select ParamValue from System_ParamValue where ParamTypeID = '10000000' and ParamValueID = '4'";
            DataTable reportUrlDT = new DataTable();
            DataSource.Query(sql, null, reportUrlDT);
            if (reportUrlDT.Rows.Count > 0)
            {
                ret = reportUrlDT.Rows[0][0].ToString();
            }
            return ret;
        }

        /// <summary>
        /// 得到报表中的报表URL部分
        /// </summary>
        public string GetReportUrlPrefix2()
        {
            string ret = string.Empty;
            // Same lookup as GetReportUrlPrefix but for a different ParamValueID.
            string sql = "select ParamValue from System_ParamValue where ParamTypeID = '10000000' and ParamValueID = '5'";
            DataTable reportUrlDT = new DataTable();
            DataSource.Query(sql, null, reportUrlDT);
            if (reportUrlDT.Rows.Count > 0)
            {
                ret = reportUrlDT.Rows[0][0].ToString();
            }
            return ret;
        }

        /// <summary>
        /// 报表模板表插入方法
        /// </summary>
        /// <param name="MenuID">菜单ID</param>
        /// <param name="ReportName">报表名称</param>
        /// <param name="ReportContent">报表内容</param>
        /// <param name="CreateUserID">操作员</param>
        /// <param name="CreateDateTime">操作时间</param>
        /// <param name="Remark">备注</param>
        /// <param name="DepartmentID">所属部门</param>
        /// <param name="IsDefault">是否默认：1-是</param>
        /// <param name="IsSys">是否系统报表：1-是</param>
        /// <param name="IsSql">数据源类型：0-文本；1-Sql；2-Proc</param>
        /// <param name="SqlText">Sql文本或Proc名</param>
        /// <returns>返回插入影响记录数</returns>
        public int add(string MenuID, string ReportName, string ReportContent, string CreateUserID, string CreateDateTime, string Remark, string DepartmentID, string IsDefault, string IsSys, string IsSql, string SqlText, string ReportType, string FineReportURL)
        {
            // Every value travels as a parameter to the base class insert; ReportContent is sent
            // as NText with a large size limit.
            Parameters.addParameter("@MenuID", MenuID);
            Parameters.addParameter("@ReportName", ReportName);
            Parameters.addParameter("@ReportContent", SqlDbType.NText, 1000000, ReportContent);
            Parameters.addParameter("@CreateUserID", CreateUserID);
            Parameters.addParameter("@CreateDateTime", CreateDateTime);
            if (DepartmentID != null && !DepartmentID.Equals("")) Parameters.addParameter("@DepartmentID", DepartmentID);
            else { Parameters.addParameter("@DepartmentID", (string)null); }
            if (Remark != null) Parameters.addParameter("@Remark", Remark);
            // Any non-null string, "0" included, stores 1; only null stores 0. IsSys follows the
            // same rule.
            if (IsDefault != null) Parameters.addParameter("@IsDefault", SqlDbType.Bit, 1, 1);
            else { Parameters.addParameter("@IsDefault", SqlDbType.Bit, 1, 0); }
            if (IsSys != null)
            {
                Parameters.addParameter("@IsSys", SqlDbType.Bit, 1, 1);
            }
            else { Parameters.addParameter("@IsSys", SqlDbType.Bit, 1, 0); }
            // When IsSql is empty, neither IsSql nor SqlText is sent on insert. When IsSql is set,
            // a SqlText of "0" is stored as NULL.
            if (IsSql != null && !IsSql.Equals(""))
            {
                Parameters.addParameter("@IsSql", IsSql);
                if (!SqlText.Equals("0"))
                {
                    Parameters.addParameter("@SqlText", SqlText);
                }
                else
                {
                    Parameters.addParameter("@SqlText", (string)null);
                }
            }
            Parameters.addParameter("@ReportType", ReportType);
            Parameters.addParameter("@FineReportURL", FineReportURL);
            return submit(OperatorType.INSERT, LoggerType.ALWAYS);
        }

        /// <summary>
        /// 执行SQL语句，实现数据库的更新报表模板删除操作.
        /// </summary>
        /// <param name="Id">ID</param>
        /// <returns>返回插入影响记录数</returns>
        public int deleteReport(string Id)
        {
            // The IsSys<>1 condition means system reports are never deleted, and the call affects
            // no rows for them.
            Parameters.addConditions("AND", "IsSys<>1 And ID='" + EscapeSql(Id.ToString()) + "'");
            return submit(OperatorType.DELETE);
        }

        /// <summary>
        /// 更新报表模板表方法
        /// </summary>
        /// <param name="MenuID">菜单ID</param>
        /// <param name="ReportName">报表名称</param>
        /// <param name="ReportContent">报表内容</param>
        /// <param name="CreateUserID">操作员</param>
        /// <param name="CreateDateTime">操作时间</param>
        /// <param name="Remark">备注</param>
        /// <param name="DepartmentID">所属部门</param>
        /// <param name="IsDefault">是否修改：1-是</param>
        /// <param name="IsSys">是否系统报表：1-是</param>
        /// <param name="IsSql">数据源类型：0-文本；1-Sql；2-Proc</param>
        /// <param name="SqlText">Sql文本或Proc名</param>
        /// <returns>返回插入影响记录数</returns>
        public int update(string MenuID, string ReportName, string ReportContent, string CreateUserID, string CreateDateTime, string Remark, string DepartmentID, string IsDefault, string IsSys, string IsSql, string SqlText, string ReportType, string FineReportURL, string Id)
        {
            Parameters.addParameter("@MenuID", MenuID);
            Parameters.addParameter("@ReportName", ReportName);
            Parameters.addParameter("@ReportContent", SqlDbType.NText, 1000000, ReportContent);
            Parameters.addParameter("@CreateUserID", CreateUserID);
            Parameters.addParameter("@CreateDateTime", CreateDateTime);
            if (DepartmentID != null && !DepartmentID.Equals("")) Parameters.addParameter("@DepartmentID", DepartmentID);
            else { Parameters.addParameter("@DepartmentID", (string)null); }
            if (Remark != null) Parameters.addParameter("@Remark", Remark);
            if (IsDefault != null) Parameters.addParameter("@IsDefault", SqlDbType.Bit, 1, 1);
            else { Parameters.addParameter("@IsDefault", SqlDbType.Bit, 1, 0); }
            if (IsSys != null)
            {
                Parameters.addParameter("@IsSys", SqlDbType.Bit, 1, 1);
            }
            else { Parameters.addParameter("@IsSys", SqlDbType.Bit, 1, 0); }
            // Unlike add, an empty IsSql here resets the source type to "0" and clears SqlText, so
            // updating without a source turns the report back into a plain template.
            if (IsSql != null && !IsSql.Equals(""))
            {
                Parameters.addParameter("@IsSql", IsSql);
                if (!SqlText.Equals("0"))
                {
                    Parameters.addParameter("@SqlText", SqlText);
                }
                else
                {
                    Parameters.addParameter("@SqlText", (string)null);
                }
            }
            else
            {
                Parameters.addParameter("@IsSql", "0");
                Parameters.addParameter("@SqlText", (string)null);
            }
            Parameters.addParameter("@ReportType", ReportType);
            Parameters.addParameter("@FineReportURL", FineReportURL);
            // The update is limited to the single definition with this ID.
            Parameters.addConditions("AND", "ID='" + EscapeSql(Id) + "'");
            return submit(OperatorType.UPDATE, LoggerType.ALWAYS);
        }

        public string GetReportUrl(string MenuID, HttpRequest Request)
        {
            // An empty MenuName drops the ReportName filter, so any definition with a URL under
            // the menu can match.
            return GetReportUrl(MenuID, string.Empty, Request);
        }

        /// <summary>
        /// 得到报表URL的前缀
        /// </summary>
        /// <param name="Postfix">后缀</param>
        /// <returns>报表URL的前缀</returns>
        public string GetPrefix(string Postfix, HttpRequest Request)
        {
            bool UseIpPrefix = true;
            string prefix = GetReportUrlPrefix();
            if (prefix.Length > 0)
            {
                if (!UrlExistsUsingHttpWebRequest(prefix + Postfix))
                {
                    UseIpPrefix = false;
                }
            }
            else
            {
                UseIpPrefix = false;
            }
            if (!UseIpPrefix)
            {
                prefix = "http://" + Request.Url.Host + ":" + Request.Url.Port;
            }
            return prefix;
        }

        public string GetReportServerURL(long ReportID)
        {
            // Uses Query, so the company and precinct filters also apply; a matching ID hidden by
            // them returns an empty string.
            DataTable dt = Query(" And ID=" + ReportID);

            if (dt.Rows.Count > 0)
                return dt.Rows[0]["ReportServerUrl"].ToString().Trim();
            return string.Empty;
        }
        /// <summary>
        /// 菜单的MenuID和MenuName一样的报表
        /// </summary>
        /// <param name="MenuID">MenuID</param>
        /// <param name="MenuName">菜单名称</param>
        /// <param name="Request">请求对象</param>
        /// <returns></returns>
        public string GetReportUrl(string MenuID, string MenuName, HttpRequest Request)
        {
            string ret = string.Empty;
            // Only definitions with a non-empty ReportServerUrl are considered, and the first
            // returned row's value is used as the path appended to the prefix.
            string sql = "select ReportServerUrl from System_ReportDefinition where len(ReportServerUrl) > 0 and MenuID = '" + EscapeSql(MenuID) + "'";
            if (MenuName.Length > 0)
            {
                sql = sql + " and ReportName = '" + EscapeSql(MenuName) + "'";
            }
            DataTable menuReportUrlDT = new DataTable();
            DataSource.Query(sql, null, menuReportUrlDT);
            if (menuReportUrlDT.Rows.Count > 0)
            {
                string postfix = menuReportUrlDT.Rows[0][0].ToString();
                if (postfix.Length > 0)
                {
                    //首先取得IP地址
                    bool UseIpPrefix = true;
                    // Same probing as GetPrefix, except the whole URL is checked. A failed check
                    // or a missing prefix rebuilds the URL from the current request's host and
                    // port.
                    string prefix = GetReportUrlPrefix();
                    if (prefix.Length > 0)
                    {
                        ret = prefix + postfix;
                        if (!UrlExistsUsingHttpWebRequest(ret))
                        {
                            UseIpPrefix = false;
                        }
                    }
                    else
                    {
                        UseIpPrefix = false;
                    }
                    if (!UseIpPrefix)
                    {
                        ret = "http://" + Request.Url.Host + ":" + Request.Url.Port + postfix;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// 通过HttpWebRequest判断远程的URL是否存在
        /// </summary>
        /// <param name="url">远程URL</param>
        /// <returns>是否存在</returns>
        private bool UrlExistsUsingHttpWebRequest(string url)
        {
            // A HEAD request with a 2000 ms timeout counts as existing only on status 200. Error
            // statuses and timeouts raise WebException and give false; other exceptions, such as a
            // malformed URL, propagate to the caller.
            try { 
                HttpWebRequest webrequest = (HttpWebRequest)HttpWebRequest.Create(url);
                webrequest.Method = "HEAD";
                webrequest.Timeout = 2000;
                HttpWebResponse response = (HttpWebResponse)webrequest.GetResponse();
                return response.StatusCode == HttpStatusCode.OK;
            }catch(WebException){
                return false;
            }
        }

        public DataTable GetReportButton(string MenuID)
        {
            DataTable dt = new DataTable();
            // Buttons configured in System_ParamValue for this menu take priority. The columns are
            // aliased to ReportName and ReportServerUrl so that both sources return the same
            // shape.
            string sql = "select ParamValueName ReportName, ParamValue ReportServerUrl from System_ParamValue where ParamTypeID = '30351010' and ParamFlagName = '" + EscapeSql(MenuID) + "'";
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count == 0)
            {
                // The fallback uses a fresh table and lists every definition under the menu that
                // has a report-server URL.
                dt = new DataTable();
                sql = "SELECT ReportName, [ReportServerUrl] FROM System_ReportDefinition WHERE len(ReportServerUrl) > 0 and [MenuID] = '" + EscapeSql(MenuID) + "'";
                DataSource.Query(sql, null, dt);
            }
            return dt;
        }

        /// <summary>
        /// 转义SQL字符串常量中的单引号
        /// </summary>
        private static string EscapeSql(string value)
        {
            // Doubles each single quote for use inside a quoted SQL literal, for example "a'b"
            // becomes "a''b"; null passes through as null.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
