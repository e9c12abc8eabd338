-- Group messages (短信群发) and their statistics. T-SQL, loaded through the SQL Server stand-in.
-- A group (CRM_MessageGroup) names the houses it goes to; saving it lists their rooms (CRM_MessageGroupRoomPre);
-- generating writes one pre-send message per customer of a room (crm_messagesendpre, linked through
-- crm_messagegrouproomsendpre); sending copies the pre-send messages into CRM_MessageSend, the table the SMS gateway
-- sends from (CRM_MessageSendPreUpload keeps which pre-send message became which message).

-- 群发单：MessageGroupKind 群发类别（1 转款通知 … 8 看房篇），MessageGroupStatus 0 未发起、1 审批中、2 审批通过、
-- 3 审批不通过、4 已发送、5 待发送；RegularJobStatus 定时发送（0 停、1 启）；PreStatus 2 已上传发送
CREATE TABLE CRM_MessageGroup (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MessageGroupCode varchar(50),
    MessageGroupKind varchar(20),
    MessageGroupType nvarchar(50),
    FlowLayerID int DEFAULT 0,
    TemplateID bigint DEFAULT 0,
    MessageContent nvarchar(500),
    MessageGroupSendTime datetime,
    Remark nvarchar(500),
    ChargeSubject nvarchar(4000),
    HouseIDs nvarchar(4000),
    HouseNames nvarchar(4000),
    Condition nvarchar(4000),
    CustomerType varchar(200),
    CustomerTag varchar(200),
    ParkChargeDateBegin datetime,
    ParkChargeDateEnd datetime,
    PackageKind varchar(200),
    ShouldChargeDateBegin datetime,
    ShouldChargeDateEnd datetime,
    CalcBeginDate datetime,
    CalcEndDate datetime,
    ChargeSumBegin decimal(18,2),
    ChargeSumEnd decimal(18,2),
    IsIncludeDelaySum varchar(10),
    IsRepeatControl varchar(10) DEFAULT '0',
    MessageGroupStatus int DEFAULT 0,
    RegularJobStatus int DEFAULT 0,
    PreStatus int DEFAULT 0,
    CreateUserID bigint,
    CreateDate datetime DEFAULT getdate(),
    UpdateUserID bigint,
    UpdateDate datetime DEFAULT getdate()
)
GO

-- 短信模板：TemplateType 模板类别，MessageGroupType 适用的群发类别名称（空为全部），Status 1 启用
CREATE TABLE CRM_MessageTemplate (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TemplateName nvarchar(200),
    TemplateType smallint DEFAULT 1,
    TemplateTypeName nvarchar(100),
    TemplateContent nvarchar(500),
    MessageGroupType nvarchar(100),
    Status int DEFAULT 1
)
GO

-- 短信模板可用的关键字：KeyWord 写在模板里的字样，FieldName 取值的客户/房屋字段
CREATE TABLE CRM_MessageKeyWords (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    KeyWord nvarchar(100),
    KeyWordName nvarchar(100),
    FieldName varchar(100)
)
GO

-- 群发单的房间（SendState 0 未生成、1 已生成、2 无客户、99 生成失败）
CREATE TABLE CRM_MessageGroupRoomPre (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MessageGroupID bigint,
    PrecinctID bigint DEFAULT 0,
    HouseID bigint,
    HouseName nvarchar(500),
    SendState int DEFAULT 0,
    CreateUserID bigint,
    CreateDate datetime DEFAULT getdate()
)
GO

-- 预发送短信
CREATE TABLE crm_messagesendpre (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    Destination varchar(50),
    MessageContent nvarchar(1000),
    ToUserName nvarchar(200),
    CreateUserID bigint,
    UpdateUserID bigint,
    CreateDate datetime DEFAULT getdate()
)
GO

-- 房间与预发送短信
CREATE TABLE crm_messagegrouproomsendpre (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MessageGroupRoomPreID bigint,
    MessageSendPreID bigint,
    CreateUserID bigint,
    UpdateUserID bigint,
    CreateDate datetime DEFAULT getdate()
)
GO

-- 群发单的预发送明细（ID 为预发送短信）
CREATE VIEW CRM_MessageGroupDetailPre AS
SELECT sp.ID, rp.MessageGroupID, rp.PrecinctID, rp.HouseID, rp.HouseName, sp.Destination, sp.MessageContent, sp.ToUserName,
    sp.CreateUserID, sp.CreateDate AS CreateTime
FROM crm_messagesendpre sp
INNER JOIN crm_messagegrouproomsendpre r ON r.MessageSendPreID = sp.ID
INNER JOIN CRM_MessageGroupRoomPre rp ON rp.ID = r.MessageGroupRoomPreID
GO

