using System.Collections.Generic;

namespace WyglClass.Charge.Entity
{
	/// <summary>
	/// 新增付款单接收报文
	/// </summary>
	public class VoucherU8CBillModel
	{
		/// <summary>
		/// 参数集合
		/// </summary>
		public U8Cbillvo billvo { get; set; }

	}
	/// <summary>
	/// 参数集合
	/// </summary>
	public class U8Cbillvo
	{
		/// <summary>
		/// 表体
		/// </summary>
		public List<U8Cchildren> children { get; set; }
		/// <summary>
		/// 付款单对象（表头）
		/// </summary>
		public List<U8Cparentvo> parentvo { get; set; }

	}
	/// <summary>
	/// 付款单对象（表头）
	/// </summary>
	public class U8Cparentvo
	{
		/// <summary>
		/// 所存储账套
		/// </summary>
		public string zyx1 { get; set; }
		/// <summary>
		/// 供应商编码
		/// </summary>
		public string hbbm { get; set; }
		/// <summary>
		/// 票据号
		/// </summary>
		public string pj_num { get; set; }
		/// <summary>
		/// 收支方式
		/// </summary>
		public string pj_jsfs { get; set; }
		/// <summary>
		/// 单据类型
		/// </summary>
		public string djlxbm { get; set; }
		/// <summary>
		/// 部门编码
		/// </summary>
		public string ywbm { get; set; }
		/// <summary>
		/// 制单人姓名
		/// </summary>
		public string zyx3 { get; set; }
		/// <summary>
		/// 币种编码
		/// </summary>
		public string bzbm { get; set; }
	}
	/// <summary>
	/// 付款单表体对象（表体）
	/// </summary>
	public class U8Cchildren
	{
		/// <summary>
		/// 现金流项目id
		/// </summary>
		public string szxmid { get; set; }
		/// <summary>
		/// 本币本位币金额
		/// </summary>
		public string dfbbje { get; set; }
		/// <summary>
		/// 本币无税金额
		/// </summary>
		public string dfbbwsje { get; set; }
		/// <summary>
		/// 备注
		/// </summary>
		public string scomment { get; set; }
		/// <summary>
		/// 税率
		/// </summary>
		public string sl { get; set; }
		/// <summary>
		/// 本币金额
		/// </summary>
		public string dfbbsj { get; set; }
		/// <summary>
		/// 合同编码
		/// </summary>
		public string zyx1 { get; set; }
		/// <summary>
		/// 部门编码
		/// </summary>
		public string zyx2 { get; set; }
	}
}
