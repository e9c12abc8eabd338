/*
 * Serves the lazy-load requests of the class tree. When Action is GetChildNodes and a ParentID is
 * given, it writes the direct children of that class as an XML tree straight to the response and
 * then ends the request. Any other request falls through to normal page processing.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml;
using BelleRia.Base;
namespace WebRoot.StoreHouseManagementNew.Common.ShowSelect
{
    public class MaterialClassTreeChildren : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string Action = Request.QueryString["Action"] != null ? Request.QueryString["Action"].ToString() : "";
            switch (Action)
            {
                case "GetChildNodes"://获取子节点
                    string ParentID = BelleRia.Base.PublicFuction.CNullToStr(Request.QueryString["ParentID"]);
                    // An empty or missing ParentID writes nothing and leaves the page to render
                    // normally.
                    if (ParentID.Length > 0)
                    {
                        Response.ContentType = "text/xml";
                        // The XML is written directly to the output stream in UTF-8, bypassing
                        // page rendering.
                        XmlTextWriter xmlDoc = new XmlTextWriter(Response.OutputStream, System.Text.Encoding.UTF8);
                        xmlDoc.WriteStartDocument();
                        xmlDoc.WriteStartElement("tree");
                        WyglClass.StoreHouse.MaterialClass dao = new WyglClass.StoreHouse.MaterialClass();
                        DataTable dt = dao.QueryChildNodes(ParentID);
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            for (int i = 0; i < dt.Rows.Count; i++)
                            {
                                string icon = string.Empty;
                                string itemId = dt.Rows[i]["ID"].ToString();
                                string itemName = HttpUtility.HtmlEncode(dt.Rows[i]["ClassName"].ToString());
                                string source = string.Empty;
                                // Each child's src points back to this same handler with its own
                                // ID, so the tree can keep expanding one level at a time.
                                source = IPATH + "/StoreHouseManagementNew/Common/ShowSelect/MaterialClassTreeChildren.aspx?Action=GetChildNodes&ParentID=" + dt.Rows[i]["ID"].ToString();
                                // A child whose HasChild is anything other than "1" gets a file
                                // icon and an empty src, so it is given no load URL.
                                if (!dt.Rows[i]["HasChild"].ToString().Equals("1"))
                                {
                                    icon = IPATH + "/images/tree/file.png";
                                    source = "";
                                }
                                xmlDoc.WriteStartElement("tree");
                                xmlDoc.WriteAttributeString("id", itemId);
                                xmlDoc.WriteAttributeString("text", itemName);
                                xmlDoc.WriteAttributeString("src", source);
                                xmlDoc.WriteAttributeString("action", "javascript:ItemAction('" + itemId + "')");
                                xmlDoc.WriteAttributeString("icon", icon);
                                xmlDoc.WriteAttributeString("openIcon", "");
                                xmlDoc.WriteEndElement();
                            }
                        }
                        // When there are no children, the response is an empty root tree element.
                        xmlDoc.WriteEndElement();
                        xmlDoc.WriteEndDocument();
                        xmlDoc.Close();
                        // The no-cache headers stop the browser from reusing an old child list
                        // after the classes change.
                        Response.AddHeader("Pragma", "no-cache");
                        Response.AddHeader("Cache-Control", "no-store");
                        Response.Flush();
                        // Response.End stops the rest of the page lifecycle so no page markup is
                        // appended after the XML.
                        Response.End();
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