-- 发出的短信：群发上传时写入的列
ALTER TABLE CRM_MessageSend ADD MessageID bigint DEFAULT 0
GO
ALTER TABLE CRM_MessageSend ADD SendTime datetime
GO
ALTER TABLE CRM_MessageSend ADD CreateUserID bigint
GO
ALTER TABLE CRM_MessageSend ADD OperateUserID bigint
GO
ALTER TABLE CRM_MessageSend ADD ToUserName nvarchar(200)
GO
ALTER TABLE CRM_MessageSend ADD SendStatus int DEFAULT 0
GO

-- 预发送短信上传为待发短信
CREATE TABLE CRM_MessageSendPreUpload (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MessageGroupID bigint,
    MessageSendPreID bigint,
    MessageSendID bigint,
    CreateUserID bigint,
    UpdateUserID bigint,
    CreateDate datetime DEFAULT getdate()
)
GO

-- 短信回复
CREATE TABLE CRM_MessageReply (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MessageSendID bigint,
    Destination varchar(50),
    Content nvarchar(1000),
    ReplyDate datetime DEFAULT getdate()
)
GO

-- 群发单的房间：所选房产本身及其下属房产中的房间（无下级的房产）
CREATE PROCEDURE CRM_MessageGroup_FillRoomPre
    @MessageGroupID bigint,
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @HouseIDs nvarchar(4000)
    SELECT @HouseIDs = ',' + REPLACE(COALESCE(HouseIDs, ''), ' ', '') + ',' FROM CRM_MessageGroup WHERE ID = @MessageGroupID
    DELETE FROM CRM_MessageGroupRoomPre WHERE MessageGroupID = @MessageGroupID AND SendState = 0
    INSERT INTO CRM_MessageGroupRoomPre (MessageGroupID, PrecinctID, HouseID, HouseName, SendState, CreateUserID)
    SELECT @MessageGroupID, h.PrecinctID, h.ID, h.HouseName, 0, @UserID FROM CRM_HouseInfo h
    WHERE NOT EXISTS (SELECT 1 FROM CRM_HouseInfo c WHERE c.ParentID = h.ID)
      AND NOT EXISTS (SELECT 1 FROM CRM_MessageGroupRoomPre p WHERE p.MessageGroupID = @MessageGroupID AND p.HouseID = h.ID)
      AND (@HouseIDs LIKE '%,' + CONVERT(varchar(20), h.ID) + ',%'
           OR EXISTS (SELECT 1 FROM CRM_HouseInfo a WHERE @HouseIDs LIKE '%,' + CONVERT(varchar(20), a.ID) + ',%'
                      AND h.AncestorID LIKE '%|' + CONVERT(varchar(20), a.ID) + '|%'))
END
GO

