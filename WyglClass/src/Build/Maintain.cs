/*
 * Maintain reads and writes maintenance records in Wygl_Build_Maintain through BusinessBase, keeps
 * each device's MaintainNumber in Wygl_Build_Build in step, and links records to service entries
 * in Wygl_Charge_Business_RefDetail. List queries join device, class, user, customer, house and
 * service tables, and sessions whose UserID is not "1" see only houses mapped to the operator. The
 * add, update and delete methods stage values on the shared base.Parameters before calling submit.
 * add and delete then recount the device's records, and add also writes a reference row when a
 * business id is given. Id lists pass through ToIdList before being placed in SQL text.
 */
using System;
using System.Web;

using System.Data;
using BelleRia;
using BelleRia.Base;

namespace WyglClass.Build
{
	/// <summary>
	/// Maintain 的摘要说明。
	/// </summary>
	public class Maintain:BelleRia.BusinessBase
	{
		public Maintain():base("Wygl_Build_Maintain")
		{

		}
		/// <summary>
		/// 获取Wygl_Build_Maintain记录
		/// </summary>
		/// <param name="strWhere"></param>
		/// <returns>DataTable</returns>
		public DataTable QueryMaintain(string strWhere)
		{
			// An empty BusinessID means the list is limited to Flag = 1 records.
			return this.QueryMaintain(strWhere,"");
		}
		/// <summary>
		/// 获取Wygl_Build_Maintain记录
		/// </summary>
		/// <param name="strWhere">参数</param>
		/// <param name="BusinessID">对应的业务ID，如果已经发生对应业务前传空字符</param>
		/// <returns></returns>
		public DataTable QueryMaintain(string strWhere,string BusinessID)
		{
            return this.QueryMaintain(strWhere, BusinessID, "");
		}

		/// <summary>
		/// 获取Wygl_Build_Maintain记录
		/// </summary>
		/// <param name="strWhere"></param>
		/// <param name="BusinessID"></param>
		/// <param name="OrderBy"></param>
		/// <returns></returns>
		public DataTable QueryMaintain(string strWhere,string BusinessID,string OrderBy)
		{
            // maintainTypeName maps type 1, 2 and 3 to their labels, and any other value falls
            // back to the label for 1. ServiceName is the ServicesID column of SR_Services.
            ParameterList paramList = new ParameterList();
            string strSQL =
    " Select A.*, case maintainType when 1 then '维修' when 2 then '改造' when 3 then '巡检' else '维修' end as  maintainTypeName, \n" +
    " C1.CustomerName As DoupCompanyName,B.DoupEndDate,U.UserName As FaultUserName,B.BuildID BuildCode,B.BuildName,B.Location ,C.CustomerName As MaintainCompanyName,Y.HouseName,s.ServicesID ServiceName \n" +
    " From Wygl_Build_Maintain A with(nolock) \n" +
    " Left Join Wygl_Build_Build B with(nolock) On A.BuildID=B.ID \n" +
    " Left Join Wygl_Build_BuildClass D with(nolock) On B.ClassID=D.ID \n" +
    " Left Join System_Users U with(nolock) On A.FaultUserID=U.UserID  Left Join Wygl_Tenement_CustomerInfo C with(nolock) On A.MaintainCompanyID=C.ID \n" +
    " Left Join Wygl_Tenement_CustomerInfo C1 with(nolock) On B.DoupCompanyID=C1.ID \n" +
    " Left join CRM_HouseInfo y with(nolock) on B.HouseID = y.ID \n" +
    " Left join SR_Services s with(nolock) on A.ServiceID = s.ID \r\n";
            // The session UserID comes from HttpContext.Current, so this needs a web request with
            // a session, and a missing UserID throws at ToString. User "1" gets "Where 1=1", so
            // strWhere can always start with "And". Other users are joined to crm_operatorhouse in
            // two ways: on the house id appearing in the operator's AncestorID path, or on the
            // operator's HouseID appearing in the house's own path. For example, house 15 with
            // AncestorID "|3|9|" gives "|3|9|15|", which matches an operator row whose HouseID is
            // 9.
            if (! System.Web.HttpContext.Current.Session["UserID"].ToString().Equals("1"))
            {
                paramList.addParameter("@OperatorCode", SqlDbType.VarChar, 50, System.Web.HttpContext.Current.Session["UserID"].ToString());
                strSQL += " Left Join crm_operatorhouse x with(nolock) on x.AncestorID like '%|'+convert(varchar(20),y.id)+'|%'  \n " +
                          " or y.AncestorID + convert(varchar(20),y.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%' \n" +
                          " where  x.operatorcode = @OperatorCode \n";
            }
            else 
            { strSQL += " Where 1=1 "; }
            // strWhere is appended as it stands, so it must begin with a connector such as " And
            // ".
            if (strWhere != null)
            {
                strSQL += strWhere;
            }
            // A real BusinessID limits the list to records linked to that service in RefDetail.
            // Otherwise only Flag = 1 records appear, and records that add creates for a service
            // have Flag "0", so they show up only through their BusinessID.
            if (BusinessID != null && BusinessID.Length>0 && BusinessID != "0")
            {
                paramList.addParameter("@BusinessID", SqlDbType.VarChar, 50, BusinessID);
                strSQL += " And A.id in (SELECT ReferID FROM  Wygl_Charge_Business_RefDetail with(nolock) WHERE BusinessTableName='SR_Services' AND ReferTableName='Wygl_Build_Maintain' AND BusinessID=@BusinessID)";
                
            }
            else
            {
                strSQL +=" And Flag = 1 ";
            }

            // OrderBy is appended as it stands; without it the newest records come first.
            if (string.IsNullOrEmpty(OrderBy))
            {
                strSQL += " Order By A.ID Desc ";
            }
            else
            {
                strSQL += " Order By  " + OrderBy;
            }
            System.Data.DataTable dt = new System.Data.DataTable();
            DataSource.Query(strSQL, paramList, dt);
            return dt;
        }
		
