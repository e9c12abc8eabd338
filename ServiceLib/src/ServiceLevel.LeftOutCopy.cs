/*
 * Reads and maintains service level rows in SR_ServiceLevel through BusinessBase, which the
 * constructor binds to that table name. query builds one SELECT that joins each level to its
 * service type, its WF_CatalogUrl row and a per-level count of SR_ServerLevelUser rows.
 * PrecinctSelect loads that result into a list control. add and update queue named values in the
 * inherited Parameters collection and pass them to submit. delete runs its own SQL and removes a
 * level only when no SR_ServerLevelUser row has that LevelID.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using BelleRia;
using BelleRia.Base;
namespace ServiceLib{
    public class ServiceLevel:BusinessBase{
        
        public ServiceLevel():base("SR_ServiceLevel"){
        }
        
        /// <summary>
        /// Condition is appended verbatim after "Where 1=1", so it must begin with AND or OR, as in
        /// the " And A.StyleID IN('5') " that PrecinctSelect passes. A null Condition keeps only
        /// 1=1, which returns every level. Rows are sorted by StyleID, then by OrderID.
        /// </summary>
        public DataTable query(String Condition){
            // Derived table B counts the SR_ServerLevelUser rows for each LevelID into column C.
            // Because B is left joined, a level with no such rows gets null in the B columns.
            String strSQL=" Select distinct A.*,B.*,W.TableName From  SR_ServiceLevel A   WITH(NOLOCK) \n"+       
            " Left join SR_ServiceType st   WITH(NOLOCK) on st.StyleID=a.StyleID   Left Join WF_CatalogUrl W   WITH(NOLOCK) On A.StyleID=W.StyleCatalog "+
            " Left Join ("+
            "\n Select LevelID,Count(*) As C From SR_ServerLevelUser   WITH(NOLOCK) Group By LevelID "+
            " ) B On A.ID=B.LevelID "+
            "\n Where 1=1 "+
            "\n";
            if(Condition!=null){
                strSQL+=Condition;
            }
            strSQL+=" Order By A.StyleID, A.OrderID ";
            DataTable o=new DataTable();
            BelleRia.DataSource.Query(strSQL,null,o);
            return o;
        }
        /// <summary>
        /// Replaces every item in ddlTmp with the levels of one StyleID. It also sets three
        /// attributes whose entries follow item order: value (the LevelIDs), Title (one
        /// "LevelName:Remark" line per level) and consentDay (ConsentDay per level).
        /// </summary>
        public void PrecinctSelect(System.Web.UI.WebControls.ListControl ddlTmp,String StyleID,String SelectValue)
		{
			// Single quotes are doubled so that StyleID stays inside one SQL literal: a'b becomes
			// IN('a''b'). A null StyleID becomes IN(''), which matches only rows whose StyleID is
			// empty.
			DataTable dtTypes=query(" And A.StyleID IN('"+(StyleID??"").Replace("'","''")+"') ");
			String sValue=string.Empty;
			ddlTmp.Items.Clear();
			if (dtTypes!=null){
				String sTitle=string.Empty;
				StringBuilder sbVa=new StringBuilder();
				StringBuilder sbcd=new StringBuilder();
				for (int i = 0;	i < dtTypes.Rows.Count;	i++){
					ListItem itTmp=new ListItem(dtTypes.Rows[i]["LevelName"].ToString(),dtTypes.Rows[i]["LevelID"].ToString());
					sTitle+=dtTypes.Rows[i]["LevelName"].ToString()+":"+dtTypes.Rows[i]["Remark"].ToString()+" \n";
						ddlTmp.Items.Add(itTmp);
						sbVa.Append(dtTypes.Rows[i]["LevelID"].ToString()+",");
						sbcd.Append(PublicFuction.CNullToInt(dtTypes.Rows[i]["ConsentDay"])+",");
				}
				// The trailing comma is cut off. Rows with LevelIDs 3 and 5 give "3,5", and no
				// rows give an empty string.
				ddlTmp.Attributes.Add("value",sbVa.ToString().Length>0?sbVa.ToString().Substring(0,sbVa.ToString().Length-1):sbVa.ToString());
				ddlTmp.Attributes.Add("Title",sTitle);//规则说明
                ddlTmp.Attributes.Add("consentDay", sbcd.ToString().Length > 0 ? sbcd.ToString().Substring(0, sbcd.ToString().Length - 1) : sbcd.ToString());
			}
			// ClearSelection runs before each choice so that only one item ends up selected. A
			// value that matches no item falls back to the first item, if there is one. A null or
			// empty SelectValue always sets index 0.
			if (SelectValue!=null&&SelectValue!=""){
				ListItem itSel=ddlTmp.Items.FindByValue(SelectValue);
				if (itSel!=null){
                    ddlTmp.ClearSelection();
					itSel.Selected=true;
				}
				else if (ddlTmp.Items.Count>0){
                    ddlTmp.ClearSelection();
					ddlTmp.SelectedIndex=0;
				}
			}else{
                ddlTmp.ClearSelection();
				ddlTmp.SelectedIndex=0;
			}
		}

        /// <summary>
        /// Returns true for every input and does not read its arguments.
        /// </summary>
        public Boolean TextLevelID(String StyleID,String ID ,String OID){
            return true;
        }
        
        public int add(String StyleID,String LevelName ,String LevelID,String OrderID ,String ConsentDay,String Remark){
            Parameters.addParameter("@StyleID",StyleID);
            Parameters.addParameter("@LevelName",LevelName);
            Parameters.addParameter("@LevelID",LevelID);
            Parameters.addParameter("@ConsentDay",ConsentDay);
            // A blank OrderID is left out of the values passed to submit, so no @OrderID parameter
            // is added.
            if(OrderID != null && !OrderID.Equals("")){
                Parameters.addParameter("@OrderID",OrderID);
            }
            Parameters.addParameter("@Remark",Remark);
            return submit(OperatorType.Add);
        }
        
        /// <summary>
        /// The NOT IN subquery keeps the row if any SR_ServerLevelUser row references this ID. A
        /// Code above 0 shows the success popup; any other Code shows the failure popup with
        /// Message. The method returns Code either way.
        /// </summary>
        public int delete(long ID){
            String strSQL="delete from SR_ServiceLevel where ID="+ID+
            " \n And ID Not IN(\n Select LevelID From SR_ServerLevelUser   WITH(NOLOCK) Where LevelID IN("+ID+")\n )";
            ReturnCode returnCode=DataSource.Execute(strSQL,null);
			if (returnCode.Code>0){
				PublicFuction.PopMsg("处理成功!");
			}
			else{
				PublicFuction.PopMsg("处理失败!"+returnCode.Message);
			}
			return returnCode.Code;
        }
        
        public int update(String StyleID,String LevelName ,String LevelID,String OrderID ,String ConsentDay,String Remark,long ID){
            // LevelID is not passed here, so this method cannot change it. The row to change is
            // chosen by the "ID=<ID>" condition, which is added with AND.
            Parameters.addParameter("@StyleID",StyleID);
            Parameters.addParameter("@LevelName",LevelName);
            Parameters.addParameter("@ConsentDay",ConsentDay);
            if(OrderID != null && !OrderID.Equals("")){
                Parameters.addParameter("@OrderID",OrderID);
            }
            Parameters.addParameter("@Remark",Remark);
            Parameters.addConditions("AND","ID="+Convert.ToString(ID));
            return submit(OperatorType.Update);
        }
    }
}
