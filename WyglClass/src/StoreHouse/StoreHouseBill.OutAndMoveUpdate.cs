/*
 * Edits stored out-bills and move (transfer) bills in the storehouse tables. updateDrawOut and
 * updateMove first check month closing and other blocking conditions and return negative codes if
 * any applies. They then read the current rows and build one T-SQL batch, wrapped in BEGIN/COMMIT
 * TRANSACTION, that updates the header, deletes the old detail rows, subtracts their FreezeAmount,
 * inserts the new details and adds the new frozen amounts. The UpdateOutBill overloads send the
 * details to the SH_InBillUpdate procedure instead. When system parameter 30502010 is "0", they
 * un-check the bill before the call and check it again afterward. ToSqlNumber decides how each
 * value is placed in the SQL text.
 */
#region 类功能实现 -- 业务单据操作类(可引用属性)

using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Globalization;
using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;

namespace WyglClass.StoreHouse
{
    /// <summary>
    /// 仓库业务单据
    /// </summary>
    public partial class StoreHouseBill : BusinessBase
    {

        #region //SQL 值处理

        /// <summary>
        /// 数值原样输出，其他值按字符串常量输出
        /// </summary>
        private static string ToSqlNumber( string Value )
        {
            // A value is written as-is when it parses as a decimal with Float style in the
            // invariant culture, or when its trimmed upper-case form is NULL. Examples: "12.5"
            // stays 12.5, "1e3" stays 1e3, " null " stays " null ". "1,000" is not accepted by
            // Float style, so it is quoted.
            decimal Number;
            if( Value != null && ( decimal.TryParse( Value, NumberStyles.Float, CultureInfo.InvariantCulture, out Number ) || Value.Trim().ToUpper() == "NULL" ) )
            {
                return Value;
            }
            // Anything else becomes a quoted text literal after EscapeSqlText. For example, abc
            // becomes 'abc'.
            return "'" + EscapeSqlText( Value ) + "'";
        }

        #endregion

        #region //修改出库单

