/*
 * Stores per-week plan suggestions in Project_PerPlannAdv through the base class's
 * parameter-and-submit calls. find filters by week and user, add records a suggestion with its
 * author as both creator and modifier, and update changes the content and modifier.
 */
using System;
using BelleRia;
using BelleRia.Base;
using System.Data;

namespace ProjectManagerLib
{
    /// <summary>
    /// 计划建议
    /// </summary>
    public class PerPlannAdv:BusinessBase
    {

        public PerPlannAdv()
            : base("Project_PerPlannAdv")
        {
        }

        public DataTable find(string week, string userId)
        {
            string sql = " SELECT *  FROM " + this.TableName + " WHERE 1=1";
            ParameterList pl = new ParameterList();
            // Each filter is added only when its argument is non-empty. With both arguments empty,
            // every suggestion is returned.
            if (week != null && !week.Equals(""))
            {
                sql += " AND week = @week";
                pl.addParameter("@week", week);
            }
            if (userId != null && !userId.Equals(""))
            {
                sql += " AND userId = @userId";
                pl.addParameter("@userId", userId);
            }
            DataTable dt = new DataTable();

            DataSource.Query(sql, pl, dt);
            return dt;
        }

        public int add(string week, string content, string userId)
        {
            this.Parameters.addParameter("@week", week);
            // A null content is left out of the insert. Creation and modification times are both
            // set to now.
            if (content != null)
                this.Parameters.addParameter("@content", content);
            this.Parameters.addParameter("@userId", userId);
            this.Parameters.addParameter("@CreateDate", BelleRia.Base.PublicFuction.CDateToStr(DateTime.Now));
            this.Parameters.addParameter("@modiPerson", userId);
            this.Parameters.addParameter("@ModiDate", BelleRia.Base.PublicFuction.CDateToStr(DateTime.Now));
            return this.submit(OperatorType.add, LoggerType.update);
        }

        public int delete(string Id)
        {
            this.Parameters.addConditions("AND", "ID=" + PublicFuction.CNullToInt64(Id));
            return this.submit(OperatorType.delete);
        }

        public int update(string content, string modiPerson, string Id)
        {
            // A null content keeps the stored text, while the modifier and ModiDate are always
            // refreshed.
            if (content != null)
                this.Parameters.addParameter("@content", content);
            this.Parameters.addParameter("@modiPerson", modiPerson);
            this.Parameters.addParameter("@ModiDate", BelleRia.Base.PublicFuction.CDateToStr(DateTime.Now));
            this.Parameters.addConditions("AND", "ID=" + PublicFuction.CNullToInt64(Id));
            return this.submit(OperatorType.update, LoggerType.update);
        }
    }
}
