-- Workflow hooks, call centre group (PrideNex/src/Process: fennoro/CallCenterWorkflow, bralera/CallCenterWorkflow, bralera/CallCenter):
-- the complaint process (投诉处理流程) and what its hooks read that no App_Data file holds yet. The call record (CRM_Record) is
-- in 300_service.sql; the hooks link it to the task (TaskID) and move its Status (parameter 3040: 1 待受理, 2 处理中,
-- 3 已完成): 2 while the task runs, 3 when it finishes, back to 1 with the link cleared when the task is deleted.
-- The hooks' own SQL reads the form and the steps through the workflow database's name ("wygl..BPM_投诉处理单", parameter 100801).

-- the call record's source: '603001' marks a record synchronised from the CRM interface (Record.IsESB2Record), whose status
-- changes are sent on to the service bus
IF NOT EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'crm_record' AND COLUMN_NAME = 'key')
    ALTER TABLE CRM_Record ADD [KEY] varchar(50)
GO

-- the complaint form (投诉处理单) the engine saves with its task: the call record it came from (RecordID), the service number and
-- project the text names, the accounts of the handlers texted at the steps 物业服务中心客服专员处理 (主责部门全称) and 质量主管处理
-- (处理方案初审人帐号); ProcessType 0 is a complaint (the only kind bralera's hook texts)
CREATE TABLE BPM_投诉处理单 (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TaskID int,
    RecordID bigint,
    ServicesID varchar(50),
    ProcessType int DEFAULT 0,
    precinctID bigint DEFAULT 0,
    CustomerID varchar(50),
    CustomerRoomName nvarchar(200),
    ContactName nvarchar(200),
    主责部门全称 varchar(100),
    处理方案初审人帐号 varchar(100),
    CreateTime datetime DEFAULT getdate()
)
GO

-- the text sent to the handler (value "0" turns it off); (ServicesID) and (PrecinctName) are replaced by the hook
INSERT INTO System_ParamType (ParamTypeID, ParamTypeName, ManageLevel) VALUES (60302001, N'投诉处理短信通知', 0)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName) VALUES (60302001, 1, N'您有投诉单(ServicesID)待处理，项目：(PrecinctName)，请及时处理。', N'投诉处理短信模板')
GO
