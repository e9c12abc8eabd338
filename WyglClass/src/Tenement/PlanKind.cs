namespace WyglClass.Tenement
{
    /// <summary>
    /// 计划类别（删除记录表 Wygl_Tenement_SchedulePlan_DeleteInfo.Kind 的取值）
    /// 空置房=1、装修=2 与存储过程 Wygl_Tenement_DeletePlanWhenHouseStatusChanged 的 @emptyHouseKind/@fitmentKind 一致
    /// </summary>
    public enum PlanKind
    {
        /// <summary>空置房巡查计划</summary>
        EmptyHouse = 1,
        /// <summary>装修巡查计划</summary>
        Fitment = 2,
        /// <summary>车位巡查计划</summary>
        Parking = 3,
        /// <summary>设备巡检计划</summary>
        Equip = 4,
        /// <summary>建筑物巡检计划</summary>
        Build = 5
    }
}
