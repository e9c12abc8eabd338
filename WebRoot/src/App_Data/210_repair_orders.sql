-- 维保修单（登记、列表、审核、作废、转服务单、打印）、派工（保存、检查、复核、取消、记录）与维保修报表的存储过程
-- (tables in 200_repair.sql)

-- ============================================================ 登记用数据

-- 用户所管的管理处（项目，House.Level = 1；CRM_OperatorHouse 所列，系统管理员 UserID 1 为全部）
CREATE PROCEDURE SR_Repair_GetOperatorHouse @UserID bigint
AS
BEGIN
    SET NOCOUNT ON
    SELECT h.ID AS HouseID, h.HouseName FROM House h
    WHERE h.Level = 1 AND (@UserID = 1 OR h.ID IN (SELECT o.HouseID FROM CRM_OperatorHouse o WHERE o.OperatorCode = @UserID))
    ORDER BY h.ID
END
GO

-- 登记页初始数据：0 可选管理处，1 当前用户（默认接待人）
CREATE PROCEDURE SR_Repair_GetInitData @UserID bigint
AS
BEGIN
    SET NOCOUNT ON
    SELECT h.ID AS HouseID, h.HouseName FROM House h
    WHERE h.Level = 1 AND (@UserID = 1 OR h.ID IN (SELECT o.HouseID FROM CRM_OperatorHouse o WHERE o.OperatorCode = @UserID))
    ORDER BY h.ID
    SELECT u.UserID, u.UserName FROM System_Users u WHERE u.UserID = @UserID
END
GO

-- 报修来源（参数类型 602110 的取值）
CREATE PROCEDURE SR_Repair_GetSourceList
AS
BEGIN
    SET NOCOUNT ON
    SELECT ParamValueID AS ID, ParamValueName AS Name FROM System_ParamValue WHERE ParamTypeID = 602110 ORDER BY OrderID, ParamValueID
END
GO

-- 可选管理处（用户所管的，同上）：@Condition 为调用方追加的条件（不带别名的 House 列）
CREATE PROCEDURE SR_Repair_SelectPrecinct @UserID bigint, @Condition nvarchar(max) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @sql nvarchar(max)
    SET @sql = N'SELECT ID, HouseName FROM House WHERE Level = 1'
        + N' AND (@UserID = 1 OR ID IN (SELECT o.HouseID FROM CRM_OperatorHouse o WHERE o.OperatorCode = @UserID)) '
        + COALESCE(@Condition, '') + N' ORDER BY ID'
    EXEC sp_executesql @sql, N'@UserID bigint', @UserID
END
GO

