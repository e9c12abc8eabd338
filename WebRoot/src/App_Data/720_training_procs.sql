-- 培训报名：增改删、审核、缴款、导入、短信记录、期数学员与证书等存储过程。
-- 成功返回 100；检查不过时 RAISERROR 给出提示（调用方显示 Summary）。

-- 取串的下一项：@Rest 为剩余串（取走一项），@Sep 为分隔符
CREATE PROCEDURE Register_NextItem
    @Rest nvarchar(max) OUTPUT,
    @Sep nvarchar(10),
    @Item nvarchar(max) OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @pos int
    SET @pos = CHARINDEX(@Sep, COALESCE(@Rest, ''))
    IF @pos = 0
    BEGIN
        SET @Item = COALESCE(@Rest, '')
        SET @Rest = ''
    END
    ELSE
    BEGIN
        SET @Item = LEFT(@Rest, @pos - 1)
        SET @Rest = SUBSTRING(@Rest, @pos + LEN(@Sep), LEN(@Rest) + 1)
    END
END
GO

-- 取 XML 项 <item A="1" B="2"> 的属性值（没有时为空串）
CREATE PROCEDURE Register_XmlAttr
    @Item nvarchar(max),
    @Name nvarchar(100),
    @Value nvarchar(4000) OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @key nvarchar(200), @p int, @e int
    SET @key = ' ' + @Name + '="'
    SET @p = CHARINDEX(@key, @Item)
    SET @Value = ''
    IF @p > 0
    BEGIN
        SET @p = @p + LEN(@key)
        SET @e = CHARINDEX('"', @Item, @p)
        IF @e >= @p SET @Value = REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(SUBSTRING(@Item, @p, @e - @p), '&quot;', '"'), '&apos;', ''''), '&lt;', '<'), '&gt;', '>'), '&amp;', '&')
    END
END
GO

-- 专家：新增时在参数 10601202 下取下一个编号；权限串为逗号分隔的参数值
CREATE PROCEDURE Register_Expert_Save
    @ExpertID bigint,
    @ExpertName nvarchar(200),
    @RightList varchar(4000),
    @UserID bigint
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @rest nvarchar(max), @item nvarchar(max), @name nvarchar(200)
    IF LTRIM(RTRIM(COALESCE(@ExpertName, ''))) = ''
    BEGIN
        RAISERROR(N'专家类别名称不能为空', 16, 1)
        RETURN -201
    END
    IF EXISTS (SELECT 1 FROM System_ParamValue WHERE ParamTypeID = 10601202 AND ParamValueName = @ExpertName AND ParamValueID <> COALESCE(@ExpertID, 0))
    BEGIN
        RAISERROR(N'专家类别名称已存在', 16, 1)
        RETURN -1004
    END
    BEGIN TRAN
    IF COALESCE(@ExpertID, 0) <= 0
    BEGIN
        SELECT @ExpertID = COALESCE(MAX(ParamValueID), 0) + 1 FROM System_ParamValue WHERE ParamTypeID = 10601202
        INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, OrderID)
        VALUES (10601202, @ExpertID, CAST(@ExpertID AS nvarchar(20)), @ExpertName, @ExpertID)
    END
    ELSE
        UPDATE System_ParamValue SET ParamValueName = @ExpertName WHERE ParamTypeID = 10601202 AND ParamValueID = @ExpertID
    DELETE FROM Register_ExpertRight WHERE ExpertID = @ExpertID
    SET @rest = COALESCE(@RightList, '')
    WHILE LEN(@rest) > 0
    BEGIN
        EXEC Register_NextItem @rest OUTPUT, ',', @item OUTPUT
        SET @item = LTRIM(RTRIM(@item))
        IF @item <> ''
        BEGIN
            SET @name = @item
            SELECT TOP 1 @name = P.ParamValueName FROM System_ParamValue P WHERE P.ParamValue = @item ORDER BY P.ParamTypeID
            INSERT INTO Register_ExpertRight (ExpertID, ParamValue, ParamValueName, CreateUserID) VALUES (@ExpertID, @item, @name, @UserID)
        END
    END
    COMMIT TRAN
    RETURN 100
END
GO

-- 培训班批量新增/修改：班级以 № 分隔，每班 字段∝值 以 § 分隔；有 ID 的修改，无 ID 的新增（须带 ResourceID）
CREATE PROCEDURE Register_TrainingClass_InsertUpdateMore
    @TrainingClasses nvarchar(max),
    @UserID bigint
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @rows nvarchar(max), @row nvarchar(max), @cells nvarchar(max), @cell nvarchar(max), @name nvarchar(200), @value nvarchar(max),
            @pos int, @id bigint, @cols nvarchar(max), @vals nvarchar(max), @sets nvarchar(max), @sql nvarchar(max)
    SET @rows = COALESCE(@TrainingClasses, '')
    BEGIN TRY
        BEGIN TRAN
        WHILE LEN(@rows) > 0
        BEGIN
            EXEC Register_NextItem @rows OUTPUT, N'№', @row OUTPUT
            SET @cells = @row
            SET @id = 0
            SET @cols = ''
            SET @vals = ''
            SET @sets = ''
            WHILE LEN(@cells) > 0
            BEGIN
                EXEC Register_NextItem @cells OUTPUT, N'§', @cell OUTPUT
                SET @pos = CHARINDEX(N'∝', @cell)
                IF @pos > 1
                BEGIN
                    SET @name = REPLACE(REPLACE(REPLACE(LTRIM(RTRIM(LEFT(@cell, @pos - 1))), ' ', ''), '[', ''), ']', '')
                    SET @value = SUBSTRING(@cell, @pos + 1, LEN(@cell) + 1)
                    IF LEFT(@value, 1) = '''' AND RIGHT(@value, 1) = '''' AND LEN(@value) >= 2
                        SET @value = REPLACE(SUBSTRING(@value, 2, LEN(@value) - 2), '''''', '''')
                    IF @name = 'ID'
                        SET @id = CAST(COALESCE(NULLIF(LTRIM(RTRIM(@value)), ''), '0') AS bigint)
                    ELSE IF @name <> ''
                    BEGIN
                        SET @value = CASE WHEN LTRIM(RTRIM(@value)) = '' THEN 'NULL' ELSE '''' + REPLACE(@value, '''', '''''') + '''' END
                        SET @cols = @cols + CASE WHEN @cols = '' THEN '' ELSE ',' END + '[' + @name + ']'
                        SET @vals = @vals + CASE WHEN @vals = '' THEN '' ELSE ',' END + @value
                        SET @sets = @sets + CASE WHEN @sets = '' THEN '' ELSE ',' END + '[' + @name + ']=' + @value
                    END
                END
            END
            IF @id > 0 AND @sets <> ''
            BEGIN
                SET @sql = 'Update Register_TrainingClass Set ' + @sets + ' Where ID=' + CAST(@id AS nvarchar(20))
                EXEC(@sql)
            END
            ELSE IF @id <= 0 AND @cols <> ''
            BEGIN
                SET @sql = 'Insert Into Register_TrainingClass(' + @cols + ',CreateUserID) Values(' + @vals + ',' + CAST(COALESCE(@UserID, 0) AS nvarchar(20)) + ')'
                EXEC(@sql)
            END
        END
        COMMIT TRAN
    END TRY
    BEGIN CATCH
        IF @@TRANCOUNT > 0 ROLLBACK TRAN
        DECLARE @msg nvarchar(2000)
        SET @msg = ERROR_MESSAGE()
        RAISERROR(@msg, 16, 1)
        RETURN -110
    END CATCH
    RETURN 100
