namespace WyglClass.Charge.Entity
{
	/// <summary>
	/// U8C删除凭证请求报文
	/// </summary>
	public class VoucherU8CDeleteModel
	{
		/// <summary>
		/// 下限
		/// </summary>
		public string no_from { get; set; }
		/// <summary>
		/// 上限
		/// </summary>
		public string no_to { get; set; }
		/// <summary>
		/// 当前页码
		/// </summary>
		public string page_now { get; set; }
		/// <summary>
		/// 每页条数
		/// </summary>
		public string page_size { get; set; }
		/// <summary>
		/// 出纳人id
		/// </summary>
		public string pk_casher { get; set; }
		/// <summary>
		/// 审核人id
		/// </summary>
		public string pk_checked { get; set; }
		/// <summary>
		/// 账簿id
		/// </summary>
		public string pk_glorgbook { get; set; }
		/// <summary>
		/// 单据主管id
		/// </summary>
		public string pk_manager { get; set; }
		/// <summary>
		/// 制单人id
		/// </summary>
		public string pk_prepared { get; set; }
		/// <summary>
		/// 生成系统：01总账
		/// </summary>
		public string pk_system { get; set; }
		/// <summary>
		/// 凭证类型 ：02转账凭证
		/// </summary>
		public string pk_vouchertype { get; set; }
		/// <summary>
		/// 制单日期下限
		/// </summary>
		public string prepareddate_from { get; set; }
		/// <summary>
		/// 制单日期上限
		/// </summary>
		public string prepareddate_to { get; set; }
	}
	#region 删除付款单报文
	/// <summary>
	/// 删除付款单报文
	/// </summary>
	public class VoucherU8CBillDeleteModel
	{
		/// <summary>
		/// 删除信息
		/// </summary>
		public U8Cdeleteinfo deleteinfo { get; set; }
		/// <summary>
		/// 查询信息
		/// </summary>
		public U8Cqueryinfo queryinfo { get; set; }
		/// <summary>
		/// Sits at the top level of the delete request, beside deleteinfo and queryinfo rather than
		/// inside either, so one value covers the whole request. Like every field in these models
		/// it is a string and passes through as written. Nothing here checks or fills it, so a
		/// caller that never sets it leaves it null.
		/// </summary>
		public string trantype { get; set; }
	}
	/// <summary>
	/// 删除信息
	/// </summary>
	public class U8Cdeleteinfo
	{
		/// <summary>
		/// 操作人id
		/// </summary>
		public string coperator { get; set; }
		/// <summary>
		/// 操作日期
		/// </summary>
		public string date_delete { get; set; }
	}
	#endregion
}
