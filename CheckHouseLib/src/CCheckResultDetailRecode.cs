/*
 * Data access for CheckHouse_CheckResultDetailRecode: it lists and deletes rows by a
 * caller-supplied WHERE clause, reads a row by ID, and inserts and updates rows. Reads share one
 * column list and the ToEntity mapping, and writes share GetParameters, which converts the
 * entity's string fields to numeric parameters. Add and Update bind the same 16 values, but
 * Update's statement keeps CreateUserID and CreateDate as stored and uses ID only to find the row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using BelleRia;
using BelleRia.Base;

namespace NewSee.CheckHouseLib
{
    /// <summary>
    /// 验房检查结果明细记录（表CheckHouse_CheckResultDetailRecode）
    /// Type：4问题记录，0问题说明，1录音，2图片；ipadId/ipadParentId 记录之间的上下级
    /// </summary>
    public class CCheckResultDetailRecodeBase
    {
        public string ID { get; set; }
        /// <summary>检查结果明细ID</summary>
        public string CheckResultDetailID { get; set; }
        /// <summary>
        /// Type holds the numeric codes listed in the class comment; it is stored as int and held
        /// here as a string.
        /// </summary>
        public string Type { get; set; }
        public string Content { get; set; }
        /// <summary>问题位置</summary>
        public string Remark { get; set; }
        public string AssistID { get; set; }
        public string AssistName { get; set; }
        /// <summary>
        /// The file IDs are held as long, unlike the other ID fields, which are strings.
        /// </summary>
        public long ImageFileID { get; set; }
        public long RecordFileID { get; set; }
        public string OrderID { get; set; }
        /// <summary>
        /// The ipad link columns are bigint in the table and strings here.
        /// </summary>
        public string ipadId { get; set; }
        public string ipadParentId { get; set; }
        public string ipadLinkId { get; set; }
        public string CreateUserID { get; set; }
        public DateTime CreateDate { get; set; }
        public string UpdateUserID { get; set; }
        public DateTime UpdateDate { get; set; }
    }

    public class CCheckResultDetailRecode
    {
        /// <summary>
        /// List and QueryByID both use this single column list, so both return rows that ToEntity
        /// can read; a column added here also needs a line in ToEntity.
        /// </summary>
        private const string Columns = "ID,CheckResultDetailID,Type,Content,Remark,AssistID,AssistName,ImageFileID,RecordFileID,OrderID,ipadId,ipadParentId,ipadLinkId,CreateUserID,CreateDate,UpdateUserID,UpdateDate";

        /// <summary>
        /// 按条件查询记录
        /// </summary>
        /// <param name="strWhere">条件，带where</param>
        public List<CCheckResultDetailRecodeBase> List(string strWhere)
        {
            DataTable dt = new DataTable();
            // strWhere is placed verbatim between the table name and ORDER BY, so it must start
            // with "where" or be empty; an empty string lists every row ordered by ID. No
            // parameters are passed.
            DataSource.Query("select " + Columns + " from CheckHouse_CheckResultDetailRecode with(nolock) " + strWhere + " order by ID", null, dt);
            List<CCheckResultDetailRecodeBase> list = new List<CCheckResultDetailRecodeBase>();
            foreach (DataRow row in dt.Rows)
            {
                list.Add(ToEntity(row));
            }
            return list;
        }

        /// <summary>
        /// 按ID取记录
        /// </summary>
        public CCheckResultDetailRecodeBase QueryByID(long ID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 8, ID);
            DataTable dt = new DataTable();
            DataSource.Query("select " + Columns + " from CheckHouse_CheckResultDetailRecode with(nolock) where ID=@ID", pl, dt);
            // Returns null when no row has the ID.
            return dt.Rows.Count > 0 ? ToEntity(dt.Rows[0]) : null;
        }

        /// <summary>
        /// 按条件删除记录
        /// </summary>
        /// <param name="strWhere">条件，带where</param>
        public bool Delete(string strWhere)
        {
            // The WHERE text is used verbatim here too, so an empty string deletes every row in
            // the table. The method returns true when ReturnCode.Code is positive.
            ReturnCode rc = DataSource.Execute("delete from CheckHouse_CheckResultDetailRecode " + strWhere, null);
            return rc.Code > 0;
        }

        /// <summary>
        /// 新增记录
        /// </summary>
        /// <param name="id">新增记录编号</param>
        public ReturnCode Add(CCheckResultDetailRecodeBase entity, out int id)
        {
            // GetParameters supplies every insert value, including the creation fields.
            ParameterList pl = GetParameters(entity);
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Insert into CheckHouse_CheckResultDetailRecode(CheckResultDetailID,Type,Content,Remark,AssistID,AssistName,ImageFileID,RecordFileID,OrderID,ipadId,ipadParentId,ipadLinkId,CreateUserID,CreateDate,UpdateUserID,UpdateDate)");
            sb.AppendLine("     values(@CheckResultDetailID,@Type,@Content,@Remark,@AssistID,@AssistName,@ImageFileID,@RecordFileID,@OrderID,@ipadId,@ipadParentId,@ipadLinkId,@CreateUserID,@CreateDate,@UpdateUserID,@UpdateDate)");
            // SCOPE_IDENTITY returns the identity created by this insert in the same batch.
            sb.AppendLine("select SCOPE_IDENTITY()");
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(sb.ToString(), pl, dt);
            // id is 0 when nothing comes back.
            id = dt.Rows.Count > 0 ? PublicFuction.CNullToInt(dt.Rows[0][0]) : 0;
            return rc;
        }

        /// <summary>
        /// 修改记录
        /// </summary>
        public ReturnCode Update(CCheckResultDetailRecodeBase entity)
        {
            ParameterList pl = GetParameters(entity);
            // @ID is added on top of the shared list. @CreateUserID and @CreateDate are bound but
            // the statement does not use them, so the creation fields keep their stored values.
            pl.addParameter("@ID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(entity.ID));
            StringBuilder sb = new StringBuilder();
            // Update rewrites CheckResultDetailID as well, so an update can move a record under
            // another result detail.
            sb.AppendLine("Update CheckHouse_CheckResultDetailRecode set CheckResultDetailID=@CheckResultDetailID,Type=@Type,Content=@Content,Remark=@Remark,AssistID=@AssistID,AssistName=@AssistName,");
            sb.AppendLine("ImageFileID=@ImageFileID,RecordFileID=@RecordFileID,OrderID=@OrderID,ipadId=@ipadId,ipadParentId=@ipadParentId,ipadLinkId=@ipadLinkId,UpdateUserID=@UpdateUserID,UpdateDate=@UpdateDate");
            sb.AppendLine("where ID=@ID");
            return DataSource.Execute(sb.ToString(), pl);
        }

        private ParameterList GetParameters(CCheckResultDetailRecodeBase entity)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@CheckResultDetailID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(entity.CheckResultDetailID));
            // Type and OrderID become int, and the other ID fields become bigint.
            pl.addParameter("@Type", SqlDbType.Int, 4, PublicFuction.CNullToInt(entity.Type));
            pl.addParameter("@Content", SqlDbType.NVarChar, 0, PublicFuction.CNullToStr(entity.Content));
            pl.addParameter("@Remark", SqlDbType.NVarChar, 0, PublicFuction.CNullToStr(entity.Remark));
            pl.addParameter("@AssistID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(entity.AssistID));
            pl.addParameter("@AssistName", SqlDbType.NVarChar, 0, PublicFuction.CNullToStr(entity.AssistName));
            // The long file IDs are passed through without conversion.
            pl.addParameter("@ImageFileID", SqlDbType.BigInt, 8, entity.ImageFileID);
            pl.addParameter("@RecordFileID", SqlDbType.BigInt, 8, entity.RecordFileID);
            pl.addParameter("@OrderID", SqlDbType.Int, 4, PublicFuction.CNullToInt(entity.OrderID));
            pl.addParameter("@ipadId", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(entity.ipadId));
            pl.addParameter("@ipadParentId", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(entity.ipadParentId));
            pl.addParameter("@ipadLinkId", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(entity.ipadLinkId));
            pl.addParameter("@CreateUserID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(entity.CreateUserID));
            // The caller must set both dates before Add or Update.
            pl.addParameter("@CreateDate", SqlDbType.DateTime, 8, entity.CreateDate);
            pl.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(entity.UpdateUserID));
            pl.addParameter("@UpdateDate", SqlDbType.DateTime, 8, entity.UpdateDate);
            return pl;
        }

        private CCheckResultDetailRecodeBase ToEntity(DataRow row)
        {
            // Numeric columns are converted back to strings, except the two file IDs (kept as
            // long) and the dates.
            return new CCheckResultDetailRecodeBase()
            {
                ID = PublicFuction.CNullToStr(row["ID"]),
                CheckResultDetailID = PublicFuction.CNullToStr(row["CheckResultDetailID"]),
                Type = PublicFuction.CNullToStr(row["Type"]),
                Content = PublicFuction.CNullToStr(row["Content"]),
                Remark = PublicFuction.CNullToStr(row["Remark"]),
                AssistID = PublicFuction.CNullToStr(row["AssistID"]),
                AssistName = PublicFuction.CNullToStr(row["AssistName"]),
                ImageFileID = PublicFuction.CNullToInt64(row["ImageFileID"]),
                RecordFileID = PublicFuction.CNullToInt64(row["RecordFileID"]),
                OrderID = PublicFuction.CNullToStr(row["OrderID"]),
                ipadId = PublicFuction.CNullToStr(row["ipadId"]),
                ipadParentId = PublicFuction.CNullToStr(row["ipadParentId"]),
                ipadLinkId = PublicFuction.CNullToStr(row["ipadLinkId"]),
                CreateUserID = PublicFuction.CNullToStr(row["CreateUserID"]),
                CreateDate = PublicFuction.CNullToDate(row["CreateDate"]),
                UpdateUserID = PublicFuction.CNullToStr(row["UpdateUserID"]),
                UpdateDate = PublicFuction.CNullToDate(row["UpdateDate"])
            };
        }
    }
}