END
GO

-- 报名单金额：各报名班级应收 = 报名费 + 住宿费 + 住宿人员餐费 + 非住宿餐费；报名单为各班之和，已收为未冲销缴款之和
CREATE PROCEDURE Register_MemberRegister_SumBalance
    @MemberRegisterID bigint
AS
BEGIN
    SET NOCOUNT ON
    UPDATE Register_MemberRegisterTrainingClass
       SET ShouldBalance = COALESCE(RegisterFee, 0) + COALESCE(HotelFee, 0) + COALESCE(HotelMealsFee, 0) + COALESCE(LunchFee, 0),
           ActuralBalance = COALESCE((SELECT SUM(P.OccurBalacne) FROM Register_MemberRegisterPayment P
                                     WHERE P.MemberRegisterTrainingClassID = Register_MemberRegisterTrainingClass.ID AND COALESCE(P.IsCancel, 0) = 0), 0),
           BookBalance = COALESCE((SELECT SUM(P.BookBalance) FROM Register_MemberRegisterPayment P
                                  WHERE P.MemberRegisterTrainingClassID = Register_MemberRegisterTrainingClass.ID AND COALESCE(P.IsCancel, 0) = 0), 0)
     WHERE MemberRegisterID = @MemberRegisterID
    UPDATE Register_MemberRegister
       SET RegisterFee = COALESCE((SELECT SUM(C.RegisterFee) FROM Register_MemberRegisterTrainingClass C WHERE C.MemberRegisterID = @MemberRegisterID), 0),
           HotelFee = COALESCE((SELECT SUM(C.HotelFee) FROM Register_MemberRegisterTrainingClass C WHERE C.MemberRegisterID = @MemberRegisterID), 0),
           HotelMealsFee = COALESCE((SELECT SUM(C.HotelMealsFee) FROM Register_MemberRegisterTrainingClass C WHERE C.MemberRegisterID = @MemberRegisterID), 0),
           LunchFee = COALESCE((SELECT SUM(C.LunchFee) FROM Register_MemberRegisterTrainingClass C WHERE C.MemberRegisterID = @MemberRegisterID), 0),
           ShouldBalance = COALESCE((SELECT SUM(C.ShouldBalance) FROM Register_MemberRegisterTrainingClass C WHERE C.MemberRegisterID = @MemberRegisterID), 0),
           ActuralBalance = COALESCE((SELECT SUM(C.ActuralBalance) FROM Register_MemberRegisterTrainingClass C WHERE C.MemberRegisterID = @MemberRegisterID), 0),
           BookBalance = COALESCE((SELECT SUM(C.BookBalance) FROM Register_MemberRegisterTrainingClass C WHERE C.MemberRegisterID = @MemberRegisterID), 0)
     WHERE ID = @MemberRegisterID