		/// <summary>
		/// 获取Wygl_Build_Maintain记录
		/// </summary>
		/// <param name="BuildID"></param>
		/// <param name="PlanID"></param>
		/// <param name="FaultContent"></param>
		/// <param name="FaultDate"></param>
		/// <returns>DataTable</returns>
		public DataTable QueryMaintain(string BuildID,string PlanID,string FaultContent,string FaultDate)
		{
			// Returns at most one row, the newest record whose device, plan, fault text and fault
			// date all match exactly.
			ParameterList paramList = new ParameterList();
			paramList.addParameter("@BuildID", SqlDbType.VarChar, 50, BuildID);
			paramList.addParameter("@PlanID", SqlDbType.VarChar, 50, PlanID);
			paramList.addParameter("@FaultContent", SqlDbType.NVarChar, 4000, FaultContent);
			paramList.addParameter("@FaultDate", SqlDbType.VarChar, 50, FaultDate);
			string strSQL = 
				" select top 1  * from Wygl_Build_Maintain with(nolock) where 1=1 and BuildID=@BuildID"
				+"\r\n and PlanID=@PlanID"
				+"\r\n and FaultContent=@FaultContent"
				+"\r\n and FaultDate=@FaultDate"
				+"\r\n order by ID  desc";
			System.Data.DataTable dt=new System.Data.DataTable();
			DataSource.Query(strSQL,paramList,dt);
			
			return dt;
		}

		

		/// <summary>
		/// 根据记录编号查找报修信息
		/// </summary>
		/// <param name="ID"></param>
		/// <returns>DataTable</returns>
		public DataTable QueryMaintainByID(string ID)
		{
			// ID may be a comma list, so this returns every matching record.
			string strSQL = 
				" select  * from Wygl_Build_Maintain with(nolock) where 1=1 and ID in (" 
				+ ToIdList(ID) 
				+ ")\r\n";

			System.Data.DataTable dt=new System.Data.DataTable();
			DataSource.Query(strSQL,null,dt);
			
			return dt;
		}

