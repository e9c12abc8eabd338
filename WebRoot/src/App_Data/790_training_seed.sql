-- 培训报名用到的参数值（页面按参数类别绑定下拉框、单选框；没有页面建这些参数）。已有的不重复写入。
-- 数值按页面代码中的用法：职称 0 为"其他"（审核页取 OtherJobTitle），培训班类型的名称同 CourseList.GetTrainTypeStr，
-- 职称编号同市场分析报表（1、2 总裁/董事长，7 总经理，3 项目经理，4 部门经理，8、9 主管），报名状态同报名列表（1 待审核、3 已缴费）。

CREATE TABLE #pt (ParamTypeID bigint, ParamTypeName nvarchar(200))
INSERT INTO #pt VALUES (5, N'学历')
INSERT INTO #pt VALUES (10400501, N'职称')
INSERT INTO #pt VALUES (10400562, N'专业')
INSERT INTO #pt VALUES (10400568, N'资质级别')
INSERT INTO #pt VALUES (10400569, N'报名状态')
INSERT INTO #pt VALUES (10601501, N'领取教材方式')
INSERT INTO #pt VALUES (10601502, N'收据领取方式')
INSERT INTO #pt VALUES (10601202, N'专家类别')
INSERT INTO #pt VALUES (10604501, N'培训证书')
INSERT INTO #pt VALUES (10604534, N'培训班类型')
INSERT INTO #pt VALUES (30350002, N'结算方式')
INSERT INTO #pt VALUES (10403015, N'地区')
INSERT INTO #pt VALUES (105511, N'会费标准')
INSERT INTO System_ParamType (ParamTypeID, ParamTypeName, ManageLevel)
SELECT P.ParamTypeID, P.ParamTypeName, 0 FROM #pt P WHERE NOT EXISTS (SELECT 1 FROM System_ParamType T WHERE T.ParamTypeID = P.ParamTypeID)
DROP TABLE #pt
GO

CREATE TABLE #pv (ParamTypeID bigint, ParamValueID bigint, ParamValue nvarchar(100), ParamValueName nvarchar(200), OrderID int)
INSERT INTO #pv VALUES (5, 1, '1', N'博士', 1)
INSERT INTO #pv VALUES (5, 2, '2', N'硕士', 2)
INSERT INTO #pv VALUES (5, 3, '3', N'本科', 3)
INSERT INTO #pv VALUES (5, 4, '4', N'大专', 4)
INSERT INTO #pv VALUES (5, 5, '5', N'中专及以下', 5)
INSERT INTO #pv VALUES (10400501, 1, '1', N'总裁', 1)
INSERT INTO #pv VALUES (10400501, 2, '2', N'董事长', 2)
INSERT INTO #pv VALUES (10400501, 7, '7', N'总经理', 3)
INSERT INTO #pv VALUES (10400501, 3, '3', N'项目经理', 4)
INSERT INTO #pv VALUES (10400501, 4, '4', N'部门经理', 5)
INSERT INTO #pv VALUES (10400501, 8, '8', N'主管', 6)
INSERT INTO #pv VALUES (10400501, 0, '0', N'其他', 99)
INSERT INTO #pv VALUES (10400562, 1, '1', N'物业管理', 1)
INSERT INTO #pv VALUES (10400562, 2, '2', N'工程管理', 2)
INSERT INTO #pv VALUES (10400562, 3, '3', N'财务管理', 3)
INSERT INTO #pv VALUES (10400562, 0, '0', N'其他', 99)
INSERT INTO #pv VALUES (10400568, 1, '1', N'一级', 1)
INSERT INTO #pv VALUES (10400568, 2, '2', N'二级', 2)
INSERT INTO #pv VALUES (10400568, 3, '3', N'三级', 3)
INSERT INTO #pv VALUES (10400568, 4, '4', N'暂定', 4)
INSERT INTO #pv VALUES (10400569, 1, '1', N'待审核', 1)
INSERT INTO #pv VALUES (10400569, 2, '2', N'审核通过', 2)
INSERT INTO #pv VALUES (10400569, 3, '3', N'已缴费', 3)
INSERT INTO #pv VALUES (10400569, 4, '4', N'审核不通过', 4)
INSERT INTO #pv VALUES (10601501, 1, '1', N'现场领取', 1)
INSERT INTO #pv VALUES (10601501, 2, '2', N'邮寄', 2)
INSERT INTO #pv VALUES (10601502, 1, '1', N'现场领取', 1)
INSERT INTO #pv VALUES (10601502, 2, '2', N'邮寄', 2)
INSERT INTO #pv VALUES (10604501, 1, '1', N'岗位培训证书', 1)
INSERT INTO #pv VALUES (10604501, 2, '2', N'继续教育证书', 2)
INSERT INTO #pv VALUES (10604534, 1, '1', N'管理员', 1)
INSERT INTO #pv VALUES (10604534, 2, '2', N'项目经理', 2)
INSERT INTO #pv VALUES (10604534, 3, '3', N'物业师', 3)
INSERT INTO #pv VALUES (10604534, 4, '4', N'部门经理', 4)
INSERT INTO #pv VALUES (10604534, 5, '5', N'继续教育', 5)
INSERT INTO #pv VALUES (10403015, 0, '1', N'通知书编号开始值', 0)
INSERT INTO #pv VALUES (30350002, 1, '1', N'现金', 1)
INSERT INTO #pv VALUES (30350002, 2, '2', N'转账', 2)
INSERT INTO #pv VALUES (30350002, 3, '3', N'刷卡', 3)
-- 转为会员（MemberSet）取 105511 值 2 的参数值为会费单价（没有页面设置它）
INSERT INTO #pv VALUES (105511, 2, '1000', N'单位会员会费', 2)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID, Status)
SELECT P.ParamTypeID, P.ParamValueID, P.ParamValue, P.ParamValueName, P.OrderID, 1 FROM #pv P
 WHERE NOT EXISTS (SELECT 1 FROM System_ParamValue V WHERE V.ParamTypeID = P.ParamTypeID AND V.ParamValueID = P.ParamValueID)
DROP TABLE #pv
GO

-- 培训日程表打印（Course/TrainingCoursePrint 按菜单 1060 和报表名取模板，未设置则提示"自定义报表未设置！"）：
-- 没有页面建报表模板，这里写入其模板；日程数据（dataJson）和课程备注由页面给出。
INSERT INTO System_ReportDefinition (MenuID, ReportName, IsSql, ReportContent, IsDefault)
SELECT '1060', N'2013全国物业管理项目经理岗位技能培训班日程表', 0,
       N'<table id=''tbCourse'' border=''1'' style=''border-collapse:collapse;width:100%''><tr><td colspan=''5'' align=''center''><b>2013全国物业管理项目经理岗位技能培训班日程表</b></td></tr><tr><td>日期</td><td>星期</td><td>时间</td><td>课程</td><td>授课老师</td></tr></table>', 1
 WHERE NOT EXISTS (SELECT 1 FROM System_ReportDefinition WHERE MenuID = '1060' AND ReportName = N'2013全国物业管理项目经理岗位技能培训班日程表')
GO
