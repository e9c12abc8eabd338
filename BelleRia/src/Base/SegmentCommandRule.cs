/*
 * Turns one SQL command into one command per database partition. When routing is off, it returns a
 * single command for DbId 0. Otherwise it parses a chosen parameter holding "precinct_db" pairs
 * and groups the precincts by database. It then adds the database id sent with the request and
 * gives each database its own copy of the parameter list, holding only that database's precincts.
 */
using BelleRia.Business.PrecinctSegment;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Web;

namespace BelleRia.Base
{
    /// <summary>
    /// 多分区分库查询规则
    /// </summary>
    public class SegmentCommandRule
    {
        private static SegmentCommandRule _segmentCommandRule;
        
        /// <summary>
        /// 多分区分库查询规则实例
        /// </summary>
        /// <returns></returns>
        public static SegmentCommandRule Instance()
        {
            // Created on the first call and then shared by all callers.
            if (_segmentCommandRule == null)
            {
                _segmentCommandRule = new SegmentCommandRule();
            }
            return _segmentCommandRule;
        }

        /// <summary>
        /// 创建SegmentCommand列表
        /// </summary>
        /// <param name="pCommandText">sql</param>
        /// <param name="pParaList">ParameterList</param>
        /// <param name="pSegmentParaName">选择的分区参数</param>
        /// <returns></returns>
        public IList<SegmentCommand> CreateSegmentCommandList(string pCommandText, ParameterList pParaList, string pSegmentParaName = "")
        {
            #region 不使用数据库路由
            if (!DBAccessPageUrl.IsUsingDBAccess)
            {
                // The caller's parameter list is passed on as it is, without calling Copy.
                var singleList = new List<SegmentCommand>();
                var item = new SegmentCommand();
                item.CommandText = pCommandText;
                item.ParameterList = pParaList;
                item.DbId = 0;
                singleList.Add(item);
                return singleList;
            }
            #endregion

            #region 使用数据库路由

            // The default database comes from the request's Sys_SegmentId value, so this path
            // needs a current HttpContext.
            var dbId = PublicFuction.CNullToInt64(HttpContext.Current.Request["Sys_SegmentId"]);
            var list = new List<SegmentCommand>(); 
            var precinctModelList = new List<PrecinctSegmentModel>();

            var precinctSegmengParaName = string.Empty;
            var precinctSegmengParaIndex = -1; //使用选择分区条件的参数位置
            //如果输入条件来执行sql判断 则赋值
            for (int i = 0; i < pParaList.Parameters.Count; i++)
            {
                // Only the first parameter whose name equals pSegmentParaName is used. Its index
                // is kept so that each copy can remove it later.
                var item = pParaList.Parameters[i] as SqlParameter;
                if (item.ParameterName == pSegmentParaName)
                {
                    precinctSegmengParaName = item.Value.ToString();
                    precinctSegmengParaIndex = i;
                    break;
                }
            }
            
            //如果页面选择分区 则赋值
            if (!string.IsNullOrEmpty(precinctSegmengParaName))
            {
                // Each entry must hold a '_' followed by a number. For example, "A_1,B_2,C_1" puts
                // precincts A and C on database 1 and B on database 2. A missing part or a
                // non-numeric id throws.
                var paraSegmentList = precinctSegmengParaName.Split(',');
                foreach (string segment in paraSegmentList)
                {
                    var segmentEntity = new PrecinctSegmentModel();
                    string[] segmentPara = segment.Split('_');
                    segmentEntity.PrecinctId = segmentPara[0];
                    segmentEntity.DbId = long.Parse(segmentPara[1]); //数据库分库路由值
                    precinctModelList.Add(segmentEntity);
                }
            }
            // If no segment parameter was found, this list is empty and only the request's
            // database gets a command.
            var dbNoList = precinctModelList.Select(t => t.DbId).Distinct().ToList();

            // The request's database is always included. With Sys_SegmentId 3, the example above
            // yields the databases 1, 2 and 3.
            if (!dbNoList.Contains(dbId))
            {
                dbNoList.Add(dbId); //添加默认的时间戳分库
            }

            foreach (var dbNo in dbNoList)
            {
                var newParameterList = pParaList.Copy();
                var command = new SegmentCommand();
                command.CommandText = pCommandText;
                var precinctList = precinctModelList.Where(t => t.DbId == dbNo).Select(t => t.PrecinctId).ToList();
                if (!string.IsNullOrEmpty(precinctSegmengParaName))
                {
                    // The original parameter is removed and added again under the same name, now
                    // holding only this database's precincts: "A,C" for 1, "B" for 2 and an empty
                    // string for 3.
                    newParameterList.Parameters.RemoveAt(precinctSegmengParaIndex);
                    newParameterList.addParameter(pSegmentParaName, System.Data.SqlDbType.VarChar, 0, String.Join(",", precinctList));
                }
                command.ParameterList = newParameterList;
                command.DbId = dbNo;

                list.Add(command);
            }

            return list;

            #endregion
        }
    }
}
