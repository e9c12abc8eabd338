/*
 * Loads, saves and deletes inspection plan templates, each tied to an equipment category and a
 * precinct, together with the check items linked to them. Every read goes through GetList(string),
 * which appends a ready-made AND clause after "WHERE 1=1" and maps the rows into entities. Get
 * then adds the linked check items as comma-separated IDs and names. Save sends entities with ID 0
 * to Add and all others to Update. Both write the plan row and turn the entity's CheckItemIDs list
 * into one link row per ID. Delte refuses when an inspection plan references the template.
 */
using System;
using System.Data.SqlClient;
using BelleRia;
using BelleRia.Base;
using System.Data;

namespace WyglClass.Equip
{
    public class EquipClassPlan
    {
        /// <summary>
        /// 获取设施巡检方案
        /// </summary>
        public NSList<EquipClassPlanEntity> GetList(long precinctid ,long classid, string planName)
        {
            string query = "";
            // A zero for classid or precinctid means no filter on that column; each condition
            // starts with " AND" so it can follow "WHERE 1=1".
            if (classid!=0)
            {
                query += " AND a.EquipClassID="+ classid;
            }
            if (precinctid != 0)
            {
                query += " AND a.PrecinctID=" + precinctid;
            }
            if (!string.IsNullOrEmpty(planName))
            {
                // Single quotes are doubled so the name stays inside the SQL literal; the match is
                // a substring search.
                query += " AND a.ClassPlanName like '%"+ planName.Replace("'", "''") +"%'";
            }
            return GetList(query);
        }

        public EquipClassPlanEntity Get(long id)
        {
            EquipClassPlanEntity entity = null;
            NSList<EquipClassPlanEntity> list = GetList("AND a.ID = " + id);
            if (list.Count > 0)
            {
                entity = list[0];
                // Only Get fills CheckItemIDs and CheckItemNames; entities from GetList leave them
                // unset.
                SetCheckItemIDsAndNames(entity);
            }
            return entity;
        }

       public ReturnCode Save(EquipClassPlanEntity entity) 
       {
           ReturnCode ret;
           if (entity.ID == 0)
           {
                long id;
               ret = Add(entity, out id);
               // When Add fails, id stays 0, so the entity keeps looking new.
               entity.ID = id;
           }
           else
           {
               ret = Update(entity);
           }
           return ret;
       }

       public NSList<EquipClassPlanEntity> GetList(string query)
       {
           // EquipClassName is filled from the category's AncestorName. The inner join drops plans
           // whose category row is missing, while the left join leaves PrecinctName null when
           // there is no house row.
           string sql = @"
SELECT a.*,b.AncestorName EquipClassName,c.HouseName PrecinctName FROM Wygl_Equip_EquipClassPlan a with(nolock)
JOIN dbo.Wygl_Equip_EquipClass b with(nolock) ON a.EquipClassID=b.ID
LEFT JOIN dbo.CRM_HouseInfo c with(nolock) ON a.PrecinctID=c.ID
WHERE 1=1 " + query + " ORDER BY c.OrderStr,b.OrderID,a.CycleType,a.ID desc";
           DataTable dt = new DataTable();
           DataSource.Query(sql, null, dt);
           return new NSList<EquipClassPlanEntity>(dt);
       }

       public ReturnCode Delte(long id)
       {
           // If any inspection plan was built from this template, deletion is refused with only a
           // Summary set on the ReturnCode.
           string sql = "SELECT 1 WHERE EXISTS (SELECT 1 FROM dbo.Wygl_Equip_EquipInspectPlan with(nolock) WHERE ClassPlanID = " +id+")";
           ParameterList parameters = new ParameterList(); 
           parameters.addParameter("@ID", SqlDbType.BigInt, 8, id);
           DataTable dt = new DataTable();
           DataSource.Query(sql, parameters, dt);
           if (dt.Rows.Count > 0)
           {
               return new ReturnCode() { Summary="该巡检模板已经生成过巡检计划，无法删除！"};
           }
           else
           {
               // Link rows are removed before the plan row.
               sql = @"
DELETE FROM Wygl_Equip_EquipClassPlanCheckItem WHERE ClassPlanID=@ID
DELETE FROM Wygl_Equip_EquipClassPlan WHERE ID=@ID";
               parameters = new ParameterList(); 
               parameters.addParameter("@ID", SqlDbType.BigInt, 8, id);
               return DataSource.Execute(sql, parameters); 
           }
       }

