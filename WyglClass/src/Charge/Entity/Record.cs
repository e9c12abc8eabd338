/*
 * Holds five strings with public get/set properties and no logic: code, message, type, summary and
 * return data, each null until a caller sets it.
 */
using System;

namespace WyglClass.Charge.Entity
{
    public class Record
    {
        private string code;
        private string message;
        private string type;//操作类型
        private string summary;//描述
        private string returnData;

        public string Code { get => code; set => code = value; }
        public string Message { get => message; set => message = value; }
        public string Type { get => type; set => type = value; }
        public string Summary { get => summary; set => summary = value; }
        public string ReturnData { get => returnData; set => returnData = value; }
    }
}
