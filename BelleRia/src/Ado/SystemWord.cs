/*
 * Stores binary documents in System_Word under a numeric contentId, which add allocates as the
 * current maximum plus one. Writes go through the inherited Parameters collection and submit, with
 * the content sent as an Image parameter.
 */
using System;
using System.Data;
using System.Data.SqlTypes;
using BelleRia.Base;

namespace BelleRia.Ado
{
	/// <summary>
	/// 系统文档
	/// </summary>
 
	public class SystemWord : BusinessBase
	{ 
		public SystemWord():base("System_Word")
		{}

		/// <summary>
		/// 返回集合中最大的业务ID
		/// </summary>
		/// <returns></returns>
		public long getMaxBusinessId()
		{
			// ISNULL makes an empty table give 0, so the first document gets contentId 1.
			string sql = " SELECT ISNULL(MAX(contentId),0) AS MaxID FROM "+TableName;
			DataTable _dt = new DataTable();
			DataSource.Query(sql,null,_dt);
			if (_dt != null && _dt.Rows.Count > 0) 
			{
				return Convert.ToInt64(_dt.Rows[0].ItemArray[0]);  
			}
			return base.getMaxBusinessId();
		}  

		public int findByContentId(string contentId)
		{
			// The id is converted to Int64 before concatenation, and the int from submit is
			// returned as is.
			string sql = " SELECT * From System_Word Where contentID = "+PublicFuction.CNullToInt64(contentId);
			return submit(sql,OperatorType.Query);
		}

		public long add(byte[] content)
		{
			//自动生成一个BusinessId 
			long BussinessID = this.getMaxBusinessId() + 1;

			this.Parameters.addParameter("@contentId",SqlDbType.BigInt,8,BussinessID);

			this.Parameters.addParameter("@content",SqlDbType.Image,0,content);

			long rtvalue = 0;
			rtvalue = this.submit(OperatorType.Add,LoggerType.Detailed);
			// On a positive submit result the caller receives the new contentId; otherwise it
			// receives the submit result itself.
			if (rtvalue > 0 ) 
			{
			    rtvalue = BussinessID;
			}
			return rtvalue;
		}

		public int update(byte[] content,string contentId)
		{   
			this.Parameters.addParameter("@content",SqlDbType.Image,0,content);
			// Only the content column is replaced, for the row whose contentID matches the
			// converted id.
			this.Parameters.addConditions("AND","contentID="+PublicFuction.CNullToInt64(contentId));
			return   this.submit(OperatorType.Update,LoggerType.Detailed);
		}

	}
}
