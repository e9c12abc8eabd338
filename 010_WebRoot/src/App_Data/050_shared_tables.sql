-- issue 16
-- Tables that customer service, messages and the call centre share with other modules (houses, the operator's houses,
-- workflow style catalogue, service types). CRM_HouseInfo / CRM_OperatorHouse as issue 17 writes them, with the
-- columns the service pages add (ResName, OrderID, RelationHouseID, ERPProjectID).

-- 房产树（项目 / 楼栋 / 房间 / 车位）：ParentID 上级，AncestorID '|祖先ID|...|'，ResKind 房产类型（1 住宅，9 车位）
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
    ResName nvarchar(200),
    OrderID int DEFAULT 0,
    RelationHouseID bigint DEFAULT 0,
    ERPProjectID nvarchar(100),
    Telephone nvarchar(100),
    Level int DEFAULT 0,
    DepartmentID bigint DEFAULT 0
)
GO

-- 操作员可管的房产
CREATE TABLE CRM_OperatorHouse (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    OperatorCode bigint,
    HouseID bigint,
    AncestorID varchar(1000)
)
GO

-- 房产（服务、客服页面以 House 读房产树）
CREATE VIEW House AS
(
SELECT ID, HouseName, HouseCode, ParentID, AncestorID, LayerID, Level, ResKind, PrecinctID, CustomerID, Telephone FROM CRM_HouseInfo
)
GO

-- 流程风格目录：业务表（DBTableName）下的风格类型
CREATE TABLE WF_CatalogURL (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    DBTableName varchar(100),
    StyleCatalog varchar(20),
    TableName nvarchar(100),
    URL nvarchar(500)
)
GO

-- 服务类别树（报事分类）：FatherID 上级，AncestorID '|祖先ID|...|'
CREATE TABLE SR_ServiceType (
    ServiceTypeID bigint IDENTITY(1,1) PRIMARY KEY,
    ServiceTypeName nvarchar(200),
    FatherID varchar(50) DEFAULT '',
    AncestorID varchar(1000) DEFAULT '|',
    AncestorName nvarchar(1000),
    LayerID int DEFAULT 1,
    OrderID int DEFAULT 0,
    Flag varchar(20),
    Remark nvarchar(500),
    StyleID varchar(20)
)
GO

-- 导入错误提示（ChargeItemTypeID 为导入类型）（as issue 20 writes it）
CREATE TABLE Wygl_Charge_CalcError (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID bigint,
    ChargeItemTypeID nvarchar(50),
    Content nvarchar(2000),
    OpDate datetime DEFAULT getdate()
)
GO

-- 菜单：MenuID 菜单号，ParentID 上级菜单号
CREATE TABLE System_Menu (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MenuID nvarchar(50) NOT NULL,
    MenuName nvarchar(200),
    ParentID nvarchar(50),
    URL nvarchar(500),
    OrderID int DEFAULT 0
)
GO

-- 客户 (as issue 17 writes it; added: HouseID)
CREATE TABLE Wygl_Tenement_CustomerInfo (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    CustomerName nvarchar(200),
    CustomerCode nvarchar(100),
    CustomerType int DEFAULT 0,
    Mobile varchar(50),
    CreateTime datetime DEFAULT getdate(),
    HouseID bigint DEFAULT 0
)
GO

-- 收费项目 (as issue 17 writes it)
CREATE TABLE Wygl_Charge_ChargeItem (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ChargeItem varchar(50),
    ChargeItemName nvarchar(200),
    ChargeItemTypeID int DEFAULT 1,
    ChargeItemInTypeID int DEFAULT 0,
    MeterTypeID int DEFAULT 0,
    ChargeItemClassID int DEFAULT 0,
    ParentClassID int DEFAULT 0,
    IsWork int DEFAULT 1,
    TaxRate decimal(18,4) DEFAULT 0,
    GoodsTaxNo varchar(50),
    OperatorUserID bigint,
    CreateDate datetime DEFAULT getdate()
)
GO

-- 页面控件（功能）权限：System_PageControlItems 的 PageID 为菜单编号、ControlName 为功能名称；
-- System_PageControlRoleRights 为角色对各项的权限（SystemRoleRight.VerifyFunctionIDRight 读 ReadRight = '1'）
-- (as issue 15 writes them)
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
