/*
 * Reads material purchase-request data: the constructor points the inherited TableName at the
 * request header table, QueryDetail joins request detail lines to material master data under a
 * filter from the caller, and StringToHashTable parses delimiter-separated key/value text into a
 * Hashtable.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using BelleRia;
using BelleRia.Base;

namespace WyglClass.StoreHouse
{
    /// <summary>
    /// 物资申购单（SH_MaterialApplyBuyBill）
    /// </summary>
    public class ApplyBuyBill : NSDAOBase
    {
        public ApplyBuyBill()
        {
            base.TableName = "SH_MaterialApplyBuyBill";
        }

        /**
        * 函数名: QueryDetail
        * 功  能: 查询申购单明细（含物资名称、申购数量Mount、已采购数量CountInBuyBill）
        * 参  数: condition 以 and 开头的条件，明细表别名 a，物资表别名 b
        */
        public DataTable QueryDetail(string condition)
        {
            // WHERE 1=1 lets the appended condition always begin with AND. The LEFT JOIN keeps
            // detail lines whose MaterialID matches no material; those lines get null code, name,
            // spec and unit.
            string commandText = @"
              SELECT a.*,b.MaterialCode,b.MaterialName,b.Spec,b.Unit
                FROM SH_MaterialApplyBuyBillDetail a   with (nolock) 
                LEFT JOIN Sh_Material b  with (nolock)  ON a.MaterialID=b.ID 
               WHERE 1=1 ";
            // The condition is appended verbatim, so it must start with a space and "and" and may
            // refer to aliases a and b.
            commandText += condition;
            DataTable dt = new DataTable();
            DataSource.Query(commandText, null, dt);
            return dt;
        }

        /// <summary>
        /// 字符串转为HashTable：按 p_1 分段，每段按 p_2 分为键和值，need_decode 时值做 UrlDecode
        /// </summary>
        public Hashtable StringToHashTable(string condition_string, char p_1, char p_2, bool need_decode)
        {
            Hashtable table = new Hashtable();
            // Example: "a=1&b=x%20y" with '&', '=' and need_decode gives a→"1" and b→"x y". Every
            // segment must contain p_2, and a repeated key makes Hashtable.Add throw.
            string[] items = condition_string.Split(p_1);
            for (int i = 0; i < items.Length; i++)
            {
                string[] pair = items[i].Split(p_2);
                string key = pair[0];
                string value = pair[1];
                if (need_decode)
                    value = HttpUtility.UrlDecode(value);
                // A segment with an empty key, such as "=5", is dropped after decoding.
                if (key.Length == 0) continue;
                table.Add(key, value);
            }
            return table;
        }
    }
}