END
GO

-- 全部报名单的已收金额与缴费状态按未冲销的缴款重算（缴款冲销后列表即反映）
CREATE PROCEDURE Register_MemberRegister_RefreshBalance
AS
BEGIN
    SET NOCOUNT ON
    UPDATE Register_MemberRegisterTrainingClass
       SET ActuralBalance = COALESCE((SELECT SUM(P.OccurBalacne) FROM Register_MemberRegisterPayment P
                                       WHERE P.MemberRegisterTrainingClassID = Register_MemberRegisterTrainingClass.ID AND COALESCE(P.IsCancel, 0) = 0), 0),
           BookBalance = COALESCE((SELECT SUM(P.BookBalance) FROM Register_MemberRegisterPayment P
                                    WHERE P.MemberRegisterTrainingClassID = Register_MemberRegisterTrainingClass.ID AND COALESCE(P.IsCancel, 0) = 0), 0)
    UPDATE Register_MemberRegister
       SET ActuralBalance = COALESCE((SELECT SUM(C.ActuralBalance) FROM Register_MemberRegisterTrainingClass C WHERE C.MemberRegisterID = Register_MemberRegister.ID), 0),
           BookBalance = COALESCE((SELECT SUM(C.BookBalance) FROM Register_MemberRegisterTrainingClass C WHERE C.MemberRegisterID = Register_MemberRegister.ID), 0)
    UPDATE Register_MemberRegister SET Status = 2 WHERE Status = 3 AND ActuralBalance < ShouldBalance
    UPDATE Register_MemberRegister SET Status = 3 WHERE Status = 2 AND ActuralBalance >= ShouldBalance AND ShouldBalance > 0
END
GO

-- 报名审核：改报名单的审核结果与领取方式等；@GridUpdate 为各报名班级费用，行以 | 分隔，
-- 每行 报名班级ID,报名费,住宿费,住宿人员餐费,非住宿餐费（与审核页班级表格的输入次序同）
CREATE PROCEDURE Register_MemberRegister_Audit
    @ID bigint, @Status int, @Remark nvarchar(max) = NULL, @RemarkForAdmin nvarchar(max) = NULL, @RegisterID varchar(100) = NULL,
    @BuyBook varchar(50) = NULL, @ReceiveBookWay varchar(50) = NULL, @IsHotel varchar(50) = NULL, @InDate datetime = NULL, @OutDate datetime = NULL,
    @IsMeal int = 0, @PayMode int = 0, @ReceiveReceiptWay varchar(50) = NULL, @AgencyID bigint = 0, @StudentType int = 0,
    @BillHead nvarchar(200) = NULL, @GridUpdate nvarchar(max) = '', @CerMailAddr nvarchar(500) = NULL, @ContactName nvarchar(100) = NULL,
    @ContactMobile varchar(50) = NULL, @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @rest nvarchar(max), @row nvarchar(max), @f nvarchar(max), @cid bigint, @fee1 money, @fee2 money, @fee3 money, @fee4 money
    IF NOT EXISTS (SELECT 1 FROM Register_MemberRegister WHERE ID = @ID)
    BEGIN
        RAISERROR(N'报名记录不存在或已删除', 16, 1)
        RETURN -142
    END
    IF COALESCE(@RegisterID, '') <> '' AND EXISTS (SELECT 1 FROM Register_MemberRegister WHERE RegisterID = @RegisterID AND ID <> @ID)
    BEGIN
        RAISERROR(N'报名编号已存在', 16, 1)
        RETURN -1004
    END
    BEGIN TRAN
    UPDATE Register_MemberRegister
       SET Status = @Status, Remark = @Remark, RemarkForAdmin = @RemarkForAdmin, RegisterID = COALESCE(NULLIF(@RegisterID, ''), RegisterID),
           BuyBook = @BuyBook, ReceiveBookWay = @ReceiveBookWay, IsHotel = @IsHotel, InDate = @InDate, OutDate = @OutDate, IsMeal = @IsMeal,
           PayMode = @PayMode, ReceiveReceiptWay = @ReceiveReceiptWay, AgencyID = @AgencyID, StudentType = @StudentType, BillHead = @BillHead,
           CerMailAddr = COALESCE(NULLIF(@CerMailAddr, ''), CerMailAddr), ContactName = COALESCE(NULLIF(@ContactName, ''), ContactName),
           ContactMobile = COALESCE(NULLIF(@ContactMobile, ''), ContactMobile), AuditUserID = @UserID, AuditDate = GETDATE()
     WHERE ID = @ID
    SET @rest = COALESCE(@GridUpdate, '')
    WHILE LEN(@rest) > 0
    BEGIN
        EXEC Register_NextItem @rest OUTPUT, '|', @row OUTPUT
        IF LTRIM(RTRIM(@row)) <> ''
        BEGIN
            EXEC Register_NextItem @row OUTPUT, ',', @f OUTPUT
            SET @cid = CAST(COALESCE(NULLIF(LTRIM(RTRIM(@f)), ''), '0') AS bigint)
            EXEC Register_NextItem @row OUTPUT, ',', @f OUTPUT
            SET @fee1 = CAST(COALESCE(NULLIF(LTRIM(RTRIM(@f)), ''), '0') AS money)
            EXEC Register_NextItem @row OUTPUT, ',', @f OUTPUT
            SET @fee2 = CAST(COALESCE(NULLIF(LTRIM(RTRIM(@f)), ''), '0') AS money)
            EXEC Register_NextItem @row OUTPUT, ',', @f OUTPUT
            SET @fee3 = CAST(COALESCE(NULLIF(LTRIM(RTRIM(@f)), ''), '0') AS money)
            EXEC Register_NextItem @row OUTPUT, ',', @f OUTPUT
            SET @fee4 = CAST(COALESCE(NULLIF(LTRIM(RTRIM(@f)), ''), '0') AS money)
            UPDATE Register_MemberRegisterTrainingClass
               SET RegisterFee = @fee1, HotelFee = @fee2, HotelMealsFee = @fee3, LunchFee = @fee4
             WHERE ID = @cid AND MemberRegisterID = @ID
        END
    END
    EXEC Register_MemberRegister_SumBalance @ID
    COMMIT TRAN
    RETURN 100