-- 保存群发单（新增或修改草稿），列出其房间；返回群发单ID，群发单已不是草稿时拒绝（-1）
CREATE PROCEDURE CRM_MessageGroup_Save
    @ID bigint = 0,
    @MessageGroupKind varchar(20) = '',
    @MessageGroupType varchar(50) = '',
    @FlowLayerID int = 0,
    @TemplateID bigint = 0,
    @MessageContent nvarchar(500) = '',
    @MessageGroupSendTime datetime = NULL,
    @Remark nvarchar(500) = '',
    @ChargeSubject nvarchar(4000) = '',
    @HouseID nvarchar(4000) = '',
    @Condition nvarchar(4000) = '',
    @CustomerType varchar(200) = '',
    @CustomerTag varchar(200) = '',
    @ParkChargeDateBegin datetime = NULL,
    @ParkChargeDateEnd datetime = NULL,
    @PackageKind varchar(200) = '',
    @ShouldChargeDateBegin datetime = NULL,
    @ShouldChargeDateEnd datetime = NULL,
    @CalcBeginDate datetime = NULL,
    @CalcEndDate datetime = NULL,
    @ChargeSumBegin decimal(18,2) = NULL,
    @ChargeSumEnd decimal(18,2) = NULL,
    @IsIncludeDelaySum varchar(10) = '',
    @IsRepeatControl varchar(10) = '0',
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @NewID bigint, @Names nvarchar(4000), @Code varchar(50), @ids nvarchar(4000)
    SET @ids = ',' + REPLACE(COALESCE(@HouseID, ''), ' ', '') + ','
    SELECT @Names = (SELECT h.HouseName + ',' FROM CRM_HouseInfo h WHERE @ids LIKE '%,' + CONVERT(varchar(20), h.ID) + ',%' ORDER BY h.ID FOR XML PATH(''))
    IF @ID > 0
    BEGIN
        IF NOT EXISTS (SELECT 1 FROM CRM_MessageGroup WHERE ID = @ID AND MessageGroupStatus = 0)
        BEGIN
            RAISERROR (N'只有未发起的群发短信可以修改！', 16, 1)
            RETURN -1
        END
        UPDATE CRM_MessageGroup SET MessageGroupKind = @MessageGroupKind, MessageGroupType = @MessageGroupType, FlowLayerID = @FlowLayerID,
            TemplateID = @TemplateID, MessageContent = @MessageContent, MessageGroupSendTime = @MessageGroupSendTime, Remark = @Remark,
            ChargeSubject = @ChargeSubject, HouseIDs = @HouseID, HouseNames = @Names, Condition = @Condition,
            CustomerType = @CustomerType, CustomerTag = @CustomerTag, ParkChargeDateBegin = @ParkChargeDateBegin, ParkChargeDateEnd = @ParkChargeDateEnd,
            PackageKind = @PackageKind, ShouldChargeDateBegin = @ShouldChargeDateBegin, ShouldChargeDateEnd = @ShouldChargeDateEnd,
            CalcBeginDate = @CalcBeginDate, CalcEndDate = @CalcEndDate, ChargeSumBegin = @ChargeSumBegin, ChargeSumEnd = @ChargeSumEnd,
            IsIncludeDelaySum = @IsIncludeDelaySum, IsRepeatControl = @IsRepeatControl,
            UpdateUserID = @UserID, UpdateDate = GETDATE()
        WHERE ID = @ID
        SET @NewID = @ID
    END
    ELSE
    BEGIN
        SET @Code = 'DX' + CONVERT(varchar(8), GETDATE(), 112)
        SELECT @Code = @Code + RIGHT(CONVERT(varchar(20), 10000 + COUNT(1) + 1), 4) FROM CRM_MessageGroup WHERE LEFT(MessageGroupCode, 10) = @Code
        INSERT INTO CRM_MessageGroup (MessageGroupCode, MessageGroupKind, MessageGroupType, FlowLayerID, TemplateID, MessageContent, MessageGroupSendTime,
            Remark, ChargeSubject, HouseIDs, HouseNames, Condition, CustomerType, CustomerTag, ParkChargeDateBegin, ParkChargeDateEnd, PackageKind,
            ShouldChargeDateBegin, ShouldChargeDateEnd, CalcBeginDate, CalcEndDate, ChargeSumBegin, ChargeSumEnd, IsIncludeDelaySum, IsRepeatControl,
            MessageGroupStatus, CreateUserID, CreateDate, UpdateUserID, UpdateDate)
        VALUES (@Code, @MessageGroupKind, @MessageGroupType, @FlowLayerID, @TemplateID, @MessageContent, @MessageGroupSendTime,
            @Remark, @ChargeSubject, @HouseID, @Names, @Condition, @CustomerType, @CustomerTag, @ParkChargeDateBegin, @ParkChargeDateEnd, @PackageKind,
            @ShouldChargeDateBegin, @ShouldChargeDateEnd, @CalcBeginDate, @CalcEndDate, @ChargeSumBegin, @ChargeSumEnd, @IsIncludeDelaySum, @IsRepeatControl,
            0, @UserID, GETDATE(), @UserID, GETDATE())
        SET @NewID = SCOPE_IDENTITY()
    END
    EXEC CRM_MessageGroup_FillRoomPre @MessageGroupID = @NewID, @UserID = @UserID
    RETURN @NewID
END
GO

-- 分期类短信：按群发单的房产重新列出未生成的房间
CREATE PROCEDURE CRM_MessageGroup_Sync
    @MessageGroupID bigint,
    @MessageGroupKind varchar(20) = '',
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    IF NOT EXISTS (SELECT 1 FROM CRM_MessageGroup WHERE ID = @MessageGroupID) RETURN -1
    EXEC CRM_MessageGroup_FillRoomPre @MessageGroupID = @MessageGroupID, @UserID = @UserID
    RETURN 1
END
GO

-- 删除群发单连同其房间与预发送短信；已发送的不能删除（拒绝，-1）
CREATE PROCEDURE CRM_MessageGroup_Delete
    @ID bigint
AS
BEGIN
    SET NOCOUNT ON
    IF NOT EXISTS (SELECT 1 FROM CRM_MessageGroup WHERE ID = @ID) RETURN -1
    IF EXISTS (SELECT 1 FROM CRM_MessageGroup WHERE ID = @ID AND MessageGroupStatus = 4)
    BEGIN
        RAISERROR (N'已发送的群发短信不能删除！', 16, 1)
        RETURN -1
    END
    BEGIN TRAN
    DELETE FROM crm_messagesendpre WHERE ID IN (SELECT r.MessageSendPreID FROM crm_messagegrouproomsendpre r
        INNER JOIN CRM_MessageGroupRoomPre p ON p.ID = r.MessageGroupRoomPreID WHERE p.MessageGroupID = @ID)
    DELETE FROM crm_messagegrouproomsendpre WHERE MessageGroupRoomPreID IN (SELECT ID FROM CRM_MessageGroupRoomPre WHERE MessageGroupID = @ID)
    DELETE FROM CRM_MessageGroupRoomPre WHERE MessageGroupID = @ID
    DELETE FROM CRM_MessageGroup WHERE ID = @ID
    COMMIT
    RETURN 1
