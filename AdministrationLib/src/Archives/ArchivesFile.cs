/*
 * Reads and writes Administration_Archives_File rows, the file entries filed under a roll
 * identified by RollID. The finders build SQL text from optional filters plus an optional raw
 * condition and return a DataTable: rollId must match exactly, while number, title, duty and
 * keywords match as LIKE '%…%'. QueryForGB also joins workflow tables on TaskID to attach
 * department, drafter and contract details. Most writes go through the inherited Parameters
 * collection and submit; the numeric delete and the hashtable Update execute SQL directly. add
 * assigns each new FileID as the current maximum plus one.
 */
using System;
using System.Data;
using BelleRia;
using BelleRia.Base;

namespace AdministrationLib.Archives
{
	/// <summary>
	/// 文件表操作
	/// </summary>
	public class ArchivesFile : BusinessBase
	{
		public ArchivesFile()
			:base("Administration_Archives_File")
		{
			
		}
		
		#region findByRollId
		/// <summary>
		/// A filter is skipped when it is null or empty, so passing all empty values returns every
		/// file. fileNum "12" matches "A-120" because of the surrounding wildcards.
		/// </summary>
		public DataTable findByRollId(string rollId,string fileNum,string fileTitle,string fileDuty,string fileKeyWords)
		{
            string sqlCmd = " select a.* from Administration_Archives_File a  where 1=1 \n";
			if(rollId != null && rollId != "")
			{
				sqlCmd = sqlCmd + " and a.rollId = '" + EscapeSql(rollId) + "'  \n";
			}

			if(fileNum != null && fileNum != "")
			{
				sqlCmd = sqlCmd + " and a.fileNum  like '%" + EscapeSql(fileNum) + "%'  \n";
			}

			if(fileTitle != null && fileTitle != "")
			{
				sqlCmd = sqlCmd + " and a.fileTitle like '%" + EscapeSql(fileTitle) + "%'  \n";
			}

			if(fileDuty != null && fileDuty != "")
			{
				sqlCmd = sqlCmd + " and a.fileDuty  like '%" + EscapeSql(fileDuty) + "%'  \n";
			}

            if(fileKeyWords != null && fileKeyWords != "")
			{
				sqlCmd = sqlCmd + " and a.fileKeyWords like '%" + EscapeSql(fileKeyWords) + "%'  \n";
			}

            // Rows sort by OrderID ascending, and within the same OrderID the highest ID comes
            // first.
            sqlCmd += " Order By A.OrderID,A.ID Desc ";

		    DataTable dt = new DataTable();
			DataSource.Query(sqlCmd, null, dt);       //执行查询
			return dt;

		}
		#endregion

        #region Query 内部归档的文件明细数据
        /// <summary>
        /// 取得内部归档的文件明细数据
        /// </summary>
        public DataTable Query(string condition)
        {
            // The roll join lets condition refer to R columns, but only file columns (a.*) are
            // returned.
            string sqlCmd = " select a.* from Administration_Archives_File A \n"
                          + " Left Join Administration_Archives_Roll R On A.RollID = R.RollID \n"
                          + "where 1=1 \n";
            if (!string.IsNullOrEmpty(condition))
            {
                sqlCmd += condition;
            }

            sqlCmd += " Order By A.OrderID,A.ID Desc ";


            DataTable dt = new DataTable();
            DataSource.Query(sqlCmd, null, dt);       //执行查询
            return dt;
        }
        #endregion