        /// <summary>
        /// 修改出库单（红字）
        /// </summary>
        /// <returns></returns>
        public int updateDrawOut( string ID,
                                  string BillNo,
                                  string InOutOpDate,
                                  string Flag,
                                  string StoreHouseID,
                                  string IsRed,
                                  string InOutUserID,
                                  string DrawUserID,
                                  string DrawDepartmentID,
                                  string UpdateUserID,
                                  string UpdateDate,
                                  string Remark,
                                  string[] BillDetails,
                                  string Usage,
                                  string ManuBillNo)
        {

            // Returns -1 when the month of InOutOpDate is already closed for the storehouse. The
            // third argument is the storehouse slot that updateMove fills with the move-in
            // storehouse; here "0" is passed.
            if( MonthClosing.IsThisMonthClosing( InOutOpDate, StoreHouseID, "0" ) )
            {
                return -1;
            }
            // Returns -2 when the previous month is not closed. No SQL has been built or run
            // before either early return.
            if( !MonthClosing.IsLastMonthClosing( InOutOpDate, StoreHouseID, "0" ) )
            {
                return -2;
            }

            // Header update, which runs first in the batch. Text columns are quoted through
            // EscapeSqlText; IDs and flags go through ToSqlNumber. DrawDepartmentID is quoted here
            // as text.
            string S = "UPDATE SH_StoreHouseBill SET BillNo='" + EscapeSqlText( BillNo ) + "',StoreHouseID=" + ToSqlNumber( StoreHouseID ) +
               ",InOutOpdate='" + EscapeSqlText( InOutOpDate ) + "',BusinessFlag='" + EscapeSqlText( Flag ) + "',InOutUserID=" + ToSqlNumber( InOutUserID ) +
               ",DrawUserID=" + ToSqlNumber( DrawUserID ) + ",DrawDepartmentID='" + EscapeSqlText( DrawDepartmentID ) + "',IsRed=" + ToSqlNumber( IsRed ) +
               ",UpdateUserID=" + ToSqlNumber( UpdateUserID ) + ",UpdateDate='" + EscapeSqlText( UpdateDate ) + "',Remark='" + EscapeSqlText( Remark ) + "',MaterialUsage='" + EscapeSqlText( Usage ) + "',ManuBillNo='" + EscapeSqlText( ManuBillNo ) + "' WHERE ID=" + ToSqlNumber( ID ) + " \r\n";

            // The variables are declared once at the top of the batch because every detail
            // statement appended below reuses them.
            string D = "declare @MaterialID bigint \r\ndeclare @BillID bigint \r\ndeclare @count int \r\n";
            // Only appended to the batch text here. The delete runs when the batch executes, after
            // the old details have already been read below.
            D += " DELETE FROM Sh_StoreHouseBillDetail WHERE StoreHouseBillID=" + ToSqlNumber( ID );

            // The old storehouse and red flag default to "0" unless exactly one header row is
            // found. They drive the reversal of the old frozen amounts, not the new values passed
            // in.
            string SH = "0";
            string IR = "0";
            string SQL = "SELECT * FROM Sh_StoreHouseBill   with (nolock) WHERE ID=" + ToSqlNumber( ID );
            DataTable DT = new DataTable();
            DataSource.Query( SQL, null, DT );
            if( DT.Rows.Count == 1 )
            {
                SH = DT.Rows[0]["StoreHouseID"].ToString();
                IR = DT.Rows[0]["IsRed"].ToString();
            }
            // Reads the pre-edit details now, while they still exist, so their amounts can be
            // subtracted from FreezeAmount in the same batch that deletes them.
            SQL = "SELECT * FROM Sh_StoreHouseBillDetail   with (nolock) WHERE StoreHouseBillID=" + ToSqlNumber( ID );
            DT = new DataTable();
            DataSource.Query( SQL, null, DT );
            int I = 0;
            for( ; I <= DT.Rows.Count - 1; I++ )
            {
                // Only a bill that was not red before the edit froze stock, so only then is each
                // old row's Amount subtracted. The match is on MaterialID, the old storehouse and
                // BatchNo. Amount and MaterialID are inserted as raw text from the DataRow.
                if( IR != "1" )
                {
                    D += " UPDATE SH_MaterialBalance SET FreezeAmount=FreezeAmount-" + DT.Rows[I]["Amount"].ToString() + " WHERE MaterialID=" + DT.Rows[I]["MaterialID"].ToString() + " AND StoreHouseID=" + SH + " AND BatchNo='" + EscapeSqlText( DT.Rows[I]["BatchNo"].ToString() ) + "' ";
                }
            }

            // With a null BillDetails the batch still updates the header and removes the old
            // details, so the bill ends with no lines.
            if( BillDetails != null )
            {
                int SID = 0;
                foreach( string OneDetail in BillDetails )
                {
                    SID++;
                    // Each detail is an '&'-separated string read from index 1 to 9. The fields
                    // are material code, batch, price, amount, balance, remark, source detail id,
                    // cost check item id and draw user. For example, "x&M01&B1&2.5&4&10&n&0&0&7"
                    // gives code M01 and Amount 4. Fewer than ten fields throws before anything is
                    // executed.
                    string DID = OneDetail.Split( '&' )[1];
                    string BatchNO = OneDetail.Split( '&' )[2];
                    string Price = OneDetail.Split( '&' )[3];
                    string Amount = OneDetail.Split( '&' )[4];
                    string Balance = OneDetail.Split( '&' )[5];
                    string DetailRemark = OneDetail.Split( '&' )[6];
                    string fromDetailId = OneDetail.Split( '&' )[7];
                    string CostcheckitemId = OneDetail.Split( '&' )[8];
                    string DetailDrawUserID = OneDetail.Split( '&' )[9];

                    // @BillID is looked up by BillNo, which works because the header update
                    // setting the new BillNo runs earlier in the batch. If no material matches,
                    // the SELECT assignment leaves @MaterialID with its earlier value. SID numbers
                    // OrderID 1, 2, … in array order.
                    D += " SELECT @MaterialID=ID FROM Sh_Material WHERE MaterialCode='" + EscapeSqlText( DID ) + "' " +
                     " SELECT @BillID=ID FROM SH_StoreHouseBill where BillNo='" + EscapeSqlText( BillNo ) + "' " +
                     " INSERT INTO Sh_StoreHouseBillDetail(StoreHouseBillID,OrderID,MaterialID,BatchNo,Price,Amount,Balance,UpdateUserID,Remark,CostCheckItemID,DrawUserID,FromDetialID)" +
                     "Values(@BillID," + SID + ",@MaterialID,'" + EscapeSqlText( BatchNO ) + "'," + ToSqlNumber( Price ) + "," + ToSqlNumber( Amount ) + "," + ToSqlNumber( Balance ) + "," + ToSqlNumber( UpdateUserID ) + ",'" + EscapeSqlText( DetailRemark ) + "'," + ToSqlNumber( fromDetailId ) + "," + ToSqlNumber( CostcheckitemId ) + "," + ToSqlNumber( DetailDrawUserID ) + ") ";

                    // The freeze for new lines uses the new IsRed and StoreHouseID parameters. The
                    // reversal above used the stored ones, so moving a bill to another storehouse
                    // unfreezes at the old one and freezes at the new one.
                    if( IsRed != "1" )
                    {
                        D += "UPDATE SH_MaterialBalance SET FreezeAmount=FreezeAmount+" + ToSqlNumber( Amount ) + " WHERE MaterialID=@MaterialID AND StoreHouseID=" + ToSqlNumber( StoreHouseID ) + " AND BatchNo='" + EscapeSqlText( BatchNO ) + "' \r\n";
                    }
                }
            }
            S += D;
            // Header statement first, then detail work, all in one transaction. The method returns
            // the code of that single Execute call.
            S = "BEGIN TRANSACTION \r\n" + S + " \r\nCOMMIT TRANSACTION";
            ReturnCode RC = DataSource.Execute( S, null );
            return RC.Code;

        }