END
GO

-- 一张群发单连同模板名称
CREATE PROCEDURE CRM_MessageGroup_GetByID
    @ID bigint
AS
BEGIN
    SET NOCOUNT ON
    SELECT a.*, t.TemplateName, t.TemplateTypeName FROM CRM_MessageGroup a LEFT JOIN CRM_MessageTemplate t ON t.ID = a.TemplateID WHERE a.ID = @ID
END
GO

-- 群发单分页：@Condition 为页面条件（a 为 CRM_MessageGroup）；第一张表当页，第二张总数
CREATE PROCEDURE CRM_MessageGroup_GetByQuery
    @PageIndex int = 0,
    @PageSize int = 20,
    @Condition nvarchar(4000) = '',
    @OrderBy nvarchar(250) = '',
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @from nvarchar(4000), @ord nvarchar(300), @sql nvarchar(4000)
    SET @from = N' FROM CRM_MessageGroup a LEFT JOIN CRM_MessageTemplate t ON t.ID = a.TemplateID LEFT JOIN System_Users u ON u.UserID = a.UpdateUserID'
        + N' LEFT JOIN System_Users c ON c.UserID = a.CreateUserID LEFT JOIN System_Department d ON d.DepartmentID = c.DepartmentID WHERE 1=1 ' + COALESCE(@Condition, N'')
    SET @ord = LTRIM(RTRIM(COALESCE(@OrderBy, N'')))
    IF @ord = '' SET @ord = N'a.ID DESC'
    SET @sql = N'SELECT * FROM (SELECT a.*, t.TemplateName, t.TemplateTypeName, u.UserName AS UpdateUserName, c.UserName AS CreateUserName,'
        + N' COALESCE(d.AncestorName, d.DepartmentName) AS AncestorName, ROW_NUMBER() OVER (ORDER BY ' + @ord + N') AS RowNum' + @from
        + N') x WHERE x.RowNum > ' + CONVERT(nvarchar(20), @PageIndex * @PageSize) + N' AND x.RowNum <= ' + CONVERT(nvarchar(20), (@PageIndex + 1) * @PageSize) + N' ORDER BY x.RowNum'
    EXEC (@sql)
    SET @sql = N'SELECT COUNT(1) AS Total' + @from
    EXEC (@sql)
END
GO

-- 按群发类别取群发单的数据（群发单本身与其房间数、已生成的短信数）
CREATE PROCEDURE CRM_MessageGroup_GetDataByKind
    @MessageGroupKind varchar(20) = '',
    @ID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    SELECT a.*,
        (SELECT COUNT(1) FROM CRM_MessageGroupRoomPre p WHERE p.MessageGroupID = a.ID) AS RoomCount,
        (SELECT COUNT(1) FROM CRM_MessageGroupDetailPre d WHERE d.MessageGroupID = a.ID) AS MessageCount
    FROM CRM_MessageGroup a WHERE a.ID = @ID AND (@MessageGroupKind = '' OR a.MessageGroupKind = @MessageGroupKind)
END
GO

-- 群发类别可用的短信模板：启用的（适用全部或该类别），加上当前已选的模板
CREATE PROCEDURE CRM_MessageTemplate_GetByMessageType
    @TemplateID bigint = 0,
    @MessageGroupType nvarchar(100) = ''
AS
BEGIN
    SET NOCOUNT ON
    SELECT * FROM CRM_MessageTemplate
    WHERE (Status = 1 AND (COALESCE(MessageGroupType, '') = '' OR MessageGroupType = @MessageGroupType)) OR ID = @TemplateID
    ORDER BY ID
END
GO

-- 收费科目（启用的收费项目）
CREATE PROCEDURE CRM_MessageGroup_GetChargeSubjectList
AS
BEGIN
    SET NOCOUNT ON
    SELECT ID, ChargeItemName FROM Wygl_Charge_ChargeItem WHERE IsWork = 1 ORDER BY ID
END
GO

-- 地区公司：总部下一级机构
CREATE PROCEDURE CRM_MessageGroup_GetDQCompanyList
AS
BEGIN
    SET NOCOUNT ON
    SELECT d.DepartmentID, d.DepartmentName FROM System_Department d
    WHERE d.ParentID IN (SELECT r.DepartmentID FROM System_Department r WHERE COALESCE(r.ParentID, 0) = 0)
    ORDER BY d.DepartmentID
END
GO

