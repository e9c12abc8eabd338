/*
 * Maintains the Administration_Archives catalog tree, where each node has an id, a parent id, a
 * layer depth and an IsLeaf flag. Query and find read nodes. add first works out the new id and
 * the child's layer in one SQL batch, then inserts through the inherited Parameters collection and
 * submit. update, delete and UpdateLeaf fill Parameters with values and an archivesId condition
 * before calling submit. SetLeaf runs its own batch against a node's parent.
 */
using System;
using System.Data;
using BelleRia;
using BelleRia.Base;

namespace AdministrationLib.Archives
{
    /// <summary>
    /// 档案目录检索法律分类
    /// </summary>
    public class ArchivesCatalog : BusinessBase
    {
        #region Init
        public ArchivesCatalog()
            : base("Administration_Archives")
        {

        }
        #endregion
        #region 查询
        /// <summary>
        /// Condition is appended verbatim after "Where 1=1", so it must begin with a connector,
        /// e.g. " AND A.Layer = 2"; a null Condition returns every node, ordered by AncestorID and
        /// then ArchivesID.
        /// </summary>
        public DataTable Query(string Condition)
        {


            string sql = "Select * from Administration_Archives A Where 1=1 \n";
            if (Condition != null)
            {
                sql += Condition;
            }
            sql += " Order By A.AncestorID,A.ArchivesID";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt); //执行查询
            return dt;

        }
        #endregion



        #region find
        /// <summary>
        /// Returns submit's int code for the query rather than any rows; a null archivesId leaves
        /// only "1=1", so the whole table is selected.
        /// </summary>
        public int find(string archivesId)
        {
            string sql = "SELECT * FROM " + this.TableName + " WHERE 1=1";
            if (archivesId != null)
            {
                sql += " AND archivesId = '" + EscapeSql(archivesId) + "' ";
            }

            return submit(sql, OperatorType.Query);


        }
        #endregion

        #region add
        public int add(string archivesName, string fatherArchivesID, string isLeaf, string summary, string departmentID, string departmentName)
        {
            // The new id is the table maximum plus one (an empty table gives 0+1=1), and layer is
            // the parent's layer plus one, e.g. parent layer 2 gives 3; if no row has the parent
            // id, @layer stays NULL and reads back below as an empty string.
            string sql = " DECLARE @archivesId  bigint \n" +
                         " DECLARE @layer  int \n" +
                         " SELECT @archivesId = ISNULL(MAX(archivesId),0)+1 FROM " + this.TableName + "\n" +
                         " SELECT @layer = layer + 1 FROM " + this.TableName + " WHERE archivesId = '" + EscapeSql(fatherArchivesID) + "'\n" +
                         " SELECT archivesId = @archivesId ,layer = @layer";

            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(sql, null, dt); //执行查询

            int rt = rc.Code;

            // The insert runs only when the lookup code is positive; otherwise that code is
            // returned unchanged.
            if (rt > 0)
            {
                string archivesId = dt.Rows[0]["archivesId"].ToString();
                string layer = dt.Rows[0]["layer"].ToString();

                this.Parameters.addParameter("@archivesId", archivesId);
                this.Parameters.addParameter("@archivesName", archivesName);
                this.Parameters.addParameter("@fatherArchivesID", fatherArchivesID);
                this.Parameters.addParameter("@layer", layer);
                this.Parameters.addParameter("@isLeaf", isLeaf);
                this.Parameters.addParameter("@departmentID", departmentID);
                this.Parameters.addParameter("@departmentName", departmentName);
                // summary is added only when non-null; every other field is always added, nulls
                // included.
                if (summary != null)
                {
                    this.Parameters.addParameter("@summary", summary);
                }
                rt = submit(OperatorType.Add);
            }

            return rt;
        }
        #endregion

        #region delete
        public int delete(string archivesId)
        {
            this.Parameters.addConditions("AND", "archivesId='" + EscapeSql(archivesId) + "'");
            return submit(OperatorType.Delete);
        }
        #endregion

        #region update
        /// <summary>
        /// 修改
        /// </summary>
        public int update(string archivesName, string archivesId, string fatherArchivesID, string departmentID, string departmentName)
        {

            // Only name, parent and department are set; layer and IsLeaf keep their stored values
            // even when the parent changes.
            this.Parameters.addParameter("@archivesName", archivesName);
            this.Parameters.addParameter("@FatherArchivesID", fatherArchivesID);
            this.Parameters.addParameter("@departmentID", departmentID);
            this.Parameters.addParameter("@departmentName", departmentName);
            this.Parameters.addConditions("AND", "archivesId='" + EscapeSql(archivesId) + "'");
            return submit(OperatorType.Update);
        }

        /// <summary>
        /// 是否叶子节点
        /// </summary>
        public void UpdateLeaf(string fatherID, bool isLeaf)
        {
            // The flag is stored as the text "1" or "0".
            this.Parameters.addParameter("@IsLeaf", isLeaf ? "1" : "0");
            this.Parameters.addConditions("AND", "archivesId='" + EscapeSql(fatherID) + "'");
            this.submit(OperatorType.Update);
        }

        /// <summary>
        /// 设置父级节点的isLeaf
        /// </summary>
        public void SetLeaf(string archivesId)
        {
            System.Text.StringBuilder sql = new System.Text.StringBuilder();

            // Finds the node's parent and counts that parent's children; the parent is set to
            // IsLeaf = 1 only when exactly one child exists, so a parent with two children is left
            // unchanged.
            sql.AppendFormat(@"declare @count int
			declare @FatherArchivesId int
			select @FatherArchivesId = FatherArchivesId from Administration_Archives where archivesId = '{0}'
			select @count = COUNT(1) from Administration_Archives where FatherArchivesId = @FatherArchivesId
			IF @count = 1
			  Update Administration_Archives Set IsLeaf = 1 Where archivesId = @FatherArchivesId", EscapeSql(archivesId));

            // An empty parameter list is passed because the id is already written into the SQL
            // text.
            ParameterList pl = new ParameterList();
            DataSource.Execute(sql.ToString(), pl);

        }
        #endregion

        private static string EscapeSql(string value)
        {
            // Doubles single quotes so a value stays inside its quoted literal, e.g. a'b becomes
            // a''b; null becomes an empty string, which matches archivesId=''.
            return value == null ? "" : value.Replace("'", "''");
        }
    }
}
