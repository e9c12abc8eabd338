/*
 * Writes an XML tree fragment directly to the response stream, listing the child classes of the
 * charge-item class given by the id request value. Each child becomes a nested tree element
 * carrying id and text. Its src URL points back to this page with the child's own ID, so the next
 * level is served the same way. Its action is chosen by PageType as in ChargeItemClassTree.
 */
using System;
using System.Data;
using System.Xml;
using System.Text;
using WyglClass.Charge;
using BelleRia.Base;

namespace WebRoot.OfficeManagement.Tree
{
	/// <summary>
	/// ChargeItemClassTreeChildren 的摘要说明。
	/// </summary>
    public class ChargeItemClassTreeChildren : BasePage
	{

		protected void Page_Load(object sender, System.EventArgs e)
		{
            int PageType = PublicFuction.CNullToInt(Request["PageType"]);
            // The writer targets Response.OutputStream in UTF-8, so the XML is the response body;
            // Close at the end flushes it.
            XmlTextWriter xmlTwr = new XmlTextWriter(Response.OutputStream, Encoding.UTF8);

            xmlTwr.WriteStartDocument();
            xmlTwr.WriteStartElement("tree");
            int id = PublicFuction.CNullToInt(Request["id"]);

            ChargeItemClassDB db = new ChargeItemClassDB();
            DataTable Table = db.GetByParentID(id);
            for (int i = 0; i < Table.Rows.Count; i++)
            {
                DataRow item = Table.Rows[i];

                xmlTwr.WriteStartElement("tree");

                xmlTwr.WriteAttributeString("id", PublicFuction.CNullToStr(item["ID"]));

                xmlTwr.WriteAttributeString("text", PublicFuction.CNullToStr(item["ClassName"]));

                xmlTwr.WriteAttributeString("src", IPATH + "/OfficeManagement/Tree/ChargeItemClassTreeChildren.aspx?PageType=" + PageType + "&id=" + PublicFuction.CNullToInt(item["ID"]));
                // Actions match the parent tree page except that the ID is passed quoted as a
                // string.
                if (PageType == 0)
                {
                    xmlTwr.WriteAttributeString("action", "javascript:showeditclass('" + item["ID"].ToString() + "')");
                }
                else 
                {
                    xmlTwr.WriteAttributeString("action", "javascript:listInfo(0,'" + item["ID"].ToString() + "',0)");
                }

                xmlTwr.WriteAttributeString("icon", "");

                xmlTwr.WriteAttributeString("openIcon", "");
                xmlTwr.WriteEndElement();
            }

            xmlTwr.WriteEndElement();
            xmlTwr.WriteEndDocument();
            xmlTwr.Close();

		}



	}
}
