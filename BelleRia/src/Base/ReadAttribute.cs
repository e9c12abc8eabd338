using System;

namespace BelleRia.Base
{
    /// <summary>
    /// 若使用从库 读取数据 则需添加修饰词
    /// 
    /// 修饰词使用范围：1、查询业务逻辑 2、web页面的数据请求方法
    /// 
    /// 修饰词使用优先提示：标注该方法 默认读取从数据库
    /// 
    /// 修饰词默认读取从数据库使用影响：1、写入主数据库 并 立刻 调用该方法
    /// </summary>
    public class ReadAttribute : Attribute
    {
        /// <summary>
        /// MethodIsRead only checks that this attribute is present, so the UseReadDb value does not
        /// affect routing.
        /// </summary>
        private string _useReadDb;
        public string UseReadDb { get { return _useReadDb; } set { _useReadDb = value; } }

    }
}
