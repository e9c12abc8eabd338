/*
 * Stores, for each study class, the rules for assigning users automatically in TR_StudyClassAuto:
 * department, business, role and user lists, user status and work-date bounds. Query loads one
 * class's row into an entity. Save calls Update when the entity's ID is nonzero and Insert
 * otherwise. Only after a positive result does it run TR_StudyClass_AppUserAuto to refresh the
 * relation table. Insert and Update bind every value as a parameter.
 */
using System;
using System.Linq;
using BelleRia;
using BelleRia.Base;
using System.Data;
using BelleRia.Ado;

namespace TrainingManagerLib
{
    public class StudyClassAuto
    {
        #region 接口方法
        /// <summary>
        /// 加载班级自动加载人员信息
        /// </summary>
        public StudyClassAutoEntity Query(long studyClassID)
        {
            // studyClassID is a long, so the concatenated SQL holds a number.
            var sql = "SELECT * FROM TR_StudyClassAuto WHERE StudyClassID=" + studyClassID;
            DataTable dt = new DataTable();
            DataSource.Query(sql, dt);
            // NSList maps the rows to entities, and FirstOrDefault keeps the first one or gives
            // null when the class has no row.
            var item = new NSList<StudyClassAutoEntity>(dt).FirstOrDefault();
            //处理日期
            if (item != null)
            {
                var row = dt.Rows[0];
                // The two dates are read again from the first row with CNullToDate. A DBNull
                // column leaves whatever value the entity already had.
                if (row["BeginWorkDate"] != System.DBNull.Value)
                {
                    item.BeginWorkDate = PublicFuction.CNullToDate(row["BeginWorkDate"]);
                }
                if (row["WorkDate"] != System.DBNull.Value)
                {
                    item.WorkDate = PublicFuction.CNullToDate(row["WorkDate"]);
                }
            }

            return item;
        }

        /// <summary>
        /// 保存学习班自动关联人员
        /// </summary>
        public ReturnCode Save(StudyClassAutoEntity entity)
        {
            ReturnCode rc = new ReturnCode();

            // An ID of 0 marks a record that has not been saved yet.
            if (entity.ID != 0)
            {
                rc = Update(entity);
            }
            else
            {
                rc = Insert(entity);
            }

            //更新关系表
            if (rc.Code > 0)
            {
                // Runs with no parameters and only after a successful save. Its ReturnCode
                // replaces the save's, so the caller sees the procedure's result.
                rc = DataSource.RunProc("TR_StudyClass_AppUserAuto");
            }

            return rc;
        }
        #endregion