        /// <summary>
        /// 查询房屋设备报修信息列表
        /// </summary>
        /// <param name="buildID">房屋设备编号</param>
        /// <param name="pID">计划单编号</param>
        /// <returns></returns>
        public DataTable QueryMaintainByBuildID(long buildID,long pID)
        {
          ParameterList paramList = new ParameterList();
          paramList.addParameter("@buildID", SqlDbType.BigInt, 8, buildID);
          paramList.addParameter("@planID", SqlDbType.BigInt, 8, pID);

	      System.Data.DataTable dt=new System.Data.DataTable();
		  ReturnCode retCode = DataSource.RunProc("Wygl_Build_QueryMaintainByBuildID", paramList, dt);
		  return dt;

        }

		/// <summary>
		/// 更新房屋设备记录中报修次数
		/// </summary>
		/// <param name="BuildID"></param>
		public void UpdateBuildMaintianNum(string BuildID)
		{
			// Counts only Flag = 1 records per device and writes the total into MaintainNumber.
			// The left join with isnull gives 0 to a device that no longer has any record. BuildID
			// may be a list such as "4,9", which recounts both devices. Records linked to a
			// service (Flag 0) are not counted.
			string strSQL=
				"update Wygl_Build_Build set MaintainNumber = isnull(b.Num,0) \r\n " +
				" from Wygl_Build_Build a left join \r\n " + 
				" (select BuildID ,count(BuildID) Num from Wygl_Build_Maintain with(nolock) where Flag=1\r\n "+
				" group by BuildID) b \r\n "+
				" on a.ID =b.BuildID \r\n "+
				" where a.ID in ("+ToIdList(BuildID)+")";

			// A negative Code is turned into an exception. The catch rethrows a new Exception that
			// carries only the message, so callers see the plain Exception type.
			try
			{
				BelleRia.Base.ReturnCode retCode=DataSource.Execute(strSQL,null);
				if(retCode.Code<0)
				{
					throw new Exception(retCode.Message);
				}
			}
			catch(Exception ex)
			{
				throw new Exception(ex.Message);
			}
		}
		
		public int add(string BuildID,string FaultContent,string FaultDate,string FaultUserID,
			string MaintainCompanyID,string MaintainCompanyName,string MaintainUserName,string MaintainDepict,string BeginDate,string CompletedDate,string MaintainAmount,string Remark)
		{
			// The twelve-argument form passes a null CheckerName.
			return add( BuildID, FaultContent, FaultDate, FaultUserID,
			 MaintainCompanyID, MaintainCompanyName, MaintainUserName, MaintainDepict,(string)null,  BeginDate, CompletedDate, MaintainAmount, Remark);
		}