        /// <summary>
        /// 修改出库单(有审核图)
        /// </summary>
        /// <returns></returns>
        public int UpdateOutBill( string ID,
                                  string InOutOpDate,
                                  string Flag,
                                  string StoreHouseID,
                                  string InOutUserID,
                                  string DrawUserID,
                                  string DrawDepartmentID,
                                  string UpdateUserID,
                                  string UpdateDate,
                                  string Remark,
                                  string[] BillDetails,
                                  string Usage,
                                  string ManuBillNo )
        {
            // Parameter 30502010 defaults to "1". Only the value "0" turns on the closing checks,
            // the un-check before the update and the re-check after it.
            string SysDrawCheck = new SystemParamValue().getParamValue( "30502010", "1" );
            if( SysDrawCheck == "0" )
            {
                if( MonthClosing.IsThisMonthClosing( InOutOpDate, StoreHouseID, "0" ) )
                {
                    return -1;
                }
                if( !MonthClosing.IsLastMonthClosing( InOutOpDate, StoreHouseID, "0" ) )
                {
                    return -2;
                }
                DataTable dt = new DataTable();
                // Returns -3 when any detail of this bill has RedBackFlag above zero.
                DataSource.Query( "select 1 from SH_StoreHouseBillDetail   with (nolock) where StoreHouseBillID=" + ToSqlNumber( ID ) + " and RedBackFlag>0", null, dt );
                if( dt.Rows.Count > 0 )
                {
                    return -3;
                }

                // The bill must be un-checked before the procedure can update it. Any negative
                // code from OutBillUnCheck is returned unchanged and nothing is updated.
                int ResultUnCheck = new StoreHouseBill().OutBillUnCheck( ID, SystemUsers.UserID.ToString() );
                // 反审核操作失败

                if( ResultUnCheck < 0 )
                    return ResultUnCheck;
            }
            // Each detail becomes one row of a SELECT … UNION ALL text. Single quotes are doubled
            // and each '&' becomes "','", which turns every field into its own quoted literal, and
            // the position i is added as a last column. Example: ["a&b","c&d"] gives select
            // 'a','b','1' union all select 'c','d','2'. BillDetails must not be null here.
            string DetailXml = "";
            int i = 1;
            foreach( string OneDetail in BillDetails )
            {
                if( i == 1 )
                {
                    DetailXml += "select '" + OneDetail.Replace( "'", "''" ).Replace( "&", "','" ) + "'" + ",'" + i + "'";
                }
                else
                {
                    DetailXml += " union all select '" + OneDetail.Replace( "'", "''" ).Replace( "&", "','" ) + "'" + ",'" + i + "'";
                }
                i++;
            }
            // Values are passed as typed parameters to SH_InBillUpdate, and the row text above
            // goes in @BillDetails.
            ParameterList P = new ParameterList();
            P.addParameter( "@OutBillID", SqlDbType.BigInt, 8, ID );
            P.addParameter( "@StoreHouseID", SqlDbType.BigInt, 8, StoreHouseID );
            P.addParameter( "@InOutOpDate", SqlDbType.DateTime, 8, InOutOpDate );
            P.addParameter( "@BusinessFlag", SqlDbType.VarChar, 50, Flag );
            P.addParameter( "@InOutUserID", SqlDbType.BigInt, 8, InOutUserID );
            P.addParameter( "@DrawUserID", SqlDbType.BigInt, 8, DrawUserID );
            P.addParameter( "@DrawDepartmentID", SqlDbType.BigInt, 8, DrawDepartmentID );
            P.addParameter( "@UpdateUserID", SqlDbType.BigInt, 8, UpdateUserID );
            P.addParameter( "@Remark", SqlDbType.VarChar, 500, Remark );
            P.addParameter( "@MaterialUsage", SqlDbType.BigInt, 8, Usage );
            P.addParameter( "@ManuBillNo", SqlDbType.VarChar, 50, ManuBillNo );
            P.addParameter( "@BillDetails", SqlDbType.Text, 999999, DetailXml );
            ReturnCode RC = DataSource.RunProc( "SH_InBillUpdate", P );

            // After the procedure, the bill is checked again under the same setting. The value
            // returned is the procedure's code.
            if( SysDrawCheck == "0" )
            {
                // 自动审核
                int ResultCheck = new StoreHouseBill().OutBillCheck( ID, SystemUsers.UserID.ToString(), SystemUsers.UserID.ToString() );
            }

            return RC.Code;

        }