        #region 内部方法
        private ReturnCode Insert(StudyClassAutoEntity entity)
        {
            // Fills the create and update audit fields with the current user and DateTime.Now.
            ParameterList pl = new ParameterList();

            // StudyClassID comes from the entity, which ties the new row to its class.
            pl.addParameter("@StudyClassID", SqlDbType.BigInt, 0, entity.StudyClassID);
            pl.addParameter("@DepartmentIDs", SqlDbType.VarChar, 0, entity.DepartmentIDs);
            pl.addParameter("@DepartmentNames", SqlDbType.VarChar, 0, entity.DepartmentNames);
            pl.addParameter("@BusinessIDs", SqlDbType.VarChar, 0, entity.BusinessIDs);
            pl.addParameter("@BusinessNames", SqlDbType.VarChar, 0, entity.BusinessNames);
            pl.addParameter("@RoleIDs", SqlDbType.VarChar, 0, entity.RoleIDs);
            pl.addParameter("@RoleNames", SqlDbType.VarChar, 0, entity.RoleNames);
            pl.addParameter("@UserIDs", SqlDbType.VarChar, 0, entity.UserIDs);
            pl.addParameter("@UserNames", SqlDbType.VarChar, 0, entity.UserNames);
            pl.addParameter("@UserStatus", SqlDbType.VarChar, 50, entity.UserStatus);
            pl.addParameter("@BeginWorkDate", SqlDbType.Date, 0, entity.BeginWorkDate);
            pl.addParameter("@WorkDate", SqlDbType.Date, 0, entity.WorkDate);
            pl.addParameter("@Status", SqlDbType.Bit, 0, entity.Status);
            pl.addParameter("@CreateUserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            pl.addParameter("@CreateTime", SqlDbType.DateTime, 0, DateTime.Now);
            pl.addParameter("@UpdateUserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            pl.addParameter("@UpdateTime", SqlDbType.DateTime, 0, DateTime.Now);

            string sql = @"
INSERT INTO dbo.TR_StudyClassAuto(StudyClassID ,DepartmentIDs ,DepartmentNames ,BusinessIDs ,BusinessNames ,RoleIDs ,RoleNames ,BeginWorkDate ,WorkDate ,UserIDs , UserNames ,UserStatus ,Status ,CreateUserID, CreateTime ,UpdateUserID ,UpdateTime)
VALUES(@StudyClassID ,@DepartmentIDs ,@DepartmentNames ,@BusinessIDs ,@BusinessNames ,@RoleIDs ,@RoleNames ,@BeginWorkDate ,@WorkDate ,@UserIDs ,@UserNames ,@UserStatus ,@Status ,@CreateUserID,@CreateTime ,@UpdateUserID ,@UpdateTime)";

            ReturnCode rc = DataSource.Execute(sql, pl);

            return rc;
        }

        private ReturnCode Update(StudyClassAutoEntity entity)
        {
            // Matches the row by @ID, taken from entity.ID. StudyClassID and the create fields are
            // left unchanged, and the update audit fields are set to the current user and now.
            ParameterList pl = new ParameterList();

            pl.addParameter("@StudyClassID", SqlDbType.BigInt, 0, entity.ID);
            pl.addParameter("@DepartmentIDs", SqlDbType.VarChar, 0, entity.DepartmentIDs);
            pl.addParameter("@DepartmentNames", SqlDbType.VarChar, 0, entity.DepartmentNames);
            pl.addParameter("@BusinessIDs", SqlDbType.VarChar, 0, entity.BusinessIDs);
            pl.addParameter("@BusinessNames", SqlDbType.VarChar, 0, entity.BusinessNames);
            pl.addParameter("@RoleIDs", SqlDbType.VarChar, 0, entity.RoleIDs);
            pl.addParameter("@RoleNames", SqlDbType.VarChar, 0, entity.RoleNames);
            pl.addParameter("@UserIDs", SqlDbType.VarChar, 0, entity.UserIDs);
            pl.addParameter("@UserNames", SqlDbType.VarChar, 0, entity.UserNames);
            pl.addParameter("@UserStatus", SqlDbType.VarChar, 50, entity.UserStatus);
            pl.addParameter("@BeginWorkDate", SqlDbType.Date, 0, entity.BeginWorkDate);
            pl.addParameter("@WorkDate", SqlDbType.Date, 0, entity.WorkDate);
            pl.addParameter("@Status", SqlDbType.Bit, 0, entity.Status);
            pl.addParameter("@UpdateUserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            pl.addParameter("@UpdateTime", SqlDbType.DateTime, 0, DateTime.Now);
            pl.addParameter("@ID", SqlDbType.BigInt, 0, entity.ID);

            string sql = @"
UPDATE TR_StudyClassAuto
SET DepartmentIDs   = @DepartmentIDs
   ,DepartmentNames = @DepartmentNames
   ,BusinessIDs     = @BusinessIDs
   ,BusinessNames   = @BusinessNames
   ,RoleIDs         = @RoleIDs
   ,RoleNames       = @RoleNames
   ,BeginWorkDate   = @BeginWorkDate
   ,WorkDate        = @WorkDate
   ,UserIDs         = @UserIDs
   ,UserNames       = @UserNames
   ,Status          = @Status
   ,UserStatus      = @UserStatus
   ,UpdateUserID    = @UpdateUserID
   ,UpdateTime      = @UpdateTime
WHERE ID=@ID";

          ReturnCode rc=  DataSource.Execute(sql, pl);
          return rc;
        }
        #endregion

    }
}