		public int add(string BuildID,string FaultContent,string FaultDate,string FaultUserID,
			string MaintainCompanyID,string MaintainCompanyName,string MaintainUserName,string MaintainDepict,string CheckerName,string BeginDate,string CompletedDate,string MaintainAmount,string Remark)
		{
			// The thirteen-argument form uses PlanID "0", no business id, MaintainType "1" and an
			// empty FileID, so the record gets no service link.
			return add( "0",BuildID,  FaultContent, FaultDate,  FaultUserID,
				MaintainCompanyID,  MaintainCompanyName,  MaintainUserName,  MaintainDepict,  CheckerName,  BeginDate, CompletedDate,  MaintainAmount,  Remark,"","1",string.Empty);
		}
		/// <summary>
		/// 增加方法
		/// </summary>
		/// <param name="PlanID"></param>
		/// <param name="BuildID"></param>
		/// <param name="FaultContent"></param>
		/// <param name="FaultDate"></param>
		/// <param name="FaultUserID"></param>
		/// <param name="MaintainCompanyID"></param>
		/// <param name="MaintainCompanyName"></param>
		/// <param name="MaintainUserName"></param>
		/// <param name="MaintainDepict"></param>
		/// <param name="CheckerName"></param>
		/// <param name="BeginDate"></param>
		/// <param name="CompletedDate"></param>
		/// <param name="MaintainAmount"></param>
		/// <param name="Remark"></param>
		/// <param name="BussinessID"></param>
		/// <param name="MaintainType"></param>
		/// <param name="FileID"></param>
		/// <returns></returns>
		public int add(string PlanID,string BuildID,string FaultContent,string FaultDate,string FaultUserID,
			string MaintainCompanyID,string MaintainCompanyName,string MaintainUserName,string MaintainDepict,string CheckerName,string BeginDate,string CompletedDate,string MaintainAmount,string Remark,string BussinessID,string MaintainType,string FileID)
		{
			// The values are staged on base.Parameters and sent by the submit call below. Most
			// optional text fields turn an empty string into null. FaultDate is checked only for
			// null, so an empty FaultDate is passed through.
			base.Parameters.addParameter("@PlanID",PlanID);
			base.Parameters.addParameter("@BuildID",BuildID);
			if (FaultContent!=null && !FaultContent.Equals(""))
				base.Parameters.addParameter("@FaultContent",FaultContent);
			else base.Parameters.addParameter("@FaultContent",null);

            if (FaultDate != null)
				base.Parameters.addParameter("@FaultDate",FaultDate);
			else base.Parameters.addParameter("@FaultDate",null);

            if (FaultUserID!=null && !FaultUserID.Equals(""))
				base.Parameters.addParameter("@FaultUserID",FaultUserID);
			else base.Parameters.addParameter("@FaultUserID",null);

            if (MaintainCompanyID!=null && !MaintainCompanyID.Equals(""))
				base.Parameters.addParameter("@MaintainCompanyID",MaintainCompanyID);
			else base.Parameters.addParameter("@MaintainCompanyID",null);

            if (MaintainCompanyName!=null && !MaintainCompanyName.Equals(""))
				base.Parameters.addParameter("@MaintainCompanyName",MaintainCompanyName);
			else base.Parameters.addParameter("@MaintainCompanyName",null);

            // CheckerName is cut to its first 30 characters, so a 35-character name keeps 30.
            if (CheckerName != null)
                base.Parameters.addParameter("@CheckerName", CheckerName.Length < 30 ? CheckerName : CheckerName.Substring(0, 30));
            else base.Parameters.addParameter("@CheckerName", null);

            if (MaintainUserName != null)
                base.Parameters.addParameter("@MaintainUserName", MaintainUserName);
            else base.Parameters.addParameter("@MaintainUserName", null);

			if (MaintainDepict!=null)
				base.Parameters.addParameter("@MaintainDepict",MaintainDepict);
			else base.Parameters.addParameter("@MaintainDepict",null);

            if (BeginDate != null && !BeginDate.Equals(""))
				base.Parameters.addParameter("@BeginDate",BeginDate);
			else base.Parameters.addParameter("@BeginDate",null);

            if (CompletedDate != null && !CompletedDate.Equals(""))
				base.Parameters.addParameter("@CompletedDate",CompletedDate);
			else base.Parameters.addParameter("@CompletedDate",null);

            if (MaintainAmount != null && !MaintainAmount.Equals(""))
				base.Parameters.addParameter("@MaintainAmount",MaintainAmount);
			else base.Parameters.addParameter("@MaintainAmount",null);

            // An empty or null MaintainType is stored as "1".
            if (MaintainType != null && !MaintainType.Equals(""))
                base.Parameters.addParameter("@MaintainType", MaintainType);
            else base.Parameters.addParameter("@MaintainType", "1");

			// Remark and FileID are added only when they are non-null, so otherwise they are not
			// sent with the insert at all.
			if (Remark!=null)
				base.Parameters.addParameter("@Remark",Remark);
            if(FileID!=null)
                base.Parameters.addParameter("@FileID",FileID);

			// Only service-linked records get Flag "0"; otherwise no @Flag parameter is added
			// here.
			if(BussinessID!=null && BussinessID.Length>0)
			{
				base.Parameters.addParameter("@Flag","0");
			}

            
			
			
			int iResult= base.submit(BelleRia.BusinessBase.OperatorType.Add,BelleRia.BusinessBase.LoggerType.Add);

			// Only a positive result from submit counts as success and triggers the recount and
			// the service link.
			if(iResult>0)
			{
				UpdateBuildMaintianNum(BuildID);
				if(BussinessID!=null && BussinessID.Length>0)
				{
                    ParameterList refParams = new ParameterList();
                    refParams.addParameter("@BuildID", SqlDbType.VarChar, 50, BuildID);
                    refParams.addParameter("@BusinessID", SqlDbType.VarChar, 50, BussinessID);
                    // submit does not return the new id here, so the link targets the highest id
                    // for this BuildID at the moment this batch runs.
                    string strSQl = "DECLARE  @MaintainID  BIGINT \r\n";
					strSQl +=" SELECT @MaintainID = MAX(id) FROM [Wygl_Build_Maintain] with(nolock) WHERE [BuildID]=@BuildID\r\n";
					
					strSQl +=" INSERT INTO Wygl_Charge_Business_RefDetail(BusinessTableName,BusinessID,ReferTableName,ReferID) VALUES('SR_Services',@BusinessID,'Wygl_Build_Maintain',@MaintainID) ";
					BelleRia.DataSource.Execute(strSQl,refParams);
				}
			}
			return iResult;
		}

