/*
 * Runs data access for the SR_ServiceRspn responsibility tree. Nodes link to their parent by the
 * text column FatherID, carry a LayerID depth and an OrderID, and are matched by ancestry through
 * an AncestorID path string. Some members use BusinessBase.submit with the shared base.Parameters,
 * which add and update clear after use. Others build a local ParameterList and call DataSource
 * directly. Results are ordered by LayerID and then OrderID, so shallower nodes come before deeper
 * ones. add derives the new node's depth from its parent through getLayer, while update never
 * changes a node's parent, depth or style.
 */
using System;
using System.Data;
using BelleRia;
using BelleRia.Base;

namespace ServiceLib
{
    /// <summary>
    /// ServersRspnSet 事务定责设置（SR_ServiceRspn），结构同服务类型：FatherID、LayerID、OrderID、StyleID、FlowID、Isdel
    /// </summary>
    public class ServersRspnSet : BusinessBase
    {
        public ServersRspnSet()
            : base("SR_ServiceRspn")
        {
        }

        public override int findAll()
        {
            // The result is kept by the base class, and the int is whatever submit returns.
            string sql = " SELECT * FROM " + base.TableName + "  WITH(NOLOCK) ORDER BY LayerID,OrderID";
            return base.submit(sql, OperatorType.Query);
        }

        /// <summary>
        /// 依风格类型查询
        /// </summary>
        public DataTable queryAll(string StyleCatalog)
        {
            string sqlStr = " SELECT * FROM " + base.TableName + " WITH(NOLOCK)  \n";
            ParameterList list = null;
            if (!string.IsNullOrEmpty(StyleCatalog))
            {
                // Both the StyleID and the list are wrapped in commas so that only whole items
                // match, with the spaces removed. For example, "1, 3" becomes ",1,3,", so StyleID
                // 3 (",3,") matches while StyleID 13 does not.
                sqlStr += " Where CHARINDEX(','+CONVERT(varchar(20),StyleID)+',', ','+REPLACE(@StyleCatalog,' ','')+',')>0 \n";
                list = new ParameterList();
                // The declared size is at least 20 characters. The trimmed value is longer, so a
                // longer list keeps its full length.
                list.addParameter("@StyleCatalog", SqlDbType.VarChar, Math.Max(20, StyleCatalog.Trim().Length), StyleCatalog.Trim());
            }
            sqlStr += " ORDER BY LayerID,OrderID";
            // An empty or null StyleCatalog leaves the list null and returns every row.
            DataTable returnValue = new DataTable();
            DataSource.Query(sqlStr, list, returnValue);
            return returnValue;
        }

        /// <summary>
        /// 依风格类型、物业查询：物业设置过的定责及其全部上级
        /// </summary>
        public DataTable Query(string StyleCatalog, long PrecinctID)
        {
            // P is each node whose path (AncestorID, its ID and '|') is a prefix of the configured
            // node C's path, meaning C itself and all its ancestors. For example, C with
            // AncestorID "1|4|" and ID 9 has the path "1|4|9|", which matches P nodes 1, 4 and 9.
            // DISTINCT removes shared ancestors.
            string sqlStr = @"
Select Distinct P.* From SR_ServiceRspn_Precinct T WITH(NOLOCK)
inner join SR_ServiceRspn C WITH(NOLOCK) on C.ServiceRspnID=T.ServiceRspnID
inner join SR_ServiceRspn P WITH(NOLOCK) on C.AncestorID+CONVERT(VARCHAR(20),C.ServiceRspnID)+'|' like P.AncestorID+CONVERT(VARCHAR(20),P.ServiceRspnID)+'|%'
Where T.PrecinctID=@PrecinctID ";
            ParameterList list = new ParameterList();
            list.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PrecinctID);
            if (!string.IsNullOrEmpty(StyleCatalog))
            {
                // The style filter applies to P, so an ancestor whose style is not listed is left
                // out even when its descendant is included.
                sqlStr += " and CHARINDEX(','+CONVERT(varchar(20),P.StyleID)+',', ','+REPLACE(@StyleCatalog,' ','')+',')>0 ";
                list.addParameter("@StyleCatalog", SqlDbType.VarChar, Math.Max(20, StyleCatalog.Length), StyleCatalog);
            }
            sqlStr += " ORDER By P.LayerID,P.OrderID,P.ServiceRspnID";
            DataTable returnValue = new DataTable();
            DataSource.Query(sqlStr, list, returnValue);
            return returnValue;
        }