       private ReturnCode Add(EquipClassPlanEntity entity,out long id)
       {
           // The plan insert, the new key from @@IDENTITY and one link row per ID from
           // dbo.f_splitstr go in one batch, which ends by selecting the new key.
           string sql = @"
INSERT INTO Wygl_Equip_EquipClassPlan
(PrecinctID,EquipClassID,ClassPlanName,CycleType,CycErrSpan,CycErrDays,CreateUserID,CreateDate,UpdateUserID,UpdateDate)
VALUES(@PrecinctID,@EquipClassID,@ClassPlanName,@CycleType,@CycErrSpan,@CycErrDays,@UserID,GETDATE(),@UserID,GETDATE());
DECLARE @planid BIGINT
SET @planid = @@IDENTITY
INSERT INTO Wygl_Equip_EquipClassPlanCheckItem(ClassPlanID,CheckItemID)
SELECT @planid,A.F1 From dbo.f_splitstr(@CheckItemIDs,',') A
SELECT @planid
";
           ParameterList parameters = new ParameterList();
           parameters.addParameter("@PrecinctID", SqlDbType.BigInt, 8, entity.PrecinctID);
           parameters.addParameter("@EquipClassID", SqlDbType.BigInt, 8, entity.EquipClassID);
           parameters.addParameter("@ClassPlanName", SqlDbType.VarChar, 80, entity.ClassPlanName);
           parameters.addParameter("@CycleType", SqlDbType.Int, 0, entity.CycleType);
           parameters.addParameter("@CycErrSpan", SqlDbType.Int, 8, entity.CycErrSpan);
           parameters.addParameter("@CycErrDays", SqlDbType.Int, 8, entity.CycErrDays);
           parameters.addParameter("@UserID", SqlDbType.Int, 8, BelleRia.Ado.SystemUsers.UserID);
           parameters.addParameter("@CheckItemIDs", SqlDbType.VarChar, 0, entity.CheckItemIDs);

           DataTable dt = new DataTable();
           ReturnCode ret = DataSource.Query(sql, parameters,dt);
           id = 0;
           // Only code 100 is taken as success and reads the key from the first cell.
           if (ret.Code == 100)
           {
               id = Convert.ToInt32(dt.Rows[0][0]);
           }
           return ret;
       }

       private ReturnCode Update(EquipClassPlanEntity entity)
       {
           // The check-item links are replaced outright: all are deleted, then rebuilt from
           // CheckItemIDs.
           string sql = @"
UPDATE Wygl_Equip_EquipClassPlan
    SET PrecinctID = @PrecinctID
      ,EquipClassID =  @EquipClassID
      ,ClassPlanName =  @ClassPlanName
      ,CycleType =  @CycleType
      ,CycErrSpan =  @CycErrSpan
      ,CycErrDays =  @CycErrDays
      ,UpdateUserID =  @UpdateUserID
      ,UpdateDate =  GETDATE()
WHERE ID = @ID
DELETE FROM Wygl_Equip_EquipClassPlanCheckItem WHERE ClassPlanID = @ID
INSERT INTO Wygl_Equip_EquipClassPlanCheckItem(ClassPlanID,CheckItemID)
SELECT @ID,A.F1 From dbo.f_splitstr(@CheckItemIDs,',') A
";
           ParameterList parameters = new ParameterList();
           parameters.addParameter("@PrecinctID", SqlDbType.BigInt, 8, entity.PrecinctID);
           parameters.addParameter("@EquipClassID", SqlDbType.BigInt, 8, entity.EquipClassID);
           parameters.addParameter("@ClassPlanName", SqlDbType.VarChar, 80, entity.ClassPlanName);
           parameters.addParameter("@CycleType", SqlDbType.Int, 0, entity.CycleType);
           parameters.addParameter("@CycErrSpan", SqlDbType.Int, 8, entity.CycErrSpan);
           parameters.addParameter("@CycErrDays", SqlDbType.Int, 8, entity.CycErrDays);
           parameters.addParameter("@UpdateUserID", SqlDbType.Int, 8, BelleRia.Ado.SystemUsers.UserID);
           parameters.addParameter("@ID", SqlDbType.BigInt, 8, entity.ID);
           parameters.addParameter("@CheckItemIDs", SqlDbType.VarChar, 0, entity.CheckItemIDs);
           return DataSource.Execute(sql, parameters); 
       }

       private void SetCheckItemIDsAndNames(EquipClassPlanEntity entity)
       {
           string sql = @"
SELECT CheckItemID,ItemName
FROM Wygl_Equip_EquipClassPlanCheckItem a with(nolock) JOIN Wygl_Equip_EquipCheckItem b with(nolock)
ON a.CheckItemID = b.ID
WHERE ClassPlanID=@ClassPlanID";
           ParameterList parameters = new ParameterList();
           parameters.addParameter("@ClassPlanID", SqlDbType.BigInt, 8, entity.ID);
           DataTable dt = new DataTable();
           DataSource.Query(sql,parameters,dt);
           string cids = "";
           string cnames = "";
           // IDs and names come from the same rows, so position n in one list matches position n
           // in the other. With no rows, both end up empty strings.
           foreach (DataRow row in dt.Rows)
           {
               cids += row["CheckItemID"]+",";
               cnames += row["ItemName"]+",";
           }
           entity.CheckItemIDs = cids.TrimEnd(',');
           entity.CheckItemNames = cnames.TrimEnd(',');
       }
    }
}