		/// <summary>
		/// The links for the given ids are deleted before they are inserted, so calling again with
		/// the same ids does not create duplicate links. One link is inserted per SH_StoreHouseBill
		/// row whose id is in the list, so ids with no bill row get no link. The method returns the
		/// Code of the ReturnCode.
		/// </summary>
		public int SetTableRefer(string BusinessTableName,string BusinessID,string ReferID)
		{
			ParameterList paramList = new ParameterList();
			paramList.addParameter("@BusinessTableName", SqlDbType.NVarChar, 200, BusinessTableName);
			paramList.addParameter("@BusinessID", SqlDbType.VarChar, 50, BusinessID);
			string referIDs = ToIdList(ReferID);
			string strSql=
				"Delete from Wygl_Charge_Business_RefDetail where BusinessTableName=@BusinessTableName and BusinessID=@BusinessID and ReferTableName='SH_StoreHouseBill' and ReferID in ("+referIDs+")"+
				" INSERT INTO Wygl_Charge_Business_RefDetail(BusinessTableName,BusinessID,ReferTableName,ReferID)\r\n"+
				" select @BusinessTableName,@BusinessID, 'SH_StoreHouseBill',ID from SH_StoreHouseBill with(nolock) \r\n"+
				" where Id in ("+referIDs+")";
			return BelleRia.DataSource.Execute(strSql,paramList).Code;
		}
		/// <summary>
		/// 删除方法
		/// </summary>
        /// <param name="ID"></param>
		/// <returns></returns>
		public int delete(int ID)
		{
            // Passing an empty BuildID makes the two-argument form look up the device itself.
            return delete(ID, "");
			
		}

        /// <summary>
		/// 删除方法
		/// </summary>
        /// <param name="ID"></param>
        /// <param name="BuildID">删除房产编号</param>
		/// <returns></returns>
        public int delete(int ID, string BuildID)
        {
            // The device id has to be read before the delete, because once the row is gone it can
            // no longer be found for the recount.
            System.Data.DataTable dt;
            if (BuildID == null || BuildID.Length == 0)
            {
                dt = QueryMaintainByID(ID.ToString());
                if (dt.Rows.Count > 0)
                {
                    BuildID = dt.Rows[0]["BuildID"].ToString();
                }
            }

            // The ID condition is staged on base.Parameters, and the submit that follows runs the
            // delete with it.
            base.Parameters.addConditions("AND","ID="+ID.ToString());
            int iResult = base.submit(BelleRia.BusinessBase.OperatorType.Delete);
            
            if (iResult > 0)
            {
                // If the record had no BuildID or was not found, neither the recount nor the
                // cleanup of reference rows runs.
                if (BuildID != null && BuildID.Length > 0)
                {
                    UpdateBuildMaintianNum(BuildID);
                    DelMaintainRefServices(ID.ToString());
                }
            }
            return iResult;

        }

        /// <summary>
        /// 删除方法
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public int delete(string ID)
        {
            // Passes an empty BuildID, so the device ids are collected from the records
            // themselves.
            return delete(ID, "");
            
        }

