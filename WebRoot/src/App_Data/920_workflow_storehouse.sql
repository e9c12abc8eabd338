-- Workflow hooks, storehouse group (PrideNex/src/Process: MaterialApplyBuyBill, MaterialBuyBill, MaterialApplyUser,
-- _28_gallemex/ProcurementApply, _65_佰全物业/GoodsPurchaseApply, StoreHouse/*): the tables the hooks read and write that no
-- App_Data file holds yet. The stock requisition (SH_StoreHouseBill, its details, SH_MaterialBalance) is in
-- 050_shared_tables.sql, the asset bills the StoreHouse/* classes write back (SH_AssetBuyBill, SH_AssetInOutStockBill:
-- CheckStatus 3 cancelled, 4 denied, found by BPMIncident / LanLingBPMIncident) are in 600_storehouse.sql.
-- The two bills below are written only where that file doesn't hold them yet.
--
-- Material purchase request (SH_MaterialApplyBuyBill) and purchase bill (SH_MaterialBuyBill), both carried by the form
-- BPM_标准_物料申购审核 (RecordID = the bill's ID): IsCheck 0 not checked, 1 checked, 2 locked while the task runs;
-- ApproveResult 1 passed, 0 rejected, 100 reset (not submitted, or the task deleted); purchase bill BillState 1 submitted.
IF NOT EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.TABLES WHERE LOWER(TABLE_NAME) = 'sh_materialapplybuybill')
CREATE TABLE SH_MaterialApplyBuyBill (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    BillNo nvarchar(100),
    DepartmentID bigint,
    StoreHouseID bigint,
    ApplyUserID bigint,
    ApplyDate datetime,
    TaskID int DEFAULT 0,
    IsCheck int DEFAULT 0,
    CheckerID bigint,
    CheckDate datetime,
    ApproveResult int DEFAULT 100,
    ApproverID bigint,
    ApproveDate datetime,
    Remark nvarchar(1000),
    CreateUserID bigint,
    CreateDate datetime DEFAULT getdate()
)
GO

IF NOT EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.TABLES WHERE LOWER(TABLE_NAME) = 'sh_materialapplybuybilldetail')
CREATE TABLE SH_MaterialApplyBuyBillDetail (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MaterialApplyBuyBillID bigint,
    MaterialID bigint,
    Mount decimal(18,4) DEFAULT 0,
    CountInBuyBill decimal(18,4) DEFAULT 0,
    Price decimal(18,4),
    CheckPrice decimal(18,4),
    StoreHouseBillID bigint DEFAULT 0,
    Remark nvarchar(500)
)
GO

IF NOT EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.TABLES WHERE LOWER(TABLE_NAME) = 'sh_materialbuybill')
CREATE TABLE SH_MaterialBuyBill (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    BillNo nvarchar(100),
    DepartmentID bigint,
    StoreHouseID bigint,
    BuyDate datetime,
    BuyPrice decimal(18,4) DEFAULT 0,
    BuyCount decimal(18,4) DEFAULT 0,
    BillState int DEFAULT 0,
    TaskID int DEFAULT 0,
    IsCheck int DEFAULT 0,
    ApproveResult int DEFAULT 100,
    ApproverID bigint,
    ApproveDate datetime,
    Remark nvarchar(1000),
    CreateUserID bigint,
    CreateDate datetime DEFAULT getdate()
)
GO

-- the engine's form of the purchase request / purchase bill process (TaskID, the bill's RecordID, IsEditMaterial:
-- "1" lets the step edit the materials, "0" or empty locks the bill)
CREATE TABLE BPM_标准_物料申购审核 (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TaskID int,
    RecordID bigint,
    IsEditMaterial varchar(10),
    CreateDate datetime DEFAULT getdate()
)
GO

-- the engine's form of the stock requisition process (MaterialApplyUser): the requisition it carries, the drafter's
-- account, the drawing and cost departments as the OU picker writes them ('ObtelixOU://<id>-<name>')
CREATE TABLE BPM_物品领用单的流程 (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TaskID int,
    StoreHouseBillID bigint,
    DraftAccount varchar(100),
    DepartmentFullName nvarchar(500),
    CostDepartmentID nvarchar(500),
    CreateDate datetime DEFAULT getdate()
)
GO

-- customer-specific forms whose handlers only list their detail rows (TermID: the engine's line number)
CREATE TABLE BPM_物品采购或领用申请流程表子表1 (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TaskID int,
    TermID int,
    GoodsName nvarchar(200),
    Spec nvarchar(200),
    Unit nvarchar(50),
    Quantity decimal(18,4),
    Price decimal(18,4),
    Remark nvarchar(500)
)
GO

CREATE TABLE BPM_BQ_物品申购审批流程子表 (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TaskID int,
    TermID int,
    GoodsName nvarchar(200),
    Spec nvarchar(200),
    Unit nvarchar(50),
    Quantity decimal(18,4),
    Price decimal(18,4),
    Remark nvarchar(500)
)
GO
