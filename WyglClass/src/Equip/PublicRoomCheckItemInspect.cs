/*
 * Reads and updates inspection results for public-room check items in
 * Wygl_Equip_PublicRoomCheckItemInspect. PublicRoomCheckItemInspectEntity is a plain property bag;
 * PublicRoomCheckItemInspect fills it through ConvertEntity from rows of the
 * Wygl_Equip_PublicRoomCheckItemInspect_GetByQuery procedure, both for a single ID (Get,
 * GetEntity) and for paged lists (GetByQuery, GetListByQuery). Saving an entity through Update
 * also recalculates its inspection plan in the same batch, whereas the Hashtable Update writes
 * arbitrary columns with no recalculation. Deletions go through a procedure that takes a list of
 * IDs plus a plan and a user. No instance state is held, so one object can serve any sequence of
 * calls.
 */
#region


using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Collections.Generic;
using System.Collections;
using BelleRia;
using BelleRia.Base;
#endregion

namespace WyglClass.Equip
{
    /// <summary>
    /// 类名：公共场所设备巡检项目
    /// 描述：公共场所设备巡检项目
    /// </summary>
    public class PublicRoomCheckItemInspectEntity
    {
        public PublicRoomCheckItemInspectEntity()
        {

        }

        /// <summary>
        /// 巡检项目巡检ID
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// 公共场所设备检查项目ID
        /// </summary>
        public long CheckItemID { get; set; }

        /// <summary>
        /// 巡检项目名称
        /// </summary>
        public string CheckItemName { get; set; }

        /// <summary>
        /// 巡检项目内容
        /// </summary>
        public string CheckItemContent { get; set; }

        /// <summary>
        /// 公共场所设备巡检计划ID
        /// </summary>
        public long EquipInspectPlanID { get; set; }

        /// <summary>
        /// 项目检查房间
        /// </summary>
        public string RoomName { get; set; }

        /// <summary>
        /// 小区
        /// </summary>
        public string HouseName { get; set; }

        /// <summary>
        /// 项目检查位置
        /// </summary>
        public string EquipName { get; set; }

        /// <summary>
        /// 巡检项目结果
        /// </summary>
        public long ItemResult { get; set; }

        /// <summary>
        /// 检测结果字典
        /// </summary>
        public string ItemResultName { get; set; }

        /// <summary>
        /// 巡检项目备注
        /// </summary>
        public string ItemRemark { get; set; }

        /// <summary>
        /// 照片文件夹
        /// </summary>
        public long FileID { get; set; }

        /// <summary>
        /// 最后修改人ID
        /// </summary>
        public long OpUserID { get; set; }

        /// <summary>
        /// 最后修改人
        /// </summary>
        public string OpUserName { get; set; }

        /// <summary>
        /// 最后修改时间
        /// </summary>
        public DateTime OpDate { get; set; }

        /// <summary>
        /// 创建者ID
        /// </summary>
        public long CreateUserID { get; set; }

