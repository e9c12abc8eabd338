/*
 * Data holders for a service reply: a status trio of issuccess, errinfo and resultTs plus data.
 * The first class holds data as a list and the second as a single object, with each item being a
 * BrasaVioVouchData.
 */
using System.Collections.Generic;

namespace WyglClass.Charge
{
   public class BrasaVioVoucherReturnData
    {
       public List<BrasaVioVouchData> data { get; set; }
       public string errinfo { get; set; }
       public string issuccess { get; set; }
       public string resultTs { get; set; }
   }

   /// <summary>
   /// Same shape as BrasaVioVoucherReturnData, but data holds a single object instead of a list.
   /// </summary>
   public class BrasaVioVoucherReturnData2
   {
       public BrasaVioVouchData data { get; set; }
       public string errinfo { get; set; }
       public string issuccess { get; set; }
       public string resultTs { get; set; }
   }
   /// <summary>
   /// Every field is a string, including year, period and status.
   /// </summary>
   public class BrasaVioVouchData
   {
       public string no { get; set; }
       public string period { get; set; }
       public string status { get; set; }
       public string year { get; set; }
       public string code { get; set; }
       public string name { get; set; }
       public string pk_dept { get; set; }
       public string pk_fatherorg { get; set; }
   }
}