        /// <summary>
        /// 依条件查询（Condition 以 where 开头，由页面给出）
        /// </summary>
        public DataTable QueryByCondition(string Condition)
        {
            // The Condition text is appended verbatim between the table and ORDER BY, so it must
            // start with WHERE or be empty. A null Condition returns all rows.
            string sqlStr = " SELECT * FROM " + base.TableName + " WITH(NOLOCK) " + (Condition ?? "") + " ORDER BY LayerID,OrderID";
            DataTable returnValue = new DataTable();
            DataSource.Query(sqlStr, null, returnValue);
            return returnValue;
        }

        /// <summary>
        /// 按名称或编号查找末级定责
        /// </summary>
        public DataTable SearchServiceRspn(string ServiceRspnName)
        {
            // A leaf is a node whose ID never appears as a FatherID. Rows with Isdel = 1 are
            // excluded, and the text is matched against both the name and the number.
            string sqlStr = @"select a.* from SR_ServiceRspn a WITH(NOLOCK)
where a.ServiceRspnID not in (select CONVERT(bigint,FatherID) from SR_ServiceRspn WITH(NOLOCK) where ISNULL(FatherID,'')<>'')
 and ISNULL(a.Isdel,0)<>1 and (a.ServiceRspnName like @Name or a.ServiceRspnNo like @Name)
order by a.LayerID,a.OrderID";
            ParameterList list = new ParameterList();
            // The search text is wrapped in % for a contains match, and a null argument becomes
            // "%%", which matches every leaf.
            list.addParameter("@Name", SqlDbType.NVarChar, 200, "%" + (ServiceRspnName ?? "") + "%");
            DataTable returnValue = new DataTable();
            DataSource.Query(sqlStr, list, returnValue);
            return returnValue;
        }

