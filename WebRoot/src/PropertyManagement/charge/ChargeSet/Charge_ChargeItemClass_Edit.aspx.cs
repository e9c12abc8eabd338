/*
 * Backs an edit form for charge item classes, which form a tree where each row has a parent, a
 * layer number and a pipe-delimited ancestor path. On first load, Page_Load fills the form from
 * the row named by the id query value, and pid/pname query values can preset the parent.
 * btnSave_Click takes the layer and ancestor path from the chosen parent, walking up the tree with
 * GetAncestorID, then adds or edits through ChargeItemClassDB. AjaxPro-exposed methods check code
 * uniqueness, look up a class name and delete a class. Saving and deleting both need the Modify
 * right for the same authorization string.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using WyglClass.Charge;
using BelleRia;
using BelleRia.Base;

namespace WebRoot.PropertyManagement.charge.ChargeSet
{
    public partial class ChargeItemClassEdit : BasePage
    {
        protected ChargeItemClassDB itemDB = new ChargeItemClassDB();
        protected string Message = "";
        /// <summary>
        /// Filled by GetAncestorID during a save. It starts empty because each request uses a new
        /// page instance, so paths from earlier saves do not carry over.
        /// </summary>
        protected string AncestorID = "";
        protected int nID = 0;       
        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(ChargeItemClassEdit));
            if (!IsPostBack)
            {
                
                int id = PublicFuction.CNullToInt(Request["id"]);
                nID = id;
                DataTable dt = itemDB.Get(id);
                // When no row matches, for example on an add, the form stays blank apart from the
                // parent preset below.
                if (dt != null && dt.Rows.Count > 0)
                {
                    txt_ClassName.Text = dt.Rows[0]["ClassName"].ToString();
                    hd_id.Value = dt.Rows[0]["ID"].ToString();
                    hd_parentid.Value = dt.Rows[0]["ParentClassID"].ToString();
                    txt_parentID.Text = dt.Rows[0]["parentName"].ToString();
                    txt_Remark.Text = dt.Rows[0]["Remark"].ToString();
                    txt_code.Text = dt.Rows[0]["ClassCode"].ToString();
                    txt_order.Value = dt.Rows[0]["OrderID"].ToString();
                  
                }

                Authorization Auth = new Authorization("30350545");
                // Only an id of 0 together with type=add shows the add caption; any other request
                // shows the edit caption.
                if ((id == 0) && (Request["type"] == "add"))
                {
                    btnSave.Text = "保存";
                }
                else
                {
                    btnSave.Text = "修改";
                }
                if (!Auth.Modify)
                {
                    btnSave.Visible = false;
                }
                // Runs after the row is loaded, so a pid/pname pair overrides the stored parent
                // even when editing.
                if (!string.IsNullOrEmpty(Request["pid"])&&!string.IsNullOrEmpty(Request["pname"]))
                {
                    hd_parentid.Value = Request["pid"];
                    txt_parentID.Text = Request["pname"];
                }               
            }
           
            

        }
        protected void btnSave_Click(object sender, EventArgs e)
        {
            if (!new Authorization("30350545").Modify)
            {
                Message = "没有修改权限";
                return;
            }
            int id = PublicFuction.CNullToInt(Request["id"]); ;//id
            string parentid = hd_parentid.Value;//父类别ID
            int pid = 0;
            int.TryParse(parentid, out pid);
            string orderid = txt_order.Value;//排列号
            int ordid = 0;
            if (!int.TryParse(orderid, out ordid))
                ordid = 0;
            
            string name =txt_ClassName.Text;//名称
            string remark = txt_Remark.Text; //备注
            string code = txt_code.Text;//代号
            DataTable pdt = itemDB.Get(pid);//父类别数据
            // A missing parent is rejected only when id is above 1. For adds and for id 1, a
            // missing parent falls through to the LayerID parse below.
            if (id > 1)
            {
                if (pdt == null || pdt.Rows.Count == 0)
                {
                    Message = "没有此父类别";
                    return;
                }
            } 
            int lid = 0;

            try
            {
                // The new layer is the parent's layer plus one. If there is no parent row,
                // indexing Rows[0] throws, and the catch sets the layer to 0.
                lid = int.Parse(pdt.Rows[0]["LayerID"].ToString()) + 1;
            }
            catch
            { lid = 0; }

            if (pid > 0)
            {
                GetAncestorID(parentid);              
                // GetAncestorID builds the path child-first, for example "5|2|" for parent 5 under
                // class 2. Splitting gives "5","2","", reversing gives "","2","5", and joining
                // gives "|2|5", which is root-first with a leading pipe.
                var arry = string.Join("|", Enumerable.Reverse(AncestorID.Split('|')));
                string temp = "";
                // Copying one character at a time leaves the joined string unchanged.
                foreach (char ss in arry)
                {
                    temp = temp + ss;
                }
                AncestorID = temp;               
            }
            else
            {
                // A parent of 0 or an unparsable parent marks the class as top level, with layer 0
                // and path "|0".
                AncestorID = "|0";
                lid = 0;
            }

            if (id == 0)
            {
                ChargeItemClassDB.Result r = itemDB.Add(code, name, parentid, lid.ToString(), ordid.ToString(), AncestorID, remark, int.Parse(Session["UserID"].ToString()), DateTime.Now);
                if (!r.Res)
                {
                    Message = "添加失败：" + r.Message;
                }
                else
                    Message = "添加成功";
            }
            else
            {
                // On edit, the class's own id is appended, so "|2|5" becomes "|2|5|7|" for id 7.
                // The add path is passed without this suffix.
                AncestorID += "|" + id + "|";
                ChargeItemClassDB.Result r = itemDB.edit(id, code, name, parentid, ordid.ToString(), remark, lid.ToString(),AncestorID);
                if (!r.Res)
                {
                    Message = "编辑失败：" + r.Message;
                }
                else
                    Message = "编辑成功";
            }

        }


        /// <summary>
        /// 验证分类代号是否存在
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string HasCode(string code,string id)
        {
            return itemDB.HasCode(code,id).ToString();
        }
        /// <summary>
        /// 获取名称
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string getName(string id)
        {
            string SQL = "select ClassName from Wygl_Charge_ChargeItem_Class where ID='" + SqlStr(id) + "'";
            DataTable tb = new DataTable();
            DataSource.Query(SQL, null, tb);
            if (tb != null && tb.Rows.Count > 0)
            {
                return tb.Rows[0]["ClassName"].ToString();
            }
            else
                return "";
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string del(string id)
        {
            if (!new Authorization("30350545").Modify)
            {
                return "0";
            }
            try
            {
                string sql = "";
                DataTable dt = new DataTable();

                // Counts charge items whose own class has "|id|" in its ancestor path, so items in
                // descendant classes also block the delete.
                sql = @"select Count(*) from Wygl_Charge_ChargeItem a 
 inner join Wygl_Charge_ChargeItem_Class b 
 on a.ParentClassID=b.ID where b.AncestorID like '%|" + SqlStr(id) + "|%'";
                DataSource.Query(sql, null, dt);
                if (dt == null || dt.Rows.Count == 0)
                    return "0";
                int n = int.Parse(dt.Rows[0][0].ToString());
                if (n > 0)
                {
                    return "0";
                }

                // Only the class row itself is deleted.
                sql = "delete from Wygl_Charge_ChargeItem_Class where ID='" + SqlStr(id) + "'";
                DataSource.Execute(sql, null);

                return "1";
            }
            catch
            {
                return "0";
            }
           

        }


        /// <summary>
        /// Appends the id of the row named by hid followed by "|", then recurses on that row's
        /// ParentClassID. It stops when a lookup finds no row, so the path comes out nearest
        /// ancestor first.
        /// </summary>
        public void GetAncestorID(string hid)
        {
            string SQL = "select id,ParentClassID from Wygl_Charge_ChargeItem_Class where ID='" + SqlStr(hid) + "'";
            DataTable tb = new DataTable();
            DataSource.Query(SQL, null, tb);
            if (tb != null && tb.Rows.Count > 0)
            {
                AncestorID = AncestorID + tb.Rows[0]["ID"].ToString() + "|";
                string H = tb.Rows[0]["ParentClassID"].ToString();
                GetAncestorID(H);
            }
            
        }

        //SQL字符串转义
        private static string SqlStr(string value)
        {
            // Doubles single quotes so the value can sit inside a quoted SQL literal. Null becomes
            // an empty string.
            return value == null ? "" : value.Replace("'", "''");
        }
    }
}