-- 生成：群发单未生成房间的客户（有手机号的），每人一条短信，模板关键字换成客户名称、房号
CREATE PROCEDURE CRM_MessageGroupSmsMessageBatchSendByMessageGroupID
    @MessageGroupID bigint,
    @IsRepeatControl varchar(20) = '',
    @CustomerType varchar(20) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @Content nvarchar(1000)
    SELECT @Content = COALESCE(MessageContent, '') FROM CRM_MessageGroup WHERE ID = @MessageGroupID
    SELECT p.HouseID, p.ID AS HouseRoomID, c.Mobile AS MobilePhone, c.CustomerName,
        REPLACE(REPLACE(@Content, '{客户名称}', COALESCE(c.CustomerName, '')), '{房号}', COALESCE(p.HouseName, '')) AS MessageContent
    FROM CRM_MessageGroupRoomPre p
    INNER JOIN Wygl_Tenement_CustomerInfo c ON c.HouseID = p.HouseID
    WHERE p.MessageGroupID = @MessageGroupID AND p.SendState = 0 AND COALESCE(c.Mobile, '') <> ''
      AND (@CustomerType = '' OR ',' + @CustomerType + ',' LIKE '%,' + CONVERT(varchar(20), c.CustomerType) + ',%')
    ORDER BY p.ID, c.ID
END
GO

-- 预发送明细分页（@Condition 中 t 为明细）；第一张表当页，第二张总数
CREATE PROCEDURE CRM_MessageSend_GetDetailPreByQuery
    @UserID bigint = 0,
    @PageIndex int = 0,
    @PageSize int = 20,
    @MessageGroupID bigint = 0,
    @Condition varchar(8000) = '',
    @HouseID varchar(1000) = '',
    @OrderBy nvarchar(250) = ''
AS
BEGIN
    SET NOCOUNT ON
    EXEC CRM_MessageGroupDetailPre_GetByQuery @PageIndex = @PageIndex, @PageSize = @PageSize, @Condition = @Condition, @OrderBy = @OrderBy,
        @MessageGroupID = @MessageGroupID, @HouseID = @HouseID, @HouseName = ''
END
GO

CREATE PROCEDURE CRM_MessageGroupDetailPre_GetByQuery
    @PageIndex int = 0,
    @PageSize int = 20,
    @Condition nvarchar(4000) = '',
    @OrderBy nvarchar(250) = '',
    @MessageGroupID bigint = 0,
    @HouseID nvarchar(4000) = '',
    @HouseName nvarchar(200) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @where nvarchar(4000), @from nvarchar(4000), @ord nvarchar(300), @sql nvarchar(4000)
    SET @where = N' WHERE t.MessageGroupID = @MessageGroupID AND (@HouseID = '''' OR '','' + @HouseID + '','' LIKE ''%,'' + CONVERT(varchar(20), t.HouseID) + '',%'')'
        + N' AND (@HouseName = '''' OR t.HouseName LIKE ''%'' + @HouseName + ''%'') ' + COALESCE(@Condition, N'')
    SET @ord = LTRIM(RTRIM(COALESCE(@OrderBy, N'')))
    IF @ord = '' SET @ord = N't.ID'
    SET @from = N' FROM (SELECT p.*, g.MessageGroupStatus, g.ParkChargeDateBegin AS ParkChargeDate FROM CRM_MessageGroupDetailPre p'
        + N' LEFT JOIN CRM_MessageGroup g ON g.ID = p.MessageGroupID) t' + @where
    SET @sql = N'SELECT * FROM (SELECT t.*,'
        + N' (SELECT MAX(d.ParamValueName) FROM System_ParamValue d WHERE d.ParamTypeID = 90100585 AND d.ParamValueID = 1) AS DBName,'
        + N' ROW_NUMBER() OVER (ORDER BY ' + @ord + N') AS RowNum' + @from
        + N') x WHERE x.RowNum > @Start AND x.RowNum <= @End ORDER BY x.RowNum'
    EXEC sp_executesql @sql, N'@MessageGroupID bigint, @HouseID nvarchar(4000), @HouseName nvarchar(200), @Start int, @End int',
        @MessageGroupID, @HouseID, @HouseName, @PageIndex * @PageSize, (@PageIndex + 1) * @PageSize
    SET @sql = N'SELECT COUNT(1) AS Total' + @from
    EXEC sp_executesql @sql, N'@MessageGroupID bigint, @HouseID nvarchar(4000), @HouseName nvarchar(200)', @MessageGroupID, @HouseID, @HouseName
END
GO

