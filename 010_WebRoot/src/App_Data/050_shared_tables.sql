-- Tables several modules share (houses, precincts, customers, charge items, materials, members, files ...), written once.

-- issue 15
-- 房产树（项目 / 楼栋 / 房间 / 车位）：ParentID 上级，AncestorID '|祖先ID|...|'，ResKind 房产类型（1 住宅，9 车位）
-- (as issue 17 writes it; added for repair: Level 1 = 管理处/项目, and the house's hand-over dates)
CREATE TABLE CRM_HouseInfo (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    HouseName nvarchar(200),
    HouseCode nvarchar(100),
    ParentID bigint DEFAULT 0,
    AncestorID varchar(1000) DEFAULT '|0|',
    LayerID int DEFAULT 0,
    ResKind int DEFAULT 1,
    OrderStr varchar(200),
    PrecinctID bigint DEFAULT 0,
    CustomerID bigint DEFAULT 0,
    RoomStatus int DEFAULT 0,
    BuildArea money DEFAULT 0,
    CreateTime datetime DEFAULT getdate(),
    Level int DEFAULT 0,
    ContractMoveInDate datetime,
    NoticeMoveInDate datetime,
    DeliverDate datetime,
    ContractGetHouseDate datetime,
    RefuseGetHouseDate datetime
)
GO

-- House: the house tree under the name the service libraries read it by (ID, HouseName, Level, PrecinctID ...)
CREATE VIEW House AS
SELECT ID, HouseName, HouseCode, ParentID, AncestorID, LayerID, Level, ResKind, PrecinctID, CustomerID,
       ContractMoveInDate, NoticeMoveInDate, DeliverDate, ContractGetHouseDate, RefuseGetHouseDate
FROM CRM_HouseInfo
GO

-- 操作员可管的房产 (as issue 17 writes it)
CREATE TABLE CRM_OperatorHouse (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    OperatorCode bigint,
    HouseID bigint,
    AncestorID varchar(1000)
)
GO

-- 客户 (as issue 17 writes it; added: HouseID, LinkPhone)
CREATE TABLE Wygl_Tenement_CustomerInfo (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    CustomerName nvarchar(200),
    CustomerCode nvarchar(100),
    CustomerType int DEFAULT 0,
    Mobile varchar(50),
    CreateTime datetime DEFAULT getdate(),
    HouseID bigint DEFAULT 0,
    LinkPhone varchar(50)
)
GO

-- 报表模板（ReportManagerLib.Report.findReport：按 ID 或 菜单+名称取；IsSql 1 SQL、2 存储过程）
CREATE TABLE System_ReportDefinition (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MenuID nvarchar(50),
    ReportName nvarchar(200),
    DepartmentID nvarchar(50),
    IsSql int DEFAULT 0,
    SqlText nvarchar(max),
    ReportContent nvarchar(max),
    PageSize int DEFAULT 0,
    CompanyID int DEFAULT 0,
    IsDefault int DEFAULT 0,
    IsSys int DEFAULT 0,
    ReportServerUrl nvarchar(500),
    FineReportURL nvarchar(500),
    CreateDateTime datetime DEFAULT getdate()
)
GO

-- 页面控件（功能）权限：System_PageControlItems 的 PageID 为菜单编号、ControlName 为功能名称；
-- System_PageControlRoleRights 为角色对各项的权限（SystemRoleRight.VerifyFunctionIDRight 读 ReadRight = '1'）
CREATE TABLE System_PageControlItems (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    PageID nvarchar(50),
    PageName nvarchar(200),
    ControlName nvarchar(200),
    CreateDate datetime DEFAULT getdate()
)
GO

CREATE TABLE System_PageControlRoleRights (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    RoleID bigint,
    PageControlItemsID bigint,
    ReadRight nvarchar(10) DEFAULT '0'
)
GO

-- 用户可管的部门（SystemDepartment / SystemUsers 的部门权限）
CREATE TABLE System_UserDepartmentRight (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID bigint,
    DepartmentID bigint,
    CreateUserID bigint,
    CreateTime datetime DEFAULT getdate()
)
GO