        #region QueryForGB 公文归档的文件明细数据
        /// <summary>
        /// 公文归档的文件明细数据
        /// </summary>
        public DataTable QueryForGB(string condition)
        {
            // T unions four workflow tables into one shape: TaskID, Department, DraftAccount,
            // CreateDate, title, catalog, company and fee. Only the supplier-contract table
            // supplies a real catalog, company and fee; the other three give '' and 0. Department
            // is the text before the first '-' in DepartmentFullName, with the prefix literal then
            // removed, e.g. "Sales-East" gives "Sales"; with no '-' the substring length is 0,
            // giving ''. UNION drops duplicate rows, and files with no matching TaskID get NULL
            // for every T column.
            string sqlCmd = " select a.*,T.* from Administration_Archives_File A \n"
                          + " Left Join Administration_Archives_Roll R On A.RollID = R.RollID \n"
                          + " Left Join (Select S.*,SU.UserID,SU.UserName From (Select TaskID,replace(SUBSTRING(DepartmentFullName,1, case when CHARINDEX('-',DepartmentFullName)>0 then CHARINDEX('-',DepartmentFullName) -1 else 0 end),'ObtelixOU://','') Department,DraftAccount,CreateDate,主题 ContractTitle,'' ContractCatalogName,'' CompanyName,0 ContractFeea From BPM_GB_内部公文书面评审表(NOLOCK) "
                          + " Union Select TaskID,replace(SUBSTRING(DepartmentFullName,1, case when CHARINDEX('-',DepartmentFullName)>0 then CHARINDEX('-',DepartmentFullName) -1 else 0 end),'ObtelixOU://','') Department,DraftAccount,CreateDate,主题 ContractTitle,'' ContractCatalogName,'' CompanyName,0 ContractFeea From BPM_GB_外部公文书面评审表(NOLOCK) "
                          + " Union Select TaskID,replace(SUBSTRING(DepartmentFullName,1, case when CHARINDEX('-',DepartmentFullName)>0 then CHARINDEX('-',DepartmentFullName) -1 else 0 end),'ObtelixOU://','') Department,DraftAccount,CreateDate,主题 ContractTitle,'' ContractCatalogName,'' CompanyName,0 ContractFeea From BPM_GB_合同评审流程单(NOLOCK) "
                          + " Union Select TaskID,replace(SUBSTRING(DepartmentFullName,1, case when CHARINDEX('-',DepartmentFullName)>0 then CHARINDEX('-',DepartmentFullName) -1 else 0 end),'ObtelixOU://','') Department,DraftAccount,CreateDate,主题 ContractTitle,ContractCatalogName,公司名称 CompanyName,isnull(ContractFeea,0) From BPM_SupplierContract_CheckFlow(NOLOCK) ) S"
                          + " Left Join System_users SU(NOLOCK) ON SU.Account = S.DraftAccount) T ON T.TaskID = A.TaskID "
                          + "where 1=1 \n";
            if (!string.IsNullOrEmpty(condition))
            {
                sqlCmd += condition;
            }

            sqlCmd += " Order By A.OrderID,A.ID Desc ";


            DataTable dt = new DataTable();
            DataSource.Query(sqlCmd, null, dt);       //执行查询
            return dt;
        }
        //取合同类型
        public DataTable GetContractCatalogName()
        {
            // Returns each distinct catalog name once; the >'' test drops both NULL and empty
            // names.
            string sqlCmd = "Select ContractCatalogName From BPM_SupplierContract_CheckFlow(nolock) Where ContractCatalogName>'' Group by ContractCatalogName ";
            DataTable dt = new DataTable();
            DataSource.Query(sqlCmd, null, dt);       //执行查询
            return dt;
        }
        //取公司名称调用
        public DataTable GetCompanyName()
        {
            // Returns distinct company names, leaving out empty ones and the "-请选择-" placeholder
            // value.
            string sqlCmd = "Select 公司名称 CompanyName From BPM_SupplierContract_CheckFlow(nolock) Where 公司名称>'' and 公司名称<>'-请选择-' Group by 公司名称 ";
            DataTable dt = new DataTable();
            DataSource.Query(sqlCmd, null, dt);       //执行查询
            return dt;
        }
        #endregion

		#region findByRollId
        /// <summary>
        /// Applies the same filters as the five-argument overload, then appends Condition, which
        /// must begin with a connector and may use R columns. There is no ORDER BY here, so row
        /// order is left to the database.
        /// </summary>
        public DataTable findByRollId(string rollId, string fileNum, string fileTitle, string fileDuty, string fileKeyWords, string Condition)
		{
			string sqlCmd = " select a.* from Administration_Archives_File a \n"
                          + "Left Join Administration_Archives_Roll R On A.RollID=R.RollID where 1=1 \n";

			if(rollId != null && rollId != "")
			{
				sqlCmd = sqlCmd + " and a.rollId = '" + EscapeSql(rollId) + "'  \n";
			}

			if(fileNum != null && fileNum != "")
			{
				sqlCmd = sqlCmd + " and a.fileNum  like '%" + EscapeSql(fileNum) + "%'  \n";
			}

			if(fileTitle != null && fileTitle != "")
			{
				sqlCmd = sqlCmd + " and a.fileTitle like '%" + EscapeSql(fileTitle) + "%'  \n";
			}

			if(fileDuty != null && fileDuty != "")
			{
				sqlCmd = sqlCmd + " and a.fileDuty  like '%" + EscapeSql(fileDuty) + "%'  \n";
			}

			if(fileKeyWords != null && fileKeyWords != "")
			{
				sqlCmd = sqlCmd + " and a.fileKeyWords like '%" + EscapeSql(fileKeyWords) + "%'  \n";
			}

            if (Condition != null) sqlCmd += Condition;

			DataTable dt = new DataTable();
			DataSource.Query(sqlCmd, null, dt);       //执行查询
			return dt;

		}
		#endregion