END
GO

-- 学员住宿/用餐：@SaveStr 行以 | 分隔，每行 学员ID,是否住宿(0 不住、1 单人间、2 双人间),是否用餐,各餐(如 101)
CREATE PROCEDURE Register_TrainingClassStudent_UpdateIsHotel
    @MemberRegisterID bigint,
    @SaveStr nvarchar(4000)
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @rest nvarchar(max), @row nvarchar(max), @f nvarchar(max), @sid bigint, @hotel int, @meal int, @meals nvarchar(50)
    SET @rest = COALESCE(@SaveStr, '')
    WHILE LEN(@rest) > 0
    BEGIN
        EXEC Register_NextItem @rest OUTPUT, '|', @row OUTPUT
        IF LTRIM(RTRIM(@row)) <> ''
        BEGIN
            EXEC Register_NextItem @row OUTPUT, ',', @f OUTPUT
            SET @sid = CAST(COALESCE(NULLIF(LTRIM(RTRIM(@f)), ''), '0') AS bigint)
            EXEC Register_NextItem @row OUTPUT, ',', @f OUTPUT
            SET @hotel = CAST(COALESCE(NULLIF(LTRIM(RTRIM(@f)), ''), '0') AS int)
            EXEC Register_NextItem @row OUTPUT, ',', @f OUTPUT
            SET @meal = CAST(COALESCE(NULLIF(LTRIM(RTRIM(@f)), ''), '0') AS int)
            EXEC Register_NextItem @row OUTPUT, ',', @f OUTPUT
            SET @meals = LTRIM(RTRIM(@f))
            UPDATE S SET Is_Hotel = @hotel, Is_Meal = @meal, Meals_Str = @meals
              FROM Register_TrainingClassStudent S
             INNER JOIN Register_MemberRegisterTrainingClass C ON C.ID = S.MemberRegisterTrainingClassID
             WHERE S.ID = @sid AND C.MemberRegisterID = @MemberRegisterID
        END
    END
    RETURN 100
END
GO

