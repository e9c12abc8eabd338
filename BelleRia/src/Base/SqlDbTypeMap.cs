/*
 * Converts between SqlDbType values and numeric type codes in both directions. A switch turns a
 * code into a SqlDbType, and a 26-entry array indexed by the enum's integer value turns a
 * SqlDbType back into a code.
 */
using System;
using System.Data;

namespace BelleRia.Base {

  public class SqlDbTypeMap {
    /// <summary>
    /// The entry order must follow SqlDbType's numeric order, because getSqlDbTypeOrder uses the
    /// enum value as the index.
    /// </summary>
    private static int[] map =  new int[] {127,173,104,175,
    61,106,62,34,56,60,239,99,
    231,59,36,58,52,122,35,189,
    48,165,167,98,108,231}; // 26 = map.length; sequence is same as SqlDbType
    
    public SqlDbTypeMap() {
    }
    
    /// <summary>
    /// Codes that are not listed, such as 0, fall back to Variant, the same result that 98 gives.
    /// </summary>
    public static SqlDbType getSqlDbType(int order) {
       switch (order) {
         case 127: 
          return SqlDbType.BigInt;
         case 173: 
          return SqlDbType.Binary;
         case 104: 
          return SqlDbType.Bit;
         case 175: 
          return SqlDbType.Char;
         case 61:
          return SqlDbType.DateTime;
         case 106:
          return SqlDbType.Decimal;
         case 62:
          return SqlDbType.Float;
         case 34:
          return SqlDbType.Image;
         case 56:
          return SqlDbType.Int;
         case 60:
          return SqlDbType.Money;
         case 239:
          return SqlDbType.NChar;
         case 99:
          return SqlDbType.NText;
         case 231:
          return SqlDbType.NVarChar;
         case 59:
          return SqlDbType.Real;
         case 58:
          return SqlDbType.SmallDateTime;
         case 52:
          return SqlDbType.SmallInt;
         case 122:
          return  SqlDbType.SmallMoney;
         case 35:
          return SqlDbType.Text;
         case 189:
          return SqlDbType.Timestamp;
         case 48:
          return SqlDbType.TinyInt;
         case 36:
          return SqlDbType.UniqueIdentifier;
         case 165:
          return SqlDbType.VarBinary;  
         case 167:
          return SqlDbType.VarChar;
         case 98:
          return SqlDbType.Variant;
       }

      return SqlDbType.Variant;
    }

    public static int getSqlDbTypeOrder(SqlDbType type) {
       // GetHashCode on an enum returns its underlying integer, so SqlDbType.BigInt (0) reads
       // map[0]. Enum values of 26 or above throw IndexOutOfRangeException.
       return map[type.GetHashCode()]; 
    }
  }
}
