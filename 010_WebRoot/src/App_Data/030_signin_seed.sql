-- Seed rows the start needs: one company, one department, the administrator (account admin, password Admin@123,
-- stored as BelleRia.Util.Encode gives it) and the parameter values the sign-in reads.

INSERT INTO System_Company (CompanyID, CompanyName)
SELECT 1, '物业公司' WHERE NOT EXISTS (SELECT 1 FROM System_Company WHERE CompanyID = 1);

INSERT INTO System_Department (DepartmentID, DepartmentName, ParentID, AncestorName)
SELECT 1, '总部', 0, '总部' WHERE NOT EXISTS (SELECT 1 FROM System_Department WHERE DepartmentID = 1);

INSERT INTO System_Users (UserID, CompanyID, AgentID, Account, UserName, Password, DepartmentID, UserStatus, ChargePwdDate, SpecialFunction, MobilePhone)
SELECT 1, 1, 'admin', 'admin', '系统管理员', 'kXVo7/3uZSEUQfAeLIZTQQ==', 1, 1, now(), '', '13800000000'
WHERE NOT EXISTS (SELECT 1 FROM System_Users WHERE UserID = 1);

INSERT INTO System_UserPermission (UserID, ManageDepartmentsID, DBAccessID, LoginError)
SELECT 1, '1', 0, 0 WHERE NOT EXISTS (SELECT 1 FROM System_UserPermission WHERE UserID = 1);

INSERT INTO System_ParamType (ParamTypeID, ParamTypeName, ManageLevel)
SELECT v.ParamTypeID, v.ParamTypeName, 0
FROM (VALUES (901001::bigint, '帐户管理'), (901009::bigint, '系统缓存'), (90100513::bigint, '免登录地址')) AS v(ParamTypeID, ParamTypeName)
WHERE NOT EXISTS (SELECT 1 FROM System_ParamType t WHERE t.ParamTypeID = v.ParamTypeID);

-- 901001/25: password errors before the account locks; 901001/55: sign-in by mobile phone (0 = no);
-- 901009/1, /2: parameter caches (0 = off)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName)
SELECT v.ParamTypeID, v.ParamValueID, v.ParamValue, v.ParamValueName
FROM (VALUES (901001::bigint, 25::bigint, '5', '密码错误锁定次数'),
             (901001::bigint, 55::bigint, '0', '手机号登录'),
             (901009::bigint, 1::bigint, '0', '系统缓存'),
             (901009::bigint, 2::bigint, '0', '哈希表缓存')) AS v(ParamTypeID, ParamValueID, ParamValue, ParamValueName)
WHERE NOT EXISTS (SELECT 1 FROM System_ParamValue p WHERE p.ParamTypeID = v.ParamTypeID AND p.ParamValueID = v.ParamValueID);
