using BelleRia.Base;

namespace BelleRia.Ado
{
    /// <summary>
    /// 附件列表的其他名称（页面调用）：与已有的列表方法相同
    /// </summary>
    public partial class SystemFile
    {
        /// <summary>
        /// 附件编辑（删除）列表，同 GetEditList(FileID)
        /// </summary>
        public string GetEditListNew(long FileID)
        {
            return GetEditList(FileID);
        }

        /// <summary>
        /// 附件查看（下载）列表，同 GetDowloadList(FileID)
        /// </summary>
        public string GetEditListNewView(long FileID)
        {
            return GetDowloadList(FileID);
        }

        /// <summary>
        /// 附件下载列表，同 GetDowloadList(FileID)
        /// </summary>
        public string GetDownFileList(long FileID)
        {
            return GetDowloadList(FileID);
        }

        /// <summary>
        /// FileID 下是否有附件
        /// </summary>
        public bool IfExistFile(string FileID)
        {
            long id = PublicFuction.CNullToInt64(FileID);
            return id > 0 && GetCountByFileID(id) > 0;
        }
    }
}
