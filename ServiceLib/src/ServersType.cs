/*
 * Fills a web list control with every node of a ServersTypeTree, walked depth-first so each type
 * appears directly above its subtypes, indented by depth and valued by its type ID. The shared
 * depList is cleared and rebuilt by DepSelect through addTree before any items are made. For
 * drop-down lists, a "please select" entry valued "0" is appended, and either the requested value
 * or that entry is selected.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections;
using BelleRia.Base;

namespace ServiceLib
{
    /// <summary>
    /// ServersType 的摘要说明
    /// </summary>
    public class ServersType
    {
        ServersTypeTree depTree = new ServersTypeTree();
        ArrayList depList = new ArrayList();
        public ServersType()
        {

        }

        public void DepSelect(ListControl ddlTmp, string General)
        {
            // Clearing depList keeps nodes from an earlier call from being listed twice; items
            // already in ddlTmp are kept.
            depList.Clear();
            for (int i = 0; i < depTree.Root.Childs.Length; i++)
            {
                depList.Add(depTree.Root.Childs[i]);
                addTree(depTree.Root.Childs[i]);
            }
            foreach (ServersTypeItem dep1 in depList)
            {
                ListItem li = new ListItem();
                if (dep1.LayerID == 1)
                {
                    li.Text = dep1.ServiceTypeName.ToString();
                }
                else
                {
                    string sTmp = "";
                    // Adds "--" per level below the first, so LayerID 3 runs i = 2 and 3 and gives
                    // "----".
                    for (int i = 2; i <= dep1.LayerID; i++)
                    {
                        sTmp = sTmp + "--";
                    }
                    li.Text = sTmp + dep1.ServiceTypeName.ToString();
                }
                li.Value = dep1.ServiceTypeID.ToString();
                ddlTmp.Items.Add(li);
            }
            //如果是下拉列表
            if (ddlTmp is DropDownList)
            {
                if (General != null && General != "")
                {
                    // If General matches no value, no placeholder is added and the selection is
                    // left unchanged.
                    ListItem item = ddlTmp.Items.FindByValue(General);
                    if (item != null)
                    {
                        ddlTmp.ClearSelection();
                        ddlTmp.Items.Add(new ListItem("---请选择---", "0"));
                        item.Selected = true;
                    }
                }
                else
                {
                    ddlTmp.Items.Add(new ListItem("---请选择---", "0"));
                    ddlTmp.SelectedIndex = ddlTmp.Items.Count - 1;
                }
            }
        }
        /// <summary>
        /// Appends each child and then, recursively, that child's descendants before moving on to
        /// the next sibling.
        /// </summary>
        public void addTree(ServersTypeItem item)
        {
            for (int i = 0; i < item.Childs.Length; i++)
            {
                depList.Add(item.Childs[i]);
                addTree(item.Childs[i]);
            }

        }
        public void userSelect(string TypeID, ListControl ddlTmp)
        {
        }
    }
}
