/*
 * Holds a batch's numeric ID and a frozen quantity as a plain get/set data holder; neither
 * property checks its value, so a zero or negative amount is stored unchanged.
 */
namespace WyglClass.StoreHouse.Model
{

    /// <summary>
    /// [描述对象"MaterialBatch"]
    /// </summary>
    public class MaterialBatch
    {
        #region Property Members

        private long m_ID;
        private decimal m_FreezAmount;

        /// <summary>
        /// 实体ID
        /// </summary>
        public long ID { get => m_ID; set =>m_ID=value; }

        /// <summary>
        /// 冻结数量
        /// </summary>
        public decimal FreezAmount { get => m_FreezAmount; set =>m_FreezAmount=value; }

        #endregion

    }
}