-- 报名班级的学员：@Students 行以 | 分隔，每行 会员ID,姓名,身份证号码,职称,手机,电话（与学员编辑表格的输入次序同）；
-- 会员ID 为 0 的新建会员并加入本班，其余更新会员资料（已在本班的不重复加入）
CREATE PROCEDURE Register_TrainingClassStudent_Save
    @MemberRegisterTrainingClassID bigint,
    @Students nvarchar(max)
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @rest nvarchar(max), @row nvarchar(max), @f nvarchar(max), @mid bigint, @name nvarchar(200), @card nvarchar(50), @job nvarchar(50),
            @mobile nvarchar(50), @phone nvarchar(50)
    IF NOT EXISTS (SELECT 1 FROM Register_MemberRegisterTrainingClass WHERE ID = @MemberRegisterTrainingClassID)
    BEGIN
        RAISERROR(N'报名班级不存在', 16, 1)
        RETURN -142
    END
    BEGIN TRAN
    SET @rest = COALESCE(@Students, '')
    WHILE LEN(@rest) > 0
    BEGIN
        EXEC Register_NextItem @rest OUTPUT, '|', @row OUTPUT
        IF LTRIM(RTRIM(@row)) <> ''
        BEGIN
            EXEC Register_NextItem @row OUTPUT, ',', @f OUTPUT
            SET @mid = CAST(COALESCE(NULLIF(LTRIM(RTRIM(@f)), ''), '0') AS bigint)
            EXEC Register_NextItem @row OUTPUT, ',', @name OUTPUT
            EXEC Register_NextItem @row OUTPUT, ',', @card OUTPUT
            EXEC Register_NextItem @row OUTPUT, ',', @job OUTPUT
            EXEC Register_NextItem @row OUTPUT, ',', @mobile OUTPUT
            EXEC Register_NextItem @row OUTPUT, ',', @phone OUTPUT
            SET @name = LTRIM(RTRIM(@name))
            SET @card = LTRIM(RTRIM(@card))
            IF @name = ''
            BEGIN
                ROLLBACK TRAN
                RAISERROR(N'学员姓名不能为空', 16, 1)
                RETURN -201
            END
            IF @card <> '' AND EXISTS (SELECT 1 FROM Register_TrainingClassStudent S INNER JOIN Register_Member M ON M.ID = S.MemberID
                                        WHERE S.MemberRegisterTrainingClassID = @MemberRegisterTrainingClassID AND M.CardID = @card AND M.ID <> @mid)
            BEGIN
                ROLLBACK TRAN
                RAISERROR(N'身份证号码重复', 16, 1)
                RETURN -1004
            END
            IF @mid > 0
                UPDATE Register_Member SET MemberName = @name, CardID = @card, JobTitle = @job, Mobile = @mobile, Phone = @phone WHERE ID = @mid
            ELSE
            BEGIN
                INSERT INTO Register_Member (RegisterID, MemberName, MemberType, CardID, JobTitle, Mobile, Phone)
                VALUES (NULLIF(@card, ''), @name, 2, @card, @job, @mobile, @phone)
                SET @mid = SCOPE_IDENTITY()
            END
            IF NOT EXISTS (SELECT 1 FROM Register_TrainingClassStudent WHERE MemberRegisterTrainingClassID = @MemberRegisterTrainingClassID AND MemberID = @mid)
                INSERT INTO Register_TrainingClassStudent (MemberRegisterTrainingClassID, MemberID) VALUES (@MemberRegisterTrainingClassID, @mid)
        END
    END
    UPDATE Register_MemberRegisterTrainingClass
       SET Amount = (SELECT COUNT(1) FROM Register_TrainingClassStudent S WHERE S.MemberRegisterTrainingClassID = @MemberRegisterTrainingClassID)
     WHERE ID = @MemberRegisterTrainingClassID
    COMMIT TRAN
    RETURN 100
END
GO

-- 学员发票：@Students 行以 | 分隔，每行 发票ID,发票类型,开票单位,纳税人识别号,人数,金额,邮箱（发票ID 为 0 时新增）
CREATE PROCEDURE Register_Meeting_TrainingClassStudent_SaveInvoices
    @MemberRegisterTrainingClassID bigint,
    @Students nvarchar(max)
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @rest nvarchar(max), @row nvarchar(max), @f nvarchar(max), @iid bigint, @type nvarchar(50), @company nvarchar(200),
            @taxpayer nvarchar(100), @num int, @money money, @mail nvarchar(200), @rid bigint
    SELECT @rid = MemberRegisterID FROM Register_MemberRegisterTrainingClass WHERE ID = @MemberRegisterTrainingClassID
    IF @rid IS NULL SET @rid = @MemberRegisterTrainingClassID
    SET @rest = COALESCE(@Students, '')
    WHILE LEN(@rest) > 0
    BEGIN
        EXEC Register_NextItem @rest OUTPUT, '|', @row OUTPUT
        IF LTRIM(RTRIM(@row)) <> ''
        BEGIN
            EXEC Register_NextItem @row OUTPUT, ',', @f OUTPUT
            SET @iid = CAST(COALESCE(NULLIF(LTRIM(RTRIM(@f)), ''), '0') AS bigint)
            EXEC Register_NextItem @row OUTPUT, ',', @type OUTPUT
            EXEC Register_NextItem @row OUTPUT, ',', @company OUTPUT
            EXEC Register_NextItem @row OUTPUT, ',', @taxpayer OUTPUT
            EXEC Register_NextItem @row OUTPUT, ',', @f OUTPUT
            SET @num = CAST(COALESCE(NULLIF(LTRIM(RTRIM(@f)), ''), '0') AS int)
            EXEC Register_NextItem @row OUTPUT, ',', @f OUTPUT
            SET @money = CAST(COALESCE(NULLIF(LTRIM(RTRIM(@f)), ''), '0') AS money)
            EXEC Register_NextItem @row OUTPUT, ',', @mail OUTPUT
            IF LTRIM(RTRIM(COALESCE(@company, ''))) = ''
            BEGIN
                RAISERROR(N'开票单位不能为空', 16, 1)
                RETURN -201
            END
            IF @iid > 0
                UPDATE Register_Invoice SET BillType = @type, BillCompanyName = @company, BillTaxpayer = @taxpayer, BillPeopleNum = @num,
                       BillMoney = @money, BillMail = @mail WHERE ID = @iid
            ELSE
                INSERT INTO Register_Invoice (RegisterID, Type, MemberRegisterTrainingClassID, BillType, BillCompanyName, BillTaxpayer, BillPeopleNum, BillMoney, BillMail)
                VALUES (@rid, 1, @MemberRegisterTrainingClassID, @type, @company, @taxpayer, @num, @money, @mail)
        END
    END
    RETURN 100