        /// <summary>
        /// 修改出库单(有审核图)
        /// </summary>
        /// <returns></returns>
        public int UpdateOutBill( string ID,
                                  string InOutOpDate,
                                  string Flag,
                                  string StoreHouseID,
                                  string InOutUserID,
                                  string DrawUserID,
                                  string DrawDepartmentID,
                                  string UpdateUserID,
                                  string UpdateDate,
                                  string Remark,
                                  string[] BillDetails,
                                  string Usage,
                                  string ManuBillNo,
                                  string DrawUName,
                                  string ShareDeptID )
        {
            // Forwards with empty cost department and apply-buy bill number.
            return UpdateOutBill( ID, InOutOpDate, Flag, StoreHouseID, InOutUserID, DrawUserID, DrawDepartmentID, UpdateUserID, UpdateDate, Remark, BillDetails, Usage, ManuBillNo, DrawUName, ShareDeptID, "", "" );

        }

        /// <summary>
        /// 修改出库单(有审核图)
        /// </summary>
        /// <param name="CostDeparmetID">成本部门</param>
        /// <param name="ApplyBuyBillNo">申请单号</param>
        /// <returns></returns>
        public int UpdateOutBill( string ID, string InOutOpDate, string Flag, string StoreHouseID, string InOutUserID, string DrawUserID, string DrawDepartmentID, string UpdateUserID, string UpdateDate, string Remark, string[] BillDetails, string Usage, string ManuBillNo, string DrawUName, string ShareDeptID, string CostDeparmetID, string ApplyBuyBillNo )
        {
            string Summary = String.Empty;
            // Delegates to the overload with the out Summary and drops the message.
            return UpdateOutBill( ID, InOutOpDate, Flag, StoreHouseID, InOutUserID, DrawUserID, DrawDepartmentID, UpdateUserID, UpdateDate, Remark, BillDetails, Usage, ManuBillNo, DrawUName, ShareDeptID, CostDeparmetID, ApplyBuyBillNo, out Summary );
        }

