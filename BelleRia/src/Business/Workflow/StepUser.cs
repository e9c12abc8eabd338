/*
 * Wraps one EStepUser record that ties a user to a step of a flow. It can load the record by flow,
 * step and user, or take one ready-made, and save updates it when its ID is above zero and inserts
 * it otherwise. Equality and hashing follow the record ID once it is persisted.
 */
using System;

namespace BelleRia.Business.Workflow
{
    // -----------------------------------------------------
    // 文件名：StepUser.cs
    // 功能描述：环节用户业务层
    //-----------------------------------------------------
   

        /// <summary>
        /// 环节用户
        /// </summary>
        public class StepUser
        {
            private Entities.Workflow.EStepUser info;
            /// <summary>
            /// 初始化对象
            /// </summary>
		    public StepUser()
		    {
			    info = new BelleRia.Entities.Workflow.EStepUser();;
		    }

            /// <summary>
            /// 初始化环节用户对象
            /// </summary>
            /// <param name="flowId">流程ID</param>
            /// <param name="stepId">环节ID</param>
            /// <param name="userId">用户ID</param>
            public StepUser( Int64 flowId, Int64 stepId, Int64 userId )
            {
                // When no record matches, a new entity is filled with the three keys, so a later
                // save inserts exactly that flow, step and user link.
                string condition = "flowId = " + flowId + " and stepId=" +stepId + " and userId=" +userId;
                info = BelleRia.Business.Runtime.GetFactory().GetObject( typeof( Entities.Workflow.EStepUser ), condition) as Entities.Workflow.EStepUser;
                if (info == null)
                {
                    info = new Entities.Workflow.EStepUser();
                    info.FlowID = flowId;
                    info.StepID = stepId;
                    info.UserID = userId;
                }
            }

            /// <summary>
            /// 初始化环节用户对象
            /// </summary>
            /// <param name="userInfo">环节用户信息</param>
            public StepUser(Entities.Workflow.EStepUser userInfo)
            {
                // A null argument becomes an empty entity, so info is never null after
                // construction.
                info = userInfo == null ? new BelleRia.Entities.Workflow.EStepUser() : userInfo;
            }

            /// <summary>
            /// 环节用户信息
            /// </summary>
            public Entities.Workflow.EStepUser Info
            {
                get{ return info;}
            }

            /// <summary>
            /// 判断是否数据库中已经存在
            /// </summary>
            public bool IsPersistent{get{ return info.ID > 0;}}
           
         
            /// <summary>
            /// 保存
            /// </summary>
            public void save()
            {
                // The ID test alone picks Update or Insert, so an entity built for a link that did
                // not exist yet is inserted.
                if ( this.IsPersistent )
                {
                    BelleRia.Business.Runtime.GetFactory().Update( info );
                }
                else
                {
                    BelleRia.Business.Runtime.GetFactory().Insert( info );
                }
            }

            /// <summary>
            /// 重写equals方法
            /// </summary>
            /// <param name="obj"></param>
            /// <returns></returns>
            public override bool Equals(object obj)
            {
                // Two persistent StepUser objects are equal when they are the same reference or
                // share an ID. Unsaved ones compare by reference only.
                if(obj is StepUser)
                {
                    StepUser tmp = obj as StepUser;
                    if (tmp.IsPersistent && this.IsPersistent)
                    {
                        return base.Equals(obj) || this.Info.ID == tmp.Info.ID;
                    }
                    else
                    {
                        return base.Equals(obj);
                    }
                }
                return false;
            }

            /// <summary>
            /// 获取hashCode
            /// </summary>
            /// <returns></returns>
            public override int GetHashCode()
            {
                // Persistent objects hash by ID, so objects that Equals matches by ID also hash
                // alike. Unsaved ones use the reference hash.
                return this.IsPersistent ? this.Info.ID.GetHashCode() : base.GetHashCode();
            }
        }

}
