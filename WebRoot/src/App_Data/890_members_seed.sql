-- Parameter values the member, activity and meeting pages read (no page of the build creates them). T-SQL.
-- Rows another schema file seeds as well are written only when they are not there yet.
-- 10403015: the association's settings: 0 = its code (also the province the area picker opens, as 100_system.sql seeds it;
--           15 would make the certificate pages show the full certificate form and import 11),
--           3 = the members' site address (this machine)
-- 105513: member types (ParamFlag 0 = the association's own types); 1055400511..15: certificate types, archive types,
-- education, community types, political status; 10751001: activity types; 10971001: practitioners' information types;
-- 10551601: third parties' entrust types; 2010: the folder uploaded attachments are saved under (SelectFilePath(2010):
-- fee invoices, meeting invoices, star-rating audits, the study centre; a folder on this machine, ending in '/')

CREATE TABLE #pt (ParamTypeID bigint, ParamTypeName nvarchar(200))
INSERT INTO #pt VALUES (10403015, N'协会设置')
INSERT INTO #pt VALUES (105513, N'会员性质')
INSERT INTO #pt VALUES (1055400511, N'证书类别')
INSERT INTO #pt VALUES (1055400512, N'项目经理档案类别')
INSERT INTO #pt VALUES (1055400513, N'学历')
INSERT INTO #pt VALUES (1055400514, N'小区类型')
INSERT INTO #pt VALUES (1055400515, N'政治面貌')
INSERT INTO #pt VALUES (10751001, N'活动类型')
INSERT INTO #pt VALUES (10971001, N'从业人员信息类型')
INSERT INTO #pt VALUES (10551601, N'委托类型')
INSERT INTO #pt VALUES (2010, N'文件保存路径')
INSERT INTO System_ParamType (ParamTypeID, ParamTypeName, ManageLevel)
SELECT P.ParamTypeID, P.ParamTypeName, 0 FROM #pt P WHERE NOT EXISTS (SELECT 1 FROM System_ParamType T WHERE T.ParamTypeID = P.ParamTypeID)
DROP TABLE #pt
GO

CREATE TABLE #pv (ParamTypeID bigint, ParamValueID bigint, ParamValue nvarchar(100), ParamValueName nvarchar(200), OrderID int, ParamFlag int)
INSERT INTO #pv VALUES (10403015, 0, '0', N'所在省份', 0, 0)
INSERT INTO #pv VALUES (10403015, 3, 'http://127.0.0.1:8080', N'会员网站地址', 3, 0)
INSERT INTO #pv VALUES (105513, 1, '1', N'会员', 1, 0)
INSERT INTO #pv VALUES (105513, 2, '2', N'理事', 2, 0)
INSERT INTO #pv VALUES (105513, 3, '3', N'常务理事', 3, 0)
INSERT INTO #pv VALUES (105513, 4, '4', N'副会长', 4, 1)
INSERT INTO #pv VALUES (1055400511, 1, '1', N'项目经理证', 1, 0)
INSERT INTO #pv VALUES (1055400511, 2, '2', N'物业管理员证', 2, 0)
INSERT INTO #pv VALUES (1055400512, 1, '1', N'住宅项目', 1, 0)
INSERT INTO #pv VALUES (1055400512, 2, '2', N'非住宅项目', 2, 0)
INSERT INTO #pv VALUES (1055400513, 1, '1', N'大专', 1, 0)
INSERT INTO #pv VALUES (1055400513, 2, '2', N'本科', 2, 0)
INSERT INTO #pv VALUES (1055400514, 1, '1', N'住宅小区', 1, 0)
INSERT INTO #pv VALUES (1055400514, 2, '2', N'写字楼', 2, 0)
INSERT INTO #pv VALUES (1055400515, 1, '1', N'中共党员', 1, 0)
INSERT INTO #pv VALUES (1055400515, 2, '2', N'群众', 2, 0)
INSERT INTO #pv VALUES (10751001, 1, '1', N'企业发展情况报告', 1, 0)
INSERT INTO #pv VALUES (10751001, 2, '2', N'市优住宅小区', 2, 0)
INSERT INTO #pv VALUES (10751001, 6, '6', N'诚信承诺', 6, 0)
INSERT INTO #pv VALUES (10971001, 1, '1', N'物业服务企业从业人员', 1, 0)
INSERT INTO #pv VALUES (10971001, 2, '2', N'项目经理', 2, 0)
INSERT INTO #pv VALUES (10551601, 1, '1', N'保洁', 1, 0)
INSERT INTO #pv VALUES (10551601, 2, '2', N'秩序维护', 2, 0)
INSERT INTO #pv VALUES (2010, 1, '/tmp/wygl-files/', N'附件保存目录', 1, 0)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID, ParamFlag, Status)
SELECT P.ParamTypeID, P.ParamValueID, P.ParamValue, P.ParamValueName, P.OrderID, P.ParamFlag, 1 FROM #pv P
 WHERE NOT EXISTS (SELECT 1 FROM System_ParamValue V WHERE V.ParamTypeID = P.ParamTypeID AND V.ParamValueID = P.ParamValueID)
DROP TABLE #pv
GO

-- the administrator audits the credit platform (association, AuthCode 1) and checks the credit lists at every level
INSERT INTO Register_CreditUserAuth (Kind, UserID, AuthCode) VALUES ('0', 1, '1')
INSERT INTO Register_CreditChecker (UserID, CheckRoleID) VALUES (1, '1')
INSERT INTO Register_CreditChecker (UserID, CheckRoleID) VALUES (1, '2')
INSERT INTO Register_CreditChecker (UserID, CheckRoleID) VALUES (1, '3')
GO
