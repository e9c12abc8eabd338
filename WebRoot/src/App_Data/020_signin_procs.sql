-- Sign-in procedures (T-SQL).

-- System_UserLogin: called by SystemOnline.UserLogin after the password check. Writes the login log and the online
-- row, and returns the log ID (kept in Session["LogID"]) with the user's power refresh times.
CREATE PROCEDURE System_UserLogin
    @UserID varchar(20),
    @ClientMode varchar(20) = '',
    @UserUA varchar(200) = '',
    @IP varchar(20) = '',
    @LastAddDepartmentTime varchar(50) = NULL
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @LogID bigint

    INSERT INTO System_UserLoginSyslog (UserID, LoginTime, IP, UserUA, ClientMode)
    VALUES (@UserID, getdate(), @IP, @UserUA, @ClientMode)
    SET @LogID = SCOPE_IDENTITY()

    DELETE FROM System_Online WHERE UserID = @UserID
    INSERT INTO System_Online (UserID, LoginDate, IP, Status, LogID)
    VALUES (@UserID, getdate(), @IP, '1', @LogID)

    SELECT @LogID AS LogID, p.UpdatePowerTime, p.ExecPowerTime
    FROM (SELECT 1 AS One) o LEFT JOIN System_UserPermission p ON p.UserID = @UserID
END
GO
