-- Service reports, the sums of the requests entered (SR_Services), by project and service type; the
-- telephone report over the call records. T-SQL, loaded through the SQL Server stand-in.

-- 来电服务统计：按项目，登记日期 @BeginDate..@EndDate，项目 @HouseID（逗号分隔，空为全部）、机构 @DepartmentID
CREATE PROCEDURE Sr_Report_CallServicesCount
    @BeginDate varchar(50) = '',
    @EndDate varchar(50) = '',
    @HouseID varchar(4000) = '',
    @DepartmentID varchar(4000) = ''
AS
BEGIN
    SET NOCOUNT ON
    SELECT COALESCE(a.PrecinctName, N'其他') AS PrecinctName,
        COUNT(1) AS ServiceCount,
        SUM(CASE WHEN a.Sources = '1' THEN 1 ELSE 0 END) AS CallCount,
        SUM(CASE WHEN a.ServiceState IN ('3', '5', '7') THEN 1 ELSE 0 END) AS FinishCount,
        SUM(CASE WHEN a.ServiceState IN ('3', '5', '7') THEN 0 ELSE 1 END) AS UnFinishCount
    FROM SR_Services_View a
    LEFT JOIN CRM_HouseInfo h ON h.ID = a.PrecinctID
    WHERE a.ServiceState <> '4'
      AND (@BeginDate = '' OR a.CreateDate >= CAST(@BeginDate AS datetime))
      AND (@EndDate = '' OR a.CreateDate < DATEADD(day, 1, CAST(@EndDate AS datetime)))
      AND (@HouseID = '' OR ',' + @HouseID + ',' LIKE '%,' + CONVERT(varchar(20), a.PrecinctID) + ',%')
      AND (@DepartmentID = '' OR @DepartmentID = '-1' OR ',' + @DepartmentID + ',' LIKE '%,' + CONVERT(varchar(20), h.DepartmentID) + ',%')
    GROUP BY COALESCE(a.PrecinctName, N'其他')
    ORDER BY COALESCE(a.PrecinctName, N'其他')
END
GO

-- 设备报修统计：设备（WyglEquipID）上的服务单，按服务类别
CREATE PROCEDURE PROC_Sr_EquipServicesCountReport
    @CreateTimeBegin varchar(50) = '',
    @CreateTimeEnd varchar(50) = '',
    @EndTimeBegin varchar(50) = '',
    @EndTimeEnd varchar(50) = '',
    @ServiceTypeID varchar(4000) = '',
    @ServiceState varchar(4000) = '',
    @UserID varchar(4000) = ''
