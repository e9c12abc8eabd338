/*
 * Fills list controls from system parameter rows, any DataTable or a SQL query, and can also
 * render system parameters as raw checkbox or radio inputs. Each list path ends in Bind, which
 * clears the control's items, adds one item per row, then marks the items whose values appear in a
 * comma-separated selection; single-choice controls stop at the first match.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using BelleRia.Ado;
using BelleRia.Base;

namespace BelleRia
{
    /// <summary>
    /// 绑定下拉框、单选/复选列表：系统参数（System_ParamValue，显示 ParamValueName，值 ParamValue，按 OrderID 排序）、
    /// 数据表或 SQL 查询结果，并选中给定的值（多选列表可用逗号分隔多个值）
    /// </summary>
    public class BindData
    {
        /// <summary>
        /// 绑定的数据类别（参数类别编号所指的业务数据）
        /// </summary>
        public enum BindDataType
        {
            MemberType,
            RegisterType,
            JobTitle
        }

        public BindData()
        {
        }

        /// <summary>
        /// 用系统参数绑定控件
        /// </summary>
        /// <param name="ParamTypeID">参数类别编号</param>
        /// <param name="control">DropDownList / RadioButtonList / CheckBoxList / HtmlSelect</param>
        /// <param name="kind">绑定方式（页面传入的类别号）</param>
        public BindData(string ParamTypeID, object control, int kind)
            : this(ParamTypeID, control, kind, null)
        {
        }

        /// <summary>
        /// 用系统参数绑定控件，并选中 selectedValue
        /// </summary>
        public BindData(string ParamTypeID, object control, int kind, string selectedValue)
        {
            // The rows from queryParam give ParamValueName as item text and ParamValue as item
            // value.
            DataTable dt = new SystemParamValue().queryParam(PublicFuction.CNullToInt64(ParamTypeID));
            Bind(control, dt, "ParamValueName", "ParamValue", selectedValue);
        }

        /// <summary>
        /// 用系统参数绑定控件，并选中 selectedValue
        /// </summary>
        public BindData(string ParamTypeID, object control, BindDataType type, string selectedValue)
            : this(ParamTypeID, control, (int)type, selectedValue)
        {
        }

        /// <summary>
        /// 用数据表绑定控件，并选中 selectedValue
        /// </summary>
        public BindData(object control, DataTable dt, string textField, string valueField, string selectedValue)
        {
            Bind(control, dt, textField, valueField, selectedValue);
        }

        /// <summary>
        /// 用 SQL 查询结果绑定控件，首项为空
        /// </summary>
        public void BindDataForHtml(object control, string textField, string valueField, string sql)
        {
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            // A new row with no values set is put first, so the list opens with an empty choice.
            dt.Rows.InsertAt(dt.NewRow(), 0);
            Bind(control, dt, textField, valueField, null);
        }

        /// <summary>
        /// 在容器中输出系统参数的 HTML 选项（inputType 为 checkbox / radio），名称为 name，选中 selectedValue（逗号分隔）
        /// </summary>
        public void BindDataHtml(Control holder, string ParamTypeID, string selectedValue, string inputType, string name)
        {
            DataTable dt = new SystemParamValue().queryParam(PublicFuction.CNullToInt64(ParamTypeID));
            // Values are matched as exact strings after splitting on commas, so "1, 2" selects "1"
            // but not "2" because of the space.
            string[] selected = SplitValues(selectedValue);
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string value = PublicFuction.CNullToStr(dt.Rows[i]["ParamValue"]);
                string text = PublicFuction.CNullToStr(dt.Rows[i]["ParamValueName"]);
                // Ids name_0, name_1 and so on tie each label to its input.
                string id = name + "_" + i;
                sb.AppendFormat("<input type=\"{0}\" name=\"{1}\" id=\"{2}\" value=\"{3}\"{4} /><label for=\"{2}\">{5}</label>",
                    HttpUtility.HtmlAttributeEncode(inputType), HttpUtility.HtmlAttributeEncode(name), HttpUtility.HtmlAttributeEncode(id),
                    HttpUtility.HtmlAttributeEncode(value), Array.IndexOf(selected, value) >= 0 ? " checked=\"checked\"" : "",
                    HttpUtility.HtmlEncode(text));
            }
            // The markup is added next to whatever the holder already contains; calling again adds
            // a second set.
            holder.Controls.Add(new LiteralControl(sb.ToString()));
        }

        /// <summary>
        /// 绑定列表控件（ListControl）或 HtmlSelect
        /// </summary>
        public static void Bind(object control, DataTable dt, string textField, string valueField, string selectedValue)
        {
            ListItemCollection items;
            ListControl list = control as ListControl;
            HtmlSelect select = control as HtmlSelect;
            // ListControl covers DropDownList, RadioButtonList, CheckBoxList and ListBox; any
            // other object, or null, throws.
            if (list != null) items = list.Items;
            else if (select != null) items = select.Items;
            else throw new ArgumentException("不支持绑定的控件类型：" + (control == null ? "null" : control.GetType().Name));

            // Old items are removed first, so rebinding replaces rather than appends.
            items.Clear();
            if (dt != null)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // Indexing a DataRow by a column name it lacks throws, so textField and
                    // valueField must name columns of dt.
                    items.Add(new ListItem(PublicFuction.CNullToStr(dr[textField]), PublicFuction.CNullToStr(dr[valueField])));
                }
            }

            string[] selected = SplitValues(selectedValue);
            if (selected.Length == 0) return;
            // Any ListBox counts as multiple, whatever its SelectionMode.
            bool multiple = control is CheckBoxList || control is ListBox || (select != null && select.Multiple);
            foreach (ListItem item in items)
            {
                // Example: selection "2,3" over values 1, 2, 3: a DropDownList stops at 2, while a
                // CheckBoxList checks both 2 and 3.
                item.Selected = Array.IndexOf(selected, item.Value) >= 0;
                if (item.Selected && !multiple)
                {
                    if (list != null) list.SelectedValue = item.Value;
                    else select.Value = item.Value;
                    break;
                }
            }
        }

        private static string[] SplitValues(string value)
        {
            if (string.IsNullOrEmpty(value)) return new string[0];
            // "1,,2" gives 1 and 2; empty entries are dropped.
            return value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        }
    }
}
