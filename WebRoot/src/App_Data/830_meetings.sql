-- Meetings (OfficeManagement/MeetingRegister): guests signed in at the meeting, hotel nights per hotel and room kind,
-- the printed registration. The registrations, their classes and students are the meeting tables of 050. T-SQL.

-- people registered at the meeting's desk (IsGuest 1 a guest; IsSign 1 signed in)
CREATE TABLE Register_Meeting_TrainingClassAdditional (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TrainingClassID bigint,
    Name nvarchar(100),
    Sex nvarchar(10),
    JobTitle nvarchar(50),
    Mobile nvarchar(50),
    MemberName nvarchar(200),
    RegisterDate datetime DEFAULT getdate(),
    SignDate datetime,
    IsGuest int DEFAULT 0,
    IsSign int DEFAULT 0
)
GO

-- the students of the forum's registrations that take a hotel, with the nights of each day of the forum (1 a night booked,
-- NULL none): MeetingHotelNumber sums them per hotel and room kind and lists them for export
CREATE VIEW MeetingHotelNumber AS (
SELECT D.HotelName AS hotelname, D.HotelDation AS hoteldation, ISNULL(A.IsSign, 0) AS IsSign, B.Sex AS sex,
    B.CompanyName, B.MemberName AS Name, B.Mobile, B.Phone, E.ParamValueName AS JobTitleName, D.RegisterID, D.RegisterDate,
    W.Title, F.TrainingClassName, S.ParamValueName AS StatusName,
    (SELECT MAX(1) FROM Register_Meeting_HotelList H WHERE H.MemberRegisterID = D.ID AND H.HotelDate = 20181014) AS [2018-10-14],
    (SELECT MAX(1) FROM Register_Meeting_HotelList H WHERE H.MemberRegisterID = D.ID AND H.HotelDate = 20181015) AS [2018-10-15],
    (SELECT MAX(1) FROM Register_Meeting_HotelList H WHERE H.MemberRegisterID = D.ID AND H.HotelDate = 20181016) AS [2018-10-16],
    (SELECT MAX(1) FROM Register_Meeting_HotelList H WHERE H.MemberRegisterID = D.ID AND H.HotelDate = 20181017) AS [2018-10-17]
FROM Register_Meeting_TrainingClassStudent A
LEFT JOIN Register_Member B ON B.ID = A.MemberID
LEFT JOIN Register_Meeting_MemberRegisterTrainingClass C ON C.ID = A.MemberRegisterTrainingClassID
LEFT JOIN Register_Meeting_MemberRegister D ON D.ID = C.MemberRegisterID
LEFT JOIN System_ParamValue E ON E.ParamTypeID = 10400501 AND CAST(E.ParamValueID AS nvarchar(50)) = B.JobTitle
LEFT JOIN System_ParamValue S ON S.ParamTypeID = 10400569 AND S.ParamValueID = D.Status
LEFT JOIN Register_Meeting_TrainingClass F ON F.ID = C.TrainingClassID
LEFT JOIN WEB_Resource W ON W.ID = F.ResourceID
WHERE ISNULL(D.HotelName, '') <> '')
GO

-- a registration to print: the registration with its class's study place and link, its classes, its students with the
-- QR code image each was given (QRCodeImageName2)
CREATE PROCEDURE Register_Meeting_MemberRegisterPrint
    @ID bigint
AS
BEGIN
    SET NOCOUNT ON
    SELECT TOP 1 D.*, F.StudyLink, F.StudyPlace, F.TrainingEndDateContent
    FROM Register_Meeting_MemberRegister D
    LEFT JOIN Register_Meeting_MemberRegisterTrainingClass C ON C.MemberRegisterID = D.ID
    LEFT JOIN Register_Meeting_TrainingClass F ON F.ID = C.TrainingClassID
    WHERE D.ID = @ID
    SELECT C.ID, C.TrainingClassID, F.TrainingClassName, D.RegisterID
    FROM Register_Meeting_MemberRegisterTrainingClass C
    INNER JOIN Register_Meeting_MemberRegister D ON D.ID = C.MemberRegisterID
    LEFT JOIN Register_Meeting_TrainingClass F ON F.ID = C.TrainingClassID
    WHERE D.ID = @ID ORDER BY C.ID
    SELECT B.ID, B.MemberName, B.Mobile, A.ID AS TrainingStuID, A.QRCodeImageName AS QRCodeImageName2
    FROM Register_Meeting_TrainingClassStudent A
    INNER JOIN Register_Meeting_MemberRegisterTrainingClass C ON C.ID = A.MemberRegisterTrainingClassID
    LEFT JOIN Register_Member B ON B.ID = A.MemberID
    WHERE C.MemberRegisterID = @ID ORDER BY A.ID
END
GO