        /// <summary>
        /// ISNULL turns an empty table's MAX into 0, so add would then assign FileID 1. The base
        /// method is used only when no row comes back.
        /// </summary>
        public override long getMaxBusinessId()
        {

            string sqlCommand = " SELECT ISNULL(MAX(FileID),0) AS MaxID FROM " + this.TableName;


            DataTable dt = new DataTable();
            DataSource.Query(sqlCommand, null, dt);


            if (dt != null && dt.Rows.Count > 0)
                return Convert.ToInt64(dt.Rows[0].ItemArray[0]);
            else

                return base.getMaxBusinessId();

        }

		#region add
        public long add(string rollId, string fileSequence, string fileNum, string fileTitle, string fileDuty, string fileDate
                   , string filePageAmount, string PageIndex, string fileCounts, string fileKeyWords,string registerPerson
                    , string validBegin, string validEnd, string OrderID, string remark
            , string TaskID, string TaskNumber, out long outFileId)
		{
            // The new FileID is the current maximum plus one, e.g. a maximum of 41 gives 42.
            long returnValue = getMaxBusinessId() + 1;
            // A second id from SystemFile is stored in fileAccessory and handed back through
            // outFileId once the insert succeeds.
            long fileId = new BelleRia.Ado.SystemFile().getFileId();
            // outFileId stays -1 unless submit reports success.
            outFileId = -1;

            this.Parameters.addParameter("@fileId", BelleRia.Base.PublicFuction.CNullToStr(returnValue));

			this.Parameters.addParameter("@rollId", rollId);
			if(fileSequence != null)
			{
				this.Parameters.addParameter("@fileSequence", fileSequence);
			}
			if(fileNum != null)
			{
				this.Parameters.addParameter("@fileNum", fileNum);
			}
			if(fileTitle != null)
			{
				this.Parameters.addParameter("@fileTitle", fileTitle);
			}
			if(fileDuty != null)
			{
				this.Parameters.addParameter("@fileDuty", fileDuty);
			}
            // OrderID is sent only when CNullToInt turns it into a non-zero value.
            if (OrderID != null && BelleRia.Base.PublicFuction.CNullToInt(OrderID) != 0)
            {
                this.Parameters.addParameter("@OrderID", OrderID);
            }
            if (fileDate != null)
            {
                // A null argument leaves its column out, while an empty string becomes a default
                // value: "1900-1-1" for dates and "0" for counts.
                fileDate = fileDate.Equals("") ? "1900-1-1" : fileDate;
                this.Parameters.addParameter("@fileDate", fileDate);
            }
            if (filePageAmount != null)
            {
                filePageAmount = filePageAmount.Equals("") ? "0" : filePageAmount;
                this.Parameters.addParameter("@filePageAmount", filePageAmount);
            }
            if (PageIndex != null)
            {
                this.Parameters.addParameter("@PageIndex", PageIndex);
            }
            if (fileCounts != null)
            {
                fileCounts = fileCounts.Equals("") ? "0" : fileCounts;
                this.Parameters.addParameter("@fileCounts", fileCounts);
            }
			if(fileKeyWords != null)
			{
				this.Parameters.addParameter("@fileKeyWords", fileKeyWords);
			}
			if(validBegin != null)
			{
                validBegin = validBegin.Equals("") ? "1900-1-1" : validBegin;
				this.Parameters.addParameter("@validBegin", validBegin);
			}
			if(validEnd != null)
			{
                validEnd = validEnd.Equals("") ? "1900-1-1" : validEnd;
				this.Parameters.addParameter("@validEnd", validEnd);
			}
			if(remark != null)
			{
				this.Parameters.addParameter("@remark", remark);
			}
            //流程归档（增加流程单和流程标题）
            if (TaskID != null)
            {
                this.Parameters.addParameter("@TaskID", TaskID);
            }
            if (TaskNumber != null)
            {
                this.Parameters.addParameter("@TaskNumber", TaskNumber);
            }

            // registerPerson is always sent, and the registration time is taken from the current
            // clock.
            this.Parameters.addParameter("@registerPerson", registerPerson);
            this.Parameters.addParameter("@registerDateTime", BelleRia.Base.PublicFuction.CDateToStr(DateTime.Now));
            this.Parameters.addParameter("@fileAccessory", BelleRia.Base.PublicFuction.CNullToStr(fileId));

            long rt = 0;
            rt = submit(OperatorType.Add, LoggerType.Norms);
            // On a non-negative code the method returns the new FileID instead of the code; a
            // negative code is returned as is.
            if (rt >= 0)
            {
                outFileId = fileId;
                rt = returnValue;
            }

            return rt;
		}
		#endregion

