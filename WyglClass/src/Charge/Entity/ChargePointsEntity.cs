namespace WyglClass.Charge.Entity
{
    /// <summary>
    /// 客户积分实体类
    /// </summary>
    public class ChargePointsEntity
    {

    }
}