        /// <summary>
        /// 删除方法(多条)
        /// </summary>
        /// <param name="ID">id</param>
        /// <param name="BuildID">房屋id</param>
        /// <returns></returns>
        public int delete(string ID, string BuildID)
        {
            
            // Builds a comma list of the records' device ids. For example, records 5 and 6 on
            // devices 4 and 9 give "4,9"; repeated devices repeat in the list, which the IN clause
            // tolerates.
            System.Data.DataTable dt = new DataTable();
            if (BuildID == null || BuildID.Length == 0)
            {
                dt = QueryMaintainByID(ID);
                if (dt!=null && dt.Rows.Count > 0)
                {
                    foreach (System.Data.DataRow dr in dt.Rows)
                        BuildID += dr["BuildID"].ToString() + ",";
                }
                // The trailing comma is removed. A null BuildID combined with no matching rows
                // throws here, which the one-argument overload avoids by passing "".
                if (BuildID.Length > 0)
                {
                    BuildID = BuildID.Substring(0, BuildID.Length - 1);
                }
            }

            dt = new DataTable();


            // The count and the delete run as one batch. dt is filled from the SELECT, so the
            // returned number is how many ids matched before deletion; for example, "5,6,999" with
            // no record 999 returns 2.
            string strSQL = 
            " Select Count(*) As Count From Wygl_Build_Maintain with(nolock) Where ID IN( "  + ToIdList(ID) + ") \n " +
            " Delete from  Wygl_Build_Maintain Where  ID IN( " + ToIdList(ID) + ") \n";
            
            BelleRia.Base.ReturnCode retCode= DataSource.Query( strSQL,null,dt );
            // The recount and the reference cleanup run only when Code is positive.
            if (retCode.Code > 0)
            {
                if (BuildID != null && BuildID.Length > 0)
                {
                    UpdateBuildMaintianNum(BuildID);
                    DelMaintainRefServices(ID.ToString());
                }
            }
            // If the batch fails and dt has no row, Rows[0] throws.
            return PublicFuction.CNullToInt(dt.Rows[0][0]);
        }

