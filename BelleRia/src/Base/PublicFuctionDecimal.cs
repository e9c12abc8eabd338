namespace BelleRia.Base
{
    /// <summary>
    /// 公共函数：数值格式
    /// </summary>
    public partial class PublicFuction
    {
        /// <summary>
        /// 保留四位小数（四舍五入），如 5 显示为 5.0000
        /// </summary>
        public static string KeepFourDec(decimal value)
        {
            return value.ToString("0.0000");
        }
    }
}
