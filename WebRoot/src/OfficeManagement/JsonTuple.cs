using System;

namespace WebRoot.OfficeManagement
{
    /// <summary>
    /// 页面以 JSON 回写的一个值（序列化为 {"Item1":..}，同 System.Tuple）
    /// </summary>
    [Serializable]
    public class gt<T1>
    {
        public gt(T1 item1) { Item1 = item1; }
        public T1 Item1 { get; set; }
    }

    /// <summary>
    /// 页面以 JSON 回写的两个值（序列化为 {"Item1":..,"Item2":..}，同 System.Tuple）
    /// </summary>
    [Serializable]
    public class gt<T1, T2>
    {
        public gt(T1 item1, T2 item2) { Item1 = item1; Item2 = item2; }
        public T1 Item1 { get; set; }
        public T2 Item2 { get; set; }
    }

    /// <summary>
    /// 页面以 JSON 回写的处理结果：代码及说明
    /// </summary>
    [Serializable]
    public class gi<T1, T2>
    {
        public gi(T1 item1, T2 item2) { Item1 = item1; Item2 = item2; }
        public T1 Item1 { get; set; }
        public T2 Item2 { get; set; }
    }

    /// <summary>
    /// 页面以 JSON 回写的检查结果
    /// </summary>
    [Serializable]
    public class gr<T1>
    {
        public gr(T1 item1) { Item1 = item1; }
        public T1 Item1 { get; set; }
    }

    /// <summary>
    /// 页面以 JSON 回写的两个值：代码及说明
    /// </summary>
    [Serializable]
    public class gm<T1, T2>
    {
        public gm(T1 item1, T2 item2) { Item1 = item1; Item2 = item2; }
        public T1 Item1 { get; set; }
        public T2 Item2 { get; set; }
    }

    /// <summary>
    /// 页面以 JSON 回写的两个值：代码及附件编号
    /// </summary>
    [Serializable]
    public class gj<T1, T2>
    {
        public gj(T1 item1, T2 item2) { Item1 = item1; Item2 = item2; }
        public T1 Item1 { get; set; }
        public T2 Item2 { get; set; }
    }

    /// <summary>
    /// 页面以 JSON 回写的成功结果
    /// </summary>
    [Serializable]
    public class goodJosn<T1>
    {
        public goodJosn(T1 item1) { Item1 = item1; }
        public T1 Item1 { get; set; }
    }

    /// <summary>
    /// 页面以 JSON 回写的失败结果：代码及说明
    /// </summary>
    [Serializable]
    public class errJosn<T1, T2>
    {
        public errJosn(T1 item1, T2 item2) { Item1 = item1; Item2 = item2; }
        public T1 Item1 { get; set; }
        public T2 Item2 { get; set; }
    }

    /// <summary>
    /// 页面以 JSON 回写的处理结果：代码及说明
    /// </summary>
    [Serializable]
    public class GlobalMessage<T1, T2>
    {
        public GlobalMessage(T1 item1, T2 item2) { Item1 = item1; Item2 = item2; }
        public T1 Item1 { get; set; }
        public T2 Item2 { get; set; }
    }

    /// <summary>
    /// 页面以 JSON 回写的一个值
    /// </summary>
    [Serializable]
    public class GlobalType<T1>
    {
        public GlobalType(T1 item1) { Item1 = item1; }
        public T1 Item1 { get; set; }
    }
}