        /// <summary>
        /// 创建者姓名
        /// </summary>
        public string CreateUserName { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateDate { get; set; }

        /// <summary>
        /// 修改人ID
        /// </summary>
        public long UpdateUserID { get; set; }

        /// <summary>
        /// 修改人
        /// </summary>
        public string UpdateUserName { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime UpdateDate { get; set; }

        /// <summary>
        /// 计划时间
        /// </summary>
        public DateTime PlanDate { get; set; }

        /// <summary>
        /// 是否关联巡检计划
        /// </summary>
        public int ItemStatus { get; set; }
        /// <summary>
        /// 文件地址
        /// </summary>
        public string fileUrl { get; set; }
    }

    /// <summary>
    /// 类名：公共场所设备巡检项目
    /// 描述：公共场所设备巡检项目
    /// </summary>
    public class PublicRoomCheckItemInspect
    {
        #region 巡检
        /// <summary>
        /// 修改巡检项目巡检
        /// </summary>
        /// <param name="EquipCheckItemInspect"></param>
        /// <returns></returns>
        public ReturnCode Update(PublicRoomCheckItemInspectEntity EquipCheckItemInspect)
        {
            // Every writable field is sent even if unchanged; the creator fields and display
            // fields such as CheckItemName are not written.
            ParameterList paramList = new ParameterList();

            paramList.addParameter("@ID", SqlDbType.BigInt, 8, EquipCheckItemInspect.ID);
            // ItemResult is held as a long but sent as TinyInt, the type that holds 0 to 255.
            paramList.addParameter("@ItemResult", SqlDbType.TinyInt, 1, EquipCheckItemInspect.ItemResult);
            paramList.addParameter("@ItemRemark", SqlDbType.NVarChar, 500, EquipCheckItemInspect.ItemRemark);
            paramList.addParameter("@FileID", SqlDbType.BigInt, 8, EquipCheckItemInspect.FileID);
            paramList.addParameter("@OpUserID", SqlDbType.BigInt, 8, EquipCheckItemInspect.OpUserID);
            paramList.addParameter("@OpDate", SqlDbType.DateTime, 8, EquipCheckItemInspect.OpDate);
            paramList.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, EquipCheckItemInspect.UpdateUserID);
            paramList.addParameter("@UpdateDate", SqlDbType.DateTime, 8, EquipCheckItemInspect.UpdateDate);
            // EquipInspectPlanID is used only by the procedure call at the end of the batch, not
            // by the UPDATE itself.
            paramList.addParameter("@EquipInspectPlanID", SqlDbType.BigInt, 8, EquipCheckItemInspect.EquipInspectPlanID);

            StringBuilder cmdStr = new StringBuilder();
            cmdStr.AppendLine("Update Wygl_Equip_PublicRoomCheckItemInspect set ItemResult=@ItemResult,ItemRemark=@ItemRemark,FileID=@FileID,OpUserID=@OpUserID,OpDate=@OpDate,UpdateUserID=@UpdateUserID,UpdateDate=@UpdateDate");
            cmdStr.AppendLine("where ID=@ID");
            // Running Wygl_Equip_PublicRoomInspectPlan_CalcRate right after the UPDATE recomputes
            // the plan from the changed result, so EquipInspectPlanID must be the plan this item
            // belongs to.
            cmdStr.AppendLine("exec Wygl_Equip_PublicRoomInspectPlan_CalcRate @EquipInspectPlanID=@EquipInspectPlanID ");
            // Both statements go as one command text, so the UPDATE and the procedure run in a
            // single round trip.
            ReturnCode returnCode = DataSource.Execute(cmdStr.ToString(), paramList);

            return returnCode;
        }

        /// <summary>
        /// 删除巡检项目巡检
        /// </summary>
        public ReturnCode Delete(string ids, long planID, long userID)
        {
            ParameterList paramList = new ParameterList();

            // ids is passed whole as one string of up to 2000 characters; splitting it is left to
            // the procedure.
            paramList.addParameter("@DelIDs", SqlDbType.NVarChar, 2000, ids);
            paramList.addParameter("@planID", SqlDbType.BigInt, 8, planID);
            paramList.addParameter("@userID", SqlDbType.BigInt, 8, userID);
            ReturnCode returnCode = DataSource.RunProc("Wygl_Equip_PublicRoomCheckItemInspect_Delete", paramList);
            return returnCode;
        }

        /// <summary>
        /// 删除一条巡检项目巡检
        /// </summary>
        public ReturnCode Delete(long id)
        {
            // The single-ID form passes 0 for both the plan and the user.
            return Delete(id.ToString(), 0, 0);
        }
        #endregion

        #region 共用

        /// <summary>
        /// 获取一条巡检项目巡检
        /// </summary>
        public PublicRoomCheckItemInspectEntity GetEntity(long id)
        {
            // The ID must exist: with no matching row, Rows[0] throws an IndexOutOfRangeException.
            DataTable dt = Get(id);
            return ConvertEntity(dt.Rows[0]);

        }

        #endregion

        #region 工程巡检明细
        /// <summary>
        /// 获取巡检项目巡检集合
        /// </summary>
        /// <param name="pageSize">每页显示数量</param>
        /// <param name="currentPage">当前页数</param>
        /// <param name="condition">条件</param>
        /// <param name="orderby">排序</param>
        /// <param name="totalCount">总数</param>
        public List<PublicRoomCheckItemInspectEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // totalCount comes from the procedure's second result table and is the full match
            // count, not the size of this page.
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            List<PublicRoomCheckItemInspectEntity> list = new List<PublicRoomCheckItemInspectEntity>();

            PublicRoomCheckItemInspectEntity entity;
            // Rows are converted in the order the procedure returned them, so the list keeps the
            // orderby sort.
            foreach (DataRow dr in dt.Rows)
            {
                entity = ConvertEntity(dr);
                list.Add(entity);
            }

            return list;
        }

