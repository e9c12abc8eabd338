<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="RepairCheckDateList.aspx.cs" Inherits="WebRoot.CrmManagement.RepairManagement.RepairCheckDateList" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="button" id="btnSearch" runat="server" />
        <input type="button" id="btnSync" runat="server" />
        <input type="button" id="btnPatchUpdate" runat="server" />
        <input type="button" id="btnPatchCancel" runat="server" />
        <input type="hidden" id="HouseIDs" runat="server" />
        <input type="text" id="tdHouseName" runat="server" />
    </form>
</body>
</html>
