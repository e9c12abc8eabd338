/*
 * Queries Public_Info with up to four optional filters written into the SQL text, and runs the
 * query through the base class's submit.
 */
using System;
using BelleRia;
using BelleRia.Base;

namespace ProjectManagerLib
{
	/// <summary>
	/// 项目-通知管理
	/// </summary>
	public class cPublicInfo : BusinessBase
	{
		public cPublicInfo() : base("Public_Info")
		{
		}


		/// <summary>
		/// 根据任意四个条件，查询公告信息
		/// </summary>
		/// <returns></returns>
		public int findbyConditon(string province, string city, string post, string phone) {

			string sql = "SELECT * FROM " + TableName+" WHERE 1=1";
			
			
			// Province must match exactly and is skipped for null or "0". City, post and phone
			// match as substrings, so "" matches every non-null value. Single quotes are doubled
			// inside each literal.
			if (province != null && province != "0") {
				sql += " AND province = '" + province.Replace("'", "''") + "' ";
			}

			if (city != null) {
				sql += " AND city LIKE '%" + city.Replace("'", "''") + "%' ";
			}

			if (post != null) {
				sql += " AND post LIKE '%" + post.Replace("'", "''") + "%' ";
			}

			if (phone != null) {
				sql += " AND phone LIKE '%" + phone.Replace("'", "''") + "%' ";
			}

			return submit(sql,OperatorType.Query);
		}

	}

}
