-- Seed rows the start needs (T-SQL): one company, one department, the administrator (account admin, password Admin@123,
-- stored as BelleRia.Util.Encode gives it), the parameter values the sign-in reads, the administrator's role with full
-- rights on every menu the pages ask BelleRia.Base.Authorization about, and one database partition.

INSERT INTO System_Company (CompanyID, CompanyName) VALUES (1, N'物业公司')
INSERT INTO System_Department (DepartmentID, DepartmentName, ParentID, AncestorName) VALUES (1, N'总部', 0, N'总部')

INSERT INTO System_Users (UserID, CompanyID, AgentID, Account, UserName, Password, DepartmentID, UserStatus, ChargePwdDate, SpecialFunction, MobilePhone)
VALUES (1, 1, 'admin', 'admin', N'系统管理员', 'kXVo7/3uZSEUQfAeLIZTQQ==', 1, 1, getdate(), '', '13800000000')

INSERT INTO System_UserPermission (UserID, ManageDepartmentsID, DBAccessID, LoginError) VALUES (1, '1', 0, 0)

INSERT INTO System_ParamType (ParamTypeID, ParamTypeName, ManageLevel) VALUES (901001, N'帐户管理', 0)
INSERT INTO System_ParamType (ParamTypeID, ParamTypeName, ManageLevel) VALUES (901009, N'系统缓存', 0)
INSERT INTO System_ParamType (ParamTypeID, ParamTypeName, ManageLevel) VALUES (90100513, N'免登录地址', 0)
INSERT INTO System_ParamType (ParamTypeID, ParamTypeName, ManageLevel) VALUES (90100585, N'数据库分区', 0)

-- 901001/25: password errors before the account locks; 901001/55: sign-in by mobile phone (0 = no);
-- 901009/1, /2: parameter caches (0 = off)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName) VALUES (901001, 25, '5', N'密码错误锁定次数')
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName) VALUES (901001, 55, '0', N'手机号登录')
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName) VALUES (901009, 1, '0', N'系统缓存')
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName) VALUES (901009, 2, '0', N'哈希表缓存')

-- 90100585: the database partitions (DBAccessPageUrl.GetDBAccessAll; ParamValue the connection string, which
-- PublicFuction.Decrypt hands back as it is when it is not encrypted). Partition 2 is this same database;
-- the pages that list partitions leave out ID 1.
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID)
VALUES (90100585, 2, 'Data Source=127.0.0.1,14330;Initial Catalog=wygl;User ID=wygl;Password=wygl', N'分区一', 1)
GO

INSERT INTO System_Roles (RoleID, RoleName, DepartmentID, Remark) VALUES (1, N'系统管理员', 1, N'全部权限')
INSERT INTO System_RoleUser (RoleID, UserID) VALUES (1, 1)
INSERT INTO System_RoleRight (RoleID, MenuID, MenuRight, ViewRight)
SELECT 1, m.MenuID, '1111111111', '1111111111'
FROM (VALUES
('101000'),
('101009'),
('1040300510'),
('105502'),
('105505'),
('105580'),
('106000'),
('106010'),
('106011'),
('106015'),
('10601505'),
('10601515'),
('106020'),
('10602020'),
('10602303'),
('10602305'),
('10602310'),
('106025'),
('10602510'),
('10602515'),
('10602520'),
('10602530'),
('106026'),
('106035'),
('106040'),
('106045'),
('10605005'),
('1060900515'),
('1060901005'),
('1060901010'),
('1060901050'),
('10702505'),
('107515'),
('109520'),
('25152010'),
('3025350097'),
('30350535'),
('30350545'),
('30350550'),
('30350555'),
('30350560'),
('30350565'),
('3035203510'),
('30352095'),
('3035230601'),
('30356503'),
('30356504'),
('305015'),
('305017'),
('305018'),
('30502005'),
('30502015'),
('30502020'),
('30502025'),
('30502029'),
('30502030'),
('30502035'),
('30502036'),
('30502067'),
('305055'),
('305057'),
('305059'),
('602020'),
('602030'),
('602040'),
('602055'),
('602060'),
('602066'),
('602110'),
('602120'),
('602210'),
('602215'),
('602220'),
('602230'),
('602240'),
('602245'),
('602255'),
('602265'),
('602270'),
('602275'),
('602280'),
('602290'),
('602295'),
('702008'),
('90100516'),
('90104517'),
('9511290101'),
('9511290102')
) AS m(MenuID)
GO
