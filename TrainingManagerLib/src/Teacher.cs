/*
 * Queries trainer rows from HR_TrainingTeacher, the table passed to BusinessBase, and returns
 * DataTables filled by DataSource. Both listings and the filter query put IsTop trainers first,
 * newest TopTime next.
 */
using System.Data;
using System.Data.SqlClient;
using BelleRia.Base;
using BelleRia;

namespace TrainingManagerLib
{
    /// <summary>
    /// 公司培训师管理
    /// </summary>
    public class Teacher : BusinessBase
    {
        public Teacher()
            : base("HR_TrainingTeacher")
        {
        }

        public DataTable Query(string Conditon)
        {
            string strSql = " Select A.* From HR_TrainingTeacher A WITH(NOLOCK) Where 1=1 \n";
            // Conditon follows "Where 1=1", so it must begin with " And ..."; null lists every
            // trainer. TeacherID breaks ties after IsTop and TopTime.
            if (Conditon != null)
                strSql = strSql + Conditon;
            strSql = strSql + "  Order by A.IsTop Desc,A.TopTime Desc ,A.TeacherID  ";

            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            return dt;

        }


        public DataTable List()
        {
            // The subquery joins up to ten of the trainer's lessons into one string of "ID|Name,"
            // items, such as "12|Intro,15|Basics," with a trailing comma, or NULL when the trainer
            // has none. FOR XML PATH('') escapes characters such as & and <, and with no ORDER BY
            // the ten chosen and their order are not fixed.
            string strSql = @"Select A.TeacherID,A.TeacherName,A.IsIn,A.UserID, 
	A.PhotoFileID FileID,A.Expertise,( 
	SELECT 
		Top 10 CONVERT(varchar(20),L.ID)+'|'+L.LessonName+',' 
		FROM HR_TrainingLesson L WITH(NOLOCK) 
		WHERE A.TeacherID=L.TeacherID
		FOR XML PATH('')
	) LessonNameList
From HR_TrainingTeacher A Order By A.IsTop Desc,A.TopTime Desc,A.TeacherID Desc 
";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);

            return dt;

        }


        /// <summary>
        /// 前几个培训师
        /// </summary>
        /// <param name="Top">前几个</param>
        public DataTable TopList(int Top)
        {
            // Only IsTop trainers are returned; Top is written in as a number, so 0 returns
            // nothing.
            string sql = @" Select Top " + Top + @" TeacherID,TeacherName,Expertise,PhotoFileID From HR_TrainingTeacher WITH(NOLOCK) Where IsTop=1 Order By TopTime Desc
";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);

            return dt;
        }





    }// end class

}
