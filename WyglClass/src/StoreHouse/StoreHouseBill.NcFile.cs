/*
 * Deletes one bill attachment. It first reads the System_NcFile row to get its stored file ID and
 * disk path. It then removes the PDF link, the System_File row and the System_NcFile row in one
 * batch, and optionally deletes the file on disk. Results are the strings "1" and "0".
 */
using System;
using System.Data;
using System.IO;
using BelleRia;
using BelleRia.Base;

namespace WyglClass.StoreHouse
{
    public partial class StoreHouseBill
    {
        /// <summary>
        /// 删除单据附件（System_NcFile 及其 System_File 记录、单据PDF关联）
        /// </summary>
        /// <param name="ID">附件信息ID（System_NcFile.ID）</param>
        /// <param name="isDeleteFile">是否同时删除磁盘上的文件</param>
        /// <returns>"1" 成功，"0" 失败</returns>
        public string delNcFile(long ID, bool isDeleteFile)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 8, ID);
            DataTable dt = new DataTable();
            DataSource.Query("SELECT ID,FileID,AbsUrl FROM System_NcFile WITH(NOLOCK) WHERE ID=@ID", pl, dt);
            if (dt.Rows.Count == 0)
            {
                return "0";
            }

            // The file ID and path were read before this batch because the System_NcFile row that
            // holds them is deleted by it.
            string strSql = @"DELETE FROM SH_GeneratePDF WHERE NcFileID=@ID
                              DELETE FROM System_File WHERE FileID=@FileID
                              DELETE FROM System_NcFile WHERE ID=@ID";
            ParameterList pd = new ParameterList();
            pd.addParameter("@ID", SqlDbType.BigInt, 8, ID);
            pd.addParameter("@FileID", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(dt.Rows[0]["FileID"]));
            ReturnCode rc = DataSource.Execute(strSql, pd);
            if (rc.Code < 0)
            {
                return "0";
            }

            string absUrl = PublicFuction.CNullToStr(dt.Rows[0]["AbsUrl"]);
            // The disk file is removed only after the rows are gone, only when a path was stored
            // and only when the file exists; a missing file still returns "1".
            if (isDeleteFile && absUrl.Length > 0 && File.Exists(absUrl))
            {
                File.Delete(absUrl);
            }
            return "1";
        }
    }
}
