<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="colligateIndex.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.Training.colligateIndex" %>
<%@ Register Src="~/OfficeManagement/RegisterManager/UserControl/CategoryTermStu.ascx" TagPrefix="uc1" TagName="CategoryTermStu" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="button" id="btnSave" runat="server" />
        <input type="button" id="btnExcel" runat="server" />
        <input type="button" id="btnSend" runat="server" />
        <uc1:CategoryTermStu ID="CT1" runat="server" />
    </form>
</body>
</html>