        /// <summary>
        /// 删除设备报修相关的服务类型
        /// </summary>
        /// <param name="ID">服务ID</param>
        private void DelMaintainRefServices(string ID)
        {
            // Matches ReferID, which add fills with the maintenance record's id, so the argument
            // is a list of maintenance ids.
            string strSQL =
            " DELETE FROM Wygl_Charge_Business_RefDetail\r\n" +
            " WHERE BusinessTableName ='SR_Services' AND referTableName='Wygl_Build_Maintain'\r\n" +
            " AND ReferID IN ("+ToIdList(ID)+")\r\n";

            // A negative Code becomes an exception, which is then rethrown carrying only its
            // message.
            try
            {
                BelleRia.Base.ReturnCode retCode = DataSource.Execute(strSQL, null);
                if (retCode.Code < 0)
                {
                    throw new Exception(retCode.Message);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }


        }

        /// <summary>
        /// 只保留逗号分隔列表中的数字编号
        /// </summary>
        /// <param name="ids">编号列表</param>
        /// <returns>编号列表</returns>
        private static string ToIdList(string ids)
        {
            // A null input is returned unchanged. Each trimmed item is kept only if it parses as a
            // long, so " 5,x, 08" becomes "5,8".
            if (ids == null)
            {
                return ids;
            }
            System.Collections.Generic.List<string> idList = new System.Collections.Generic.List<string>();
            foreach (string item in ids.Split(','))
            {
                long value;
                if (long.TryParse(item.Trim(), out value))
                {
                    idList.Add(value.ToString());
                }
            }
            return string.Join(",", idList.ToArray());
        }



		
		/// <summary>
		/// 更新方法
		/// </summary>
		/// <param name="BuildID"></param>
		/// <param name="FaultContent"></param>
		/// <param name="FaultDate"></param>
		/// <param name="FaultUserID"></param>
		/// <param name="MaintainCompanyID"></param>
		/// <param name="MaintainCompanyName"></param>
		/// <param name="MaintainUserName"></param>
		/// <param name="MaintainDepict"></param>
		/// <param name="CheckerName"></param>
		/// <param name="BeginDate"></param>
		/// <param name="CompletedDate"></param>
		/// <param name="MaintainAmount"></param>
		/// <param name="Remark"></param>
		/// <param name="MaintainType"></param>
		/// <param name="FileID"></param>
		/// <param name="id"></param>
		/// <returns></returns>
        public int update(string BuildID, string FaultContent, string FaultDate, string FaultUserID,
            string MaintainCompanyID, string MaintainCompanyName, string MaintainUserName, string MaintainDepict, string CheckerName, string BeginDate, string CompletedDate, string MaintainAmount, string Remark, string MaintainType,string FileID,string id)
        {
            // Uses the same empty-to-null mapping as add, with three differences: PlanID is never
            // changed, MaintainDepict is sent only when non-null, and FileID only when it is
            // non-empty.
            base.Parameters.addParameter("@BuildID", BuildID);
            if (FaultContent != null && !FaultContent.Equals(""))
                base.Parameters.addParameter("@FaultContent", FaultContent);
            else base.Parameters.addParameter("@FaultContent", null);

            if (FaultDate != null)
                base.Parameters.addParameter("@FaultDate", FaultDate);
            else base.Parameters.addParameter("@FaultDate", null);

            if (FaultUserID != null && !FaultUserID.Equals(""))
                base.Parameters.addParameter("@FaultUserID", FaultUserID);
            else base.Parameters.addParameter("@FaultUserID", null);

            if (MaintainCompanyID != null && !MaintainCompanyID.Equals(""))
                base.Parameters.addParameter("@MaintainCompanyID", MaintainCompanyID);
            else base.Parameters.addParameter("@MaintainCompanyID", null);

            if (MaintainCompanyName != null && !MaintainCompanyName.Equals(""))
                base.Parameters.addParameter("@MaintainCompanyName", MaintainCompanyName);
            else base.Parameters.addParameter("@MaintainCompanyName", null);

            if (MaintainUserName != null)
                base.Parameters.addParameter("@MaintainUserName", MaintainUserName);
            else base.Parameters.addParameter("@MaintainUserName", null);

            if (CheckerName != null)
                base.Parameters.addParameter("@CheckerName", CheckerName.Length < 30 ? CheckerName : CheckerName.Substring(0, 30));
            else base.Parameters.addParameter("@CheckerName", null);

            if (MaintainDepict != null)
                base.Parameters.addParameter("@MaintainDepict", MaintainDepict);


            if (BeginDate != null && !BeginDate.Equals(""))
                base.Parameters.addParameter("@BeginDate", BeginDate);
            else base.Parameters.addParameter("@BeginDate", null);

            if (CompletedDate != null && !CompletedDate.Equals(""))
                base.Parameters.addParameter("@CompletedDate", CompletedDate);
            else base.Parameters.addParameter("@CompletedDate", null);

            if (MaintainAmount != null && !MaintainAmount.Equals(""))
                base.Parameters.addParameter("@MaintainAmount", MaintainAmount);
            else base.Parameters.addParameter("@MaintainAmount", null);

            if (MaintainType != null && !MaintainType.Equals(""))
                base.Parameters.addParameter("@MaintainType", MaintainType);
            else base.Parameters.addParameter("@MaintainType", "1");

            if (Remark != null)
                base.Parameters.addParameter("@Remark", Remark);

            if (!string.IsNullOrEmpty(FileID))
                base.Parameters.addParameter("@FileID", FileID);

            // Every update sets MaintainState to "1".
            base.Parameters.addParameter("@MaintainState", "1");

            // The id goes through ToIdList, so a non-numeric id leaves the condition as a bare
            // "ID=".
            base.Parameters.addConditions("AND", "ID=" + ToIdList(System.Convert.ToString(id)));

		

            // No MaintainNumber recount follows an update, unlike add and delete.
            return base.submit(
                BelleRia.BusinessBase.OperatorType.Update,
                BelleRia.BusinessBase.LoggerType.Modify);

            

        }

        
	}
}