END
GO

-- 调班：学员改到同一报名单下的新培训班（没有该班的报名班级时新建）
CREATE PROCEDURE Register_MemberRegister_ChangeClass
    @MemberID bigint,
    @TrainingClassStudentID bigint,
    @NewTrainingClassID bigint,
    @UserID bigint
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @rid bigint, @oldcid bigint, @newcid bigint
    SELECT @oldcid = S.MemberRegisterTrainingClassID, @rid = C.MemberRegisterID
      FROM Register_TrainingClassStudent S INNER JOIN Register_MemberRegisterTrainingClass C ON C.ID = S.MemberRegisterTrainingClassID
     WHERE S.ID = @TrainingClassStudentID AND S.MemberID = @MemberID
    IF @rid IS NULL
    BEGIN
        RAISERROR(N'学员不存在', 16, 1)
        RETURN -142
    END
    IF NOT EXISTS (SELECT 1 FROM Register_TrainingClass WHERE ID = @NewTrainingClassID)
    BEGIN
        RAISERROR(N'请选择要调入的培训班', 16, 1)
        RETURN -201
    END
    IF EXISTS (SELECT 1 FROM Register_MemberRegisterTrainingClass WHERE ID = @oldcid AND TrainingClassID = @NewTrainingClassID)
    BEGIN
        RAISERROR(N'学员已在该培训班', 16, 1)
        RETURN -1004
    END
    BEGIN TRAN
    SELECT @newcid = ID FROM Register_MemberRegisterTrainingClass WHERE MemberRegisterID = @rid AND TrainingClassID = @NewTrainingClassID
    IF @newcid IS NULL
    BEGIN
        INSERT INTO Register_MemberRegisterTrainingClass (MemberRegisterID, TrainingClassID, Amount)
        VALUES (@rid, @NewTrainingClassID, 0)
        SET @newcid = SCOPE_IDENTITY()
    END
    UPDATE Register_TrainingClassStudent SET MemberRegisterTrainingClassID = @newcid WHERE ID = @TrainingClassStudentID
    UPDATE Register_MemberRegisterTrainingClass
       SET Amount = (SELECT COUNT(1) FROM Register_TrainingClassStudent S WHERE S.MemberRegisterTrainingClassID = Register_MemberRegisterTrainingClass.ID)
     WHERE ID IN (@oldcid, @newcid)
    COMMIT TRAN
    RETURN 100
END
GO

-- 缴款：按报名班级记一笔缴款（已缴足时报名单状态改为 3 已缴费）
CREATE PROCEDURE Register_MemberRegisterPayment_Pay
    @MemberRegisterID bigint, @TrainingClassID bigint, @PaidBalance money, @BookBalance money = 0, @SquareType varchar(50) = NULL,
    @BillNo nvarchar(100) = NULL, @OccurDate datetime = NULL, @Remark nvarchar(500) = NULL, @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @cid bigint
    IF COALESCE(@PaidBalance, 0) = 0 AND COALESCE(@BookBalance, 0) = 0
    BEGIN
        RAISERROR(N'缴款金额不能为0', 16, 1)
        RETURN -201
    END
    SELECT TOP 1 @cid = ID FROM Register_MemberRegisterTrainingClass
     WHERE MemberRegisterID = @MemberRegisterID AND (COALESCE(@TrainingClassID, 0) = 0 OR TrainingClassID = @TrainingClassID OR ID = @TrainingClassID)
     ORDER BY ID
    IF @cid IS NULL
    BEGIN
        RAISERROR(N'报名记录不存在', 16, 1)
        RETURN -142
    END
    BEGIN TRAN
    INSERT INTO Register_MemberRegisterPayment (MemberRegisterTrainingClassID, MemberRegisterID, OccurBalacne, BookBalance, SquareType, BillNo,
           OccurDate, SubjectCode, SubjectName, Remark, IsCancel, UserID)
    VALUES (@cid, @MemberRegisterID, COALESCE(@PaidBalance, 0), COALESCE(@BookBalance, 0), @SquareType, @BillNo, COALESCE(@OccurDate, GETDATE()),
           '3001510', N'培训费', @Remark, 0, @UserID)
    EXEC Register_MemberRegister_SumBalance @MemberRegisterID
    UPDATE Register_MemberRegister SET Status = 3
     WHERE ID = @MemberRegisterID AND Status = 2 AND ActuralBalance >= ShouldBalance AND ShouldBalance > 0
    COMMIT TRAN
    RETURN 100
