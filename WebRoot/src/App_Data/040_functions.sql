-- The project's own T-SQL functions that the code's SQL calls (dbo.f_splitstr, dbo.Get_StrArrayStrOfIndex, ...),
-- shared by every module.

-- f_splitstr(list, separator): the list's items as rows of column F1 (an empty last item is left out)
CREATE FUNCTION f_splitstr(@SourceSql nvarchar(max), @StrSeprate nvarchar(10))
RETURNS @temp TABLE (F1 nvarchar(1000))
AS
BEGIN
    DECLARE @i int
    SET @SourceSql = rtrim(ltrim(@SourceSql))
    SET @i = charindex(@StrSeprate, @SourceSql)
    WHILE @i >= 1
    BEGIN
        INSERT INTO @temp (F1) VALUES (left(@SourceSql, @i - 1))
        SET @SourceSql = substring(@SourceSql, @i + len(@StrSeprate), len(@SourceSql))
        SET @i = charindex(@StrSeprate, @SourceSql)
    END
    IF @SourceSql <> ''
        INSERT INTO @temp (F1) VALUES (@SourceSql)
    RETURN
END
GO

-- Get_StrArrayStrOfIndex(list, separator, n): the n-th item of the list (1 = the first; '' before a leading separator)
CREATE FUNCTION Get_StrArrayStrOfIndex(@str nvarchar(4000), @split nvarchar(10), @index int)
RETURNS nvarchar(4000)
AS
BEGIN
    DECLARE @location int, @start int, @next int, @seed int
    SET @str = ltrim(rtrim(@str))
    SET @start = 1
    SET @next = 1
    SET @seed = len(@split)
    SET @location = charindex(@split, @str)
    WHILE @location <> 0 AND @index > @next
    BEGIN
        SET @start = @location + @seed
        SET @location = charindex(@split, @str, @start)
        SET @next = @next + 1
    END
    IF @location = 0
        SET @location = len(@str) + 1
    IF @index > @next
        RETURN ''
    RETURN substring(@str, @start, @location - @start)
END
GO

-- f_convertstr(text, head, tail, mask): the text with all but its first head and last tail characters hidden by mask
CREATE FUNCTION f_convertstr(@str nvarchar(500), @head int, @tail int, @mask nvarchar(50))
RETURNS nvarchar(600)
AS
BEGIN
    IF len(@str) <= @head + @tail
        RETURN @str
    RETURN left(@str, @head) + @mask + right(@str, @tail)
END
GO

-- Get_UserInfoListByIDList(user IDs separated by commas, 0 = names / 1 = accounts): the users' names or accounts, by commas
CREATE FUNCTION Get_UserInfoListByIDList(@IDList nvarchar(4000), @Type int)
RETURNS nvarchar(4000)
AS
BEGIN
    DECLARE @Result nvarchar(4000)
    SELECT @Result = STUFF((SELECT ',' + CASE WHEN @Type = 1 THEN u.Account ELSE u.UserName END
        FROM System_Users u WHERE CONVERT(nvarchar(50), u.UserID) IN (SELECT F1 FROM f_splitstr(@IDList, ','))
        ORDER BY u.UserID FOR XML PATH('')), 1, 1, '')
    RETURN @Result
END
GO

-- FN_System_Department_Children(department): the department and every department under it
CREATE FUNCTION FN_System_Department_Children(@DepartmentID bigint)
RETURNS @Children TABLE (DepartmentID bigint)
AS
BEGIN
    WITH Tree AS (
        SELECT DepartmentID FROM System_Department WHERE DepartmentID = @DepartmentID
        UNION ALL
        SELECT d.DepartmentID FROM System_Department d INNER JOIN Tree ON d.ParentID = Tree.DepartmentID
    )
    INSERT INTO @Children (DepartmentID) SELECT DepartmentID FROM Tree
    RETURN
END
GO