        public int getLayer(string ServiceRspnID)
        {
            ParameterList list = new ParameterList();
            list.addParameter("@ServiceRspnID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(ServiceRspnID));
            DataTable returnValue = new DataTable();
            DataSource.Query(" SELECT ISNULL(LayerID,0) AS LayerID FROM " + base.TableName + " WITH(NOLOCK) WHERE ServiceRspnID=@ServiceRspnID", list, returnValue);
            // The method returns 0 when the node is missing or its LayerID is null.
            return returnValue.Rows.Count > 0 ? PublicFuction.CNullToInt(returnValue.Rows[0][0]) : 0;
        }

        public int findClass(string ServiceRspnID)
        {
            // The parameter is added to the shared base.Parameters, which submit reads, and the ID
            // text is converted to a long first.
            Parameters.addParameter("@ServiceRspnID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(ServiceRspnID));
            string sql = " SELECT * From SR_ServiceRspn WITH(NOLOCK) Where ServiceRspnID = @ServiceRspnID order by OrderID";
            return base.submit(sql, OperatorType.Query);
        }

        public bool isLeaf(string ServiceRspnID)
        {
            ParameterList list = new ParameterList();
            // A null ID is sent as an empty string, which matches the rows whose FatherID is
            // empty.
            list.addParameter("@FatherID", SqlDbType.VarChar, 50, ServiceRspnID ?? "");
            DataTable returnValue = new DataTable();
            DataSource.Query(" SELECT ServiceRspnID From SR_ServiceRspn WITH(NOLOCK) Where FatherID=@FatherID", list, returnValue);
            return returnValue.Rows.Count == 0;
        }

        public int add(string ServiceRspnName, string Remark, string FatherID, string OrderID, string StyleID, string ServiceRspnNo, string FlowID, string Isdel)
        {
            // getLayer uses its own parameter list, so calling it here leaves the shared
            // Parameters clean. A FatherID with no matching row gives 0, so the new node gets
            // layer 1.
            int LayerID = getLayer(FatherID) + 1;
            base.Parameters.addParameter("@ServiceRspnName", ServiceRspnName);
            base.Parameters.addParameter("@Remark", Remark);
            base.Parameters.addParameter("@FatherID", FatherID);
            base.Parameters.addParameter("@LayerID", LayerID.ToString());
            base.Parameters.addParameter("@OrderID", OrderID);
            base.Parameters.addParameter("@StyleID", StyleID);
            base.Parameters.addParameter("@ServiceRspnNo", ServiceRspnNo);
            base.Parameters.addParameter("@FlowID", FlowID);
            base.Parameters.addParameter("@Isdel", Isdel);
            String sqlStr = " INSERT INTO [SR_ServiceRspn] ([ServiceRspnName],[Remark],[FatherID],[LayerID],[OrderID],[StyleID],[ServiceRspnNo],[FlowID],[Isdel]) VALUES (@ServiceRspnName,@Remark,@FatherID,@LayerID,@OrderID,@StyleID,@ServiceRspnNo,@FlowID,@Isdel) \r\n";
            ReturnCode result = DataSource.Execute(sqlStr, Parameters);
            // Clearing the list is needed because base.Parameters is shared, and without it the
            // next call would carry these values along.
            base.Parameters.clareParameters();
            logger(OperatorType.Insert, result.Code);
            return result.Code;
        }

        public int update(string ServiceRspnName, string Remark, string OrderID, long id, string ServiceRspnNo, string FlowID, string Isdel)
        {
            base.Parameters.addParameter("@ServiceRspnName", ServiceRspnName);
            base.Parameters.addParameter("@OrderID", OrderID);
            base.Parameters.addParameter("@Remark", Remark);
            base.Parameters.addParameter("@ServiceRspnNo", ServiceRspnNo);
            base.Parameters.addParameter("@FlowID", FlowID);
            base.Parameters.addParameter("@Isdel", Isdel);
            base.Parameters.addParameter("@ID", id);
            // Only the name, order, remark, number, flow and delete flag change. FatherID, LayerID
            // and StyleID keep their stored values.
            String sqlStr = " UPDATE [SR_ServiceRspn] SET [ServiceRspnName]=@ServiceRspnName,[OrderID]=@OrderID,[Remark]=@Remark,[ServiceRspnNo]=@ServiceRspnNo,[FlowID]=@FlowID,[Isdel]=@Isdel WHERE ServiceRspnID=@ID \r\n";
            ReturnCode result = DataSource.Execute(sqlStr, Parameters);
            base.Parameters.clareParameters();
            logger(OperatorType.Edit, result.Code);
            return result.Code;
        }

        /// <summary>
        /// 删除定责及其全部下级
        /// </summary>
        public int delete(long Id)
        {
            ParameterList list = new ParameterList();
            list.addParameter("@ID", SqlDbType.BigInt, 8, Id);
            // The recursive CTE starts at the given node and repeatedly adds the rows whose
            // FatherID equals a collected ID converted to text. The single DELETE then removes the
            // node and all its descendants. The leading semicolon ends any prior statement, as
            // WITH requires.
            string sql = @";WITH T AS (SELECT ServiceRspnID FROM SR_ServiceRspn WHERE ServiceRspnID=@ID
UNION ALL SELECT C.ServiceRspnID FROM SR_ServiceRspn C INNER JOIN T ON C.FatherID=CONVERT(VARCHAR(50),T.ServiceRspnID))
DELETE FROM SR_ServiceRspn WHERE ServiceRspnID IN (SELECT ServiceRspnID FROM T)";
            ReturnCode returnValue = DataSource.Execute(sql, list);
            // The method logs a Delete operation with the result code and then returns that code.
            logger(OperatorType.Delete, returnValue.Code);
            return returnValue.Code;
        }
    }
}