END
GO

-- 报名审核结果短信、缴费通知短信：写短信发送表（由短信平台发出），@ErrMsg 为提示
CREATE PROCEDURE Register_MemberRegister_AuditSendMsg
    @ErrMsg nvarchar(100) OUTPUT,
    @ID bigint
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @mobile nvarchar(50), @name nvarchar(200), @status int, @content nvarchar(2000), @rid nvarchar(100)
    SELECT @mobile = COALESCE(NULLIF(R.ContactMobile, ''), M.Mobile), @name = M.MemberName, @status = R.Status, @rid = R.RegisterID
      FROM Register_MemberRegister R LEFT JOIN Register_Member M ON M.ID = R.MemberID WHERE R.ID = @ID
    IF LEN(COALESCE(@mobile, '')) <= 5
    BEGIN
        SET @ErrMsg = N'报名人没有登记手机号'
        RETURN -1
    END
    SET @content = COALESCE(@name, '') + N'您好，您的培训报名（' + COALESCE(@rid, '') + N'）'
        + CASE WHEN @status = 4 THEN N'未通过审核。' WHEN @status IN (2, 3) THEN N'已通过审核。' ELSE N'正在审核中。' END
    INSERT INTO CRM_MessageSend (Destination, MessageContent, MessageType, ReadStatus, MemberRegisterID)
    VALUES (@mobile, @content, 1, 0, @ID)
    INSERT INTO Register_SendMsg (MemberRegisterID, Type, Mobile, MemberName, MsgContent) VALUES (@ID, 1, @mobile, @name, @content)
    UPDATE Register_MemberRegister SET AuditMsgCount = COALESCE(AuditMsgCount, 0) + 1 WHERE ID = @ID
    SET @ErrMsg = N'短信已发送'
    RETURN 100
END
GO

CREATE PROCEDURE Register_MemberRegister_PaySendMsg
    @ErrMsg nvarchar(100) OUTPUT,
    @ID bigint
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @mobile nvarchar(50), @name nvarchar(200), @should money, @paid money, @content nvarchar(2000), @rid nvarchar(100)
    SELECT @mobile = COALESCE(NULLIF(R.ContactMobile, ''), M.Mobile), @name = M.MemberName, @should = R.ShouldBalance, @paid = R.ActuralBalance,
           @rid = R.RegisterID
      FROM Register_MemberRegister R LEFT JOIN Register_Member M ON M.ID = R.MemberID WHERE R.ID = @ID
    IF LEN(COALESCE(@mobile, '')) <= 5
    BEGIN
        SET @ErrMsg = N'报名人没有登记手机号'
        RETURN -1
    END
    SET @content = COALESCE(@name, '') + N'您好，您的培训报名（' + COALESCE(@rid, '') + N'）应缴' + CONVERT(varchar(20), CAST(COALESCE(@should, 0) AS decimal(18, 2)))
        + N'元，已缴' + CONVERT(varchar(20), CAST(COALESCE(@paid, 0) AS decimal(18, 2))) + N'元。'
    INSERT INTO CRM_MessageSend (Destination, MessageContent, MessageType, ReadStatus, MemberRegisterID_Pay)
    VALUES (@mobile, @content, 1, 0, @ID)
    INSERT INTO Register_SendMsg (MemberRegisterID, Type, Mobile, MemberName, MsgContent) VALUES (@ID, 2, @mobile, @name, @content)
    UPDATE Register_MemberRegister SET PayMsgCount = COALESCE(PayMsgCount, 0) + 1 WHERE ID = @ID
    SET @ErrMsg = N'短信已发送'
    RETURN 100
END
GO

-- 短信编辑页：取默认短信内容、手机号（@Type 1 审核通知、2 缴费通知）
CREATE PROCEDURE Register_MemberRegister_SendMsgGet
    @ErrMsg nvarchar(500) OUTPUT,
    @Type int,
    @ID bigint
