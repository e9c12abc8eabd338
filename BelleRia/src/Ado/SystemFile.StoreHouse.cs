using System;

namespace BelleRia.Ado
{
    public partial class SystemFile
    {
        /// <summary>
        /// 获取附件编辑(删除)列表（仓储单据：附件编号 + 所属城市）
        /// 附件统一存于 System_File，城市仅标明单据来源，列表与 GetEditList2(FileIDs) 相同
        /// </summary>
        /// <param name="FileID">附件编号</param>
        /// <param name="HouseId">单据所属城市</param>
        public string GetEditList2(long FileID, long HouseId)
        {
            return GetEditList2(FileID.ToString());
        }
    }
}