-- 可选房屋（管理处以下没有下级的房产，A 为房屋），按助记输入（名称、编码）过滤
CREATE PROCEDURE SR_Repair_SelectCustomerRoom @HelpInput nvarchar(100) = '', @UserID bigint = 0, @Condition nvarchar(max) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @sql nvarchar(max)
    SET @sql = N'SELECT TOP 50 A.ID AS HouseID, A.HouseName FROM House A WHERE ISNULL(A.Level, 0) <> 1'
        + N' AND NOT EXISTS (SELECT 1 FROM House c WHERE c.ParentID = A.ID)'
        + N' AND (A.HouseName LIKE ''%'' + @HelpInput + ''%'' OR ISNULL(A.HouseCode, '''') LIKE ''%'' + @HelpInput + ''%'') '
        + COALESCE(@Condition, '') + N' ORDER BY A.ID'
    EXEC sp_executesql @sql, N'@HelpInput nvarchar(100)', @HelpInput
END
GO

-- 房屋的交房、合同入伙、通知入伙日期
CREATE PROCEDURE SR_Repair_GetHouseDate @HouseID bigint
AS
BEGIN
    SET NOCOUNT ON
    SELECT DeliverDate, ContractMoveInDate, NoticeMoveInDate FROM House WHERE ID = @HouseID
END
GO

-- 用户可见的维保修报表菜单：@MenuID 下、用户的角色有权限的菜单
CREATE PROCEDURE SR_Repair_GetReportMenuList @UserID bigint, @MenuID nvarchar(50) = ''
AS
BEGIN
    SET NOCOUNT ON
    SELECT DISTINCT rr.MenuID FROM System_RoleRight rr JOIN System_RoleUser ru ON ru.RoleID = rr.RoleID
    WHERE ru.UserID = @UserID AND rr.MenuID LIKE @MenuID + '%' AND rr.MenuID <> @MenuID
    ORDER BY rr.MenuID
END
GO

-- ============================================================ 维保修单

-- 保存维保修单（@ID 为 0 时新增，单号 WB+日期+当日序号）。@DetailStr：明细间以 | 分隔，每条为
--   明细ID^报修内容^标准化问题ID^施工班组ID^签证串，签证串为 签证ID*工程量 以 ; 分隔；
-- 串里没有的旧明细（未派工的）删去。成功返回单据ID；要改的单不存在或已作废返回 -1
CREATE PROCEDURE SR_Repair_Save @ID bigint, @PrecinctID bigint = 0, @CustomerRoomID bigint = 0, @CustomerID bigint = 0,
    @ContactName nvarchar(50) = '', @ContactPhone nvarchar(100) = '', @ContractMoveInDate datetime = NULL, @NoticeMoveInDate datetime = NULL,
    @DeliverDate datetime = NULL, @Remark nvarchar(max) = '', @ServiceKind int = 0, @IsBreak int = 0, @MakeUpStatus int = 0, @MakeUpDate datetime = NULL,
    @ReceptionUserID bigint = 0, @ReceptionDate datetime = NULL, @ArriveDate datetime = NULL, @AccomplishTime datetime = NULL, @BackDate datetime = NULL,
    @State int = 0, @DetailStr nvarchar(max) = '', @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @rest nvarchar(max), @row nvarchar(max), @visas nvarchar(max), @visa nvarchar(200), @p int, @q int, @order int
    DECLARE @DetailID bigint, @Content nvarchar(1000), @QuestionID bigint, @ConstructionID bigint, @VisaID bigint, @Count decimal(18,4)
    DECLARE @Day varchar(8), @Seq int
    DECLARE @Kept TABLE (ID bigint)

    IF @ID > 0 AND NOT EXISTS (SELECT 1 FROM SR_Repair WHERE ID = @ID AND IsDiscard = 0)
        RETURN -1

    BEGIN TRAN
    IF @ID = 0
    BEGIN
        SET @Day = REPLACE(CONVERT(varchar(10), GETDATE(), 120), '-', '')
        SELECT @Seq = COUNT(1) + 1 FROM SR_Repair WHERE LEFT(ServicesID, 10) = 'WB' + @Day
        INSERT INTO SR_Repair (ServicesID, PrecinctID, CustomerRoomID, CustomerID, ContactName, ContactPhone, ContractMoveInDate, NoticeMoveInDate,
            DeliverDate, Remark, ServiceKind, IsBreak, MakeUpStatus, MakeUpDate, ReceptionUserID, ReceptionDate, ArriveDate, AccomplishTime, BackDate,
            State, CreateUserID, CreateDate)
        VALUES ('WB' + @Day + RIGHT('0000' + CAST(@Seq AS varchar(10)), 4), @PrecinctID, @CustomerRoomID, @CustomerID, @ContactName, @ContactPhone,
            @ContractMoveInDate, @NoticeMoveInDate, @DeliverDate, @Remark, @ServiceKind, @IsBreak, @MakeUpStatus, @MakeUpDate, @ReceptionUserID,
            @ReceptionDate, @ArriveDate, @AccomplishTime, @BackDate, @State, @UserID, GETDATE())
        SET @ID = SCOPE_IDENTITY()
    END
    ELSE
        UPDATE SR_Repair SET PrecinctID = @PrecinctID, CustomerRoomID = @CustomerRoomID, CustomerID = @CustomerID, ContactName = @ContactName,
            ContactPhone = @ContactPhone, ContractMoveInDate = @ContractMoveInDate, NoticeMoveInDate = @NoticeMoveInDate, DeliverDate = @DeliverDate,
            Remark = @Remark, ServiceKind = @ServiceKind, IsBreak = @IsBreak, MakeUpStatus = @MakeUpStatus, MakeUpDate = @MakeUpDate,
            ReceptionUserID = @ReceptionUserID, ReceptionDate = @ReceptionDate, ArriveDate = @ArriveDate, AccomplishTime = @AccomplishTime,
            BackDate = @BackDate, State = @State, UpdateUserID = @UserID, UpdateDate = GETDATE()
        WHERE ID = @ID

    SET @rest = COALESCE(@DetailStr, '')
    SET @order = 0
    WHILE LEN(@rest) > 0
    BEGIN
        SET @p = CHARINDEX('|', @rest)
        IF @p = 0
        BEGIN
            SET @row = @rest
            SET @rest = ''
        END
        ELSE
        BEGIN
            SET @row = LEFT(@rest, @p - 1)
            SET @rest = SUBSTRING(@rest, @p + 1, LEN(@rest))
        END
        IF LEN(@row) > 0
        BEGIN
            SET @order = @order + 1
            SET @row = @row + '^^^^^'
            SET @p = CHARINDEX('^', @row)
            SET @DetailID = CAST(ISNULL(NULLIF(LEFT(@row, @p - 1), ''), '0') AS bigint)
            SET @row = SUBSTRING(@row, @p + 1, LEN(@row))
            SET @p = CHARINDEX('^', @row)
            SET @Content = LEFT(@row, @p - 1)
            SET @row = SUBSTRING(@row, @p + 1, LEN(@row))
            SET @p = CHARINDEX('^', @row)
            SET @QuestionID = CAST(ISNULL(NULLIF(LEFT(@row, @p - 1), ''), '0') AS bigint)
            SET @row = SUBSTRING(@row, @p + 1, LEN(@row))
            SET @p = CHARINDEX('^', @row)
            SET @ConstructionID = CAST(ISNULL(NULLIF(LEFT(@row, @p - 1), ''), '0') AS bigint)
            SET @row = SUBSTRING(@row, @p + 1, LEN(@row))
            SET @p = CHARINDEX('^', @row)
            SET @visas = LEFT(@row, @p - 1)

            IF @DetailID > 0 AND EXISTS (SELECT 1 FROM SR_RepairDetail WHERE ID = @DetailID AND RepairID = @ID)
                UPDATE SR_RepairDetail SET OrderID = @order, Content = @Content, QuestionID = @QuestionID, ConstructionID = @ConstructionID WHERE ID = @DetailID
            ELSE
            BEGIN
                INSERT INTO SR_RepairDetail (RepairID, OrderID, Content, QuestionID, ConstructionID, CreateDate)
                VALUES (@ID, @order, @Content, @QuestionID, @ConstructionID, GETDATE())
                SET @DetailID = SCOPE_IDENTITY()
            END
            INSERT INTO @Kept (ID) VALUES (@DetailID)

            DELETE FROM SR_RepairDetailVisa WHERE RepairDetailID = @DetailID
            WHILE LEN(@visas) > 0
            BEGIN
                SET @q = CHARINDEX(';', @visas)
                IF @q = 0
                BEGIN
                    SET @visa = @visas
                    SET @visas = ''
                END
                ELSE
                BEGIN
                    SET @visa = LEFT(@visas, @q - 1)
                    SET @visas = SUBSTRING(@visas, @q + 1, LEN(@visas))
                END
                IF LEN(@visa) > 0
                BEGIN
                    SET @q = CHARINDEX('*', @visa + '*')
                    SET @VisaID = CAST(ISNULL(NULLIF(LEFT(@visa, @q - 1), ''), '0') AS bigint)
                    SET @Count = CAST(ISNULL(NULLIF(SUBSTRING(@visa, @q + 1, 50), ''), '0') AS decimal(18,4))
                    IF @VisaID > 0
                        INSERT INTO SR_RepairDetailVisa (RepairID, RepairDetailID, VisaID, ProjectCount) VALUES (@ID, @DetailID, @VisaID, @Count)
                END
            END
        END
    END

    -- 串里没有的旧明细（未派工的）删去
    DELETE FROM SR_RepairDetailVisa WHERE RepairID = @ID AND RepairDetailID NOT IN (SELECT ID FROM @Kept)
        AND RepairDetailID NOT IN (SELECT RepairDetailID FROM SR_RepairAssignJob WHERE RepairID = @ID)
    DELETE FROM SR_RepairDetail WHERE RepairID = @ID AND ID NOT IN (SELECT ID FROM @Kept)
        AND ID NOT IN (SELECT RepairDetailID FROM SR_RepairAssignJob WHERE RepairID = @ID)

    -- 签证单价与小计
    UPDATE dv SET CalcPrice = ROUND((ISNULL(v.MaterialPrice, 0) * (1 + ISNULL(v.MaterialLoss, 0) / 100) + ISNULL(v.OtherFee, 0) + ISNULL(v.DismantlePrice, 0))
            * (CASE WHEN v.CalTaxRate = 1 THEN 1 + ISNULL((SELECT MAX(t.SumRate) FROM SR_RepairTaxRate t WHERE t.PrecinctID = @PrecinctID AND ISNULL(t.IsClose, 0) = 0), 0) / 100 ELSE 1 END), 2)
    FROM SR_RepairDetailVisa dv JOIN SR_RepairVisa v ON v.ID = dv.VisaID
    WHERE dv.RepairID = @ID
    UPDATE SR_RepairDetailVisa SET Subtotal = ROUND(CalcPrice * ProjectCount, 2) WHERE RepairID = @ID
    COMMIT
    RETURN @ID
END
GO

-- 一张维保修单（ServiceState 为所转服务单的状态：作废的单视同关闭，为 4）
CREATE PROCEDURE SR_Repair_Get @ID bigint
AS
BEGIN
    SET NOCOUNT ON
    SELECT r.*, ISNULL(p.HouseName, '') AS PrecinctName, ISNULL(rm.HouseName, '') AS CustomerRoomName, ISNULL(c.CustomerName, '') AS CustomerName,
        ISNULL(ru.UserName, '') AS ReceptionUserName, ISNULL(uu.UserName, '') AS UpdateUserName,
        COALESCE((SELECT s.ServiceState FROM SR_Services s WHERE s.ID = r.ServiceID), CASE WHEN r.IsDiscard = 1 THEN '4' ELSE '' END) AS ServiceState
    FROM SR_Repair r
    LEFT JOIN House p ON p.ID = r.PrecinctID
    LEFT JOIN House rm ON rm.ID = r.CustomerRoomID
    LEFT JOIN Wygl_Tenement_CustomerInfo c ON c.ID = r.CustomerID
    LEFT JOIN System_Users ru ON ru.UserID = r.ReceptionUserID
    LEFT JOIN System_Users uu ON uu.UserID = r.UpdateUserID
    WHERE r.ID = @ID
END
GO

-- 明细：0 报修内容（问题、施工班组），1 各条的签证项目，2 派工
CREATE PROCEDURE SR_Repair_GetDetailList @RepairID bigint
AS
BEGIN
    SET NOCOUNT ON
    SELECT d.ID, d.RepairID, d.OrderID, d.Content, d.QuestionID, ISNULL(q.QuestionName, '') AS QuestionName, ISNULL(q.AncestorName, '') AS QuestionAncestorName,
        d.ConstructionID, ISNULL(c.ConstructionName, '') AS ConstructionName, ISNULL(c.AncestorName, '') AS ConstructionAncestorName, ISNULL(c.ParentID, 0) AS ConstructionParentID
    FROM SR_RepairDetail d
    LEFT JOIN SR_RepairQuestion q ON q.ID = d.QuestionID
    LEFT JOIN SR_RepairConstruction c ON c.ID = d.ConstructionID
    WHERE d.RepairID = @RepairID
    ORDER BY d.OrderID, d.ID
    SELECT dv.ID, dv.RepairDetailID, dv.VisaID, v.Code, v.VisaName, v.Unit, dv.ProjectCount, dv.CalcPrice, dv.Subtotal
    FROM SR_RepairDetailVisa dv JOIN SR_RepairVisa v ON v.ID = dv.VisaID
    WHERE dv.RepairID = @RepairID
    ORDER BY dv.RepairDetailID, dv.ID
    SELECT a.ID, a.RepairDetailID, a.AssignJobType, a.PersonID, p.Name AS PersonName, a.Status
    FROM SR_RepairAssignJob a LEFT JOIN SR_RepairPerson p ON p.ID = a.PersonID
    WHERE a.RepairID = @RepairID
    ORDER BY a.ID
END
GO

-- 分页查询（B 为维保修单及其名称列；不含作废的单；给了用户时只取其所管管理处的单，系统管理员与 0 为全部）
CREATE PROCEDURE SR_Repair_GetByQuery @PageIndex int, @PageSize int, @Condition nvarchar(max) = '', @OrderBy nvarchar(250) = '', @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @From nvarchar(max), @sql nvarchar(max)
    IF LTRIM(COALESCE(@OrderBy, '')) = '' SET @OrderBy = 'ID DESC'
    SET @From = N' FROM (SELECT r.*, p.HouseName AS PrecinctName, rm.HouseName AS CustomerRoomName, c.CustomerName, ru.UserName AS ReceptionUserName,'
        + N' uu.UserName AS UpdateUserName, CASE WHEN r.ServiceKind = 1 THEN ''地产'' ELSE ''物业'' END AS ServiceStateName'
        + N' FROM SR_Repair r LEFT JOIN House p ON p.ID = r.PrecinctID LEFT JOIN House rm ON rm.ID = r.CustomerRoomID'
        + N' LEFT JOIN Wygl_Tenement_CustomerInfo c ON c.ID = r.CustomerID LEFT JOIN System_Users ru ON ru.UserID = r.ReceptionUserID'
        + N' LEFT JOIN System_Users uu ON uu.UserID = r.UpdateUserID WHERE r.IsDiscard = 0'
        + CASE WHEN @UserID IN (0, 1) THEN N'' ELSE N' AND r.PrecinctID IN (SELECT o.HouseID FROM CRM_OperatorHouse o WHERE o.OperatorCode = '
            + CAST(@UserID AS nvarchar(20)) + N')' END
        + N') B WHERE 1=1 ' + COALESCE(@Condition, '')
    SET @sql = N'SELECT * FROM (SELECT ROW_NUMBER() OVER (ORDER BY ' + @OrderBy + N') AS IndexID, B.*' + @From
        + N') t WHERE t.IndexID > ' + CAST(@PageIndex * @PageSize AS nvarchar(20)) + N' AND t.IndexID <= ' + CAST((@PageIndex + 1) * @PageSize AS nvarchar(20)) + N' ORDER BY t.IndexID'
    EXEC(@sql)
    SET @sql = N'SELECT COUNT(1) AS TotalCount' + @From
    EXEC(@sql)
END
GO

-- 作废（逗号分隔的ID）：返回作废的张数，没有可作废的单返回 -1
CREATE PROCEDURE SR_Repair_Discard @IDs nvarchar(max), @UserID bigint
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @n int
    UPDATE SR_Repair SET IsDiscard = 1, DiscardUserID = @UserID, DiscardDate = GETDATE(), UpdateUserID = @UserID, UpdateDate = GETDATE()
    WHERE IsDiscard = 0 AND CHARINDEX(',' + CAST(ID AS varchar(20)) + ',', ',' + COALESCE(@IDs, '') + ',') > 0
    SET @n = @@ROWCOUNT
    IF @n = 0 RETURN -1
    RETURN @n
END
GO

-- 审核（只审地产单 ServiceKind = 1）：审核时间记入 BackDate。单不存在或作废 -1，不需审核 -2，已审核 -3
CREATE PROCEDURE SR_Repair_Audit @ID bigint, @UserID bigint, @AuditRemark nvarchar(500) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @Kind int, @IsAudit int
    SELECT @Kind = ServiceKind, @IsAudit = IsAudit FROM SR_Repair WHERE ID = @ID AND IsDiscard = 0
    IF @Kind IS NULL RETURN -1
    IF @Kind <> 1 RETURN -2
    IF @IsAudit = 1 RETURN -3
    UPDATE SR_Repair SET IsAudit = 1, AuditUserID = @UserID, AuditDate = GETDATE(), AuditRemark = @AuditRemark, BackDate = GETDATE()
    WHERE ID = @ID
    RETURN 1
END
GO

-- 转回服务单：单不存在或作废 -1；不是由服务单转来的（没有服务单记录）-2
CREATE PROCEDURE SR_Repair_ToService @ID bigint, @UserID bigint
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @ServiceID bigint
    SELECT @ServiceID = ISNULL(ServiceID, 0) FROM SR_Repair WHERE ID = @ID AND IsDiscard = 0
    IF @ServiceID IS NULL RETURN -1
    IF @ServiceID = 0 RETURN -2
    UPDATE SR_Repair SET IsToService = 1, ToServiceDate = GETDATE(), UpdateUserID = @UserID, UpdateDate = GETDATE() WHERE ID = @ID
    RETURN 1
END
GO

-- ============================================================ 打印

-- 合并打印的主数据（一行）：单据、房屋（RoomName）、客户及所选明细的合计
CREATE PROCEDURE SR_Repair_GetMergePrintData @RepairID bigint, @RepairDetailIDs nvarchar(max) = ''
AS
BEGIN
    SET NOCOUNT ON
    SELECT r.ID, r.ServicesID, ISNULL(p.HouseName, '') AS PrecinctName, ISNULL(rm.HouseName, '') AS RoomName, ISNULL(rm.HouseName, '') AS CustomerRoomName,
        ISNULL(c.CustomerName, '') AS CustomerName, r.ContactName, r.ContactPhone, r.Remark, ISNULL(ru.UserName, '') AS ReceptionUserName,
        CONVERT(varchar(10), r.ReceptionDate, 120) AS ReceptionDate, CONVERT(varchar(10), r.AccomplishTime, 120) AS AccomplishTime,
        CONVERT(varchar(10), GETDATE(), 120) AS PrintDate,
        ISNULL((SELECT SUM(dv.Subtotal) FROM SR_RepairDetailVisa dv WHERE dv.RepairID = r.ID
            AND (COALESCE(@RepairDetailIDs, '') = '' OR CHARINDEX(',' + CAST(dv.RepairDetailID AS varchar(20)) + ',', ',' + @RepairDetailIDs + ',') > 0)), 0) AS Total
    FROM SR_Repair r
    LEFT JOIN House p ON p.ID = r.PrecinctID
    LEFT JOIN House rm ON rm.ID = r.CustomerRoomID
    LEFT JOIN Wygl_Tenement_CustomerInfo c ON c.ID = r.CustomerID
    LEFT JOIN System_Users ru ON ru.UserID = r.ReceptionUserID
    WHERE r.ID = @RepairID
END
GO

-- 打印明细：0 报修内容（ID、Content），1 其签证行（ID 为明细ID；Total 为该条明细的合计）
CREATE PROCEDURE SR_Repair_GetPrintDetail @RepairID bigint, @RepairDetailIDs nvarchar(max) = ''
AS
BEGIN
    SET NOCOUNT ON
    SELECT d.ID, CASE WHEN ISNULL(d.Content, '') = '' THEN ISNULL(q.QuestionName, '') ELSE d.Content END AS Content
    FROM SR_RepairDetail d LEFT JOIN SR_RepairQuestion q ON q.ID = d.QuestionID
    WHERE d.RepairID = @RepairID
      AND (COALESCE(@RepairDetailIDs, '') = '' OR CHARINDEX(',' + CAST(d.ID AS varchar(20)) + ',', ',' + @RepairDetailIDs + ',') > 0)
    ORDER BY d.OrderID, d.ID
    SELECT dv.RepairDetailID AS ID, v.VisaName, dv.ProjectCount, v.Unit, dv.CalcPrice, dv.Subtotal,
        (SELECT SUM(x.Subtotal) FROM SR_RepairDetailVisa x WHERE x.RepairDetailID = dv.RepairDetailID) AS Total
    FROM SR_RepairDetailVisa dv JOIN SR_RepairVisa v ON v.ID = dv.VisaID
    WHERE dv.RepairID = @RepairID
      AND (COALESCE(@RepairDetailIDs, '') = '' OR CHARINDEX(',' + CAST(dv.RepairDetailID AS varchar(20)) + ',', ',' + @RepairDetailIDs + ',') > 0)
    ORDER BY dv.RepairDetailID, dv.ID
END
GO

-- 所选明细签证的合计（Total）及其中文大写金额（TotalChN）
CREATE PROCEDURE SR_Repair_GetSpecialTotal @RepairID bigint, @RepairDetailIDs nvarchar(max) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @Total decimal(18,2), @n bigint, @s varchar(30), @ChN nvarchar(100), @i int, @len int, @digit int, @pos int
    DECLARE @Digits nvarchar(10), @Units nvarchar(20)
    SET @Digits = N'零壹贰叁肆伍陆柒捌玖'
    SET @Units = N'分角元拾佰仟万拾佰仟亿拾佰仟'
    SELECT @Total = ISNULL(SUM(Subtotal), 0) FROM SR_RepairDetailVisa
    WHERE RepairID = @RepairID
      AND (COALESCE(@RepairDetailIDs, '') = '' OR CHARINDEX(',' + CAST(RepairDetailID AS varchar(20)) + ',', ',' + @RepairDetailIDs + ',') > 0)
    SET @n = CAST(ROUND(@Total, 2) * 100 AS bigint)
    SET @s = CAST(@n AS varchar(30))
    SET @len = LEN(@s)
    SET @i = 1
    SET @ChN = N''
    WHILE @i <= @len
    BEGIN
        SET @digit = CAST(SUBSTRING(@s, @i, 1) AS int)
        SET @pos = @len - @i + 1
        IF @digit <> 0
            SET @ChN = @ChN + SUBSTRING(@Digits, @digit + 1, 1) + SUBSTRING(@Units, @pos, 1)
        ELSE IF @pos IN (3, 7, 11)
            SET @ChN = @ChN + SUBSTRING(@Units, @pos, 1)
        ELSE IF @ChN <> N'' AND RIGHT(@ChN, 1) <> N'零'
            SET @ChN = @ChN + N'零'
        SET @i = @i + 1
    END
    SET @ChN = REPLACE(REPLACE(REPLACE(REPLACE(@ChN, N'零元', N'元'), N'零万', N'万'), N'零亿', N'亿'), N'亿万', N'亿')
    WHILE RIGHT(@ChN, 1) = N'零'
        SET @ChN = LEFT(@ChN, LEN(@ChN) - 1)
    IF @ChN = N'' OR LEFT(@ChN, 1) = N'元' SET @ChN = N'零' + @ChN
    IF RIGHT(@ChN, 1) <> N'分' SET @ChN = @ChN + N'整'
    SELECT @Total AS Total, @ChN AS TotalChN
END
GO

-- ============================================================ 派工

-- 保存派工串：各条以 | 分隔，每条为 派工ID^维保修单ID^明细ID^派工类型^维修人员ID^标准工时^维修用时^派工时间^备注（派工ID 为 0 时新增）。
-- 单已关闭或作废返回 -1，有条未选维修人员返回 -2；成功返回保存的条数
CREATE PROCEDURE SR_RepairAssignJob_Save @SaveStr nvarchar(max), @UserID bigint
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @rest nvarchar(max), @row nvarchar(max), @p int, @n int
    DECLARE @ID bigint, @RepairID bigint, @DetailID bigint, @Type int, @PersonID bigint, @Hours decimal(18,2), @Cost decimal(18,2), @Date nvarchar(30), @Remark nvarchar(500)
    DECLARE @Rows TABLE (ID bigint, RepairID bigint, RepairDetailID bigint, AssignJobType int, PersonID bigint, StandardWorkHours decimal(18,2),
        RepairTimeCost decimal(18,2), AssignDate nvarchar(30), Remark nvarchar(500))
    SET @rest = COALESCE(@SaveStr, '')
    WHILE LEN(@rest) > 0
    BEGIN
        SET @p = CHARINDEX('|', @rest)
        IF @p = 0
        BEGIN
            SET @row = @rest
            SET @rest = ''
        END
        ELSE
        BEGIN
            SET @row = LEFT(@rest, @p - 1)
            SET @rest = SUBSTRING(@rest, @p + 1, LEN(@rest))
        END
        IF LEN(@row) > 0
        BEGIN
            SET @row = @row + '^^^^^^^^^'
            SET @p = CHARINDEX('^', @row)
            SET @ID = CAST(ISNULL(NULLIF(LEFT(@row, @p - 1), ''), '0') AS bigint)
            SET @row = SUBSTRING(@row, @p + 1, LEN(@row))
            SET @p = CHARINDEX('^', @row)
            SET @RepairID = CAST(ISNULL(NULLIF(LEFT(@row, @p - 1), ''), '0') AS bigint)
            SET @row = SUBSTRING(@row, @p + 1, LEN(@row))
            SET @p = CHARINDEX('^', @row)
            SET @DetailID = CAST(ISNULL(NULLIF(LEFT(@row, @p - 1), ''), '0') AS bigint)
            SET @row = SUBSTRING(@row, @p + 1, LEN(@row))
            SET @p = CHARINDEX('^', @row)
            SET @Type = CAST(ISNULL(NULLIF(LEFT(@row, @p - 1), ''), '9') AS int)
            SET @row = SUBSTRING(@row, @p + 1, LEN(@row))
            SET @p = CHARINDEX('^', @row)
            SET @PersonID = CAST(ISNULL(NULLIF(LEFT(@row, @p - 1), ''), '0') AS bigint)
            SET @row = SUBSTRING(@row, @p + 1, LEN(@row))
            SET @p = CHARINDEX('^', @row)
            SET @Hours = CAST(ISNULL(NULLIF(LEFT(@row, @p - 1), ''), '0') AS decimal(18,2))
            SET @row = SUBSTRING(@row, @p + 1, LEN(@row))
            SET @p = CHARINDEX('^', @row)
            SET @Cost = CAST(ISNULL(NULLIF(LEFT(@row, @p - 1), ''), '0') AS decimal(18,2))
            SET @row = SUBSTRING(@row, @p + 1, LEN(@row))
            SET @p = CHARINDEX('^', @row)
            SET @Date = LEFT(@row, @p - 1)
            SET @row = SUBSTRING(@row, @p + 1, LEN(@row))
            SET @p = CHARINDEX('^', @row)
            SET @Remark = LEFT(@row, @p - 1)
            INSERT INTO @Rows VALUES (@ID, @RepairID, @DetailID, @Type, @PersonID, @Hours, @Cost, @Date, @Remark)
        END
    END
    IF EXISTS (SELECT 1 FROM @Rows x LEFT JOIN SR_Repair r ON r.ID = x.RepairID WHERE r.ID IS NULL OR r.IsDiscard = 1 OR r.State = 2)
        RETURN -1
    IF EXISTS (SELECT 1 FROM @Rows WHERE PersonID = 0)
        RETURN -2
    BEGIN TRAN
    UPDATE j SET RepairDetailID = x.RepairDetailID, AssignJobType = x.AssignJobType, PersonID = x.PersonID, StandardWorkHours = x.StandardWorkHours,
        RepairTimeCost = x.RepairTimeCost, AssignDate = CAST(NULLIF(x.AssignDate, '') AS datetime), Remark = x.Remark, UpdateUserID = @UserID, UpdateDate = GETDATE()
    FROM SR_RepairAssignJob j JOIN @Rows x ON x.ID = j.ID
    SET @n = @@ROWCOUNT
    INSERT INTO SR_RepairAssignJob (RepairID, RepairDetailID, PrecinctID, AssignJobType, PersonID, StandardWorkHours, RepairTimeCost, AssignDate, Remark,
        Status, CreateUserID, CreateDate, UpdateUserID, UpdateDate)
    SELECT x.RepairID, x.RepairDetailID, r.PrecinctID, x.AssignJobType, x.PersonID, x.StandardWorkHours, x.RepairTimeCost,
        ISNULL(CAST(NULLIF(x.AssignDate, '') AS datetime), GETDATE()), x.Remark, 1, @UserID, GETDATE(), @UserID, GETDATE()
    FROM @Rows x JOIN SR_Repair r ON r.ID = x.RepairID
    WHERE NOT EXISTS (SELECT 1 FROM SR_RepairAssignJob j WHERE j.ID = x.ID)
    SET @n = @n + @@ROWCOUNT
    COMMIT
    RETURN @n
END
GO

-- 保存其它派工（不挂维保修单）：各条以 | 分隔，每条为 管理处ID^派工类型^维修人员ID^标准工时^维修用时^派工时间^备注。
-- 有条未选管理处或维修人员返回 -2；成功返回保存的条数
CREATE PROCEDURE SR_RepairAssignJob_SaveOther @SaveStr nvarchar(max), @UserID bigint
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @rest nvarchar(max), @row nvarchar(max), @p int, @n int
    DECLARE @PrecinctID bigint, @Type int, @PersonID bigint, @Hours decimal(18,2), @Cost decimal(18,2), @Date nvarchar(30), @Remark nvarchar(500)
    DECLARE @Rows TABLE (PrecinctID bigint, AssignJobType int, PersonID bigint, StandardWorkHours decimal(18,2), RepairTimeCost decimal(18,2),
        AssignDate nvarchar(30), Remark nvarchar(500))
    SET @rest = COALESCE(@SaveStr, '')
    WHILE LEN(@rest) > 0
    BEGIN
        SET @p = CHARINDEX('|', @rest)
        IF @p = 0
        BEGIN
            SET @row = @rest
            SET @rest = ''
        END
        ELSE
        BEGIN
            SET @row = LEFT(@rest, @p - 1)
            SET @rest = SUBSTRING(@rest, @p + 1, LEN(@rest))
        END
        IF LEN(@row) > 0
        BEGIN
            SET @row = @row + '^^^^^^^'
            SET @p = CHARINDEX('^', @row)
            SET @PrecinctID = CAST(ISNULL(NULLIF(LEFT(@row, @p - 1), ''), '0') AS bigint)
            SET @row = SUBSTRING(@row, @p + 1, LEN(@row))
            SET @p = CHARINDEX('^', @row)
            SET @Type = CAST(ISNULL(NULLIF(LEFT(@row, @p - 1), ''), '9') AS int)
            SET @row = SUBSTRING(@row, @p + 1, LEN(@row))
            SET @p = CHARINDEX('^', @row)
            SET @PersonID = CAST(ISNULL(NULLIF(LEFT(@row, @p - 1), ''), '0') AS bigint)
            SET @row = SUBSTRING(@row, @p + 1, LEN(@row))
            SET @p = CHARINDEX('^', @row)
            SET @Hours = CAST(ISNULL(NULLIF(LEFT(@row, @p - 1), ''), '0') AS decimal(18,2))
            SET @row = SUBSTRING(@row, @p + 1, LEN(@row))
            SET @p = CHARINDEX('^', @row)
            SET @Cost = CAST(ISNULL(NULLIF(LEFT(@row, @p - 1), ''), '0') AS decimal(18,2))
            SET @row = SUBSTRING(@row, @p + 1, LEN(@row))
            SET @p = CHARINDEX('^', @row)
            SET @Date = LEFT(@row, @p - 1)
            SET @row = SUBSTRING(@row, @p + 1, LEN(@row))
            SET @p = CHARINDEX('^', @row)
            SET @Remark = LEFT(@row, @p - 1)
            INSERT INTO @Rows VALUES (@PrecinctID, @Type, @PersonID, @Hours, @Cost, @Date, @Remark)
        END
    END
    IF NOT EXISTS (SELECT 1 FROM @Rows) OR EXISTS (SELECT 1 FROM @Rows WHERE PrecinctID = 0 OR PersonID = 0)
        RETURN -2
    INSERT INTO SR_RepairAssignJob (RepairID, RepairDetailID, PrecinctID, AssignJobType, PersonID, StandardWorkHours, RepairTimeCost, AssignDate, Remark,
        Status, CreateUserID, CreateDate, UpdateUserID, UpdateDate)
    SELECT 0, 0, PrecinctID, AssignJobType, PersonID, StandardWorkHours, RepairTimeCost, ISNULL(CAST(NULLIF(AssignDate, '') AS datetime), GETDATE()), Remark,
        1, @UserID, GETDATE(), @UserID, GETDATE()
    FROM @Rows
    SET @n = @@ROWCOUNT
    RETURN @n
END
GO

-- 维保修单的派工
CREATE PROCEDURE SR_RepairAssignJob_GetList @RepairID bigint
AS
BEGIN
    SET NOCOUNT ON
    SELECT a.*, p.Name AS PersonName, d.Content, q.QuestionName,
        ISNULL(SUBSTRING((SELECT ',' + v.VisaName FROM SR_RepairDetailVisa dv JOIN SR_RepairVisa v ON v.ID = dv.VisaID
            WHERE dv.RepairDetailID = a.RepairDetailID ORDER BY dv.ID FOR XML PATH('')), 2, 4000), '') AS VisaName
    FROM SR_RepairAssignJob a
    LEFT JOIN SR_RepairPerson p ON p.ID = a.PersonID
    LEFT JOIN SR_RepairDetail d ON d.ID = a.RepairDetailID
    LEFT JOIN SR_RepairQuestion q ON q.ID = d.QuestionID
    WHERE a.RepairID = @RepairID
    ORDER BY a.ID
END
GO

-- 删除派工：已检查（状态不是待审核）的返回 -1
CREATE PROCEDURE SR_RepairAssignJob_Delete @ID bigint, @UserID bigint
AS
BEGIN
    SET NOCOUNT ON
    IF NOT EXISTS (SELECT 1 FROM SR_RepairAssignJob WHERE ID = @ID AND Status IN (1, 2))
        RETURN -1
    DELETE FROM SR_RepairAssignJob WHERE ID = @ID
    RETURN 1
END
GO

-- 派工记录分页查询（a 为派工及其名称列）
CREATE PROCEDURE SR_RepairAssignJobLog_GetByQuery @PageIndex int, @PageSize int, @Condition nvarchar(max) = '', @OrderBy nvarchar(250) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @From nvarchar(max), @sql nvarchar(max)
    IF LTRIM(COALESCE(@OrderBy, '')) = '' SET @OrderBy = 'a.ID DESC'
    SET @From = N' FROM (SELECT j.*, h.HouseName, p.Name AS PersonName, r.ServicesID, r.CustomerRoomID, q.QuestionName,'
        + N' ISNULL(SUBSTRING((SELECT '','' + v.VisaName FROM SR_RepairDetailVisa dv JOIN SR_RepairVisa v ON v.ID = dv.VisaID'
        + N' WHERE dv.RepairDetailID = j.RepairDetailID AND j.RepairDetailID > 0 ORDER BY dv.ID FOR XML PATH('''')), 2, 4000), '''') AS VisaName,'
        + N' cu.UserName AS CreateUserName, uu.UserName AS UpdateUserName'
        + N' FROM SR_RepairAssignJob j LEFT JOIN House h ON h.ID = j.PrecinctID LEFT JOIN SR_RepairPerson p ON p.ID = j.PersonID'
        + N' LEFT JOIN SR_Repair r ON r.ID = j.RepairID LEFT JOIN SR_RepairDetail d ON d.ID = j.RepairDetailID LEFT JOIN SR_RepairQuestion q ON q.ID = d.QuestionID'
        + N' LEFT JOIN System_Users cu ON cu.UserID = j.CreateUserID LEFT JOIN System_Users uu ON uu.UserID = j.UpdateUserID) a WHERE 1=1 ' + COALESCE(@Condition, '')
    SET @sql = N'SELECT * FROM (SELECT ROW_NUMBER() OVER (ORDER BY ' + @OrderBy + N') AS IndexID, a.*' + @From
        + N') t WHERE t.IndexID > ' + CAST(@PageIndex * @PageSize AS nvarchar(20)) + N' AND t.IndexID <= ' + CAST((@PageIndex + 1) * @PageSize AS nvarchar(20)) + N' ORDER BY t.IndexID'
    EXEC(@sql)
    SET @sql = N'SELECT COUNT(1) AS TotalCount' + @From
    EXEC(@sql)
END
GO

-- 检查（待审核 / 审核逾期 → 待审阅）：返回检查的条数，没有可检查的返回 -1
CREATE PROCEDURE SR_RepairAssignJob_Check @IDs nvarchar(max), @UserID bigint
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @n int
    UPDATE SR_RepairAssignJob SET Status = 3, CheckUserID = @UserID, CheckDate = GETDATE(), UpdateUserID = @UserID, UpdateDate = GETDATE()
    WHERE Status IN (1, 2) AND CHARINDEX(',' + CAST(ID AS varchar(20)) + ',', ',' + COALESCE(@IDs, '') + ',') > 0
    SET @n = @@ROWCOUNT
    IF @n = 0 RETURN -1
    RETURN @n
END
GO

-- 复核（待审阅 / 审阅逾期 → 已审阅）：返回复核的条数，没有可复核的返回 -1
CREATE PROCEDURE SR_RepairAssignJob_Review @IDs nvarchar(max), @UserID bigint
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @n int
    UPDATE SR_RepairAssignJob SET Status = 5, ReviewUserID = @UserID, ReviewDate = GETDATE(), UpdateUserID = @UserID, UpdateDate = GETDATE()
    WHERE Status IN (3, 4) AND CHARINDEX(',' + CAST(ID AS varchar(20)) + ',', ',' + COALESCE(@IDs, '') + ',') > 0
    SET @n = @@ROWCOUNT
    IF @n = 0 RETURN -1
    RETURN @n
END
GO

-- 取消：已审阅的退回待审阅（取消复核），待审阅的退回待审核（取消检查）；没有可取消的返回 -1
CREATE PROCEDURE SR_RepairAssignJob_Cancel @IDs nvarchar(max), @UserID bigint
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @n int
    UPDATE SR_RepairAssignJob SET
        Status = CASE WHEN Status = 5 THEN 3 ELSE 1 END,
        ReviewUserID = CASE WHEN Status = 5 THEN NULL ELSE ReviewUserID END,
        ReviewDate = CASE WHEN Status = 5 THEN NULL ELSE ReviewDate END,
        CheckUserID = CASE WHEN Status = 5 THEN CheckUserID ELSE NULL END,
        CheckDate = CASE WHEN Status = 5 THEN CheckDate ELSE NULL END,
        UpdateUserID = @UserID, UpdateDate = GETDATE()
    WHERE Status IN (3, 4, 5) AND CHARINDEX(',' + CAST(ID AS varchar(20)) + ',', ',' + COALESCE(@IDs, '') + ',') > 0
    SET @n = @@ROWCOUNT
    IF @n = 0 RETURN -1
    RETURN @n
END
GO

-- ============================================================ 报表

-- 维保修完成情况：@Mode 0 按管理处、1 按房屋，统计接待日期在期间内的单（不含作废）：单数、完成、关闭、未完成、完成率，及签证金额
CREATE PROCEDURE SR_RepairCompleteHouse_Get @Mode int = 0, @PrecinctID bigint = 0, @StatBegin datetime = NULL, @StatEnd datetime = NULL
AS
BEGIN
    SET NOCOUNT ON
    SELECT r.ID, r.PrecinctID, r.CustomerRoomID, r.State,
        ISNULL((SELECT SUM(dv.Subtotal) FROM SR_RepairDetailVisa dv WHERE dv.RepairID = r.ID), 0) AS VisaAmount
    INTO #r
    FROM SR_Repair r
    WHERE r.IsDiscard = 0 AND (ISNULL(@PrecinctID, 0) = 0 OR r.PrecinctID = @PrecinctID)
      AND (@StatBegin IS NULL OR r.ReceptionDate >= @StatBegin)
      AND (@StatEnd IS NULL OR r.ReceptionDate < DATEADD(day, 1, @StatEnd))
    IF @Mode = 0
        SELECT x.PrecinctID, p.HouseName AS PrecinctName, COUNT(DISTINCT x.CustomerRoomID) AS HouseCount, COUNT(1) AS RepairCount,
            SUM(CASE WHEN x.State = 1 THEN 1 ELSE 0 END) AS CompleteCount, SUM(CASE WHEN x.State = 2 THEN 1 ELSE 0 END) AS CloseCount,
            SUM(CASE WHEN x.State = 0 THEN 1 ELSE 0 END) AS UnCompleteCount,
            CAST(ROUND(SUM(CASE WHEN x.State IN (1, 2) THEN 1.0 ELSE 0 END) * 100 / COUNT(1), 2) AS decimal(18,2)) AS CompleteRate,
            SUM(x.VisaAmount) AS VisaAmount
        FROM #r x LEFT JOIN House p ON p.ID = x.PrecinctID
        GROUP BY x.PrecinctID, p.HouseName
        ORDER BY x.PrecinctID
    ELSE
        SELECT x.PrecinctID, p.HouseName AS PrecinctName, x.CustomerRoomID AS HouseID, h.HouseName, COUNT(1) AS RepairCount,
            SUM(CASE WHEN x.State = 1 THEN 1 ELSE 0 END) AS CompleteCount, SUM(CASE WHEN x.State = 2 THEN 1 ELSE 0 END) AS CloseCount,
            SUM(CASE WHEN x.State = 0 THEN 1 ELSE 0 END) AS UnCompleteCount,
            CAST(ROUND(SUM(CASE WHEN x.State IN (1, 2) THEN 1.0 ELSE 0 END) * 100 / COUNT(1), 2) AS decimal(18,2)) AS CompleteRate,
            SUM(x.VisaAmount) AS VisaAmount
        FROM #r x LEFT JOIN House p ON p.ID = x.PrecinctID LEFT JOIN House h ON h.ID = x.CustomerRoomID
        GROUP BY x.PrecinctID, p.HouseName, x.CustomerRoomID, h.HouseName
        ORDER BY x.PrecinctID, x.CustomerRoomID
    DROP TABLE #r
END
GO

-- 合同交楼房屋的维保修：所列管理处（逗号分隔，空为全部）的房屋按合同交楼、拒收房、入伙（交房）日期过滤，统计其房屋数、报修房屋数、单数、完成数
CREATE PROCEDURE SR_RepairContractGetHouse @PrecinctIDs nvarchar(max) = '', @ContractGetHouseStart varchar(10) = '', @ContractGetHouseEnd varchar(10) = '',
    @RefuseGetHouseStart varchar(10) = '', @RefuseGetHouseEnd varchar(10) = '', @MoveInHouseStart varchar(10) = '', @MoveInHouseEnd varchar(10) = '',
    @RepairStart varchar(10) = '', @RepairEnd varchar(10) = ''
AS
BEGIN
    SET NOCOUNT ON
    SELECT h.ID, h.PrecinctID INTO #h FROM House h
    WHERE ISNULL(h.Level, 0) <> 1 AND NOT EXISTS (SELECT 1 FROM House c WHERE c.ParentID = h.ID)
      AND (COALESCE(@PrecinctIDs, '') = '' OR CHARINDEX(',' + CAST(h.PrecinctID AS varchar(20)) + ',', ',' + @PrecinctIDs + ',') > 0)
      AND (COALESCE(@ContractGetHouseStart, '') = '' OR h.ContractGetHouseDate >= CAST(@ContractGetHouseStart AS datetime))
      AND (COALESCE(@ContractGetHouseEnd, '') = '' OR h.ContractGetHouseDate < DATEADD(day, 1, CAST(@ContractGetHouseEnd AS datetime)))
      AND (COALESCE(@RefuseGetHouseStart, '') = '' OR h.RefuseGetHouseDate >= CAST(@RefuseGetHouseStart AS datetime))
      AND (COALESCE(@RefuseGetHouseEnd, '') = '' OR h.RefuseGetHouseDate < DATEADD(day, 1, CAST(@RefuseGetHouseEnd AS datetime)))
      AND (COALESCE(@MoveInHouseStart, '') = '' OR h.DeliverDate >= CAST(@MoveInHouseStart AS datetime))
      AND (COALESCE(@MoveInHouseEnd, '') = '' OR h.DeliverDate < DATEADD(day, 1, CAST(@MoveInHouseEnd AS datetime)))
    SELECT r.ID, r.CustomerRoomID, r.State INTO #r FROM SR_Repair r
    WHERE r.IsDiscard = 0 AND r.CustomerRoomID IN (SELECT ID FROM #h)
      AND (COALESCE(@RepairStart, '') = '' OR r.ReceptionDate >= CAST(@RepairStart AS datetime))
      AND (COALESCE(@RepairEnd, '') = '' OR r.ReceptionDate < DATEADD(day, 1, CAST(@RepairEnd AS datetime)))
    SELECT x.PrecinctID, p.HouseName AS PrecinctName, COUNT(1) AS HouseCount,
        SUM(CASE WHEN EXISTS (SELECT 1 FROM #r r WHERE r.CustomerRoomID = x.ID) THEN 1 ELSE 0 END) AS RepairHouseCount,
        ISNULL((SELECT COUNT(1) FROM #r r JOIN #h y ON y.ID = r.CustomerRoomID WHERE y.PrecinctID = x.PrecinctID), 0) AS RepairCount,
        ISNULL((SELECT COUNT(1) FROM #r r JOIN #h y ON y.ID = r.CustomerRoomID WHERE y.PrecinctID = x.PrecinctID AND r.State IN (1, 2)), 0) AS CompleteCount
    FROM #h x LEFT JOIN House p ON p.ID = x.PrecinctID
    GROUP BY x.PrecinctID, p.HouseName
    ORDER BY x.PrecinctID
    DROP TABLE #r
    DROP TABLE #h
END
GO

-- 遗留问题完成情况：所列管理处的维保修明细（接待日期在统计期间内；分批时按房屋交房年月或月份过滤），按管理处统计明细数、已完成、遗留（未完成）及完成率
CREATE PROCEDURE SR_RepairLeaveComplete_Get @ReportMenuID nvarchar(max) = '', @PrecinctIDs nvarchar(max) = '', @BatchYearMonthF varchar(10) = '',
    @BatchYearMonthT varchar(10) = '', @BatchMonthF varchar(10) = '', @BatchMonthT varchar(10) = '', @StatDateF varchar(10) = '', @StatDateT varchar(10) = ''
AS
BEGIN
    SET NOCOUNT ON
    SELECT d.ID, r.PrecinctID, r.State INTO #d
    FROM SR_RepairDetail d JOIN SR_Repair r ON r.ID = d.RepairID LEFT JOIN House h ON h.ID = r.CustomerRoomID
    WHERE r.IsDiscard = 0
      AND (COALESCE(@PrecinctIDs, '') = '' OR CHARINDEX(',' + CAST(r.PrecinctID AS varchar(20)) + ',', ',' + @PrecinctIDs + ',') > 0)
      AND (COALESCE(@StatDateF, '') = '' OR r.ReceptionDate >= CAST(@StatDateF AS datetime))
      AND (COALESCE(@StatDateT, '') = '' OR r.ReceptionDate < DATEADD(day, 1, CAST(@StatDateT AS datetime)))
      AND (COALESCE(@BatchYearMonthF, '') = '' OR CONVERT(varchar(7), h.DeliverDate, 120) >= LEFT(@BatchYearMonthF, 7))
      AND (COALESCE(@BatchYearMonthT, '') = '' OR CONVERT(varchar(7), h.DeliverDate, 120) <= LEFT(@BatchYearMonthT, 7))
      AND (COALESCE(@BatchMonthF, '') = '' OR DATEPART(month, h.DeliverDate) >= CAST(@BatchMonthF AS int))
      AND (COALESCE(@BatchMonthT, '') = '' OR DATEPART(month, h.DeliverDate) <= CAST(@BatchMonthT AS int))
    SELECT x.PrecinctID, p.HouseName AS PrecinctName, COUNT(1) AS DetailCount,
        SUM(CASE WHEN x.State IN (1, 2) THEN 1 ELSE 0 END) AS CompleteCount,
        SUM(CASE WHEN x.State IN (1, 2) THEN 0 ELSE 1 END) AS LeaveCount,
        CAST(ROUND(SUM(CASE WHEN x.State IN (1, 2) THEN 1.0 ELSE 0 END) * 100 / COUNT(1), 2) AS decimal(18,2)) AS CompleteRate
    FROM #d x LEFT JOIN House p ON p.ID = x.PrecinctID
    GROUP BY x.PrecinctID, p.HouseName
    ORDER BY x.PrecinctID
    DROP TABLE #d
END
GO

-- ============================================================ 登记时带出的客户

-- 房屋的客户（维保修登记选房后带出客户、电话）：CustomerID、CustomerName、LinkPhone；
-- Flag 业主（房屋的在售业主 Wygl_Tenement_Sales）/ 租户（在租承租人 Wygl_Tenement_RentMaster），选房弹窗据此提示
CREATE PROCEDURE Tenement_Customer_FindByHouse @SelfID int
AS
BEGIN
    SET NOCOUNT ON
    SELECT c.ID AS CustomerID, c.CustomerName, ISNULL(c.LinkPhone, c.Mobile) AS LinkPhone,
           CASE WHEN EXISTS(SELECT 1 FROM Wygl_Tenement_Sales s WHERE s.HouseID = @SelfID AND s.CustomerID = c.ID AND s.TenementStatus = '1') THEN '业主'
                WHEN EXISTS(SELECT 1 FROM Wygl_Tenement_RentMaster r WHERE r.HouseID = @SelfID AND r.RentCustomerID = c.ID AND r.IsCeased = 1) THEN '租户'
                ELSE '' END AS Flag
    FROM Wygl_Tenement_CustomerInfo c
    WHERE c.HouseID = @SelfID
       OR EXISTS(SELECT 1 FROM Wygl_Tenement_Sales s WHERE s.HouseID = @SelfID AND s.CustomerID = c.ID AND s.TenementStatus = '1')
       OR EXISTS(SELECT 1 FROM Wygl_Tenement_RentMaster r WHERE r.HouseID = @SelfID AND r.RentCustomerID = c.ID AND r.IsCeased = 1)
    ORDER BY c.ID
END
GO

-- ============================================================ 打印模板

-- 维保修签证单的打印模板（RepairFormPrint 按模板名称选排版；没有页面建这些模板）：(字段) 由合并打印数据、(RepairContent) 等由打印页填入
INSERT INTO System_ReportDefinition (MenuID, ReportName, IsSql, ReportContent, IsDefault) VALUES ('602110', N'签证单（仅报修）', 0, N'<table border=''1'' style=''border-collapse:collapse;width:100%''><tr><td colspan=''4'' align=''center''><b>(PrecinctName) 维保修签证单</b></td></tr><tr><td colspan=''4''>单号：(ServicesID)　房号：(CustomerRoomName)　客户：(CustomerName)　联系人：(ContactName) (ContactPhone)　接待：(ReceptionUserName) (ReceptionDate)</td></tr><tr><td colspan=''4''>报修内容</td></tr>(RepairContent)<tr><td colspan=''4''>满意度：(Satisfaction)</td></tr></table>', 0)
INSERT INTO System_ReportDefinition (MenuID, ReportName, IsSql, ReportContent, IsDefault) VALUES ('602110', N'签证单（带工程量）', 0, N'<table border=''1'' style=''border-collapse:collapse;width:100%''><tr><td colspan=''4'' align=''center''><b>(PrecinctName) 维保修签证单</b></td></tr><tr><td colspan=''4''>单号：(ServicesID)　房号：(CustomerRoomName)　客户：(CustomerName)　联系人：(ContactName) (ContactPhone)　接待：(ReceptionUserName) (ReceptionDate)</td></tr><tr><td>报修内容</td><td>签证项目</td><td>工程量</td><td>单位</td></tr>(RepairContent)<tr><td colspan=''4''>满意度：(Satisfaction)</td></tr></table>', 0)
INSERT INTO System_ReportDefinition (MenuID, ReportName, IsSql, ReportContent, IsDefault) VALUES ('602110', N'签证单（旧）', 0, N'<table border=''1'' style=''border-collapse:collapse;width:100%''><tr><td colspan=''7'' align=''center''><b>(PrecinctName) 维保修签证单</b></td></tr><tr><td colspan=''7''>单号：(ServicesID)　房号：(CustomerRoomName)　客户：(CustomerName)　联系人：(ContactName) (ContactPhone)　接待：(ReceptionUserName) (ReceptionDate)</td></tr><tr><td>报修内容</td><td>签证项目</td><td>工程量</td><td>单价</td><td>单位</td><td colspan=''2''>小计</td></tr>(RepairContent)<tr><td colspan=''7''>合计：(SpecialTotal)　大写：(SpecialTotalChN)</td></tr></table>', 0)
INSERT INTO System_ReportDefinition (MenuID, ReportName, IsSql, ReportContent, IsDefault) VALUES ('602110', N'签证单（无地产）', 0, N'<table border=''1'' style=''border-collapse:collapse;width:100%''><tr><td colspan=''7'' align=''center''><b>(PrecinctName) 维保修签证单</b></td></tr><tr><td colspan=''7''>单号：(ServicesID)　房号：(CustomerRoomName)　客户：(CustomerName)　联系人：(ContactName) (ContactPhone)　接待：(ReceptionUserName) (ReceptionDate)</td></tr><tr><td>报修内容</td><td>签证项目</td><td>工程量</td><td>单价</td><td>单位</td><td>小计</td><td>合计</td></tr>(RepairContent)<tr><td colspan=''7''>合计：(Total)</td></tr></table>', 0)
INSERT INTO System_ReportDefinition (MenuID, ReportName, IsSql, ReportContent, IsDefault) VALUES ('602110', N'签证单（新）', 0, N'<table border=''1'' style=''border-collapse:collapse;width:100%''><tr><td colspan=''7'' align=''center''><b>(PrecinctName) 维保修签证单</b></td></tr><tr><td colspan=''7''>单号：(ServicesID)　房号：(CustomerRoomName)　客户：(CustomerName)　联系人：(ContactName) (ContactPhone)　接待：(ReceptionUserName) (ReceptionDate)</td></tr><tr><td>报修内容</td><td>签证项目</td><td>工程量</td><td>单价</td><td>单位</td><td>小计</td><td>合计</td></tr>(RepairContent)<tr><td colspan=''7''>合计：(Total)　满意度：(Satisfaction)</td></tr></table>', 1)
GO
