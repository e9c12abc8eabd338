/*
 * Builds SQL filter strings for resources and resource kinds and runs them through one shared
 * static Grove.ORM EntityFactory. Each text value goes inside single quotes after sqlValue doubles
 * any quote in it. Kind lists pass through sqlInList first. getResources is the base query that
 * the other list methods reuse, adding in-memory paging, a news time window or a count, while the
 * kind helpers query the Parent column to walk the category tree.
 */
using System;
using System.Collections;
using BelleRia.Base;
using Grove.ORM;

using BelleRia.Entities;


namespace BelleRia.Entities
{
	public class ResourceUtil
	{
		public static EntityFactory factory = new EntityFactory();
		public ResourceUtil()
		{
			
		}

		private static string sqlValue(string value)
		{
			// Doubles each single quote so the value stays inside its quoted literal, e.g. it's
			// becomes it''s. Null stays null and then concatenates as empty text.
			return value == null ? null : value.Replace("'", "''");
		}

		private static string sqlInList(string values)
		{
			string[] items = values.Split(',');
			for (int i = 0; i < items.Length; i++)
			{
				string item = items[i].Trim();
				// Strips one pair of surrounding quotes and undoubles inner ones before
				// re-escaping, so quoted and bare items end the same: "01, '02'" becomes
				// '01','02'. An empty item between two commas becomes ''.
				if (item.Length >= 2 && item.StartsWith("'") && item.EndsWith("'"))
					item = item.Substring(1, item.Length - 2).Replace("''", "'");
				items[i] = "'" + sqlValue(item) + "'";
			}
			return string.Join(",", items);
		}

		public static ArrayList getResources(string kindId,string condition,string order)
		{
			string csql = (kindId == null || kindId.Equals("")) ? "" : "kindid in ( "+sqlInList(kindId)+" ) " ;
            // The state filter is always added, so a condition must begin with its own connector
            // such as AND; it is appended unchanged. Kind "01" with no condition gives "kindid in
            // ( '01' )  AND State IN ('2','3') ".
            csql += csql.Equals("") ? " State IN ('2','3') " : " AND State IN ('2','3') ";
			csql += (condition==null || condition.Equals("")) ? "" : condition ;
				
				ArrayList al = factory.GetObjectSet(typeof(EWebResource), csql, order);
				return al;			
		}

		/**
				 获取说定内容列表（指定翻页显示）
		 **/
		public static ArrayList getResources(string kindId,string condition,string order,int pageNum,int defaultCount)
		{
			ArrayList all = getResources(kindId,condition, order);
			
			ArrayList list = new ArrayList();

			// Pages are 1-based and cut in memory after every matching row is loaded. With 25 rows
			// and defaultCount 10, page 2 takes indexes 10 to 19 and page 3 takes 20 to 24. Page 0
			// or a page past the end gives an empty list.
			int beginIndex = (pageNum-1)*defaultCount;
			beginIndex = (beginIndex<0) ? 0 : beginIndex;
			int endIndex = pageNum*defaultCount;
			endIndex  = (endIndex>all.Count) ? all.Count : endIndex;
			for(int i=beginIndex;i<endIndex;i++)
			{
				list.Add(all[i]);
			}			
			return list;
		}
		
		public static EWebResource getResource(string resourceId)
		{
			string csql = "ResourceId = '" + sqlValue(resourceId) + "'" ;

			EWebResource resource = factory.GetObject(typeof(EWebResource), csql) as EWebResource;

			return resource;
		}

		/**
 * 
		根据id找父类别
 * */

		public static EWebResourceKind getParentKind(string childKindId)
		{
			if(childKindId==null || childKindId.Equals("")) return null;

			string csql = "KindId IN (SELECT Parent FROM Web_ResourceKind WHERE KindId = '" + sqlValue(childKindId) + "')";

			return factory.GetObject(typeof(EWebResourceKind), csql) as EWebResourceKind;
		}

		public static EWebResourceKind getParentKind(EWebResourceKind child)
		{
			if(child==null) return null;

			return getParentKind(child.KindId);
		}

		/**
 * 
		根据id找所有的子
 * */
		public static EWebResourceKind[] getChildKinds(string parenKindId)
		{
			if(parenKindId == null) return null;

			string csql = "Parent  = '" + sqlValue(parenKindId) + "'";

			ArrayList kinds = factory.GetObjectSet(typeof(BelleRia.Entities.EWebResourceKind), csql);

			// No match gives null rather than an empty array, so callers must check for null.
			if(kinds!=null && kinds.Count>0)
			{
				return (EWebResourceKind[])kinds.ToArray(typeof(EWebResourceKind));
			}
			else
			{
				return null;
			}
			
		}
		public static EWebResourceKind[] getChildKinds(EWebResourceKind parent)
		{
			if(parent==null) return null;
				return getChildKinds(parent.KindId);
		}


		/**
		根据id找同一父节点下的所有节点
		 * */
		public static EWebResourceKind[] getBrotherKinds(string kindId)
		{
			if(kindId==null) return null;

			// The subquery selects the kind's own Parent, so the result includes the kind itself
			// along with its siblings.
			string csql = "Parent IN (SELECT Parent FROM Web_ResourceKind WHERE KindId = '" + sqlValue(kindId) + "')";

			ArrayList kinds = factory.GetObjectSet(typeof(BelleRia.Entities.EWebResourceKind), csql);
			
			if(kinds!=null && kinds.Count>0)
			{
				return (EWebResourceKind[])kinds.ToArray(typeof(EWebResourceKind));
			}
			else
			{
				return null;
			}

		}

		
		public static EWebResourceKind[] getBrotherKinds(EWebResourceKind kind)
		{
			if(kind==null) return null;

			return getBrotherKinds(kind.KindId);
		}
		
		public static EWebResourceKind getResourceKind(string kindId)
		{
			if(kindId==null || kindId.Equals("")) return null;

			string csql = "KindId = '" + sqlValue(kindId) + "'";

			return factory.GetObject(typeof(EWebResourceKind), csql) as EWebResourceKind;
		}

		/**
				获取新闻动态
		 */
		public static ArrayList getNews(string kindId,int pageNum,int defaultCount)
		{
			// The condition starts with AND because getResources appends it after the state
			// filter. Adding LimitDay to StartDate in SQL Server adds days, so a row with LimitDay
			// 7 shows for seven days from StartDate, newest CreateDate first.
			return getResources(kindId," AND getdate()>=StartDate AND getdate()<=StartDate+LimitDay", "CreateDate DESC,ResourceId DESC" ,pageNum,defaultCount);
		}

		/**
 * 
		通过父节点查找所有的菜单
 */

		public static ArrayList getMenu(string parentId)
		{
			string csql="parent = '"+sqlValue(parentId)+"'";
			string order="KindId";
			ArrayList all=factory.GetObjectSet(typeof(BelleRia.Entities.EWebResourceKind),csql,order);
			return all;
		}

		/**
* 
		查找最大的资源ID
*/

		public static string getMaxResourceId(string kindId)
		{
			// The first row of the descending sort holds the largest ResourceId; the result is
			// null when the kind has no listed rows.
			ArrayList rs=ResourceUtil.getResources(kindId," AND state in ('2','3')","resourceId DESC");
			if(rs!=null && rs.Count>0)
			{
				return ((EWebResource)rs[0]).ResourceId.ToString();
			}

			return null;

		}

		/**
		 * 
		查找资源的数量
		 */

		public static int  getCount(string kindId)
		{
			ArrayList rs=ResourceUtil.getResources(kindId,null,"resourceId DESC");
			return rs!=null?rs.Count:0;

		}
	}
}
