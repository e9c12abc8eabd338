/*
 * Data access for training classes: filtered listings, the certificate parameter list, a batch
 * save through a stored procedure, and deletes. Query and GetTrainingClass append caller-supplied
 * SQL after "Where 1=1", so the fragment should start with a conjunction such as And. Query's
 * fragment refers to columns through alias A, while GetTrainingClass's uses bare column names.
 * DeleteResourceAndTraining removes resources together with their classes and related-user rows in
 * one transaction.
 */
using System;
using System.Data;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;

namespace RegisterManagerLib
{
    /// <summary>
    /// 培训班（表 Register_TrainingClass），属于一条发布的资源（WEB_Resource.ResourceID）
    /// </summary>
    public class TrainingClass : RegisterBase
    {
        /// <summary>
        /// 培训证书的参数类别
        /// </summary>
        private const int CertificateParamTypeID = 10604501;

        public TrainingClass()
            : base("Register_TrainingClass")
        {
        }

        /// <summary>
        /// 查询培训班（别名 A）
        /// </summary>
        public DataTable Query(string Condition)
        {
            // "1=1" keeps the Where clause valid when Condition is empty. Results are ordered by
            // OrderID, then ID.
            string sql = "Select A.* From Register_TrainingClass A WITH(NOLOCK) Where 1=1 " + Condition + " \nOrder By A.OrderID,A.ID";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 查询培训班（不带别名的条件）
        /// </summary>
        public DataTable GetTrainingClass(string Condition)
        {
            DataTable dt = new DataTable();
            DataSource.Query("Select * From Register_TrainingClass WITH(NOLOCK) Where 1=1 " + Condition + " Order By OrderID,ID", null, dt);
            return dt;
        }

        /// <summary>
        /// 培训证书（参数值 ParamValue、ParamValueName）
        /// </summary>
        public DataTable GetCertificate()
        {
            // Delegates to SystemParamValue with the certificate category constant.
            return new SystemParamValue().queryParam(CertificateParamTypeID);
        }

        /// <summary>
        /// 批量新增/修改培训班（页面提交的培训班串交给存储过程 Register_TrainingClass_InsertUpdateMore 解析）
        /// </summary>
        public ReturnCode InsertUpdateMore(string trainingClasses)
        {
            ParameterList p = new ParameterList();
            // A null string is sent as empty. The current user from SystemUsers.UserID goes to the
            // procedure with the batch.
            p.addParameter("@TrainingClasses", SqlDbType.NVarChar, 0, trainingClasses ?? "");
            p.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            return DataSource.RunProc("Register_TrainingClass_InsertUpdateMore", p);
        }

        /// <summary>
        /// 删除培训班，编号用逗号分隔；返回 代码#提示
        /// </summary>
        public string DeleteMore(string IDList)
        {
            // Joins code and summary with "#". Example: Code 1 and Summary "OK" give "1#OK".
            ReturnCode rc = Delete(IDList);
            return rc.Code + "#" + rc.Summary;
        }

        /// <summary>
        /// 删除资源及其下的培训班，资源编号用逗号分隔；返回代码
        /// </summary>
        public int DeleteResourceAndTraining(string ResourceIDs)
        {
            // The same converted ID list is placed in all three In clauses.
            string ids = IdList(ResourceIDs);
            // Classes and related-user rows are deleted before the resource rows, all between
            // Begin and Commit Transaction.
            string sql = "Begin Transaction\n"
                       + "Delete From Register_TrainingClass Where ResourceID In(" + ids + ")\n"
                       + "Delete From Office_RelateUser Where TableName='WEB_Resource' And RelateID In(" + ids + ")\n"
                       + "Delete From WEB_Resource Where ResourceID In(" + ids + ")\n"
                       + "Commit Transaction";
            // Only the return code is passed back; the Summary is dropped.
            return DataSource.Execute(sql, null).Code;
        }
    }
}
