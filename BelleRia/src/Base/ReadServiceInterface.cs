namespace BelleRia.Base
{
    /// <summary>
    ///  类名：ReadServiceInterface.cs
    ///  功能：读服务标记接口。实现它的类中标了 [Read] 的方法走读库（见 ReadRule）
    /// </summary>
    public interface ReadServiceInterface
    {
    }
}