AS
BEGIN
    SET NOCOUNT ON
    IF NOT EXISTS (SELECT 1 FROM Register_MemberRegister WHERE ID = @ID)
    BEGIN
        SET @ErrMsg = N'报名记录不存在'
        RETURN -142
    END
    SELECT COALESCE(NULLIF(R.ContactMobile, ''), M.Mobile) AS Mobile, M.MemberName,
           COALESCE(M.MemberName, '') + N'您好，您的培训报名（' + COALESCE(R.RegisterID, '') + N'）'
           + CASE WHEN @Type = 2 THEN N'应缴' + CONVERT(varchar(20), CAST(COALESCE(R.ShouldBalance, 0) AS decimal(18, 2)))
                                      + N'元，已缴' + CONVERT(varchar(20), CAST(COALESCE(R.ActuralBalance, 0) AS decimal(18, 2))) + N'元。'
                  WHEN R.Status = 4 THEN N'未通过审核。' WHEN R.Status IN (2, 3) THEN N'已通过审核。' ELSE N'正在审核中。' END AS MsgContent
      FROM Register_MemberRegister R LEFT JOIN Register_Member M ON M.ID = R.MemberID
     WHERE R.ID = @ID
    SET @ErrMsg = ''
    RETURN 100
END
GO

-- 发送短信：@Phones 为逗号分隔的手机号，每个号写一条短信发送记录
CREATE PROCEDURE Register_MemberRegister_SendMsg
    @ErrMsg nvarchar(500) OUTPUT,
    @Type int,
    @ID bigint,
    @Phones nvarchar(500),
    @Msg nvarchar(500),
    @userID bigint
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @rest nvarchar(max), @phone nvarchar(max), @count int, @name nvarchar(200)
    IF LTRIM(RTRIM(COALESCE(@Msg, ''))) = ''
    BEGIN
        SET @ErrMsg = N'短信内容不能为空'
        RETURN -201
    END
    SELECT @name = M.MemberName FROM Register_MemberRegister R LEFT JOIN Register_Member M ON M.ID = R.MemberID WHERE R.ID = @ID
    SET @count = 0
    SET @rest = REPLACE(REPLACE(COALESCE(@Phones, ''), N'，', ','), ';', ',')
    WHILE LEN(@rest) > 0
    BEGIN
        EXEC Register_NextItem @rest OUTPUT, ',', @phone OUTPUT
        SET @phone = LTRIM(RTRIM(@phone))
        IF LEN(@phone) > 5
        BEGIN
            IF @Type = 2
                INSERT INTO CRM_MessageSend (Destination, MessageContent, MessageType, ReadStatus, MemberRegisterID_Pay) VALUES (@phone, @Msg, 1, 0, @ID)
            ELSE
                INSERT INTO CRM_MessageSend (Destination, MessageContent, MessageType, ReadStatus, MemberRegisterID) VALUES (@phone, @Msg, 1, 0, @ID)
            INSERT INTO Register_SendMsg (MemberRegisterID, Type, Mobile, MemberName, MsgContent, UserID) VALUES (@ID, @Type, @phone, @name, @Msg, @userID)
            SET @count = @count + 1
        END
    END
    IF @count = 0
    BEGIN
        SET @ErrMsg = N'请填写正确的手机号'
        RETURN -201
    END
    IF @Type = 2
        UPDATE Register_MemberRegister SET PayMsgCount = COALESCE(PayMsgCount, 0) + 1 WHERE ID = @ID
    ELSE
        UPDATE Register_MemberRegister SET AuditMsgCount = COALESCE(AuditMsgCount, 0) + 1 WHERE ID = @ID
    SET @ErrMsg = N'短信已发送'
    RETURN 100
END
GO

-- 报名单学员明细：A3 报名班级、S 学员、A 会员、C 培训班
CREATE PROCEDURE Register_Member_QueryStudentByMemberRegisterID
    @Condition nvarchar(4000) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @sql nvarchar(max)
    SET @sql = N'Select A.*, S.ID As TrainingStuID, S.StudentNo, A3.MemberRegisterID, A3.TrainingClassID, C.TrainingClassName, C.ThirdGroupID, P.ParamValueName
        From Register_TrainingClassStudent S
        Inner Join Register_MemberRegisterTrainingClass A3 On A3.ID = S.MemberRegisterTrainingClassID
        Inner Join Register_Member A On A.ID = S.MemberID
        Left Join Register_TrainingClass C On C.ID = A3.TrainingClassID
        Left Join System_ParamValue P On P.ParamTypeID = 10400501 And Cast(P.ParamValueID As nvarchar(50)) = A.JobTitle
        Where 1=1 ' + COALESCE(@Condition, '') + N' Order By S.ID'
    EXEC(@sql)
END
GO
