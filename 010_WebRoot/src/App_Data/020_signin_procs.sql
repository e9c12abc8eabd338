-- Sign-in procedures (PostgreSQL functions, called by name through the SQL Server stand-in; parameters are the
-- T-SQL ones without the @).

-- System_UserLogin: called by SystemOnline.UserLogin after the password check. Writes the login log and the online
-- row, and returns the log ID (kept in Session["LogID"]) with the user's power refresh times.
CREATE OR REPLACE FUNCTION System_UserLogin(UserID varchar, ClientMode varchar DEFAULT '', UserUA varchar DEFAULT '',
    IP varchar DEFAULT '', LastAddDepartmentTime varchar DEFAULT NULL)
RETURNS TABLE (LogID bigint, UpdatePowerTime timestamp, ExecPowerTime timestamp)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
DECLARE
    v_UserID bigint := NULLIF(System_UserLogin.UserID, '')::bigint;
    v_LogID bigint;
BEGIN
    INSERT INTO System_UserLoginSyslog (UserID, LoginTime, IP, UserUA, ClientMode)
    VALUES (v_UserID, now(), System_UserLogin.IP, System_UserLogin.UserUA, System_UserLogin.ClientMode)
    RETURNING System_UserLoginSyslog.ID INTO v_LogID;

    DELETE FROM System_Online o WHERE o.UserID = v_UserID;
    INSERT INTO System_Online (UserID, LoginDate, IP, Status, LogID)
    VALUES (v_UserID, now(), System_UserLogin.IP, '1', v_LogID);

    RETURN QUERY SELECT v_LogID, p.UpdatePowerTime, p.ExecPowerTime
        FROM System_UserPermission p WHERE p.UserID = v_UserID;
    IF NOT FOUND THEN
        RETURN QUERY SELECT v_LogID, NULL::timestamp, NULL::timestamp;
    END IF;
END
$$;
