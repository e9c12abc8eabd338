/*
 * Wraps an item-list response: a status, an error code and message, and a list of Assets records.
 * Each is a plain property over a private field with no checks.
 */
using System.Collections.Generic;

namespace WyglClass.Equip
{
    //物品列表
    public class GXEquipAssetsList
    {
        private int var_status;//<summary>
        ///状态
        ///</summary>
        public int status
        {
            get
            {
                return this.var_status;
            }
            set
            {
                this.var_status = value;
            }
        }

        private int var_code;//<summary>
        ///错误代码
        ///</summary>
        public int code
        {
            get
            {
                return this.var_code;
            }
            set
            {
                this.var_code = value;
            }
        }

        private string var_errMsg;//<summary>
        ///错误信息
        ///</summary>
        public string errMsg
        {
            get
            {
                return this.var_errMsg;
            }
            set
            {
                this.var_errMsg = value;
            }
        }

        /// <summary>
        /// The list is never created here, so Assets stays null until a caller assigns one. status
        /// and code start at 0.
        /// </summary>
        private List<Assets> var_Assets;//<summary>
        ///返回的物品数据
        ///</summary>
        public List<Assets> Assets
        {
            get
            {
                return this.var_Assets;
            }
            set
            {
                this.var_Assets = value;
            }
        }
    }
}