-- 已上传发送的明细分页（@Condition 中 t 为 CRM_MessageSend 连同其群发单 MessageGroupID、房产 HouseID / HouseName、
-- 停车费日期 ParkChargeDate：群发单的 ParkChargeDateBegin，同预生成明细）；第一张表当页，第二张总数
CREATE PROCEDURE CRM_MessageGroupDetail_GetByQuery
    @PageIndex int = 0,
    @PageSize int = 20,
    @Condition nvarchar(4000) = '',
    @OrderBy nvarchar(250) = '',
    @MessageGroupID bigint = 0,
    @HouseID nvarchar(4000) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @from nvarchar(4000), @ord nvarchar(300), @sql nvarchar(4000)
    SET @from = N' FROM (SELECT s.*, u.MessageGroupID, p.HouseID, p.HouseName, g.ParkChargeDateBegin AS ParkChargeDate FROM CRM_MessageSend s'
        + N' INNER JOIN CRM_MessageSendPreUpload u ON u.MessageSendID = s.ID LEFT JOIN CRM_MessageGroupDetailPre p ON p.ID = u.MessageSendPreID'
        + N' LEFT JOIN CRM_MessageGroup g ON g.ID = u.MessageGroupID) t'
        + N' WHERE (@MessageGroupID = 0 OR t.MessageGroupID = @MessageGroupID) AND (@HouseID = '''' OR '','' + @HouseID + '','' LIKE ''%,'' + CONVERT(varchar(20), t.HouseID) + '',%'') '
        + COALESCE(@Condition, N'')
    SET @ord = LTRIM(RTRIM(COALESCE(@OrderBy, N'')))
    IF @ord = '' SET @ord = N't.ID'
    SET @sql = N'SELECT * FROM (SELECT t.*, ROW_NUMBER() OVER (ORDER BY ' + @ord + N') AS RowNum' + @from
        + N') x WHERE x.RowNum > @Start AND x.RowNum <= @End ORDER BY x.RowNum'
    EXEC sp_executesql @sql, N'@MessageGroupID bigint, @HouseID nvarchar(4000), @Start int, @End int',
        @MessageGroupID, @HouseID, @PageIndex * @PageSize, (@PageIndex + 1) * @PageSize
    SET @sql = N'SELECT COUNT(1) AS Total' + @from
    EXEC sp_executesql @sql, N'@MessageGroupID bigint, @HouseID nvarchar(4000)', @MessageGroupID, @HouseID
END
GO

-- 发送统计分页：@Condition 为页面条件的 JSON（Destination、BeginSendDate、EndSendDate、MessageGroupKind：类别菜单ID，逗号分隔，
-- 按页面的对照 1-8 为 70201205..70201240）；第一张表当页，第二张总数；未记发送时间的短信（培训、投诉等）以建立时间为 SendTime。
-- ReplyContent 回复报告为该短信的回复内容；SendMessage 发送报告、ArriveMessage 回执报告是短信网关（外部主机）回写的报告，
-- 本系统无表保存，为空
CREATE PROCEDURE CRM_MessageSend_GetStatistics
    @PageIndex int = 0,
    @PageSize int = 20,
    @Condition nvarchar(4000) = '',
    @OrderBy nvarchar(250) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @Destination varchar(50), @Begin varchar(30), @End varchar(30), @Kind varchar(4000), @p int, @q int
    SET @Destination = ''
    SET @Begin = ''
    SET @End = ''
    SET @Kind = ''
    SET @p = CHARINDEX('"Destination":"', @Condition)
    IF @p > 0 BEGIN SET @p = @p + 15 SET @q = CHARINDEX('"', @Condition, @p) SET @Destination = SUBSTRING(@Condition, @p, @q - @p) END
    SET @p = CHARINDEX('"BeginSendDate":"', @Condition)
    IF @p > 0 BEGIN SET @p = @p + 17 SET @q = CHARINDEX('"', @Condition, @p) SET @Begin = SUBSTRING(@Condition, @p, @q - @p) END
    SET @p = CHARINDEX('"EndSendDate":"', @Condition)
    IF @p > 0 BEGIN SET @p = @p + 15 SET @q = CHARINDEX('"', @Condition, @p) SET @End = SUBSTRING(@Condition, @p, @q - @p) END
    SET @p = CHARINDEX('"MessageGroupKind":"', @Condition)
    IF @p > 0 BEGIN SET @p = @p + 20 SET @q = CHARINDEX('"', @Condition, @p) SET @Kind = SUBSTRING(@Condition, @p, @q - @p) END
    CREATE TABLE #st (ID bigint, RowNum int)
    INSERT INTO #st (ID, RowNum)
    SELECT s.ID, ROW_NUMBER() OVER (ORDER BY s.ID DESC) FROM CRM_MessageSend s
    LEFT JOIN CRM_MessageSendPreUpload u ON u.MessageSendID = s.ID
    LEFT JOIN CRM_MessageGroup g ON g.ID = u.MessageGroupID
    WHERE (@Destination = '' OR s.Destination LIKE '%' + @Destination + '%')
      AND (@Begin = '' OR s.CreateTime >= CAST(@Begin AS datetime))
      AND (@End = '' OR s.CreateTime < DATEADD(day, 1, CAST(@End AS datetime)))
      AND (@Kind = '' OR ',' + @Kind + ',' LIKE '%,' + CASE g.MessageGroupKind WHEN '1' THEN '70201205' WHEN '2' THEN '70201210' WHEN '3' THEN '70201215' WHEN '4' THEN '70201220' WHEN '5' THEN '70201225' WHEN '6' THEN '70201230' WHEN '7' THEN '70201235' WHEN '8' THEN '70201240' END + ',%')
    SELECT s.ID, s.Destination, s.MessageContent, COALESCE(s.SendTime, s.CreateTime) AS SendTime, p.HouseName, h.HouseName AS PrecinctName, s.ToUserName AS CustomerName,
        g.MessageGroupKind, LEN(s.MessageContent) AS MessageContentLength, (LEN(s.MessageContent) + 69) / 70 AS MessageContentCount,
        CASE WHEN COALESCE(s.SendStatus, 0) = 1 THEN '已发送' ELSE '待发送' END AS SendStatus,
        CASE WHEN COALESCE(s.ReadStatus, 0) = 1 THEN '已到达' ELSE '未到达' END AS ArriveStatus,
        '' AS SendMessage, '' AS ArriveMessage, '' AS MenuName, d.DepartmentName AS dqCompany, d.DepartmentID,
        (SELECT COUNT(1) FROM CRM_MessageReply r WHERE r.MessageSendID = s.ID) AS ReplyCount, uo.UserName AS OperatorName,
        ISNULL(SUBSTRING((SELECT ';' + r.Content FROM CRM_MessageReply r WHERE r.MessageSendID = s.ID ORDER BY r.ReplyDate FOR XML PATH('')), 2, 4000), '') AS ReplyContent
    FROM #st x
    INNER JOIN CRM_MessageSend s ON s.ID = x.ID
    LEFT JOIN CRM_MessageSendPreUpload u ON u.MessageSendID = s.ID
    LEFT JOIN CRM_MessageGroup g ON g.ID = u.MessageGroupID
    LEFT JOIN CRM_MessageGroupDetailPre p ON p.ID = u.MessageSendPreID
    LEFT JOIN CRM_HouseInfo h ON h.ID = p.PrecinctID
    LEFT JOIN System_Users uo ON uo.UserID = g.CreateUserID
    LEFT JOIN System_Department d ON d.DepartmentID = uo.DepartmentID
    WHERE x.RowNum > @PageIndex * @PageSize AND x.RowNum <= (@PageIndex + 1) * @PageSize
    ORDER BY x.RowNum
    SELECT COUNT(1) AS Total FROM #st
END
GO

-- 发送汇总：按项目、群发类别、发送日期、操作人汇总发送数量；房屋、项目为 '0'（页面未选）时为全部；@MessageGroupKinds 为类别菜单ID（同上）
CREATE PROCEDURE CRM_MessageSend_GetCollect
    @HouseIDs nvarchar(4000) = '',
    @Precincts nvarchar(4000) = '',
    @MessageGroupKinds nvarchar(200) = '',
    @BeginSendDate varchar(30) = '',
    @EndSendDate varchar(30) = '',
    @OperatorID bigint = 0,
    @GroupKind int = 0
AS
BEGIN
    SET NOCOUNT ON
    SELECT h.HouseName AS PrecinctName, g.MessageGroupKind, CONVERT(varchar(10), s.CreateTime, 120) AS SendDate,
        u.UserName AS OperatorName, COUNT(1) AS SendCount
    FROM CRM_MessageSend s
    INNER JOIN CRM_MessageSendPreUpload pu ON pu.MessageSendID = s.ID
    INNER JOIN CRM_MessageGroup g ON g.ID = pu.MessageGroupID
    LEFT JOIN CRM_MessageGroupDetailPre p ON p.ID = pu.MessageSendPreID
    LEFT JOIN CRM_HouseInfo h ON h.ID = p.PrecinctID
    LEFT JOIN System_Users u ON u.UserID = g.CreateUserID
    WHERE (@HouseIDs IN ('', '0') OR ',' + @HouseIDs + ',' LIKE '%,' + CONVERT(varchar(20), p.HouseID) + ',%')
      AND (@Precincts IN ('', '0') OR ',' + @Precincts + ',' LIKE '%,' + CONVERT(varchar(20), p.PrecinctID) + ',%')
      AND (@MessageGroupKinds = '' OR ',' + @MessageGroupKinds + ',' LIKE '%,' + CASE g.MessageGroupKind WHEN '1' THEN '70201205' WHEN '2' THEN '70201210' WHEN '3' THEN '70201215' WHEN '4' THEN '70201220' WHEN '5' THEN '70201225' WHEN '6' THEN '70201230' WHEN '7' THEN '70201235' WHEN '8' THEN '70201240' END + ',%')
      AND (@BeginSendDate = '' OR s.CreateTime >= CAST(@BeginSendDate AS datetime))
      AND (@EndSendDate = '' OR s.CreateTime < DATEADD(day, 1, CAST(@EndSendDate AS datetime)))
      AND (@OperatorID = 0 OR g.CreateUserID = @OperatorID)
    GROUP BY h.HouseName, g.MessageGroupKind, CONVERT(varchar(10), s.CreateTime, 120), u.UserName
    ORDER BY CONVERT(varchar(10), s.CreateTime, 120), h.HouseName
END
GO

-- 短信回复明细：@Condition 为发出短信的ID
CREATE PROCEDURE CRM_MessageSend_GetReplyList
    @Condition nvarchar(4000) = ''
AS
BEGIN
    SET NOCOUNT ON
    SELECT r.Content, r.ReplyDate, r.Destination FROM CRM_MessageReply r
    WHERE CONVERT(varchar(20), r.MessageSendID) = LTRIM(RTRIM(COALESCE(@Condition, N'')))
    ORDER BY r.ReplyDate
END
GO

-- 群发类别菜单（短信群发 7020），管理员的权限；模板与关键字：无页面建立
INSERT INTO System_Menu (MenuID, MenuName, ParentID, OrderID) VALUES ('70201205', N'转款通知', '702012', 1)
INSERT INTO System_Menu (MenuID, MenuName, ParentID, OrderID) VALUES ('70201210', N'交楼时间通知', '702012', 2)
INSERT INTO System_Menu (MenuID, MenuName, ParentID, OrderID) VALUES ('70201215', N'入伙办证通知', '702012', 3)
INSERT INTO System_Menu (MenuID, MenuName, ParentID, OrderID) VALUES ('70201220', N'工程完工提前入住通知', '702012', 4)
INSERT INTO System_Menu (MenuID, MenuName, ParentID, OrderID) VALUES ('70201225', N'车场成交客户短信', '702012', 5)
INSERT INTO System_Menu (MenuID, MenuName, ParentID, OrderID) VALUES ('70201230', N'客户生日群发短信', '702012', 6)
INSERT INTO System_Menu (MenuID, MenuName, ParentID, OrderID) VALUES ('70201235', N'客户紧急通知短信', '702012', 7)
INSERT INTO System_Menu (MenuID, MenuName, ParentID, OrderID) VALUES ('70201240', N'看房篇短信群发', '702012', 8)
INSERT INTO System_RoleRight (RoleID, MenuID, MenuRight, ViewRight)
SELECT 1, m.MenuID, '1111111111', '1111111111' FROM System_Menu m WHERE m.MenuID LIKE '702012%'
    AND NOT EXISTS (SELECT 1 FROM System_RoleRight r WHERE r.RoleID = 1 AND r.MenuID = m.MenuID)
INSERT INTO CRM_MessageTemplate (TemplateName, TemplateType, TemplateTypeName, TemplateContent, MessageGroupType, Status)
VALUES (N'通知模板', 1, N'通知', N'尊敬的{客户名称}，您的房屋{房号}', '', 1)
INSERT INTO CRM_MessageTemplate (TemplateName, TemplateType, TemplateTypeName, TemplateContent, MessageGroupType, Status)
VALUES (N'生日祝福', 2, N'祝福', N'{客户名称}，祝您生日快乐！', '', 1)
INSERT INTO CRM_MessageKeyWords (KeyWord, KeyWordName, FieldName) VALUES (N'{客户名称}', N'客户名称', 'CustomerName')
INSERT INTO CRM_MessageKeyWords (KeyWord, KeyWordName, FieldName) VALUES (N'{房号}', N'房号', 'HouseName')
GO

-- 群发页面按会话的数据库分区（DBAccessID，1 为主库）读写：主库作分区 1，管理员默认用主库
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID)
SELECT 90100585, 1, p.ParamValue, N'主库', 0 FROM System_ParamValue p
WHERE p.ParamTypeID = 90100585 AND p.ParamValueID = 2
    AND NOT EXISTS (SELECT 1 FROM System_ParamValue q WHERE q.ParamTypeID = 90100585 AND q.ParamValueID = 1)
UPDATE System_UserPermission SET DBAccessID = 1 WHERE UserID = 1 AND COALESCE(DBAccessID, 0) = 0
UPDATE System_UserAccount SET DBAccessID = 1 WHERE UserID = 1 AND COALESCE(DBAccessID, 0) = 0
GO
