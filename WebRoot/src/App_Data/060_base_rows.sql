-- Base rows the jobs start from, which no page of the build creates (the houses, customers and charge items are kept by
-- pages that are not in this program). T-SQL, over the shared tables of 050:
--   the house tree (CRM_HouseInfo): one project, its top node (ParentID 0, ResKind 1 小区, Level 1, in department 1),
--   with one building (ResKind 3 大楼) and two rooms (ResKind 5 房间); AncestorID holds a node's ancestors ('|0|' for the
--   top node), PrecinctID the project;
--   one customer in each room (Wygl_Tenement_CustomerInfo.HouseID);
--   one charge item with its standard on the project (Wygl_Charge_ChargeStandard.HouseID), set on both rooms
--   (Wygl_Charge_HouseChargeStandard.ChargeID) with the room's customer as its charge object;
--   the administrator's operator house (CRM_OperatorHouse, OperatorCode = UserID 1), through which the pickers offer the
--   project and the houses under it.
-- The IDs are the tables' own (IDENTITY); the tests make their own rows.

DECLARE @Project bigint, @Building bigint, @Room1 bigint, @Room2 bigint, @Customer1 bigint, @Customer2 bigint
DECLARE @Item bigint, @Standard bigint, @HouseCharge bigint

INSERT INTO CRM_HouseInfo (HouseName, ResName, ParentID, AncestorID, Level, ResKind, DepartmentID)
VALUES (N'锦绣花园', N'锦绣花园', 0, '|0|', 1, 1, '1')
SET @Project = SCOPE_IDENTITY()
UPDATE CRM_HouseInfo SET PrecinctID = @Project WHERE ID = @Project

INSERT INTO CRM_HouseInfo (HouseName, ResName, ParentID, AncestorID, Level, ResKind, PrecinctID)
VALUES (N'锦绣花园1栋', N'1栋', @Project, '|0|' + CAST(@Project AS varchar(20)) + '|', 2, 3, @Project)
SET @Building = SCOPE_IDENTITY()

INSERT INTO CRM_HouseInfo (HouseName, ResName, ParentID, AncestorID, Level, ResKind, PrecinctID)
VALUES (N'锦绣花园1栋101', N'101', @Building, '|0|' + CAST(@Project AS varchar(20)) + '|' + CAST(@Building AS varchar(20)) + '|', 3, 5, @Project)
SET @Room1 = SCOPE_IDENTITY()
INSERT INTO CRM_HouseInfo (HouseName, ResName, ParentID, AncestorID, Level, ResKind, PrecinctID)
VALUES (N'锦绣花园1栋102', N'102', @Building, '|0|' + CAST(@Project AS varchar(20)) + '|' + CAST(@Building AS varchar(20)) + '|', 3, 5, @Project)
SET @Room2 = SCOPE_IDENTITY()

INSERT INTO CRM_OperatorHouse (OperatorCode, HouseID, AncestorID) VALUES (1, @Project, '|0|')

INSERT INTO Wygl_Tenement_CustomerInfo (CustomerName, Mobile, HouseID) VALUES (N'李明', '13700000101', @Room1)
SET @Customer1 = SCOPE_IDENTITY()
INSERT INTO Wygl_Tenement_CustomerInfo (CustomerName, Mobile, HouseID) VALUES (N'陈芳', '13700000102', @Room2)
SET @Customer2 = SCOPE_IDENTITY()

INSERT INTO Wygl_Charge_ChargeItem (ChargeItemName) VALUES (N'物业管理费')
SET @Item = SCOPE_IDENTITY()
INSERT INTO Wygl_Charge_ChargeStandard (ChargeName, HouseID, ChargeItemID, Price) VALUES (N'住宅物业管理费', @Project, @Item, 2.5)
SET @Standard = SCOPE_IDENTITY()

INSERT INTO Wygl_Charge_HouseChargeStandard (HouseID, ChargeID) VALUES (@Room1, @Standard)
SET @HouseCharge = SCOPE_IDENTITY()
INSERT INTO Wygl_Charge_HouseChargeStandardCustomer (HouseChargeID, CustomerID) VALUES (@HouseCharge, @Customer1)
INSERT INTO Wygl_Charge_HouseChargeStandard (HouseID, ChargeID) VALUES (@Room2, @Standard)
SET @HouseCharge = SCOPE_IDENTITY()
INSERT INTO Wygl_Charge_HouseChargeStandardCustomer (HouseChargeID, CustomerID) VALUES (@HouseCharge, @Customer2)
GO