AS
BEGIN
    SET NOCOUNT ON
    SELECT COALESCE(a.ServiceTypeName, N'未分类') AS ServiceTypeName,
        COUNT(1) AS ServiceCount,
        SUM(CASE WHEN a.ServiceState IN ('3', '5', '7') THEN 1 ELSE 0 END) AS FinishCount,
        SUM(COALESCE(a.MaterialsAmount, 0)) AS MaterialsAmount
    FROM SR_Services_View a
    WHERE COALESCE(a.WyglEquipID, 0) > 0
      AND (@CreateTimeBegin = '' OR a.CreateDate >= CAST(@CreateTimeBegin AS datetime))
      AND (@CreateTimeEnd = '' OR a.CreateDate < DATEADD(day, 1, CAST(@CreateTimeEnd AS datetime)))
      AND (@EndTimeBegin = '' OR a.AccomplishTime >= CAST(@EndTimeBegin AS datetime))
      AND (@EndTimeEnd = '' OR a.AccomplishTime < DATEADD(day, 1, CAST(@EndTimeEnd AS datetime)))
      AND (@ServiceTypeID = '' OR ',' + REPLACE(@ServiceTypeID, '''', '') + ',' LIKE '%,' + CONVERT(varchar(20), a.ServiceTypeID) + ',%')
      AND (@ServiceState = '' OR ',' + REPLACE(@ServiceState, '''', '') + ',' LIKE '%,' + a.ServiceState + ',%')
      AND (@UserID = '' OR ',' + @UserID + ',' LIKE '%,' + CONVERT(varchar(20), a.ReceptionUserID) + ',%')
    GROUP BY COALESCE(a.ServiceTypeName, N'未分类')
    ORDER BY COALESCE(a.ServiceTypeName, N'未分类')
END
GO

-- 服务类别统计：@Type 1 按 @BeginTime 所在月，2 按所在年；项目 @PrecinctID、类别 @ServiceType（逗号分隔，空为全部）
CREATE PROCEDURE SR_ServiceTypeReport
    @PrecinctID varchar(4000) = '',
    @ServiceType varchar(4000) = '',
    @Type int = 1,
    @BeginTime datetime = NULL
AS
BEGIN
    SET NOCOUNT ON
    SELECT COALESCE(a.PrecinctName, N'其他') AS PrecinctName, COALESCE(a.ServiceTypeName, N'未分类') AS ServiceTypeName,
        COUNT(1) AS ServiceCount,
        SUM(CASE WHEN a.ServiceState IN ('3', '5', '7') THEN 1 ELSE 0 END) AS FinishCount
    FROM SR_Services_View a
    WHERE a.ServiceState <> '4' AND DATEPART(year, a.CreateDate) = DATEPART(year, COALESCE(@BeginTime, GETDATE()))
      AND (@Type = 2 OR DATEPART(month, a.CreateDate) = DATEPART(month, COALESCE(@BeginTime, GETDATE())))
      AND (@PrecinctID = '' OR ',' + @PrecinctID + ',' LIKE '%,' + CONVERT(varchar(20), a.PrecinctID) + ',%')
      AND (@ServiceType = '' OR ',' + REPLACE(@ServiceType, '''', '') + ',' LIKE '%,' + CONVERT(varchar(20), a.ServiceTypeID) + ',%')
    GROUP BY COALESCE(a.PrecinctName, N'其他'), COALESCE(a.ServiceTypeName, N'未分类')
    ORDER BY COALESCE(a.PrecinctName, N'其他'), COALESCE(a.ServiceTypeName, N'未分类')
END
GO

-- 满意度统计：已回访（Satisfaction 有值）的服务单按项目、满意度（3025：1 满意、2 基本满意、3 不满意）汇总
CREATE PROCEDURE ServiceFeedbackSatisfied_QUAROTRO
    @BeginTime varchar(50) = '',
    @EndTime varchar(50) = '',
    @HouseId varchar(2000) = '',
    @ServiceType varchar(4000) = '',
    @DepartmentID varchar(4000) = '',
    @FinishDate varchar(50) = '',
    @FinishEndDate varchar(50) = ''
AS
BEGIN
    SET NOCOUNT ON
    SELECT COALESCE(a.PrecinctName, N'其他') AS PrecinctName,
        COUNT(1) AS FeedbackCount,
        SUM(CASE WHEN a.Satisfaction = '1' THEN 1 ELSE 0 END) AS SatisfiedCount,
        SUM(CASE WHEN a.Satisfaction = '2' THEN 1 ELSE 0 END) AS BasicSatisfiedCount,
        SUM(CASE WHEN a.Satisfaction = '3' THEN 1 ELSE 0 END) AS DissatisfiedCount,
        CAST(SUM(CASE WHEN a.Satisfaction IN ('1', '2') THEN 1 ELSE 0 END) * 100.0 / COUNT(1) AS decimal(18,2)) AS SatisfiedRate
    FROM SR_Services_View a
    LEFT JOIN CRM_HouseInfo h ON h.ID = a.PrecinctID
    WHERE COALESCE(a.Satisfaction, '') <> ''
      AND (@BeginTime = '' OR a.CreateDate >= CAST(@BeginTime AS datetime))
      AND (@EndTime = '' OR a.CreateDate <= CAST(@EndTime AS datetime))
      AND (@FinishDate = '' OR a.AccomplishTime >= CAST(@FinishDate AS datetime))
      AND (@FinishEndDate = '' OR a.AccomplishTime <= CAST(@FinishEndDate AS datetime))
      AND (@HouseId = '' OR ',' + @HouseId + ',' LIKE '%,' + CONVERT(varchar(20), a.PrecinctID) + ',%')
      AND (@ServiceType = '' OR ',' + @ServiceType + ',' LIKE '%,' + CONVERT(varchar(20), a.ServiceTypeID) + ',%')
      AND (@DepartmentID = '' OR @DepartmentID = '-1' OR ',' + @DepartmentID + ',' LIKE '%,' + CONVERT(varchar(20), h.DepartmentID) + ',%')
    GROUP BY COALESCE(a.PrecinctName, N'其他')
    ORDER BY COALESCE(a.PrecinctName, N'其他')
END
GO

-- 处理及时率：在要求完成时间（ExpectedDate）前完成的服务单，按项目
CREATE PROCEDURE ServiceHandleTimely_ELRALOR
    @BeginTime varchar(50) = '',
    @EndTime varchar(50) = '',
    @HouseId varchar(2000) = '',
    @ServiceType varchar(4000) = '',
    @DepartmentID varchar(4000) = '',
    @FinishDate varchar(50) = '',
    @FinishEndDate varchar(50) = ''
AS
BEGIN
    SET NOCOUNT ON
    SELECT COALESCE(a.PrecinctName, N'其他') AS PrecinctName,
        COUNT(1) AS ServiceCount,
        SUM(CASE WHEN a.AccomplishTime IS NOT NULL THEN 1 ELSE 0 END) AS FinishCount,
        SUM(CASE WHEN a.AccomplishTime IS NOT NULL AND (a.ExpectedDate IS NULL OR a.AccomplishTime <= a.ExpectedDate) THEN 1 ELSE 0 END) AS TimelyCount,
        CAST(SUM(CASE WHEN a.AccomplishTime IS NOT NULL AND (a.ExpectedDate IS NULL OR a.AccomplishTime <= a.ExpectedDate) THEN 1 ELSE 0 END) * 100.0 / COUNT(1) AS decimal(18,2)) AS TimelyRate
    FROM SR_Services_View a
    LEFT JOIN CRM_HouseInfo h ON h.ID = a.PrecinctID
    WHERE a.ServiceState <> '4'
      AND (@BeginTime = '' OR a.CreateDate >= CAST(@BeginTime AS datetime))
      AND (@EndTime = '' OR a.CreateDate <= CAST(@EndTime AS datetime))
      AND (@FinishDate = '' OR a.AccomplishTime >= CAST(@FinishDate AS datetime))
      AND (@FinishEndDate = '' OR a.AccomplishTime <= CAST(@FinishEndDate AS datetime))
      AND (@HouseId = '' OR ',' + @HouseId + ',' LIKE '%,' + CONVERT(varchar(20), a.PrecinctID) + ',%')
      AND (@ServiceType = '' OR ',' + @ServiceType + ',' LIKE '%,' + CONVERT(varchar(20), a.ServiceTypeID) + ',%')
      AND (@DepartmentID = '' OR @DepartmentID = '-1' OR ',' + @DepartmentID + ',' LIKE '%,' + CONVERT(varchar(20), h.DepartmentID) + ',%')
    GROUP BY COALESCE(a.PrecinctName, N'其他')
    ORDER BY COALESCE(a.PrecinctName, N'其他')
END
GO

-- 有效处理及时率：及时完成且回访不是不满意的，按项目
CREATE PROCEDURE ServiceHandleValidityTimely_ELRALOR
    @BeginTime varchar(50) = '',
    @EndTime varchar(50) = '',
    @HouseId varchar(2000) = '',
    @ServiceType varchar(4000) = '',
    @DepartmentID varchar(4000) = '',
    @FinishDate varchar(50) = '',
    @FinishEndDate varchar(50) = ''
AS
BEGIN
    SET NOCOUNT ON
    SELECT COALESCE(a.PrecinctName, N'其他') AS PrecinctName,
        COUNT(1) AS ServiceCount,
        SUM(CASE WHEN a.AccomplishTime IS NOT NULL AND (a.ExpectedDate IS NULL OR a.AccomplishTime <= a.ExpectedDate) AND COALESCE(a.Satisfaction, '') <> '3' THEN 1 ELSE 0 END) AS ValidityTimelyCount,
        CAST(SUM(CASE WHEN a.AccomplishTime IS NOT NULL AND (a.ExpectedDate IS NULL OR a.AccomplishTime <= a.ExpectedDate) AND COALESCE(a.Satisfaction, '') <> '3' THEN 1 ELSE 0 END) * 100.0 / COUNT(1) AS decimal(18,2)) AS ValidityTimelyRate
    FROM SR_Services_View a
    LEFT JOIN CRM_HouseInfo h ON h.ID = a.PrecinctID
    WHERE a.ServiceState <> '4'
      AND (@BeginTime = '' OR a.CreateDate >= CAST(@BeginTime AS datetime))
      AND (@EndTime = '' OR a.CreateDate <= CAST(@EndTime AS datetime))
      AND (@FinishDate = '' OR a.AccomplishTime >= CAST(@FinishDate AS datetime))
      AND (@FinishEndDate = '' OR a.AccomplishTime <= CAST(@FinishEndDate AS datetime))
      AND (@HouseId = '' OR ',' + @HouseId + ',' LIKE '%,' + CONVERT(varchar(20), a.PrecinctID) + ',%')
      AND (@ServiceType = '' OR ',' + @ServiceType + ',' LIKE '%,' + CONVERT(varchar(20), a.ServiceTypeID) + ',%')
      AND (@DepartmentID = '' OR @DepartmentID = '-1' OR ',' + @DepartmentID + ',' LIKE '%,' + CONVERT(varchar(20), h.DepartmentID) + ',%')
    GROUP BY COALESCE(a.PrecinctName, N'其他')
    ORDER BY COALESCE(a.PrecinctName, N'其他')
END
GO

-- 有效性统计：有效（未作废）与作废的服务单，按项目
CREATE PROCEDURE ServiceValidityReport_QUAROTRO
    @BeginTime varchar(50) = '',
    @EndTime varchar(50) = '',
    @HouseId varchar(2000) = '',
    @ServiceType varchar(4000) = '',
    @DepartmentID varchar(4000) = '',
    @FinishDate varchar(50) = '',
    @FinishEndDate varchar(50) = ''
AS
BEGIN
    SET NOCOUNT ON
    SELECT COALESCE(a.PrecinctName, N'其他') AS PrecinctName,
        COUNT(1) AS ServiceCount,
        SUM(CASE WHEN a.ServiceState = '4' THEN 0 ELSE 1 END) AS ValidCount,
        SUM(CASE WHEN a.ServiceState = '4' THEN 1 ELSE 0 END) AS InvalidCount,
        CAST(SUM(CASE WHEN a.ServiceState = '4' THEN 0 ELSE 1 END) * 100.0 / COUNT(1) AS decimal(18,2)) AS ValidRate
    FROM SR_Services_View a
    LEFT JOIN CRM_HouseInfo h ON h.ID = a.PrecinctID
    WHERE (@BeginTime = '' OR a.CreateDate >= CAST(@BeginTime AS datetime))
      AND (@EndTime = '' OR a.CreateDate <= CAST(@EndTime AS datetime))
      AND (@FinishDate = '' OR a.AccomplishTime >= CAST(@FinishDate AS datetime))
      AND (@FinishEndDate = '' OR a.AccomplishTime <= CAST(@FinishEndDate AS datetime))
      AND (@HouseId = '' OR ',' + @HouseId + ',' LIKE '%,' + CONVERT(varchar(20), a.PrecinctID) + ',%')
      AND (@ServiceType = '' OR ',' + @ServiceType + ',' LIKE '%,' + CONVERT(varchar(20), a.ServiceTypeID) + ',%')
      AND (@DepartmentID = '' OR @DepartmentID = '-1' OR ',' + @DepartmentID + ',' LIKE '%,' + CONVERT(varchar(20), h.DepartmentID) + ',%')
    GROUP BY COALESCE(a.PrecinctName, N'其他')
    ORDER BY COALESCE(a.PrecinctName, N'其他')
END
GO

-- 来电报表：用户可管的机构（FatherDepartmentID、DepartmentName）
CREATE PROCEDURE SR_GetDepartmentByUser
    @UserID bigint
AS
BEGIN
    SET NOCOUNT ON
    SELECT D.DepartmentID AS FatherDepartmentID, D.DepartmentName FROM System_Department D
    WHERE EXISTS (SELECT 1 FROM System_UserPermission P WHERE P.UserID = @UserID
        AND ',' + COALESCE(P.ManageDepartmentsID, '') + ',' LIKE '%,' + CONVERT(varchar(50), D.DepartmentID) + ',%')
    ORDER BY D.DepartmentID
END
GO

-- 客户关系（RelationName、Value）：参数 60200020
CREATE PROCEDURE SR_GetRelation
AS
BEGIN
    SET NOCOUNT ON
    SELECT ParamValueName AS RelationName, ParamValue AS Value FROM System_ParamValue WHERE ParamTypeID = 60200020 ORDER BY OrderID, ParamValueID
END
GO

-- 机构下用户可管的项目（用户未设可管房产时为全部项目）
CREATE PROCEDURE SR_GetPrecinctByUserAndDepartment
    @UserID bigint,
    @DepartmentID bigint
AS
BEGIN
    SET NOCOUNT ON
    SELECT h.ID, h.HouseName FROM CRM_HouseInfo h
    WHERE h.Level = 1 AND (h.DepartmentID = CONVERT(varchar(50), @DepartmentID) OR @DepartmentID <= 0)
      AND (NOT EXISTS (SELECT 1 FROM CRM_OperatorHouse o WHERE o.OperatorCode = @UserID)
           OR EXISTS (SELECT 1 FROM CRM_OperatorHouse o WHERE o.OperatorCode = @UserID AND o.HouseID = h.ID))
    ORDER BY h.ID
END
GO

-- 来电报表：第一张表为汇总（陌生来电转换率、ERP中已有客户的来电数、陌生来电数、陌生来电录入了服务单的数），第二张为来电明细
CREATE PROCEDURE SR_Services_GetTelephoneReportList
    @BeginDate varchar(30) = '',
    @EndDate varchar(30) = '',
    @PrecinctID bigint = 0,
    @DepartmentID bigint = 0,
    @CustomerName nvarchar(100) = '',
    @Phone nvarchar(100) = '',
    @Filiation bigint = 0,
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    CREATE TABLE #calls (ID bigint, CallerNum varchar(200), StartTime datetime, IsKnown int, ServiceCount int)
    INSERT INTO #calls (ID, CallerNum, StartTime, IsKnown, ServiceCount)
    SELECT c.ID, c.CallerNum, COALESCE(c.StartTime, c.CreateTime),
        CASE WHEN EXISTS (SELECT 1 FROM Wygl_Tenement_CustomerInfo k WHERE k.Mobile = c.CallerNum) THEN 1 ELSE 0 END,
        (SELECT COUNT(1) FROM SR_Services s WHERE s.ContactPhone = c.CallerNum)
    FROM CRM_CallInOut c
    WHERE c.CallerType = 0
      AND (@BeginDate = '' OR COALESCE(c.StartTime, c.CreateTime) >= CAST(@BeginDate AS datetime))
      AND (@EndDate = '' OR COALESCE(c.StartTime, c.CreateTime) < DATEADD(day, 1, CAST(@EndDate AS datetime)))
      AND (@Phone = '' OR c.CallerNum LIKE '%' + @Phone + '%')
      AND (@PrecinctID <= 0 OR c.PrecinctID = @PrecinctID)
      AND (@DepartmentID <= 0 OR c.PrecinctID IN (SELECT h.ID FROM CRM_HouseInfo h WHERE h.DepartmentID = CONVERT(varchar(50), @DepartmentID)))
    SELECT CAST(CASE WHEN COALESCE(SUM(1 - IsKnown), 0) = 0 THEN 0 ELSE SUM(CASE WHEN IsKnown = 0 AND ServiceCount > 0 THEN 1 ELSE 0 END) * 100.0 / SUM(1 - IsKnown) END AS decimal(18,2)) AS PhoneConversionRate,
        COALESCE(SUM(IsKnown), 0) AS CustomerInfoNumber,
        COALESCE(SUM(1 - IsKnown), 0) AS InCallNumber,
        COALESCE(SUM(CASE WHEN IsKnown = 0 AND ServiceCount > 0 THEN 1 ELSE 0 END), 0) AS ServiceCustomerNumber
    FROM #calls
    SELECT c.ID, c.CallerNum, c.StartTime, CASE WHEN c.IsKnown = 1 THEN N'已登记' ELSE N'陌生来电' END AS CustomerKind, c.ServiceCount,
        (SELECT MAX(k.CustomerName) FROM Wygl_Tenement_CustomerInfo k WHERE k.Mobile = c.CallerNum) AS CustomerName
    FROM #calls c
    WHERE (@CustomerName = '' OR EXISTS (SELECT 1 FROM Wygl_Tenement_CustomerInfo k WHERE k.Mobile = c.CallerNum AND k.CustomerName LIKE '%' + @CustomerName + '%'))
    ORDER BY c.StartTime DESC
END
GO

-- 60200020 与业主关系
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (60200020, 1, '1', N'管家', 1)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (60200020, 2, '2', N'维修负责人', 2)
GO

-- 网页报表（ServiceReportWeb 签名后打开）：60203006/48 应用号、/49 签名密钥（AES 密钥，16 位）、/50 报表站点地址（本机）
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (60203006, 48, 'wygl', N'网页报表应用号', 48)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (60203006, 49, 'WyglReportKey016', N'网页报表签名密钥', 49)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID) VALUES (60203006, 50, 'http://127.0.0.1:8080/report', N'网页报表地址', 50)
GO