        /// <summary>
        /// 修改出库单(有审核图) OUT参数Summary
        /// </summary>
        /// <param name="CostDeparmetID">成本部门</param>
        /// <param name="ApplyBuyBillNo">申请单号</param>
        /// <returns></returns>
        public int UpdateOutBill( string ID, string InOutOpDate, string Flag, string StoreHouseID, string InOutUserID, string DrawUserID, string DrawDepartmentID, string UpdateUserID, string UpdateDate, string Remark, string[] BillDetails, string Usage, string ManuBillNo, string DrawUName, string ShareDeptID, string CostDeparmetID, string ApplyBuyBillNo, out string Summary )
        {
            // Summary is assigned first because an out parameter must be set on every return path.
            // When un-checking fails, it stays empty.
            Summary = String.Empty;
            string SysDrawCheck = new SystemParamValue().getParamValue( "30502010", "1" );

            if( SysDrawCheck == "0" )
            {
                if( MonthClosing.IsThisMonthClosing( InOutOpDate, StoreHouseID, "0" ) )
                {
                    Summary = "本月已经结账,不能操作";
                    return -1;
                }
                if( !MonthClosing.IsLastMonthClosing( InOutOpDate, StoreHouseID, "0" ) )
                {
                    Summary = "上月没有结账,不能操作";
                    return -2;
                }
                DataTable dt = new DataTable();
                // Same red-back test as the 13-argument overload. Here it also sets a message for
                // -3.
                DataSource.Query( "select 1 from SH_StoreHouseBillDetail  with (nolock) where StoreHouseBillID=" + ToSqlNumber( ID ) + " and RedBackFlag>0", null, dt );
                if( dt.Rows.Count > 0 )
                {
                    Summary = "该出库单存在红字出库，不能修改";
                    return -3;
                }

                int ResultUnCheck = new StoreHouseBill().OutBillUnCheck( ID, SystemUsers.UserID.ToString() );

                // 反审核操作失败
                if( ResultUnCheck < 0 )
                    return ResultUnCheck;
            }

            string DetailXml = "";
            int i = 1;
            foreach( string OneDetail in BillDetails )
            {
                if( i == 1 )
                {
                    DetailXml += "select '" + OneDetail.Replace( "'", "''" ).Replace( "&", "','" ) + "'" + ",'" + i + "'";
                }
                else
                {
                    DetailXml += " union all select '" + OneDetail.Replace( "'", "''" ).Replace( "&", "','" ) + "'" + ",'" + i + "'";
                }
                i++;
            }

            ParameterList P = new ParameterList();
            P.addParameter( "@OutBillID", SqlDbType.BigInt, 8, ID );
            P.addParameter( "@StoreHouseID", SqlDbType.BigInt, 8, StoreHouseID );
            P.addParameter( "@InOutOpDate", SqlDbType.DateTime, 8, InOutOpDate );
            P.addParameter( "@BusinessFlag", SqlDbType.VarChar, 50, Flag );
            P.addParameter( "@InOutUserID", SqlDbType.BigInt, 8, InOutUserID );
            // Only DrawUserID is converted with CNullToInt64 before binding. The other IDs are
            // passed as the original strings.
            P.addParameter( "@DrawUserID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64( DrawUserID ) );
            P.addParameter( "@DrawDepartmentID", SqlDbType.BigInt, 8, DrawDepartmentID );
            P.addParameter( "@UpdateUserID", SqlDbType.BigInt, 8, UpdateUserID );
            P.addParameter( "@Remark", SqlDbType.VarChar, 500, Remark );
            P.addParameter( "@MaterialUsage", SqlDbType.BigInt, 8, Usage );
            P.addParameter( "@ManuBillNo", SqlDbType.VarChar, 50, ManuBillNo );
            P.addParameter( "@BillDetails", SqlDbType.Text, 999999, DetailXml );
            P.addParameter( "@DrawUName", SqlDbType.VarChar, 50, DrawUName );
            P.addParameter( "@ShareDeptID", SqlDbType.VarChar, 30, ShareDeptID );
            P.addParameter( "@CostDeparmetID", SqlDbType.VarChar, 100, CostDeparmetID );
            P.addParameter( "@ApplyBuyBillNo", SqlDbType.VarChar, 100, ApplyBuyBillNo );
            ReturnCode RC = DataSource.RunProc( "SH_InBillUpdate", P );

            if( SysDrawCheck == "0" )
            {
                // 自动审核
                int ResultCheck = new StoreHouseBill().OutBillCheck( ID, SystemUsers.UserID.ToString(), SystemUsers.UserID.ToString() );
            }

            // On the normal path, both the message and the code come from the procedure's
            // ReturnCode.
            Summary = RC.Summary;
            return RC.Code;

        }

        #endregion

        #region //物料调拨操作

        /// <summary>
        /// 判断此调拨出库单据是不是有根据调拨入库产生的(有返回为True) 
        /// </summary>
        /// <param name="MoveBillId"></param>
        /// <returns></returns>
        private bool IsOutFromMoveBill( string MoveBillId )
        {
            // Each comma-separated ID is passed through ToSqlNumber before being joined into the
            // IN list. "12,13" stays 12,13 and "12,a" becomes 12,'a'.
            string BillIds = MoveBillId == null ? "" : string.Join( ",", Array.ConvertAll<string, string>( MoveBillId.Split( ',' ), ToSqlNumber ) );
            // Counts detail rows whose FromDetialID points at any detail of the given bills, or of
            // bills whose RefID is one of them. In other words, it counts lines that were created
            // from this move pair.
            string strSql = @"select count(*) from SH_StoreHouseBillDetail   with (nolock) 
  where FromDetialID in( 
          select a.ID from  SH_StoreHouseBillDetail a   with (nolock) join SH_StoreHouseBill b   with (nolock) on a.StoreHouseBillID=b.ID 
           where b.ID in(" + BillIds + ") or b.RefID in (" + BillIds + @") 
) 
";
            DataTable dt = new DataTable();
            DataSource.Query( strSql, null, dt );
            // A count above zero means true.
            return BelleRia.Base.PublicFuction.CNullToInt( dt.Rows[0][0] ) > 0;
        }


        /// <summary>
        /// 修改调拨单
        /// </summary>
        /// <returns></returns>
        public int updateMove( string ID,
                               string BillNo,
                               string InOutOpDate,
                               string MoveOutStoreHouseID,
                               string MoveInStoreHouseID,
                               string InOutUserID,
                               string UpdateUserID,
                               string UpdateDate,
                               string Remark,
                               string[] BillDetails )
        {

            // Both the move-out and the move-in storehouse are checked for closing. The codes are
            // the same as for out-bills: -1 and -2.
            if( MonthClosing.IsThisMonthClosing( InOutOpDate, MoveOutStoreHouseID, MoveInStoreHouseID ) )
            {
                return -1;
            }
            if( !MonthClosing.IsLastMonthClosing( InOutOpDate, MoveOutStoreHouseID, MoveInStoreHouseID ) )
            {
                return -2;
            }

            // Returns -3 when other lines were derived from this move bill. Returns -5 when
            // IsExistsBackFlush reports true. Returns -4 below when the bill is already checked.
            if( IsOutFromMoveBill( ID ) )
            {
                return -3;
            }

            if( IsExistsBackFlush( ID ) )
            {
                return -5;
            }

            DataTable dtCheck = Query( " and A.ID='" + EscapeSqlText( ID ) + @"' " );

            if( dtCheck.Rows.Count > 0 && dtCheck.Rows[0]["IsCheck"].ToString() == "1" )
            {
                return -4;
            }



            // SH and IR hold the stored StoreHouseID and InStoreHouseID, and Flag holds the
            // business flag. These pre-edit values pick which statements are built and which
            // storehouse the old freeze is removed from.
            string SH = "0";
            string IR = "0";
            string Flag = "";
            string SQL = "SELECT * FROM Sh_StoreHouseBill WHERE ID=" + ToSqlNumber( ID );
            DataTable DT = new DataTable();
            DataSource.Query( SQL, null, DT );
            if( DT.Rows.Count == 1 )
            {
                SH = DT.Rows[0]["StoreHouseID"].ToString();
                IR = DT.Rows[0]["InStoreHouseID"].ToString();
                Flag = DT.Rows[0]["BusinessFlag"].ToString();
            }

            string S = "";
            string D = "";
            // A move is stored as two bills linked through RefID. For a 9008 bill, StoreHouseID is
            // the out storehouse and InStoreHouseID the in storehouse; its partner, found into
            // @ID2, gets them swapped. A 9009 bill is the mirror image. Both branches keep the
            // pair consistent, and only this bill's BillNo is changed.
            if( Flag == "9008" )
            {
                S = "UPDATE SH_StoreHouseBill SET BillNo='" + EscapeSqlText( BillNo ) + "',StoreHouseID=" + ToSqlNumber( MoveOutStoreHouseID ) + ",InStoreHouseID=" + ToSqlNumber( MoveInStoreHouseID ) +
                    ",InOutOpdate='" + EscapeSqlText( InOutOpDate ) + "',InOutUserID=" + ToSqlNumber( InOutUserID ) +
                    ",UpdateUserID=" + ToSqlNumber( UpdateUserID ) + ",UpdateDate='" + EscapeSqlText( UpdateDate ) + "',Remark='" + EscapeSqlText( Remark ) + "' WHERE ID=" + ToSqlNumber( ID ) + " \r\n";
                D = " declare @ID2 bigint \r\n";
                D += " SELECT  @ID2=RefID FROM SH_StoreHouseBill WHERE ID=" + ToSqlNumber( ID ) + " \r\n";
                D += " UPDATE SH_StoreHouseBill SET StoreHouseID=" + ToSqlNumber( MoveInStoreHouseID ) + ",InStoreHouseID=" + ToSqlNumber( MoveOutStoreHouseID ) +
                    ",InOutOpdate='" + EscapeSqlText( InOutOpDate ) + "',InOutUserID=" + ToSqlNumber( InOutUserID ) +
                    ",UpdateUserID=" + ToSqlNumber( UpdateUserID ) + ",UpdateDate='" + EscapeSqlText( UpdateDate ) + "',Remark='" + EscapeSqlText( Remark ) + "' WHERE ID=@ID2 \r\n";
            }
            else if( Flag == "9009" )
            {
                S = "UPDATE SH_StoreHouseBill SET BillNo='" + EscapeSqlText( BillNo ) + "',StoreHouseID=" + ToSqlNumber( MoveInStoreHouseID ) + ",InStoreHouseID=" + ToSqlNumber( MoveOutStoreHouseID ) +
                   ",InOutOpdate='" + EscapeSqlText( InOutOpDate ) + "',InOutUserID=" + ToSqlNumber( InOutUserID ) +
                   ",UpdateUserID=" + ToSqlNumber( UpdateUserID ) + ",UpdateDate='" + EscapeSqlText( UpdateDate ) + "',Remark='" + EscapeSqlText( Remark ) + "' WHERE ID=" + ToSqlNumber( ID ) + " \r\n";
                D = " declare @ID2 bigint \r\n";
                D += " SELECT  @ID2=RefID FROM SH_StoreHouseBill WHERE ID=" + ToSqlNumber( ID ) + " \r\n";
                D += " UPDATE SH_StoreHouseBill SET StoreHouseID=" + ToSqlNumber( MoveOutStoreHouseID ) + ",InStoreHouseID=" + ToSqlNumber( MoveInStoreHouseID ) +
                    ",InOutOpdate='" + EscapeSqlText( InOutOpDate ) + "',InOutUserID=" + ToSqlNumber( InOutUserID ) +
                    ",UpdateUserID=" + ToSqlNumber( UpdateUserID ) + ",UpdateDate='" + EscapeSqlText( UpdateDate ) + "',Remark='" + EscapeSqlText( Remark ) + "' WHERE ID=@ID2 \r\n";
            }

            // Declared after @ID2 and before the deletes, which remove the details of both bills
            // in the pair.
            D += "declare @MaterialID bigint \r\ndeclare @BillID bigint \r\ndeclare @count int \r\ndeclare @leftBalance money \r\n";
            D += " DELETE FROM Sh_StoreHouseBillDetail WHERE StoreHouseBillID=" + ToSqlNumber( ID );
            D += " DELETE FROM Sh_StoreHouseBillDetail WHERE StoreHouseBillID=@ID2 ";

            // Only this bill's old lines are read. For 9008 the out storehouse is SH, and for 9009
            // it is IR, so the frozen amount is always removed from the out side. The parentheses
            // keep a negative amount correct: -3 becomes FreezeAmount-(-3).
            SQL = "SELECT * FROM Sh_StoreHouseBillDetail   with (nolock) WHERE StoreHouseBillID=" + ToSqlNumber( ID );
            DT = new DataTable();
            DataSource.Query( SQL, null, DT );
            int I = 0;
            for( ; I <= DT.Rows.Count - 1; I++ )
            {
                string BatchNo = EscapeSqlText( DT.Rows[I]["BatchNo"].ToString() );
                if( Flag == "9008" )
                {
                    D += " UPDATE SH_MaterialBalance SET FreezeAmount=FreezeAmount-(" + DT.Rows[I]["Amount"].ToString() + ") WHERE MaterialID=" + DT.Rows[I]["MaterialID"].ToString() + " AND StoreHouseID=" + SH + " AND BatchNo='" + BatchNo + "'";
                }
                else if( Flag == "9009" )
                {
                    D += " UPDATE SH_MaterialBalance SET FreezeAmount=FreezeAmount-(" + DT.Rows[I]["Amount"].ToString() + ") WHERE MaterialID=" + DT.Rows[I]["MaterialID"].ToString() + " AND StoreHouseID=" + IR + " AND BatchNo='" + BatchNo + "'";
                }
            }

            if( BillDetails != null )
            {
                int SID = 0;
                foreach( string OneDetail in BillDetails )
                {
                    SID++;
                    // Same '&' layout as in updateDrawOut, but only fields 1 to 7 are read.
                    string DID = OneDetail.Split( '&' )[1];
                    string BatchNO = OneDetail.Split( '&' )[2];
                    string Price = OneDetail.Split( '&' )[3];
                    string Amount = OneDetail.Split( '&' )[4];
                    string Balance = OneDetail.Split( '&' )[5];
                    string DetailRemark = OneDetail.Split( '&' )[6];
                    string fromDetailId = OneDetail.Split( '&' )[7];
                    D += " SELECT @MaterialID=ID FROM Sh_Material   with (nolock) WHERE MaterialCode='" + EscapeSqlText( DID ) + "'";
                    // Freezes the amount at the new out storehouse. An existing balance row gets
                    // FreezeAmount increased and UpdateDate set to DateTime.Now in the server's
                    // culture format. Otherwise a balance row is inserted with Amount and Balance
                    // 0. decimal.Parse uses the current culture and throws on a non-numeric Amount
                    // before the batch runs.
                    D += " SELECT @count=COUNT(*) FROM SH_MaterialBalance WHERE MaterialID=@MaterialID AND StoreHouseID=" + ToSqlNumber( MoveOutStoreHouseID ) + " AND BatchNo='" + EscapeSqlText( BatchNO ) + "' " +
                        " IF @count>0 UPDATE SH_MaterialBalance SET FreezeAmount=FreezeAmount+(" + ToSqlNumber( Amount ) + ") ,UpdateUserID=" + ToSqlNumber( UpdateUserID ) +
                        ",UpdateDate='" + DateTime.Now.ToString() + "' WHERE MaterialID=@MaterialID AND StoreHouseID=" + ToSqlNumber( MoveOutStoreHouseID ) + " AND BatchNo='" + EscapeSqlText( BatchNO ) +
                        "' ELSE " +
                        "INSERT INTO SH_MaterialBalance(MaterialID,BatchNo,StoreHouseID,Amount,Price,Balance,UpdateUserID,FreezeAmount) " +
                        " VALUES(@MaterialID,'" + EscapeSqlText( BatchNO ) + "'," + ToSqlNumber( MoveOutStoreHouseID ) + ",0," + ToSqlNumber( Price ) + ",0," + ToSqlNumber( UpdateUserID ) + "," + decimal.Parse( Amount ) + ") \r\n";

                    // The same line is inserted into this bill and its partner with the same
                    // OrderID. fromDetialId is then reset to 0 on whichever bill of the pair is
                    // flagged 9009, so only the 9008 side keeps the source link.
                    D += @"     INSERT INTO Sh_StoreHouseBillDetail(StoreHouseBillID,OrderID,MaterialID,BatchNo,Price,Amount,Balance,UpdateUserID,Remark,fromDetialId) 
     Values(" + ToSqlNumber( ID ) + "," + SID + ",@MaterialID,'" + EscapeSqlText( BatchNO ) + "'," + ToSqlNumber( Price ) + "," + ToSqlNumber( Amount ) + "," + ToSqlNumber( Balance ) + "," + ToSqlNumber( UpdateUserID ) + ",'" + EscapeSqlText( DetailRemark ) + "','" + EscapeSqlText( fromDetailId ) + "')" +
                        @"
      INSERT INTO Sh_StoreHouseBillDetail(StoreHouseBillID,OrderID,MaterialID,BatchNo,Price,Amount,Balance,UpdateUserID,Remark,fromDetialId)
     Values(@ID2," + SID + ",@MaterialID,'" + EscapeSqlText( BatchNO ) + "'," + ToSqlNumber( Price ) + "," + ToSqlNumber( Amount ) + "," + ToSqlNumber( Balance ) + "," + ToSqlNumber( UpdateUserID ) +
                        ",'" + EscapeSqlText( DetailRemark ) + "','" + EscapeSqlText( fromDetailId ) +
                        @"') 
 Update Sh_StoreHouseBillDetail set fromDetialId =0 --更新调拨入库的FromDetialID为 0  
 where StoreHouseBillID IN ( select ID from SH_StoreHouseBill where (ID=" + ToSqlNumber( ID ) + @" or ID =@ID2) and BusinessFlag='9009') 
";
                }
            }

            S += D;


            // Header updates, partner update, deletes, unfreezing and new lines all run as one
            // transaction. The method returns the code of that single Execute.
            S = "BEGIN TRANSACTION \r\n" + S + " \r\nCOMMIT TRANSACTION";
            ReturnCode RC = DataSource.Execute( S, null );
            return RC.Code;

        }

        #endregion


    }
    #endregion
}
