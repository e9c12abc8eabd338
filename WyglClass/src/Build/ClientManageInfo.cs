/*
 * Reads and writes a client-management record table and five related committee tables (committee,
 * committee detail, contract, charge and public) through the shared DataSource helper against SQL
 * Server. The main table has typed Insert and Update methods that take a ClientManageInfoEntity
 * and send every value as a named parameter. Reads of that table come back through ConvertEntity,
 * which turns one DataRow into an entity. Each table also has Hashtable-driven insert and update
 * methods that build the column list and literal values from the table's keys and values, and
 * delete methods whose comma-separated id strings pass through ToIdList first. Paged searches
 * either build ROW_NUMBER SQL inline (GetByQuery) or call stored procedures that receive the
 * caller's filter text, the page, and the current SystemUsers.UserID.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Collections;
using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;

namespace WyglClass.Build
{
    /// <summary>
    /// Holds no fields, so each call builds its SQL and parameters only from its arguments; the
    /// stored-procedure searches also read SystemUsers.UserID.
    /// </summary>
    public class ClientManageInfo
    {

        /// <summary>
        /// Adds one row to the main table from a fully populated entity and hands back its new
        /// identity through id. The returned ReturnCode carries the DataSource outcome, and id is 0
        /// when the batch yields no row.
        /// </summary>
        public ReturnCode Insert(ClientManageInfoEntity ClientManageInfo, out long id)
        {
            // The names added here must match the @-placeholders in the VALUES clause below,
            // because the statement reaches the entity's values only through them. The values
            // travel as typed parameters and are not spliced into the SQL text.
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@PrecinctID", SqlDbType.BigInt, 8, ClientManageInfo.PrecinctID);
            parameters.addParameter("@PrecinctName", SqlDbType.VarChar, 100, ClientManageInfo.PrecinctName);
            parameters.addParameter("@LivingHouseType", SqlDbType.VarChar, 100, ClientManageInfo.LivingHouseType);
            parameters.addParameter("@UnLivingHouseType", SqlDbType.VarChar, 100, ClientManageInfo.UnLivingHouseType);
            parameters.addParameter("@OtherLivingHouseType", SqlDbType.VarChar, 500, ClientManageInfo.OtherLivingHouseType);
            parameters.addParameter("@OtherUnLivingHouseType", SqlDbType.VarChar, 500, ClientManageInfo.OtherUnLivingHouseType);
            parameters.addParameter("@Developers", SqlDbType.VarChar, 100, ClientManageInfo.Developers);
            // DeliveryDate is bound as text of at most 10 characters, not as a date type, so the
            // column receives whatever format the caller stored in the entity.
            parameters.addParameter("@DeliveryDate", SqlDbType.VarChar, 10, ClientManageInfo.DeliveryDate);
            parameters.addParameter("@AboveGroundArea", SqlDbType.Decimal, 18, ClientManageInfo.AboveGroundArea);
            parameters.addParameter("@UnderGroundArea", SqlDbType.Decimal, 18, ClientManageInfo.UnderGroundArea);
            parameters.addParameter("@BuildHouseArea", SqlDbType.Decimal, 18, ClientManageInfo.BuildHouseArea);
            parameters.addParameter("@BuildClubArea", SqlDbType.Decimal, 18, ClientManageInfo.BuildClubArea);
            parameters.addParameter("@BuildOfficeArea", SqlDbType.Decimal, 18, ClientManageInfo.BuildOfficeArea);
            parameters.addParameter("@BuildShopArea", SqlDbType.Decimal, 18, ClientManageInfo.BuildShopArea);
            parameters.addParameter("@BuildMallArea", SqlDbType.Decimal, 18, ClientManageInfo.BuildMallArea);
            parameters.addParameter("@BuildPropertyArea", SqlDbType.Decimal, 18, ClientManageInfo.BuildPropertyArea);
            parameters.addParameter("@BuildSchoolArea", SqlDbType.Decimal, 18, ClientManageInfo.BuildSchoolArea);
            parameters.addParameter("@BuildTheaterArea", SqlDbType.Decimal, 18, ClientManageInfo.BuildTheaterArea);
            parameters.addParameter("@BuildOtherArea", SqlDbType.Decimal, 18, ClientManageInfo.BuildOtherArea);
            parameters.addParameter("@ChargeHouseArea", SqlDbType.Decimal, 18, ClientManageInfo.ChargeHouseArea);
            parameters.addParameter("@ChargeClubArea", SqlDbType.Decimal, 18, ClientManageInfo.ChargeClubArea);
            parameters.addParameter("@ChargeOfficeArea", SqlDbType.Decimal, 18, ClientManageInfo.ChargeOfficeArea);
            parameters.addParameter("@ChargeShopArea", SqlDbType.Decimal, 18, ClientManageInfo.ChargeShopArea);
            parameters.addParameter("@ChargeMallArea", SqlDbType.Decimal, 18, ClientManageInfo.ChargeMallArea);
            parameters.addParameter("@ChargeSchoolArea", SqlDbType.Decimal, 18, ClientManageInfo.ChargeSchoolArea);
            parameters.addParameter("@ChargeTheaterArea", SqlDbType.Decimal, 18, ClientManageInfo.ChargeTheaterArea);
            // The building and parking counts are bound as Int with a size of 0, so these entries
            // carry no length.
            parameters.addParameter("@BlockCount", SqlDbType.Int, 0, ClientManageInfo.BlockCount);
            parameters.addParameter("@TungCount", SqlDbType.Int, 0, ClientManageInfo.TungCount);
            parameters.addParameter("@DoorCount", SqlDbType.Int, 0, ClientManageInfo.DoorCount);
            parameters.addParameter("@EquipmentState", SqlDbType.VarChar, 500, ClientManageInfo.EquipmentState);
            parameters.addParameter("@ParkingCount", SqlDbType.Int, 0, ClientManageInfo.ParkingCount);
            parameters.addParameter("@RentParkingCount", SqlDbType.Int, 0, ClientManageInfo.RentParkingCount);
            parameters.addParameter("@EmptyParkingCount", SqlDbType.Int, 0, ClientManageInfo.EmptyParkingCount);
            parameters.addParameter("@PropertyFee", SqlDbType.Decimal, 18, ClientManageInfo.PropertyFee);
            parameters.addParameter("@ParkingManageFee", SqlDbType.Decimal, 18, ClientManageInfo.ParkingManageFee);
            parameters.addParameter("@UnRealPropertyFee", SqlDbType.Decimal, 18, ClientManageInfo.UnRealPropertyFee);
            parameters.addParameter("@RealPropertyFee", SqlDbType.Decimal, 18, ClientManageInfo.RealPropertyFee);
            parameters.addParameter("@PropertyFeeReason", SqlDbType.VarChar, 500, ClientManageInfo.PropertyFeeReason);
            parameters.addParameter("@UnRealParkingManageFee", SqlDbType.Decimal, 18, ClientManageInfo.UnRealParkingManageFee);
            parameters.addParameter("@RealParkingManageFee", SqlDbType.Decimal, 18, ClientManageInfo.RealParkingManageFee);
            parameters.addParameter("@ParkingManageFeeReason", SqlDbType.VarChar, 500, ClientManageInfo.ParkingManageFeeReason);
            parameters.addParameter("@PropertyProfitBegin", SqlDbType.Decimal, 18, ClientManageInfo.PropertyProfitBegin);
            parameters.addParameter("@PropertyProfitEnd", SqlDbType.Decimal, 18, ClientManageInfo.PropertyProfitEnd);
            parameters.addParameter("@CommitteeProfitBegin", SqlDbType.Decimal, 18, ClientManageInfo.CommitteeProfitBegin);
            parameters.addParameter("@CommitteeProfitEnd", SqlDbType.Decimal, 18, ClientManageInfo.CommitteeProfitEnd);
            parameters.addParameter("@ProprietorProfitBegin", SqlDbType.Decimal, 18, ClientManageInfo.ProprietorProfitBegin);
            parameters.addParameter("@ProprietorProfitEnd", SqlDbType.Decimal, 18, ClientManageInfo.ProprietorProfitEnd);
            // On insert both the creating and the updating user are set from the entity, so a new
            // row starts with the same user in both columns when the caller fills them alike.
            parameters.addParameter("@CreateUserID", SqlDbType.VarChar, 50, ClientManageInfo.CreateUserID);
            parameters.addParameter("@UpdateUserID", SqlDbType.VarChar, 50, ClientManageInfo.UpdateUserID);
            parameters.addParameter("@FileID", SqlDbType.BigInt, 8, ClientManageInfo.FileID);
            parameters.addParameter("@PayMode", SqlDbType.VarChar, 50, ClientManageInfo.PayMode);
            parameters.addParameter("@PayRemark", SqlDbType.VarChar, 1000, ClientManageInfo.PayRemark);
            parameters.addParameter("@PayMode2", SqlDbType.VarChar, 50, ClientManageInfo.PayMode2);
            parameters.addParameter("@PayRemark2", SqlDbType.VarChar, 1000, ClientManageInfo.PayRemark2);
            parameters.addParameter("@Gateway", SqlDbType.Int, 0, ClientManageInfo.Gateway);
            parameters.addParameter("@WaterBox", SqlDbType.Int, 0, ClientManageInfo.WaterBox);
            parameters.addParameter("@Reservoir", SqlDbType.Int, 0, ClientManageInfo.Reservoir);
            parameters.addParameter("@Elevator", SqlDbType.Int, 0, ClientManageInfo.Elevator);
            parameters.addParameter("@Escalator", SqlDbType.Int, 0, ClientManageInfo.Escalator);
            parameters.addParameter("@DomesticPump", SqlDbType.Int, 0, ClientManageInfo.DomesticPump);
            parameters.addParameter("@FirePump", SqlDbType.Int, 0, ClientManageInfo.FirePump);
            parameters.addParameter("@Fan", SqlDbType.Int, 0, ClientManageInfo.Fan);
            parameters.addParameter("@Transformer", SqlDbType.Int, 0, ClientManageInfo.Transformer);
            parameters.addParameter("@OtherEquip", SqlDbType.Int, 0, ClientManageInfo.OtherEquip);
            parameters.addParameter("@ChargeOtherArea", SqlDbType.Decimal, 18, ClientManageInfo.ChargeOtherArea);
            parameters.addParameter("@ChargeTotalArea", SqlDbType.Decimal, 18, ClientManageInfo.ChargeTotalArea);
            parameters.addParameter("@BuildTotalArea", SqlDbType.Decimal, 18, ClientManageInfo.BuildTotalArea);
            parameters.addParameter("@FloorParkingCount", SqlDbType.Int, 0, ClientManageInfo.FloorParkingCount);
            parameters.addParameter("@UnderPropertyParkingCount", SqlDbType.Int, 0, ClientManageInfo.UnderPropertyParkingCount);
            parameters.addParameter("@UnderShareParkingCount", SqlDbType.Int, 0, ClientManageInfo.UnderShareParkingCount);
            parameters.addParameter("@UnderSingleParkingCount", SqlDbType.Int, 0, ClientManageInfo.UnderSingleParkingCount);
            parameters.addParameter("@UnderAttachedParkingCount", SqlDbType.Int, 0, ClientManageInfo.UnderAttachedParkingCount);
            parameters.addParameter("@PropertyParkingCount", SqlDbType.Int, 0, ClientManageInfo.PropertyParkingCount);
            parameters.addParameter("@ShareParkingCount", SqlDbType.Int, 0, ClientManageInfo.ShareParkingCount);
            parameters.addParameter("@EquipRemark", SqlDbType.VarChar, 500, ClientManageInfo.EquipRemark);
            parameters.addParameter("@IsExistManage", SqlDbType.Int, 0, ClientManageInfo.IsExistManage);


            StringBuilder strSql = new StringBuilder();

            // The column list is matched to the VALUES list by position, not by name. Adding a
            // column means adding it at the same place in both lists and adding a parameter above.
            strSql.AppendLine(@"Insert into  Wygl_Owner_ClientManageList(
                            PrecinctID,
                            PrecinctName,
                            LivingHouseType,
                            UnLivingHouseType,
                            OtherLivingHouseType,
                            OtherUnLivingHouseType,
                            Developers,
                            DeliveryDate,
                            AboveGroundArea,
                            UnderGroundArea,
                            BuildHouseArea,
                            BuildClubArea,
                            BuildOfficeArea,
                            BuildShopArea,
                            BuildMallArea,
                            BuildPropertyArea,
                            BuildSchoolArea,
                            BuildTheaterArea,
                            BuildOtherArea,
                            ChargeHouseArea,
                            ChargeClubArea,
                            ChargeOfficeArea,
                            ChargeShopArea,
                            ChargeMallArea,
                            ChargeSchoolArea,
                            ChargeTheaterArea,
                            BlockCount,
                            TungCount,
                            DoorCount,
                            EquipmentState,
                            ParkingCount,
                            RentParkingCount,
                            EmptyParkingCount,
                            PropertyFee,
                            ParkingManageFee,
                            UnRealPropertyFee,
                            RealPropertyFee,
                            UnRealParkingManageFee,
                            RealParkingManageFee,
                            PropertyFeeReason,
                            ParkingManageFeeReason,
                            PropertyProfitBegin,
                            PropertyProfitEnd,
                            CommitteeProfitBegin,
                            CommitteeProfitEnd,
                            ProprietorProfitBegin,
                            ProprietorProfitEnd,
                            CreateUserID,
                            CreateDate,
                            UpdateUserID,
                            UpdateDate,FileID,PayMode,PayRemark,PayMode2,PayRemark2,Gateway,WaterBox,Reservoir,Elevator,Escalator,DomesticPump,FirePump,Fan,Transformer,OtherEquip,ChargeOtherArea,ChargeTotalArea,BuildTotalArea,FloorParkingCount,EquipRemark,IsExistManage)");
            // The two GETDATE() calls fill CreateDate and UpdateDate with the database server's
            // clock, so neither timestamp comes from the entity or from the application machine.
            strSql.AppendLine(@"     values(
                            @PrecinctID,
                            @PrecinctName,
                            @LivingHouseType,
                            @UnLivingHouseType,
                            @OtherLivingHouseType,
                            @OtherUnLivingHouseType,
                            @Developers,
                            @DeliveryDate,
                            @AboveGroundArea,
                            @UnderGroundArea,
                            @BuildHouseArea,
                            @BuildClubArea,
                            @BuildOfficeArea,
                            @BuildShopArea,
                            @BuildMallArea,
                            @BuildPropertyArea,
                            @BuildSchoolArea,
                            @BuildTheaterArea,
                            @BuildOtherArea,
                            @ChargeHouseArea,
                            @ChargeClubArea,
                            @ChargeOfficeArea,
                            @ChargeShopArea,
                            @ChargeMallArea,
                            @ChargeSchoolArea,
                            @ChargeTheaterArea,
                            @BlockCount,
                            @TungCount,
                            @DoorCount,
                            @EquipmentState,
                            @ParkingCount,
                            @RentParkingCount,
                            @EmptyParkingCount,
                            @PropertyFee,
                            @ParkingManageFee,
                            @UnRealPropertyFee,
                            @RealPropertyFee,
                            @UnRealParkingManageFee,
                            @RealParkingManageFee,
                            @PropertyFeeReason,
                            @ParkingManageFeeReason,
                            @PropertyProfitBegin,
                            @PropertyProfitEnd,
                            @CommitteeProfitBegin,
                            @CommitteeProfitEnd,
                            @ProprietorProfitBegin,
                            @ProprietorProfitEnd,
                            @CreateUserID,
                            GETDATE(),
                            @UpdateUserID,
                            GETDATE(),@FileID,@PayMode,@PayRemark,@PayMode2,@PayRemark2,@Gateway,@WaterBox,@Reservoir,@Elevator,@Escalator,@DomesticPump,@FirePump,@Fan,@Transformer,@OtherEquip,@ChargeOtherArea,@ChargeTotalArea,@BuildTotalArea,@FloorParkingCount,@EquipRemark,@IsExistManage)");
            // SCOPE_IDENTITY() returns the identity value generated by the INSERT in this same
            // batch and scope. Identities created by other sessions at the same moment are not
            // returned, and the value comes back as the batch's only result set.
            strSql.AppendLine("select SCOPE_IDENTITY()");

            DataTable dt = new DataTable();
            // Query sends the whole batch and fills dt with the result of the trailing SELECT,
            // which is one row holding the new ID when the insert succeeds.
            ReturnCode r = DataSource.Query(strSql.ToString(), parameters, dt);
            // When the batch produced no row, id falls back to 0. A caller can treat 0 as "nothing
            // inserted" alongside the ReturnCode.
            if (dt.Rows.Count > 0)
                id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            else
                id = 0;
            return r;
        }

        /// <summary>
        /// Overwrites every listed column of the row whose ID matches the entity's ID. Any property
        /// the caller left unset is written as its default, so the usual path is GetEntity, then
        /// changing fields, then Update.
        /// </summary>
        public ReturnCode Update(ClientManageInfoEntity ClientManageInfo)
        {
            ParameterList parameters = new ParameterList();
            // @ID appears only in the WHERE clause; it selects the row and is never assigned.
            parameters.addParameter("@ID", SqlDbType.BigInt, 8, ClientManageInfo.ID);
            parameters.addParameter("@PrecinctID", SqlDbType.BigInt, 8, ClientManageInfo.PrecinctID);
            parameters.addParameter("@PrecinctName", SqlDbType.VarChar, 100, ClientManageInfo.PrecinctName);
            parameters.addParameter("@LivingHouseType", SqlDbType.VarChar, 100, ClientManageInfo.LivingHouseType);
            parameters.addParameter("@UnLivingHouseType", SqlDbType.VarChar, 100, ClientManageInfo.UnLivingHouseType);
            parameters.addParameter("@OtherLivingHouseType", SqlDbType.VarChar, 500, ClientManageInfo.OtherLivingHouseType);
            parameters.addParameter("@OtherUnLivingHouseType", SqlDbType.VarChar, 500, ClientManageInfo.OtherUnLivingHouseType);
            parameters.addParameter("@Developers", SqlDbType.VarChar, 100, ClientManageInfo.Developers);
            parameters.addParameter("@DeliveryDate", SqlDbType.VarChar, 10, ClientManageInfo.DeliveryDate);
            parameters.addParameter("@AboveGroundArea", SqlDbType.Decimal, 18, ClientManageInfo.AboveGroundArea);
            parameters.addParameter("@UnderGroundArea", SqlDbType.Decimal, 18, ClientManageInfo.UnderGroundArea);
            parameters.addParameter("@BuildHouseArea", SqlDbType.Decimal, 18, ClientManageInfo.BuildHouseArea);
            parameters.addParameter("@BuildClubArea", SqlDbType.Decimal, 18, ClientManageInfo.BuildClubArea);
            parameters.addParameter("@BuildOfficeArea", SqlDbType.Decimal, 18, ClientManageInfo.BuildOfficeArea);
            parameters.addParameter("@BuildShopArea", SqlDbType.Decimal, 18, ClientManageInfo.BuildShopArea);
            parameters.addParameter("@BuildMallArea", SqlDbType.Decimal, 18, ClientManageInfo.BuildMallArea);
            parameters.addParameter("@BuildPropertyArea", SqlDbType.Decimal, 18, ClientManageInfo.BuildPropertyArea);
            parameters.addParameter("@BuildSchoolArea", SqlDbType.Decimal, 18, ClientManageInfo.BuildSchoolArea);
            parameters.addParameter("@BuildTheaterArea", SqlDbType.Decimal, 18, ClientManageInfo.BuildTheaterArea);
            parameters.addParameter("@BuildOtherArea", SqlDbType.Decimal, 18, ClientManageInfo.BuildOtherArea);
            parameters.addParameter("@ChargeHouseArea", SqlDbType.Decimal, 18, ClientManageInfo.ChargeHouseArea);
            parameters.addParameter("@ChargeClubArea", SqlDbType.Decimal, 18, ClientManageInfo.ChargeClubArea);
            parameters.addParameter("@ChargeOfficeArea", SqlDbType.Decimal, 18, ClientManageInfo.ChargeOfficeArea);
            parameters.addParameter("@ChargeShopArea", SqlDbType.Decimal, 18, ClientManageInfo.ChargeShopArea);
            parameters.addParameter("@ChargeMallArea", SqlDbType.Decimal, 18, ClientManageInfo.ChargeMallArea);
            parameters.addParameter("@ChargeSchoolArea", SqlDbType.Decimal, 18, ClientManageInfo.ChargeSchoolArea);
            parameters.addParameter("@ChargeTheaterArea", SqlDbType.Decimal, 18, ClientManageInfo.ChargeTheaterArea);
            parameters.addParameter("@BlockCount", SqlDbType.Int, 0, ClientManageInfo.BlockCount);
            parameters.addParameter("@TungCount", SqlDbType.Int, 0, ClientManageInfo.TungCount);
            parameters.addParameter("@DoorCount", SqlDbType.Int, 0, ClientManageInfo.DoorCount);
            parameters.addParameter("@EquipmentState", SqlDbType.VarChar, 500, ClientManageInfo.EquipmentState);
            parameters.addParameter("@ParkingCount", SqlDbType.Int, 0, ClientManageInfo.ParkingCount);
            parameters.addParameter("@RentParkingCount", SqlDbType.Int, 0, ClientManageInfo.RentParkingCount);
            parameters.addParameter("@EmptyParkingCount", SqlDbType.Int, 0, ClientManageInfo.EmptyParkingCount);
            parameters.addParameter("@PropertyFee", SqlDbType.Decimal, 18, ClientManageInfo.PropertyFee);
            parameters.addParameter("@ParkingManageFee", SqlDbType.Decimal, 18, ClientManageInfo.ParkingManageFee);
            parameters.addParameter("@UnRealPropertyFee", SqlDbType.Decimal, 18, ClientManageInfo.UnRealPropertyFee);
            parameters.addParameter("@RealPropertyFee", SqlDbType.Decimal, 18, ClientManageInfo.RealPropertyFee);
            parameters.addParameter("@PropertyFeeReason", SqlDbType.VarChar, 500, ClientManageInfo.PropertyFeeReason);
            parameters.addParameter("@UnRealParkingManageFee", SqlDbType.Decimal, 18, ClientManageInfo.UnRealParkingManageFee);
            parameters.addParameter("@RealParkingManageFee", SqlDbType.Decimal, 18, ClientManageInfo.RealParkingManageFee);
            parameters.addParameter("@ParkingManageFeeReason", SqlDbType.VarChar, 500, ClientManageInfo.ParkingManageFeeReason);
            parameters.addParameter("@PropertyProfitBegin", SqlDbType.Decimal, 18, ClientManageInfo.PropertyProfitBegin);
            parameters.addParameter("@PropertyProfitEnd", SqlDbType.Decimal, 18, ClientManageInfo.PropertyProfitEnd);
            parameters.addParameter("@CommitteeProfitBegin", SqlDbType.Decimal, 18, ClientManageInfo.CommitteeProfitBegin);
            parameters.addParameter("@CommitteeProfitEnd", SqlDbType.Decimal, 18, ClientManageInfo.CommitteeProfitEnd);
            parameters.addParameter("@ProprietorProfitBegin", SqlDbType.Decimal, 18, ClientManageInfo.ProprietorProfitBegin);
            parameters.addParameter("@ProprietorProfitEnd", SqlDbType.Decimal, 18, ClientManageInfo.ProprietorProfitEnd);
            // Only the updating user is sent. CreateUserID and CreateDate are not in the SET list,
            // so the original creator and creation time survive every update.
            parameters.addParameter("@UpdateUserID", SqlDbType.VarChar, 50, ClientManageInfo.UpdateUserID);
            parameters.addParameter("@FileID", SqlDbType.BigInt, 8, ClientManageInfo.FileID);
            parameters.addParameter("@PayMode", SqlDbType.VarChar, 50, ClientManageInfo.PayMode);
            parameters.addParameter("@PayRemark", SqlDbType.VarChar, 1000, ClientManageInfo.PayRemark);
            parameters.addParameter("@PayMode2", SqlDbType.VarChar, 50, ClientManageInfo.PayMode2);
            parameters.addParameter("@PayRemark2", SqlDbType.VarChar, 1000, ClientManageInfo.PayRemark2);
            parameters.addParameter("@Gateway", SqlDbType.Int, 0, ClientManageInfo.Gateway);
            parameters.addParameter("@WaterBox", SqlDbType.Int, 0, ClientManageInfo.WaterBox);
            parameters.addParameter("@Reservoir", SqlDbType.Int, 0, ClientManageInfo.Reservoir);
            parameters.addParameter("@Elevator", SqlDbType.Int, 0, ClientManageInfo.Elevator);
            parameters.addParameter("@Escalator", SqlDbType.Int, 0, ClientManageInfo.Escalator);
            parameters.addParameter("@DomesticPump", SqlDbType.Int, 0, ClientManageInfo.DomesticPump);
            parameters.addParameter("@FirePump", SqlDbType.Int, 0, ClientManageInfo.FirePump);
            parameters.addParameter("@Fan", SqlDbType.Int, 0, ClientManageInfo.Fan);
            parameters.addParameter("@Transformer", SqlDbType.Int, 0, ClientManageInfo.Transformer);
            parameters.addParameter("@OtherEquip", SqlDbType.Int, 0, ClientManageInfo.OtherEquip);
            parameters.addParameter("@ChargeOtherArea", SqlDbType.Decimal, 18, ClientManageInfo.ChargeOtherArea);
            parameters.addParameter("@ChargeTotalArea", SqlDbType.Decimal, 18, ClientManageInfo.ChargeTotalArea);
            parameters.addParameter("@BuildTotalArea", SqlDbType.Decimal, 18, ClientManageInfo.BuildTotalArea);
            parameters.addParameter("@FloorParkingCount", SqlDbType.Int, 0, ClientManageInfo.FloorParkingCount);
            parameters.addParameter("@UnderPropertyParkingCount", SqlDbType.Int, 0, ClientManageInfo.UnderPropertyParkingCount);
            parameters.addParameter("@UnderShareParkingCount", SqlDbType.Int, 0, ClientManageInfo.UnderShareParkingCount);
            parameters.addParameter("@UnderSingleParkingCount", SqlDbType.Int, 0, ClientManageInfo.UnderSingleParkingCount);
            parameters.addParameter("@UnderAttachedParkingCount", SqlDbType.Int, 0, ClientManageInfo.UnderAttachedParkingCount);
            parameters.addParameter("@PropertyParkingCount", SqlDbType.Int, 0, ClientManageInfo.PropertyParkingCount);
            parameters.addParameter("@ShareParkingCount", SqlDbType.Int, 0, ClientManageInfo.ShareParkingCount);
            parameters.addParameter("@EquipRemark", SqlDbType.VarChar, 500, ClientManageInfo.EquipRemark);
            parameters.addParameter("@IsExistManage", SqlDbType.Int, 0, ClientManageInfo.IsExistManage);

            
            StringBuilder strSql = new StringBuilder();


            // UpdateDate is reset with GETDATE() on each call, so the row records the server time
            // of its latest save whatever the entity holds.
            strSql.AppendLine(@"UPDATE Wygl_Owner_ClientManageList
                            SET PrecinctID = @PrecinctID,
                                PrecinctName = @PrecinctName,
                                LivingHouseType = @LivingHouseType,
                                UnLivingHouseType = @UnLivingHouseType,
                                OtherLivingHouseType = @OtherLivingHouseType,
                                OtherUnLivingHouseType = @OtherUnLivingHouseType,
                                Developers = @Developers,
                                DeliveryDate = @DeliveryDate,
                                AboveGroundArea = @AboveGroundArea,
                                UnderGroundArea = @UnderGroundArea,
                                BuildHouseArea = @BuildHouseArea,
                                BuildClubArea = @BuildClubArea,
                                BuildOfficeArea = @BuildOfficeArea,
                                BuildShopArea = @BuildShopArea,
                                BuildMallArea = @BuildMallArea,
                                BuildPropertyArea = @BuildPropertyArea,
                                BuildSchoolArea = @BuildSchoolArea,
                                BuildTheaterArea = @BuildTheaterArea,
                                BuildOtherArea = @BuildOtherArea,
                                ChargeHouseArea = @ChargeHouseArea,
                                ChargeClubArea = @ChargeClubArea,
                                ChargeOfficeArea = @ChargeOfficeArea,
                                ChargeShopArea = @ChargeShopArea,
                                ChargeMallArea = @ChargeMallArea,
                                ChargeSchoolArea = @ChargeSchoolArea,
                                ChargeTheaterArea = @ChargeTheaterArea,
                                BlockCount = @BlockCount,
                                TungCount = @TungCount,
                                DoorCount = @DoorCount,
                                EquipmentState = @EquipmentState,
                                ParkingCount = @ParkingCount,
                                RentParkingCount = @RentParkingCount,
                                EmptyParkingCount = @EmptyParkingCount,
                                PropertyFee = @PropertyFee,
                                ParkingManageFee = @ParkingManageFee,
                                UnRealPropertyFee = @UnRealPropertyFee,
                                RealPropertyFee = @RealPropertyFee,
                                UnRealParkingManageFee = @UnRealParkingManageFee,
                                RealParkingManageFee = @RealParkingManageFee,
                                PropertyFeeReason = @PropertyFeeReason,
                                ParkingManageFeeReason = @ParkingManageFeeReason,
                                PropertyProfitBegin = @PropertyProfitBegin,
                                PropertyProfitEnd = @PropertyProfitEnd,
                                CommitteeProfitBegin = @CommitteeProfitBegin,
                                CommitteeProfitEnd = @CommitteeProfitEnd,
                                ProprietorProfitBegin = @ProprietorProfitBegin,
                                ProprietorProfitEnd = @ProprietorProfitEnd,
                                UpdateUserID = @UpdateUserID,
                                UpdateDate = GETDATE(),
                                FileID = @FileID,
                                PayMode = @PayMode,
                                PayMode2 = @PayMode2,
                                PayRemark2 = @PayRemark2,
                                Gateway = @Gateway,
                                WaterBox = @WaterBox,
                                Reservoir = @Reservoir,
                                Elevator = @Elevator,
                                Escalator = @Escalator,
                                DomesticPump = @DomesticPump,
                                FirePump = @FirePump,
                                Fan = @Fan,
                                Transformer = @Transformer,
                                OtherEquip = @OtherEquip,
                                ChargeOtherArea = @ChargeOtherArea,
                                ChargeTotalArea = @ChargeTotalArea,
                                BuildTotalArea = @BuildTotalArea,
                                FloorParkingCount = @FloorParkingCount,
                                UnderPropertyParkingCount = @UnderPropertyParkingCount,
                                UnderShareParkingCount = @UnderShareParkingCount,
                                UnderSingleParkingCount = @UnderSingleParkingCount,
                                UnderAttachedParkingCount = @UnderAttachedParkingCount,
                                PropertyParkingCount = @PropertyParkingCount,
                                ShareParkingCount = @ShareParkingCount,
                                EquipRemark = @EquipRemark,
                                IsExistManage= @IsExistManage,
                                PayRemark = @PayRemark");
            // The WHERE clause limits the change to rows with that ID; an ID that matches nothing
            // leaves the table as it was.
            strSql.AppendLine("where ID=@ID");
            ReturnCode r = DataSource.Execute(strSql.ToString(), parameters);
            return r;
        }

        /// <summary>
        /// Turns a comma-separated id string into a normalized list of longs for an IN clause. For
        /// example, " 3, 007,,15 " becomes "3,7,15": blank pieces are dropped, each remaining piece
        /// is parsed, and the parsed value is written back out.
        /// </summary>
        private static string ToIdList(string ids)
        {
            List<string> list = new List<string>();
            // A null argument is treated as an empty string, and splitting that gives one empty
            // piece, which the length check below skips.
            foreach (string part in (ids ?? "").Split(','))
            {
                // Trimming lets "1, 2" and "1,2" give the same result, since long.Parse would
                // otherwise get a leading space on each later piece.
                string s = part.Trim();
                // long.Parse throws FormatException for a piece such as "12a" and
                // OverflowException for a value past the long range, so only digits and an
                // optional sign reach the SQL.
                if (s.Length > 0)
                    list.Add(long.Parse(s).ToString());
            }
            // With no usable ids the result is the empty string, which makes the IN list empty.
            // SQL Server rejects "in ()", so callers must pass at least one id.
            return string.Join(",", list.ToArray());
        }

        /// <summary>
        /// Deletes the chosen committee rows and, in the same batch text, every detail row whose
        /// CommitteeID is in that id list. Both statements reuse the single formatted list, so the
        /// two tables are cleared for exactly the same ids.
        /// </summary>
        public ReturnCode DeleteCommittee(string ids)
        {
            // The {0} placeholder appears twice and string.Format fills both with one normalized
            // list, e.g. "4,9" gives "id in (4,9)" and "CommitteeID in (4,9)".
            string strSql = string.Format("Delete from Wygl_Owner_CommitteeList where id in ({0});Delete from Wygl_Owner_CommitteeDetailList where CommitteeID in ({0})", ToIdList(ids));
            ReturnCode r = new ReturnCode();
            r = DataSource.Execute(strSql, null);
            return r;
        }

        /// <summary>
        /// Deletes detail rows by their own ID only. Unlike DeleteCommittee, it leaves the parent
        /// committee rows in place.
        /// </summary>
        public ReturnCode DeleteCommitteeDetail(string ids)
        {
            string strSql = string.Format("Delete from Wygl_Owner_CommitteeDetailList where ID in ({0})", ToIdList(ids));
            ReturnCode r = new ReturnCode();
            r = DataSource.Execute(strSql, null);
            return r;
        }

        /// <summary>
        /// Deletes contract rows by id after ToIdList has normalized the list; no other table is
        /// touched.
        /// </summary>
        public ReturnCode DeleteContract(string ids)
        {
            string strSql = string.Format("Delete from Wygl_Owner_CommitteeContractList where id in ({0})", ToIdList(ids));
            ReturnCode r = new ReturnCode();
            r = DataSource.Execute(strSql, null);
            return r;
        }

        /// <summary>
        /// Deletes charge rows by id after ToIdList has normalized the list; no other table is
        /// touched.
        /// </summary>
        public ReturnCode DeleteCharge(string ids)
        {
            string strSql = string.Format("Delete from Wygl_Owner_CommitteeChargeList where id in ({0})", ToIdList(ids));
            ReturnCode r = new ReturnCode();
            r = DataSource.Execute(strSql, null);
            return r;
        }

        /// <summary>
        /// Deletes public rows by id after ToIdList has normalized the list; no other table is
        /// touched.
        /// </summary>
        public ReturnCode DeletePublic(string ids)
        {
            string strSql = string.Format("Delete from Wygl_Owner_CommitteePublicList where id in ({0})", ToIdList(ids));
            ReturnCode r = new ReturnCode();
            r = DataSource.Execute(strSql, null);
            return r;
        }

        /// <summary>
        /// Removes rows from the main table. The IN list is concatenated rather than formatted, but
        /// it still goes through ToIdList, so the same parsing rules and the same need for at least
        /// one id apply.
        /// </summary>
        public ReturnCode Delete(string ids)
        {
            string strSql = @"Delete from Wygl_Owner_ClientManageList where id in(" + ToIdList(ids) + ")";
            ReturnCode r = new ReturnCode();
            r = DataSource.Execute(strSql, null);
            return r;
        }

        /// <summary>
        /// Runs the total-count print procedure for the given house text and returns whatever
        /// tables it filled. The procedure's ReturnCode stays local, so a failed call shows up to
        /// the caller only as an empty or missing table.
        /// </summary>
        public DataSet CommitteeTotalCountPrint(string houseID)
        {
            ParameterList parameters = new ParameterList();
            // houseID goes as VarChar of up to 2000 characters; the procedure itself decides how
            // that text is read, for example as one id or a list.
            parameters.addParameter("@HouseID", SqlDbType.VarChar, 2000, houseID);
            DataSet tables = new DataSet();
            ReturnCode r = DataSource.RunProc("Wygl_Owner_CommitteeTotalCountPrint", parameters, tables);
            return tables;
        }

        /// <summary>
        /// Same call shape as CommitteeTotalCountPrint, but it runs the detail-count procedure and
        /// returns its tables.
        /// </summary>
        public DataSet CommitteeDetailCountPrint(string houseID)
        {
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@HouseID", SqlDbType.VarChar, 2000, houseID);
            DataSet tables = new DataSet();
            ReturnCode r = DataSource.RunProc("Wygl_Owner_CommitteeDetailCountPrint", parameters, tables);
            return tables;
        }



        /// <summary>
        /// Formats the number as text and reuses the string overload, so 42 becomes "42" and still
        /// passes through ToIdList.
        /// </summary>
        public ReturnCode Delete(long id)
        {
            return Delete(id.ToString());
        }
        /// <summary>
        /// Precondition: a row with this id must exist. With an empty result, Rows[0] throws
        /// IndexOutOfRangeException rather than returning null.
        /// </summary>
        public ClientManageInfoEntity GetEntity(long id)
        {
            DataTable dt = Get(id);
            return ConvertEntity(dt.Rows[0]);
        }
        /// <summary>
        /// Returns an entity only when exactly one row has this HouseID. Zero rows or several rows
        /// both give null, so callers cannot tell "missing" from "ambiguous".
        /// </summary>
        public ClientManageInfoEntity GetEntityByHouseID(long houseid)
        {
            // houseid is a long, so the concatenated text is only digits and a sign. WITH(NOLOCK)
            // reads without shared locks and may see rows from transactions that have not yet
            // committed.
            string strSql = "select * from Wygl_Owner_ClientManageList WITH(NOLOCK) where HouseID= " + houseid;
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            if (dt.Rows.Count == 1)
            {
                return ConvertEntity(dt.Rows[0]);
            }
            return null;
        }

        /// <summary>
        /// Fetches one page of the main table as entities and reports the total number of rows that
        /// match the filter. condition is appended after "where 1=1" inside GetByQuery, so it must
        /// be empty or begin with AND.
        /// </summary>
        public List<ClientManageInfoEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // totalCount comes from the second result set of the same batch, so it counts every
            // filtered row, not only the rows on this page.
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            List<ClientManageInfoEntity> o = new List<ClientManageInfoEntity>();
            foreach (DataRow dr in dt.Rows)
            {
                ClientManageInfoEntity o2 = ConvertEntity(dr);
                o.Add(o2);
            }
            return o;
        }
        /// <summary>
        /// Inserts one row into the main table from a Hashtable whose keys are column names and
        /// whose values are the data, and returns the new identity through id. The values become
        /// literals inside the SQL text rather than parameters.
        /// </summary>
        public ReturnCode Insert(Hashtable ht, out long id)
        {
            // Hashtable enumeration order is not defined, but each column name and its value are
            // appended in the same loop step, so the two lists stay aligned position by position.
            IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
            StringBuilder strsql = new StringBuilder();
            StringBuilder fieldname = new StringBuilder();
            StringBuilder value = new StringBuilder();
            while (myEnumerator.MoveNext())
            {
                // Each key goes through PublicFuction.CStrToSqlStr, then has any spaces removed,
                // and is wrapped in square brackets as a column name.
                fieldname.Append("[" + PublicFuction.CStrToSqlStr(myEnumerator.Key.ToString()).Replace(" ", "") + "],");
                // Only an exactly empty string becomes NULL; a value of spaces is kept as a quoted
                // literal. A null value makes ToString throw NullReferenceException before any SQL
                // runs.
                if (!myEnumerator.Value.ToString().Equals(""))
                {
                    // Every non-empty value is quoted as a string literal whatever the column
                    // type, so SQL Server converts the text, e.g. '12.5' into a decimal column;
                    // text that cannot convert fails the insert.
                    value.Append("'" + PublicFuction.CStrToSqlStr(myEnumerator.Value.ToString()) + "',");
                }
                else
                {
                    value.Append("Null,");
                }
                
            }
            // Both builders end with a trailing comma after the loop, and Substring(0, Length - 1)
            // removes it, turning "[A],[B]," into "[A],[B]".
            if (fieldname.Length > 0)
            {
                strsql.AppendLine("Insert into Wygl_Owner_ClientManageList ");
                strsql.AppendLine("(");
                strsql.AppendLine(fieldname.ToString().Substring(0, fieldname.ToString().Length - 1));
                strsql.AppendLine(")");
                strsql.AppendLine("values");
                strsql.AppendLine("(");
               
                strsql.AppendLine(value.ToString().Substring(0, value.ToString().Length - 1));
                strsql.AppendLine(")");
                // The identity select is appended only inside this branch, so the new ID is
                // requested only when at least one column was supplied.
                strsql.AppendLine("select SCOPE_IDENTITY()");
            }

            DataTable dt = new DataTable();
            ReturnCode r = DataSource.Query(strsql.ToString(), null, dt);
            // The first column of the first row holds the SCOPE_IDENTITY() result and is converted
            // with PublicFuction.CNullToInt64.
            id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            
            return r;
        }

        /// <summary>
        /// Same construction as the Hashtable Insert for the main table, aimed at the contract
        /// table: bracketed keys, "" becomes NULL, other values become quoted literals, and the new
        /// identity is returned.
        /// </summary>
        public ReturnCode InsertContract(Hashtable ht, out long id)
        {
            IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
            StringBuilder strsql = new StringBuilder();
            StringBuilder fieldname = new StringBuilder();
            StringBuilder value = new StringBuilder();
            while (myEnumerator.MoveNext())
            {
                fieldname.Append("[" + PublicFuction.CStrToSqlStr(myEnumerator.Key.ToString()).Replace(" ", "") + "],");
                if (!myEnumerator.Value.ToString().Equals(""))
                {
                    value.Append("'" + PublicFuction.CStrToSqlStr(myEnumerator.Value.ToString()) + "',");
                }
                else
                {
                    value.Append("Null,");
                }

            }
            if (fieldname.Length > 0)
            {
                // Only the target table name differs from the other Hashtable inserts; the column
                // names come entirely from the caller's keys.
                strsql.AppendLine("Insert into Wygl_Owner_CommitteeContractList ");
                strsql.AppendLine("(");
                strsql.AppendLine(fieldname.ToString().Substring(0, fieldname.ToString().Length - 1));
                strsql.AppendLine(")");
                strsql.AppendLine("values");
                strsql.AppendLine("(");

                strsql.AppendLine(value.ToString().Substring(0, value.ToString().Length - 1));
                strsql.AppendLine(")");
                strsql.AppendLine("select SCOPE_IDENTITY()");
            }

            DataTable dt = new DataTable();
            ReturnCode r = DataSource.Query(strsql.ToString(), null, dt);
            id = PublicFuction.CNullToInt64(dt.Rows[0][0]);

            return r;
        }

        /// <summary>
        /// Same Hashtable-to-INSERT construction, aimed at the public table, returning the new
        /// row's identity through id.
        /// </summary>
        public ReturnCode InsertPublic(Hashtable ht, out long id)
        {
            IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
            StringBuilder strsql = new StringBuilder();
            StringBuilder fieldname = new StringBuilder();
            StringBuilder value = new StringBuilder();
            while (myEnumerator.MoveNext())
            {
                fieldname.Append("[" + PublicFuction.CStrToSqlStr(myEnumerator.Key.ToString()).Replace(" ", "") + "],");
                if (!myEnumerator.Value.ToString().Equals(""))
                {
                    value.Append("'" + PublicFuction.CStrToSqlStr(myEnumerator.Value.ToString()) + "',");
                }
                else
                {
                    value.Append("Null,");
                }

            }
            if (fieldname.Length > 0)
            {
                strsql.AppendLine("Insert into Wygl_Owner_CommitteePublicList ");
                strsql.AppendLine("(");
                strsql.AppendLine(fieldname.ToString().Substring(0, fieldname.ToString().Length - 1));
                strsql.AppendLine(")");
                strsql.AppendLine("values");
                strsql.AppendLine("(");

                strsql.AppendLine(value.ToString().Substring(0, value.ToString().Length - 1));
                strsql.AppendLine(")");
                strsql.AppendLine("select SCOPE_IDENTITY()");
            }

            DataTable dt = new DataTable();
            ReturnCode r = DataSource.Query(strsql.ToString(), null, dt);
            id = PublicFuction.CNullToInt64(dt.Rows[0][0]);

            return r;
        }

        /// <summary>
        /// Same Hashtable-to-INSERT construction, aimed at the charge table, returning the new
        /// row's identity through id.
        /// </summary>
        public ReturnCode InsertCharge(Hashtable ht, out long id)
        {
            IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
            StringBuilder strsql = new StringBuilder();
            StringBuilder fieldname = new StringBuilder();
            StringBuilder value = new StringBuilder();
            while (myEnumerator.MoveNext())
            {
                fieldname.Append("[" + PublicFuction.CStrToSqlStr(myEnumerator.Key.ToString()).Replace(" ", "") + "],");
                if (!myEnumerator.Value.ToString().Equals(""))
                {
                    value.Append("'" + PublicFuction.CStrToSqlStr(myEnumerator.Value.ToString()) + "',");
                }
                else
                {
                    value.Append("Null,");
                }

            }
            if (fieldname.Length > 0)
            {
                strsql.AppendLine("Insert into Wygl_Owner_CommitteeChargeList ");
                strsql.AppendLine("(");
                strsql.AppendLine(fieldname.ToString().Substring(0, fieldname.ToString().Length - 1));
                strsql.AppendLine(")");
                strsql.AppendLine("values");
                strsql.AppendLine("(");

                strsql.AppendLine(value.ToString().Substring(0, value.ToString().Length - 1));
                strsql.AppendLine(")");
                strsql.AppendLine("select SCOPE_IDENTITY()");
            }

            DataTable dt = new DataTable();
            ReturnCode r = DataSource.Query(strsql.ToString(), null, dt);
            id = PublicFuction.CNullToInt64(dt.Rows[0][0]);

            return r;
        }

        /// <summary>
        /// Same Hashtable-to-INSERT construction, aimed at the committee table. The returned id is
        /// the value that detail rows carry as CommitteeID, which DeleteCommittee later uses to
        /// remove them along with the committee.
        /// </summary>
        public ReturnCode InsertCommittee(Hashtable ht, out long id)
        {
            IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
            StringBuilder strsql = new StringBuilder();
            StringBuilder fieldname = new StringBuilder();
            StringBuilder value = new StringBuilder();
            while (myEnumerator.MoveNext())
            {
                fieldname.Append("[" + PublicFuction.CStrToSqlStr(myEnumerator.Key.ToString()).Replace(" ", "") + "],");
                if (!myEnumerator.Value.ToString().Equals(""))
                {
                    value.Append("'" + PublicFuction.CStrToSqlStr(myEnumerator.Value.ToString()) + "',");
                }
                else
                {
                    value.Append("Null,");
                }

            }
            if (fieldname.Length > 0)
            {
                strsql.AppendLine("Insert into Wygl_Owner_CommitteeList ");
                strsql.AppendLine("(");
                strsql.AppendLine(fieldname.ToString().Substring(0, fieldname.ToString().Length - 1));
                strsql.AppendLine(")");
                strsql.AppendLine("values");
                strsql.AppendLine("(");

                strsql.AppendLine(value.ToString().Substring(0, value.ToString().Length - 1));
                strsql.AppendLine(")");
                strsql.AppendLine("select SCOPE_IDENTITY()");
            }

            DataTable dt = new DataTable();
            ReturnCode r = DataSource.Query(strsql.ToString(), null, dt);
            id = PublicFuction.CNullToInt64(dt.Rows[0][0]);

            return r;
        }


        /// <summary>
        /// Same Hashtable-to-INSERT construction, aimed at the committee detail table. For
        /// DeleteCommittee to reach the new row, the keys must include CommitteeID.
        /// </summary>
        public ReturnCode InsertCommitteeDetail(Hashtable ht, out long id)
        {
            IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
            StringBuilder strsql = new StringBuilder();
            StringBuilder fieldname = new StringBuilder();
            StringBuilder value = new StringBuilder();
            while (myEnumerator.MoveNext())
            {
                fieldname.Append("[" + PublicFuction.CStrToSqlStr(myEnumerator.Key.ToString()).Replace(" ", "") + "],");
                if (!myEnumerator.Value.ToString().Equals(""))
                {
                    value.Append("'" + PublicFuction.CStrToSqlStr(myEnumerator.Value.ToString()) + "',");
                }
                else
                {
                    value.Append("Null,");
                }

            }
            if (fieldname.Length > 0)
            {
                strsql.AppendLine("Insert into Wygl_Owner_CommitteeDetailList ");
                strsql.AppendLine("(");
                strsql.AppendLine(fieldname.ToString().Substring(0, fieldname.ToString().Length - 1));
                strsql.AppendLine(")");
                strsql.AppendLine("values");
                strsql.AppendLine("(");

                strsql.AppendLine(value.ToString().Substring(0, value.ToString().Length - 1));
                strsql.AppendLine(")");
                strsql.AppendLine("select SCOPE_IDENTITY()");
            }

            DataTable dt = new DataTable();
            ReturnCode r = DataSource.Query(strsql.ToString(), null, dt);
            id = PublicFuction.CNullToInt64(dt.Rows[0][0]);

            return r;
        }


        /// <summary>
        /// Sets the columns named by the Hashtable keys on the main-table row with this ID and
        /// leaves every other column as it is. This differs from Update(entity), which rewrites
        /// every listed column.
        /// </summary>
        public ReturnCode Update(Hashtable ht, long id)
        {
            StringBuilder strsql = new StringBuilder();

            IDictionaryEnumerator myEnumerator = ht.GetEnumerator();

            strsql.AppendLine("Update Wygl_Owner_ClientManageList Set");
            // n works as a first-item flag. The first pass only moves n to 2, and each later pass
            // writes a comma first, so keys A, B, C give "[A]=..,[B]=..,[C]=.." with no leading or
            // trailing comma.
            int n = 1;
            while (myEnumerator.MoveNext())
            {
                if (n > 1)
                {
                    strsql.Append(",");
                }
                else
                {
                    n++;
                }
                // Any "]" in a key is doubled before bracketing, as SQL Server's bracket quoting
                // requires, so a key "a]b" becomes the column name [a]]b].
                strsql.Append("[" + myEnumerator.Key.ToString().Replace("]", "]]") + "]=");
                // Unlike the Hashtable inserts, the value is trimmed before the emptiness test, so
                // a value of only spaces clears the column to NULL instead of storing the spaces.
                if (!myEnumerator.Value.ToString().Trim().Equals(""))
                {
                    // Single quotes are doubled, so O'Neil is written as 'O''Neil'. The untrimmed
                    // value is used, so surrounding spaces are kept in the stored text.
                    strsql.Append("'" + myEnumerator.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    strsql.Append("Null");
                }


            }
            if (strsql.Length > 0)
            {
                // The id is appended as a number, giving for example " where ID=5", which limits
                // the statement to that row.
                strsql.AppendLine(" where ID=" + id);
            }


            ReturnCode r = DataSource.Execute(strsql.ToString(), null);
            return r;
        }

        /// <summary>
        /// Same partial-update construction as Update(Hashtable), applied to the committee table
        /// row with this ID.
        /// </summary>
        public ReturnCode UpdateCommittee(Hashtable ht, long id)
        {
            StringBuilder strsql = new StringBuilder();

            IDictionaryEnumerator myEnumerator = ht.GetEnumerator();

            strsql.AppendLine("Update Wygl_Owner_CommitteeList Set");
            int n = 1;
            while (myEnumerator.MoveNext())
            {
                if (n > 1)
                {
                    strsql.Append(",");
                }
                else
                {
                    n++;
                }
                strsql.Append("[" + myEnumerator.Key.ToString().Replace("]", "]]") + "]=");
                if (!myEnumerator.Value.ToString().Trim().Equals(""))
                {
                    strsql.Append("'" + myEnumerator.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    strsql.Append("Null");
                }


            }
            if (strsql.Length > 0)
            {
                strsql.AppendLine(" where ID=" + id);
            }


            ReturnCode r = DataSource.Execute(strsql.ToString(), null);
            return r;
        }


        /// <summary>
        /// Same partial-update construction as Update(Hashtable), applied to the contract table row
        /// with this ID.
        /// </summary>
        public ReturnCode UpdateContract(Hashtable ht, long id)
        {
            StringBuilder strsql = new StringBuilder();

            IDictionaryEnumerator myEnumerator = ht.GetEnumerator();

            strsql.AppendLine("Update Wygl_Owner_CommitteeContractList Set");
            int n = 1;
            while (myEnumerator.MoveNext())
            {
                if (n > 1)
                {
                    strsql.Append(",");
                }
                else
                {
                    n++;
                }
                strsql.Append("[" + myEnumerator.Key.ToString().Replace("]", "]]") + "]=");
                if (!myEnumerator.Value.ToString().Trim().Equals(""))
                {
                    strsql.Append("'" + myEnumerator.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    strsql.Append("Null");
                }


            }
            if (strsql.Length > 0)
            {
                strsql.AppendLine(" where ID=" + id);
            }


            ReturnCode r = DataSource.Execute(strsql.ToString(), null);
            return r;
        }

        /// <summary>
        /// Same partial-update construction as Update(Hashtable), applied to the public table row
        /// with this ID.
        /// </summary>
        public ReturnCode UpdatePublic(Hashtable ht, long id)
        {
            StringBuilder strsql = new StringBuilder();

            IDictionaryEnumerator myEnumerator = ht.GetEnumerator();

            strsql.AppendLine("Update Wygl_Owner_CommitteePublicList Set");
            int n = 1;
            while (myEnumerator.MoveNext())
            {
                if (n > 1)
                {
                    strsql.Append(",");
                }
                else
                {
                    n++;
                }
                strsql.Append("[" + myEnumerator.Key.ToString().Replace("]", "]]") + "]=");
                if (!myEnumerator.Value.ToString().Trim().Equals(""))
                {
                    strsql.Append("'" + myEnumerator.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    strsql.Append("Null");
                }


            }
            if (strsql.Length > 0)
            {
                strsql.AppendLine(" where ID=" + id);
            }


            ReturnCode r = DataSource.Execute(strsql.ToString(), null);
            return r;
        }

        /// <summary>
        /// Same partial-update construction as Update(Hashtable), applied to the charge table row
        /// with this ID.
        /// </summary>
        public ReturnCode UpdateCharge(Hashtable ht, long id)
        {
            StringBuilder strsql = new StringBuilder();

            IDictionaryEnumerator myEnumerator = ht.GetEnumerator();

            strsql.AppendLine("Update Wygl_Owner_CommitteeChargeList Set");
            int n = 1;
            while (myEnumerator.MoveNext())
            {
                if (n > 1)
                {
                    strsql.Append(",");
                }
                else
                {
                    n++;
                }
                strsql.Append("[" + myEnumerator.Key.ToString().Replace("]", "]]") + "]=");
                if (!myEnumerator.Value.ToString().Trim().Equals(""))
                {
                    strsql.Append("'" + myEnumerator.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    strsql.Append("Null");
                }


            }
            if (strsql.Length > 0)
            {
                strsql.AppendLine(" where ID=" + id);
            }


            ReturnCode r = DataSource.Execute(strsql.ToString(), null);
            return r;
        }

        /// <summary>
        /// Same partial-update construction as Update(Hashtable), applied to the committee detail
        /// table row with this ID.
        /// </summary>
        public ReturnCode UpdateCommitteeDetail(Hashtable ht, long id)
        {
            StringBuilder strsql = new StringBuilder();

            IDictionaryEnumerator myEnumerator = ht.GetEnumerator();

            strsql.AppendLine("Update Wygl_Owner_CommitteeDetailList Set");
            int n = 1;
            while (myEnumerator.MoveNext())
            {
                if (n > 1)
                {
                    strsql.Append(",");
                }
                else
                {
                    n++;
                }
                strsql.Append("[" + myEnumerator.Key.ToString().Replace("]", "]]") + "]=");
                if (!myEnumerator.Value.ToString().Trim().Equals(""))
                {
                    strsql.Append("'" + myEnumerator.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    strsql.Append("Null");
                }


            }
            if (strsql.Length > 0)
            {
                strsql.AppendLine(" where ID=" + id);
            }


            ReturnCode r = DataSource.Execute(strsql.ToString(), null);
            return r;
        }

        /// <summary>
        /// Returns the contract rows with this Id, as an empty table when none match. Callers check
        /// Rows.Count, since the Query ReturnCode is not handed back.
        /// </summary>
        public DataTable GetContractList(long id)
        {
            StringBuilder strsql = new StringBuilder();
            strsql.AppendLine("select a.* from Wygl_Owner_CommitteeContractList a ");
            strsql.AppendLine("where a.Id=" + id);
            DataTable dt = new DataTable();
            DataSource.Query(strsql.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// Returns the committee rows with this Id, as an empty table when none match; the Query
        /// ReturnCode is not handed back.
        /// </summary>
        public DataTable GetCommitteeList(long id)
        {
            StringBuilder strsql = new StringBuilder();
            strsql.AppendLine("select a.* from Wygl_Owner_CommitteeList a ");
            strsql.AppendLine("where a.Id=" + id);
            DataTable dt = new DataTable();
            DataSource.Query(strsql.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// Returns the public rows with this Id, as an empty table when none match; the Query
        /// ReturnCode is not handed back.
        /// </summary>
        public DataTable GetPublicList(long id)
        {
            StringBuilder strsql = new StringBuilder();
            strsql.AppendLine("select a.* from Wygl_Owner_CommitteePublicList a ");
            strsql.AppendLine("where a.Id=" + id);
            DataTable dt = new DataTable();
            DataSource.Query(strsql.ToString(), null, dt);
            return dt;
        }


        /// <summary>
        /// Reads the main-table row for GetEntity. It selects a.*, so every column that
        /// ConvertEntity indexes is present in the result.
        /// </summary>
        private DataTable Get(long id)
        {
            StringBuilder strsql = new StringBuilder();
            strsql.AppendLine("select a.* from Wygl_Owner_ClientManageList a ");
            strsql.AppendLine("where a.Id=" + id);
            DataTable dt = new DataTable();
            DataSource.Query(strsql.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// Copies one row into a new entity. A NULL column gives "" from ToString (DBNull.ToString
        /// returns the empty string), so each check skips NULLs and leaves the entity's default.
        /// Indexing a column the row lacks throws ArgumentException, so the row must come from a
        /// full select of this table.
        /// </summary>
        private ClientManageInfoEntity ConvertEntity(DataRow dr)
        {
            ClientManageInfoEntity r = new ClientManageInfoEntity();
            if (dr["ID"].ToString() != "")
                r.ID = long.Parse(dr["ID"].ToString());
            if (dr["PrecinctID"].ToString() != "")
                r.PrecinctID = long.Parse(dr["PrecinctID"].ToString());
            // PrecinctName is assigned without a check, so a NULL column gives an empty string
            // here rather than the entity's default.
            r.PrecinctName = dr["PrecinctName"].ToString();

            if (dr["LivingHouseType"].ToString() != "")
                r.LivingHouseType = dr["LivingHouseType"].ToString();
            if (dr["UnLivingHouseType"].ToString() != "")
                r.UnLivingHouseType = dr["UnLivingHouseType"].ToString();
            if (dr["OtherLivingHouseType"].ToString() != "")
                r.OtherLivingHouseType = dr["OtherLivingHouseType"].ToString();
            if (dr["OtherUnLivingHouseType"].ToString() != "")
                r.OtherUnLivingHouseType = dr["OtherUnLivingHouseType"].ToString();
            if (dr["Developers"].ToString() != "")
                r.Developers = dr["Developers"].ToString();
            if (dr["DeliveryDate"].ToString() != "")
                r.DeliveryDate = dr["DeliveryDate"].ToString();
            // decimal.Parse reads the text with the current culture, which is also the culture
            // ToString used to produce it, so a value such as 1234.50 makes the round trip within
            // one process.
            if (dr["AboveGroundArea"].ToString() != "")
                r.AboveGroundArea = decimal.Parse(dr["AboveGroundArea"].ToString());
            if (dr["UnderGroundArea"].ToString() != "")
                r.UnderGroundArea = decimal.Parse(dr["UnderGroundArea"].ToString());
            if (dr["BuildHouseArea"].ToString() != "")
                r.BuildHouseArea = decimal.Parse(dr["BuildHouseArea"].ToString());
            if (dr["BuildClubArea"].ToString() != "")
                r.BuildClubArea = decimal.Parse(dr["BuildClubArea"].ToString());
            if (dr["BuildOfficeArea"].ToString() != "")
                r.BuildOfficeArea = decimal.Parse(dr["BuildOfficeArea"].ToString());
            if (dr["BuildShopArea"].ToString() != "")
                r.BuildShopArea = decimal.Parse(dr["BuildShopArea"].ToString());
            if (dr["BuildMallArea"].ToString() != "")
                r.BuildMallArea = decimal.Parse(dr["BuildMallArea"].ToString());
            if (dr["BuildPropertyArea"].ToString() != "")
                r.BuildPropertyArea = decimal.Parse(dr["BuildPropertyArea"].ToString());
            if (dr["BuildSchoolArea"].ToString() != "")
                r.BuildSchoolArea = decimal.Parse(dr["BuildSchoolArea"].ToString());
            if (dr["BuildTheaterArea"].ToString() != "")
                r.BuildTheaterArea = decimal.Parse(dr["BuildTheaterArea"].ToString());
            if (dr["BuildOtherArea"].ToString() != "")
                r.BuildOtherArea = decimal.Parse(dr["BuildOtherArea"].ToString());
            if (dr["ChargeHouseArea"].ToString() != "")
                r.ChargeHouseArea = decimal.Parse(dr["ChargeHouseArea"].ToString());
            if (dr["ChargeClubArea"].ToString() != "")
                r.ChargeClubArea = decimal.Parse(dr["ChargeClubArea"].ToString());
            if (dr["ChargeOfficeArea"].ToString() != "")
                r.ChargeOfficeArea = decimal.Parse(dr["ChargeOfficeArea"].ToString());
            if (dr["ChargeShopArea"].ToString() != "")
                r.ChargeShopArea = decimal.Parse(dr["ChargeShopArea"].ToString());
            if (dr["ChargeMallArea"].ToString() != "")
                r.ChargeMallArea = decimal.Parse(dr["ChargeMallArea"].ToString());
            if (dr["ChargeSchoolArea"].ToString() != "")
                r.ChargeSchoolArea = decimal.Parse(dr["ChargeSchoolArea"].ToString());
            if (dr["ChargeTheaterArea"].ToString() != "")
                r.ChargeTheaterArea = decimal.Parse(dr["ChargeTheaterArea"].ToString());
            if (dr["EquipmentState"].ToString() != "")
                r.EquipmentState = dr["EquipmentState"].ToString();
            // The parking counts are parsed as int. A stored value outside the int range would
            // throw OverflowException here and stop the whole conversion.
            if (dr["ParkingCount"].ToString() != "")
                r.ParkingCount = int.Parse(dr["ParkingCount"].ToString());
            if (dr["RentParkingCount"].ToString() != "")
                r.RentParkingCount = int.Parse(dr["RentParkingCount"].ToString());
            if (dr["EmptyParkingCount"].ToString() != "")
                r.EmptyParkingCount = int.Parse(dr["EmptyParkingCount"].ToString());
            if (dr["PropertyFee"].ToString() != "")
                r.PropertyFee = decimal.Parse(dr["PropertyFee"].ToString());
            if (dr["ParkingManageFee"].ToString() != "")
                r.ParkingManageFee = decimal.Parse(dr["ParkingManageFee"].ToString());
            if (dr["UnRealPropertyFee"].ToString() != "")
                r.UnRealPropertyFee = decimal.Parse(dr["UnRealPropertyFee"].ToString());
            if (dr["RealPropertyFee"].ToString() != "")
                r.RealPropertyFee = decimal.Parse(dr["RealPropertyFee"].ToString());
            if (dr["UnRealParkingManageFee"].ToString() != "")
                r.UnRealParkingManageFee = decimal.Parse(dr["UnRealParkingManageFee"].ToString());
            if (dr["RealParkingManageFee"].ToString() != "")
                r.RealParkingManageFee = decimal.Parse(dr["RealParkingManageFee"].ToString());
            if (dr["PropertyFeeReason"].ToString() != "")
                r.PropertyFeeReason = dr["PropertyFeeReason"].ToString();
            if (dr["ParkingManageFeeReason"].ToString() != "")
                r.ParkingManageFeeReason = dr["ParkingManageFeeReason"].ToString();
            if (dr["PropertyProfitBegin"].ToString() != "")
                r.PropertyProfitBegin = decimal.Parse(dr["PropertyProfitBegin"].ToString());
            if (dr["PropertyProfitEnd"].ToString() != "")
                r.PropertyProfitEnd = decimal.Parse(dr["PropertyProfitEnd"].ToString());
            if (dr["CommitteeProfitBegin"].ToString() != "")
                r.CommitteeProfitBegin = decimal.Parse(dr["CommitteeProfitBegin"].ToString());
            if (dr["CommitteeProfitEnd"].ToString() != "")
                r.CommitteeProfitEnd = decimal.Parse(dr["CommitteeProfitEnd"].ToString());
            if (dr["ProprietorProfitBegin"].ToString() != "")
                r.ProprietorProfitBegin = decimal.Parse(dr["ProprietorProfitBegin"].ToString());
            if (dr["ProprietorProfitEnd"].ToString() != "")
                r.ProprietorProfitEnd = decimal.Parse(dr["ProprietorProfitEnd"].ToString());
            // Both user columns are parsed as long, so their stored text must be numeric or
            // long.Parse throws FormatException.
            if (dr["UpdateUserID"].ToString() != "")
                r.UpdateUserID = long.Parse(dr["UpdateUserID"].ToString());
            if (dr["CreateUserID"].ToString() != "")
                r.CreateUserID = long.Parse(dr["CreateUserID"].ToString());
            // Dates are turned into text and parsed back with DateTime.Parse under the current
            // culture, so the two timestamps are rebuilt from the text form.
            if (dr["UpdateDate"].ToString() != "")
                r.UpdateDate = DateTime.Parse(dr["UpdateDate"].ToString());
            if (dr["CreateDate"].ToString() != "")
                r.CreateDate = DateTime.Parse(dr["CreateDate"].ToString());
            if (dr["BlockCount"].ToString() != "")
                r.BlockCount = int.Parse(dr["BlockCount"].ToString());
            if (dr["TungCount"].ToString() != "")
                r.TungCount = int.Parse(dr["TungCount"].ToString());
            if (dr["DoorCount"].ToString() != "")
                r.DoorCount = int.Parse(dr["DoorCount"].ToString());
            if (dr["FileID"].ToString() != "")
                r.FileID = long.Parse(dr["FileID"].ToString());
            // PayMode and PayMode2 are assigned without a check, so a NULL column becomes "" on
            // the entity, while the remarks next to them keep their defaults.
            r.PayMode = dr["PayMode"].ToString();
            if (dr["PayRemark"].ToString() != "")
                r.PayRemark = dr["PayRemark"].ToString();
            r.PayMode2 = dr["PayMode2"].ToString();
            if (dr["PayRemark2"].ToString() != "")
                r.PayRemark2 = dr["PayRemark2"].ToString();
            // The equipment columns (gateway through other equipment) are counts parsed as int,
            // each skipped when NULL.
            if (dr["Gateway"].ToString() != "") r.Gateway = int.Parse(dr["Gateway"].ToString());
             if (dr["WaterBox"].ToString() != "") r.WaterBox = int.Parse(dr["WaterBox"].ToString());
              if (dr["Reservoir"].ToString() != "") r.Reservoir = int.Parse(dr["Reservoir"].ToString());
              if (dr["Elevator"].ToString() != "") r.Elevator = int.Parse(dr["Elevator"].ToString());
              if (dr["Escalator"].ToString() != "") r.Escalator = int.Parse(dr["Escalator"].ToString());
              if (dr["DomesticPump"].ToString() != "") r.DomesticPump = int.Parse(dr["DomesticPump"].ToString());
              if (dr["FirePump"].ToString() != "") r.FirePump = int.Parse(dr["FirePump"].ToString());
              if (dr["Fan"].ToString() != "") r.Fan = int.Parse(dr["Fan"].ToString());
              if (dr["Transformer"].ToString() != "") r.Transformer = int.Parse(dr["Transformer"].ToString());
                if (dr["OtherEquip"].ToString() != "") r.OtherEquip = int.Parse(dr["OtherEquip"].ToString());
                if (dr["ChargeOtherArea"].ToString() != "") r.ChargeOtherArea = decimal.Parse(dr["ChargeOtherArea"].ToString());
                if (dr["ChargeTotalArea"].ToString() != "") r.ChargeTotalArea = decimal.Parse(dr["ChargeTotalArea"].ToString());
                if (dr["BuildTotalArea"].ToString() != "") r.BuildTotalArea = decimal.Parse(dr["BuildTotalArea"].ToString());
                if (dr["FloorParkingCount"].ToString() != "") r.FloorParkingCount = int.Parse(dr["FloorParkingCount"].ToString());
                if (dr["UnderPropertyParkingCount"].ToString() != "") r.UnderPropertyParkingCount = int.Parse(dr["UnderPropertyParkingCount"].ToString());
                if (dr["UnderShareParkingCount"].ToString() != "") r.UnderShareParkingCount = int.Parse(dr["UnderShareParkingCount"].ToString());
                if (dr["UnderSingleParkingCount"].ToString() != "") r.UnderSingleParkingCount = int.Parse(dr["UnderSingleParkingCount"].ToString());
                if (dr["UnderAttachedParkingCount"].ToString() != "") r.UnderAttachedParkingCount = int.Parse(dr["UnderAttachedParkingCount"].ToString());
                if (dr["PropertyParkingCount"].ToString() != "") r.PropertyParkingCount = int.Parse(dr["PropertyParkingCount"].ToString());
                if (dr["ShareParkingCount"].ToString() != "") r.ShareParkingCount = int.Parse(dr["ShareParkingCount"].ToString());
                if (dr["EquipRemark"].ToString() != "") r.EquipRemark = dr["EquipRemark"].ToString();
                // IsExistManage is read back as an int, matching the Int parameter that Insert and
                // Update bind for it.
                if (dr["IsExistManage"].ToString() != "") r.IsExistManage = int.Parse(dr["IsExistManage"].ToString());
            return r;
        }

        /// <summary>
        /// Builds one batch with two statements: the requested page of filtered rows, then the
        /// count of all filtered rows. The page comes back in Tables[0] and the count fills
        /// totalCount from Tables[1].
        /// </summary>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // With no sort given, rows are numbered by descending ID, so the newest identities
            // come first. orderby is used as raw ORDER BY text inside OVER().
            orderby = String.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
            StringBuilder strsql = new StringBuilder();
            strsql.AppendLine("select * from ");
            strsql.AppendLine("(");
            // ROW_NUMBER numbers the filtered rows 1..N in the requested order, and the outer
            // query then keeps a window of those numbers.
            strsql.AppendLine("	    select row_number()over (order by " + orderby + ") rowIndex,");
            strsql.AppendLine("         a.*");
            strsql.AppendLine("     from Wygl_Owner_ClientManageList a");
            // The fixed "where 1=1" lets condition be empty, which matches every row, or a
            // fragment that starts with AND, such as "and a.PrecinctID=3".
            strsql.AppendLine("     where 1=1 " + condition);
            strsql.AppendLine(") mail");
            // currentPage is zero-based: with pageSize 20, page 0 keeps rows 1 to 20 and page 2
            // keeps rows 41 to 60. A currentPage past the last page gives an empty table.
            strsql.AppendLine("where mail.rowIndex between " + (pageSize * currentPage + 1) + " and  " + pageSize * (currentPage + 1));
            strsql.AppendLine("");
            // The count repeats the same condition without paging, so totalCount reports every
            // match, for example 57 rows filling three pages of 20.
            strsql.AppendLine("select COUNT(*) from Wygl_Owner_ClientManageList a");
            strsql.AppendLine("where 1=1 " + condition);
            DataSet ds = new DataSet();
            DataSource.Query(strsql.ToString(), ds);
            // Tables[1] exists only because the count statement is the second statement in the
            // batch; reordering the statements would swap the indexes used here.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// Same page query as the overload above without the count statement, so its single result
        /// set is Tables[0].
        /// </summary>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            orderby = String.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
            StringBuilder strsql = new StringBuilder();
            strsql.AppendLine("select * from ");
            strsql.AppendLine("(");
            strsql.AppendLine("	    select row_number()over (order by " + orderby + ") rowIndex,");
            strsql.AppendLine("         a.*");
            strsql.AppendLine("     from Wygl_Owner_ClientManageList a");
            strsql.AppendLine("     where 1=1 " + condition);
            strsql.AppendLine(") mail");
            strsql.AppendLine("where mail.rowIndex between " + (pageSize * currentPage + 1) + " and  " + pageSize * (currentPage + 1));
            strsql.AppendLine("");
            DataSet ds = new DataSet();
            DataSource.Query(strsql.ToString(), ds);
            return ds.Tables[0];
        }

        /// <summary>
        /// Runs only the count half of the paged query with the same "where 1=1" rule for
        /// condition, and reads the result from Tables[0].
        /// </summary>
        private int GetByQueryCount(string condition)
        {
            StringBuilder strsql = new StringBuilder();

            strsql.AppendLine("select COUNT(*) from Wygl_Owner_ClientManageList a");
            strsql.AppendLine("where 1=1 " + condition);
            DataSet ds = new DataSet();
            DataSource.Query(strsql.ToString(), ds);
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);

        }


        /// <summary>
        /// Despite its name, this runs the contract-list search procedure. whereCondition goes as
        /// NVarChar with size -1 (unbounded), and the current user's id is sent so the procedure
        /// can take it into account.
        /// </summary>
        public DataTable SearchDataByCondition(string whereCondition, int pageIndex, int pageSize, out int totalCount)
        {       //调用存储过程搜索数据
            ParameterList plist = new ParameterList();
            plist.addParameter("@WhereCondition", System.Data.SqlDbType.NVarChar, -1, whereCondition);
            plist.addParameter("@PageIndex", System.Data.SqlDbType.Int, 4, pageIndex);
            plist.addParameter("@PageSize", System.Data.SqlDbType.Int, 4, pageSize);
            plist.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, SystemUsers.UserID);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Wygl_Owner_CommitteeContractListByCondition", plist, dt);
            // The total row count is taken from the ReturnCode's Code rather than from a result
            // table, so the procedure must report the count there.
            totalCount = rc.Code;
            return dt;
        }

        /// <summary>
        /// Runs the charge-list search procedure with the same four parameters and takes the total
        /// count from the ReturnCode's Code.
        /// </summary>
        public DataTable SearchChargeByCondition(string whereCondition, int pageIndex, int pageSize, out int totalCount)
        {       //调用存储过程搜索数据
            ParameterList plist = new ParameterList();
            plist.addParameter("@WhereCondition", System.Data.SqlDbType.NVarChar, -1, whereCondition);
            plist.addParameter("@PageIndex", System.Data.SqlDbType.Int, 4, pageIndex);
            plist.addParameter("@PageSize", System.Data.SqlDbType.Int, 4, pageSize);
            plist.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, SystemUsers.UserID);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Wygl_Owner_CommitteeChargeListByCondition", plist, dt);
            totalCount = rc.Code;
            return dt;
        }

        /// <summary>
        /// Runs the public-list search procedure with the same four parameters and takes the total
        /// count from the ReturnCode's Code.
        /// </summary>
        public DataTable SearchPublicByCondition(string whereCondition, int pageIndex, int pageSize, out int totalCount)
        {       //调用存储过程搜索数据
            ParameterList plist = new ParameterList();
            plist.addParameter("@WhereCondition", System.Data.SqlDbType.NVarChar, -1, whereCondition);
            plist.addParameter("@PageIndex", System.Data.SqlDbType.Int, 4, pageIndex);
            plist.addParameter("@PageSize", System.Data.SqlDbType.Int, 4, pageSize);
            plist.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, SystemUsers.UserID);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Wygl_Owner_CommitteePublicListByCondition", plist, dt);
            totalCount = rc.Code;
            return dt;
        }

        /// <summary>
        /// Runs the committee-detail search procedure with the same four parameters and takes the
        /// total count from the ReturnCode's Code.
        /// </summary>
        public DataTable SearchCommitteeDetailByCondition(string whereCondition, int pageIndex, int pageSize, out int totalCount)
        {       //调用存储过程搜索数据
            ParameterList plist = new ParameterList();
            plist.addParameter("@WhereCondition", System.Data.SqlDbType.NVarChar, -1, whereCondition);
            plist.addParameter("@PageIndex", System.Data.SqlDbType.Int, 4, pageIndex);
            plist.addParameter("@PageSize", System.Data.SqlDbType.Int, 4, pageSize);
            plist.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, SystemUsers.UserID);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Wygl_Owner_CommitteeDetailListByCondition", plist, dt);
            totalCount = rc.Code;
            return dt;
        }

        /// <summary>
        /// Searches the main client-management table through its procedure instead of the inline
        /// SQL of GetByQuery. Paging and the meaning of pageIndex are decided by the procedure, and
        /// the total count comes from the ReturnCode's Code.
        /// </summary>
        public DataTable SearchListByCondition(string whereCondition,int pageIndex, int pageSize, out int totalCount)
        {       //调用存储过程搜索数据
            ParameterList plist = new ParameterList();
            plist.addParameter("@WhereCondition", System.Data.SqlDbType.NVarChar, -1, whereCondition);
            plist.addParameter("@PageIndex", System.Data.SqlDbType.Int, 4, pageIndex);
            plist.addParameter("@PageSize", System.Data.SqlDbType.Int, 4, pageSize);
            plist.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, SystemUsers.UserID);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Wygl_Owner_ClientManageListByCondition", plist, dt);
            totalCount = rc.Code;
            return dt;
        }


        /// <summary>
        /// Runs the committee-list search procedure with the same four parameters; dt holds the
        /// returned page, and totalCount comes from the ReturnCode's Code.
        /// </summary>
        public DataTable SearchCommitteeByCondition(string whereCondition, int pageIndex, int pageSize, out int totalCount)
        {       //调用存储过程搜索数据
            ParameterList plist = new ParameterList();
            plist.addParameter("@WhereCondition", System.Data.SqlDbType.NVarChar, -1, whereCondition);
            plist.addParameter("@PageIndex", System.Data.SqlDbType.Int, 4, pageIndex);
            plist.addParameter("@PageSize", System.Data.SqlDbType.Int, 4, pageSize);
            plist.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, SystemUsers.UserID);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Wygl_Owner_CommitteeListByCondition", plist, dt);
            totalCount = rc.Code;
            return dt;
        }

    }
}
