/*
 * Emits JavaScript that builds the top two levels of a charge-item class tree, appending the
 * statements to the jsText buffer. On first load, Page_Load calls AddChargeItemTree for parent 0,
 * which creates root WebFXTree nodes. It then calls it for parent 1, which creates
 * WebFXLoadTreeItem children added to node1. The children can attach only if a root row has ID 1.
 * Deeper levels are fetched from ChargeItemClassTreeChildren.aspx. PageType chooses the click
 * action: 0 opens the class editor, and any other value lists items.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using BelleRia.Base;
using System.Text;
namespace WebRoot.OfficeManagement.Tree
{
	/// <summary>
	/// ChargeItemClassTree 的摘要说明。
	/// </summary>
    public class ChargeItemClassTree : BasePage
	{
        protected System.Web.UI.WebControls.PlaceHolder jsPc;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
	

		protected void Page_Load(object sender, System.EventArgs e)
		{
            int PageType = BelleRia.Base.PublicFuction.CNullToInt(Request.QueryString["PageType"]);

            if (!IsPostBack)
			{
                // The order matters: the parent 0 pass must declare node1 before the parent 1 pass
                // appends children to it.
                AddChargeItemTree(0, PageType);
               
                AddChargeItemTree(1, PageType);

                string str = jsText.ToString();

            
                str = System.Web.HttpUtility.HtmlEncode(str);

            }

		}


        protected void AddChargeItemTree(int id,int PageType)
		{
            System.Data.DataTable dt = this.GetChargeItemClassByParentID(id);
			if (id == 0)
			{
                if (dt != null && dt.Rows.Count > 0)
				{
					for (int i=0; i< dt.Rows.Count; i++)
					{
						string icon = BasePage.IPATH + "/images/tree/file.png";
                        icon = "";
                        // Each node is held in a variable named node plus the row ID so later
                        // statements can refer to it. For example, ID 7 named Water gives var
                        // node7=new WebFXTree("Water","javascript:showeditclass(7)","", "", "");
                        string JsText = "var node" + dt.Rows[i]["ID"].ToString() + "=new WebFXTree(\"" + PublicFuction.CNullToStr(dt.Rows[i]["ClassName"]) + "\",";
                        if (PageType == 0)
                        {
                            JsText += "\"javascript:showeditclass(" + dt.Rows[i]["ID"].ToString() + ")\",";

                        }
                        else 
                        {
                            JsText += "\"javascript:listInfoAll()\",";

                        }
						JsText += "\"\", \"\", \"\");";
						jsText.Append(JsText);
                        int yjid =int.Parse(dt.Rows[i]["ID"].ToString());
					}
				}
			}
			else
			{
                if (dt != null && dt.Rows.Count > 0)
				{
					for (int i=0; i< dt.Rows.Count; i++)
					{
                        string icon = BasePage.IPATH + "/images/tree/file.png";
                        icon = "";
                        string JsText = "var node" + dt.Rows[i]["ID"].ToString() + "=new WebFXLoadTreeItem(\"" + PublicFuction.CNullToStr(dt.Rows[i]["ClassName"]) + "\",";
                        // The source URL passes PageType and this item's ID to the children page,
                        // which supplies the item's own children.
                        JsText += "\"" + BasePage.IPATH + "/OfficeManagement/Tree/ChargeItemClassTreeChildren.aspx?PageType=" + PageType + "&id=" + dt.Rows[i]["ID"].ToString() + "\",";
                        if (PageType == 0)
                        {
                            JsText += "\"javascript:showeditclass(" + dt.Rows[i]["ID"].ToString() + ")\",";

                        }
                        else 
                        {
                            // For list mode, a child's action calls listInfo with its ID as the
                            // middle argument, while root nodes call listInfoAll.
                            JsText += "\"javascript:listInfo(0," + dt.Rows[i]["ID"].ToString() + ",0)\",";
                        }
                        JsText += "\"\",\"" + icon + "\", \"" + icon + "\",true);";
                        // Every child of parent 1 is attached to node1 right after it is declared.
                        JsText += "node" + id + ".add(node" + dt.Rows[i]["ID"].ToString() + ");";
                        jsText.Append(JsText);
                        int yjid = int.Parse(dt.Rows[i]["ID"].ToString());
					}
				}
			}
		}


        protected System.Data.DataTable GetChargeItemClassByParentID(int id)
		{
			try
			{
                // Returns every class whose ParentClassID equals id. Any exception yields null,
                // which AddChargeItemTree treats as having no rows.
                string str = "select * from Wygl_Charge_ChargeItem_Class where ParentClassID=" + id;
                System.Data.DataTable dt = new System.Data.DataTable();
                BelleRia.DataSource.Query(str, null, dt);
                return dt;
			}
			catch
			{
                return null;
			}
		}
       /// <summary>
       /// Shared buffer that both AddChargeItemTree calls append to, in call order.
       /// </summary>
       protected StringBuilder jsText = new StringBuilder() ;

	}
}