		#region delete
		public int delete(string Id)
		{
			// Deletes by the string Id through submit, with the value quoted after EscapeSql.
			this.Parameters.addConditions("AND","Id='" + EscapeSql(Id) + "'");
			return submit(OperatorType.Delete);	
		}

        public int delete(long id)
        {
            // Builds the statement directly and returns the Execute code; the numeric id is
            // formatted into the text, so no quoting is needed.
            string sqlCmd = "DELETE FROM Administration_Archives_File WHERE ID=" + id;
            return DataSource.Execute(sqlCmd, null).Code;
        }
        #endregion

        #region 修改
        public ReturnCode Update(long ID, System.Collections.Hashtable ht)
        {
            // The UPDATE text is built by PublicFunction.GetUpdateSql from the hashtable and ID,
            // and the whole ReturnCode is returned.
            string sqlCmd = PublicFunction.GetUpdateSql(ht, "Administration_Archives_File", ID);

            return DataSource.Execute(sqlCmd, null);
        }
        #endregion

        #region update
        public int update(string fileSequence, string fileNum, string fileTitle, string fileDuty, string fileDate, string filePageAmount, 
            string PageIndex, string fileCounts,string validBegin,
            string validEnd, string remark, string fileKeyWords,
            string TaskID, string TaskNumber, string RollID, string Id)
		{
			// Follows add's rules: a null argument is skipped, empty dates become "1900-1-1" and
			// empty counts become "0".
			if(fileSequence != null)
			{
				this.Parameters.addParameter("@fileSequence", fileSequence);
			}
			if(fileNum != null)
			{
				this.Parameters.addParameter("@fileNum", fileNum);
			}
			if(fileTitle != null)
			{
				this.Parameters.addParameter("@fileTitle", fileTitle);
			}
			if(fileDuty != null)
			{
				this.Parameters.addParameter("@fileDuty", fileDuty);
			}
			if(fileDate != null)
			{
                fileDate = fileDate.Equals("") ? "1900-1-1" : fileDate;
				this.Parameters.addParameter("@fileDate", fileDate);
			}
            if (validBegin != null)
            {
                validBegin = validBegin.Equals("") ? "1900-1-1" : validBegin;
                this.Parameters.addParameter("@validBegin", validBegin);
            }
            if (validEnd != null)
            {
                validEnd = validEnd.Equals("") ? "1900-1-1" : validEnd;
                this.Parameters.addParameter("@validEnd", validEnd);
            }
            if (remark != null)
            {
                this.Parameters.addParameter("@remark", remark);
            }
			if(filePageAmount != null)
			{
				filePageAmount=filePageAmount.Equals("")?"0":filePageAmount;
				this.Parameters.addParameter("@filePageAmount", filePageAmount);
			}
            // PageIndex is always added, with null when it is not given, whereas every other null
            // argument is skipped.
            if (PageIndex != null)
            {
                this.Parameters.addParameter("@PageIndex", PageIndex);
            }
            else
            {
                this.Parameters.addParameter("@PageIndex", null);
            }
			if(fileCounts != null)
			{
				fileCounts=fileCounts.Equals("")?"0":fileCounts;
				this.Parameters.addParameter("@fileCounts", fileCounts);
			}
			if(fileKeyWords != null)
			{
				this.Parameters.addParameter("@fileKeyWords", fileKeyWords);
			}
            if (TaskID != null)
            {
                this.Parameters.addParameter("@TaskID", TaskID);
            }
            if (TaskNumber != null)
            {
                this.Parameters.addParameter("@TaskNumber", TaskNumber);
            }
            if (RollID != null)
            {
                this.Parameters.addParameter("@RollID", RollID);
            }

			// The row is chosen by Id, and the change is submitted with LoggerType.Norms, as add
			// does.
			this.Parameters.addConditions("AND","Id='" + EscapeSql(Id) + "'");
			return submit(OperatorType.Update,LoggerType.Norms);
		}
		#endregion

        private static string EscapeSql(string value)
        {
            // Doubles single quotes for the quoted literals above, and turns null into an empty
            // string.
            return value == null ? "" : value.Replace("'", "''");
        }
	}
}