        #endregion

        #region 私有方法

        /// <summary>
        /// 更新一条数据
        /// </summary>
        /// <param name="ht">要更新字段的哈希表</param>
        /// <param name="id">要更新的Id</param>
        public ReturnCode Update(Hashtable ht, long id)
        {
            // Keys become bracketed column names and values become quoted literals with single
            // quotes doubled, while a value blank after trimming is written as Null; {ItemRemark:
            // "it's ok", FileID: ""} gives [ItemRemark]='it''s ok',[FileID]=Null in Hashtable
            // enumeration order.
            StringBuilder cmdStr = new StringBuilder();
            IDictionaryEnumerator Entry = ht.GetEnumerator();

            cmdStr.AppendLine("Update Wygl_Equip_PublicRoomCheckItemInspect Set");

            // i only marks the first pass: it moves from 1 to 2 there, so every later pair gets a
            // leading comma.
            int i = 1;
            while (Entry.MoveNext())
            {
                if (i > 1)
                {
                    cmdStr.Append(",");
                }
                else
                {
                    i++;
                }

                cmdStr.Append("[" + Entry.Key.ToString() + "]=");
                // ToString is called on each value, so a null value throws here; callers pass ""
                // to clear a column.
                if (!Entry.Value.ToString().Trim().Equals(""))
                {
                    cmdStr.Append("'" + Entry.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    cmdStr.Append("Null");
                }
            }

            // The header line is already in the builder, so the WHERE clause is always added.
            if (cmdStr.Length > 0)
            {
                cmdStr.AppendLine(" where ID=" + id);
            }

            // Unlike the entity Update, this runs no plan recalculation.
            ReturnCode returnCode = DataSource.Execute(cmdStr.ToString(), null);

            return returnCode;
        }

        /// <summary>
        /// 获取一条数据
        /// </summary>
        /// <param name="id">id</param>
        /// <returns>一条数据</returns>
        DataTable Get(long id)
        {
            ParameterList Params = new ParameterList();
            // Reuses the paged procedure with a condition on a.Id, so the single row comes back in
            // the shape ConvertEntity expects.
            Params.addParameter("@PageIndex", SqlDbType.Int, 4, 0);
            Params.addParameter("@PageSize", SqlDbType.Int, 4, 20);
            Params.addParameter("@Condition", SqlDbType.NVarChar, 1000, " and a.Id=" + id);
            Params.addParameter("@OrderBy", SqlDbType.NVarChar, 250, " a.Id");
            DataSet ds = new DataSet();
            ReturnCode code = DataSource.RunProc("Wygl_Equip_PublicRoomCheckItemInspect_GetByQuery", Params, ds);
            // The procedure's ReturnCode is ignored; only the first table is used.
            return ds.Tables[0];
        }

        /// <summary>
        /// 转换实体
        /// </summary>
        /// <param name="dr">行数据</param>
        /// <returns>数据实体</returns>
        PublicRoomCheckItemInspectEntity ConvertEntity(DataRow dr)
        {
            // DBNull reads as "" through ToString, so an empty value leaves the property at its
            // default: 0 for numbers, DateTime.MinValue for dates, null for strings. Columns
            // tested with Columns.Contains are optional; all others must be present or the indexer
            // throws an ArgumentException.
            PublicRoomCheckItemInspectEntity entity = new PublicRoomCheckItemInspectEntity();
            if (dr["ID"].ToString() != "")
            {
                entity.ID = long.Parse(dr["ID"].ToString());
            }
            if (dr["CheckItemID"].ToString() != "")
            {
                entity.CheckItemID = long.Parse(dr["CheckItemID"].ToString());
            }
            if (dr["CheckItemName"].ToString() != "")
            {
                entity.CheckItemName = dr["CheckItemName"].ToString();
            }
            if (dr["CheckItemContent"].ToString() != "")
            {
                entity.CheckItemContent = dr["CheckItemContent"].ToString();
            }
            if (dr["EquipInspectPlanID"].ToString() != "")
            {
                entity.EquipInspectPlanID = long.Parse(dr["EquipInspectPlanID"].ToString());
            }
            if(dr.Table.Columns.Contains("EquipName") && dr["EquipName"].ToString() != "")
            {
                entity.RoomName = dr["RoomName"].ToString();
            }
            if (dr.Table.Columns.Contains("HouseName") && dr["HouseName"].ToString() != "")
            {
                entity.HouseName = dr["HouseName"].ToString();
            }
            if (dr.Table.Columns.Contains("EquipName") && dr["EquipName"].ToString() != "")
            {
                entity.EquipName = dr["EquipName"].ToString();
            }
            if (dr["ItemResult"].ToString() != "")
            {
                entity.ItemResult = long.Parse(dr["ItemResult"].ToString());
            }
            // These text columns are copied without a check, so a null value becomes "" rather
            // than null.
            entity.ItemResultName = dr["ItemResultName"].ToString();
            entity.ItemRemark = dr["ItemRemark"].ToString();
            if (dr["FileID"].ToString() != "")
            {
                entity.FileID = long.Parse(dr["FileID"].ToString());
            }
            if (dr["OpUserID"].ToString() != "")
            {
                entity.OpUserID = long.Parse(dr["OpUserID"].ToString());
            }
            entity.OpUserName = dr["OpUserName"].ToString();
            if (dr["OpDate"].ToString() != "")
            {
                // The date is turned into text and parsed back, both under the current culture.
                entity.OpDate = DateTime.Parse(dr["OpDate"].ToString());
            }
            if (dr["CreateUserID"].ToString() != "")
            {
                entity.CreateUserID = long.Parse(dr["CreateUserID"].ToString());
            }
            entity.CreateUserName = dr["CreateUserName"].ToString();
            if (dr["CreateDate"].ToString() != "")
            {
                entity.CreateDate = DateTime.Parse(dr["CreateDate"].ToString());
            }
            if (dr["UpdateUserID"].ToString() != "")
            {
                entity.UpdateUserID = long.Parse(dr["UpdateUserID"].ToString());
            }
            entity.UpdateUserName = dr["UpdateUserName"].ToString();
            if (dr["UpdateDate"].ToString() != "")
            {
                entity.UpdateDate = DateTime.Parse(dr["UpdateDate"].ToString());
            }
            if (dr.Table.Columns.Contains("PlanDate") && dr["PlanDate"].ToString() != "")
            {
                entity.PlanDate = DateTime.Parse(dr["PlanDate"].ToString());
            }
            if (!string.IsNullOrEmpty(dr["ItemStatus"].ToString()))
            {
                entity.ItemStatus = int.Parse(dr["ItemStatus"].ToString());
            }
            if (!string.IsNullOrEmpty(dr["fileUrl"].ToString()))
            {
                entity.fileUrl = dr["fileUrl"].ToString();
            }
            return entity;
        }

        /// <summary>
        /// 获取数据集
        /// </summary>
        /// <param name="pageSize">每页显示数量</param>
        /// <param name="currentPage">当前页数</param>
        /// <param name="condition">条件</param>
        /// <param name="orderby">排序</param>
        /// <param name="totalCount">总数</param>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList Params = new ParameterList();
            // currentPage and pageSize are passed straight through; how pages are numbered is up
            // to the procedure.
            Params.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            Params.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            Params.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            Params.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            ReturnCode code = DataSource.RunProc("Wygl_Equip_PublicRoomCheckItemInspect_GetByQuery", Params, ds);
            // The procedure must return at least two tables: the page rows in the first and the
            // total count in the first cell of the second.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// 获取数据集
        /// </summary>
        /// <param name="pageSize">每页显示数量</param>
        /// <param name="currentPage">当前页数</param>
        /// <param name="condition">条件</param>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            // For callers that don't need the total; the procedure still computes it and it is
            // discarded.
            int totalCount = 0;
            return GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
        }

        /// <summary>
        /// 获取记录条数
        /// </summary>
        /// <param name="condition">条件</param>
        public int GetByQueryCount(string condition)
        {
            // condition is appended straight after "WHERE 1=1" with no space, so it should start
            // with a space and AND, e.g. " AND A.EquipInspectPlanID=3"; with(nolock) counts
            // without taking shared locks, so uncommitted rows may be included.
            string query = "SELECT COUNT(*) FROM Wygl_Equip_PublicRoomCheckItemInspect A with(nolock) WHERE 1=1" + condition;
            DataTable dT = new DataTable();
            ReturnCode code = DataSource.Query(query, null, dT);
            // COUNT(*) returns exactly one row, so Rows[0][0] holds the count.
            return PublicFuction.CNullToInt(dT.Rows[0][0]);
        }
        #endregion
    }
}
