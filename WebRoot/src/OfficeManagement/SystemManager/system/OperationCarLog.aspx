<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="OperationCarLog.aspx.cs" Inherits="WebRoot.OfficeManagement.SystemManager.system.OperationCarLog" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="FlowListFrom" runat="server">
        <input type="button" id="btnSearch" runat="server" />
        <select id="DBAccess" runat="server"></select>
        <asp:TextBox ID="txtUserID" runat="server" />
        <input type="hidden" id="hidUserID" runat="server" />
        <asp:DropDownList ID="TypeID" runat="server" />
        <asp:TextBox ID="beginDate" runat="server" />
        <asp:TextBox ID="endDate" runat="server" />
        <asp:TextBox ID="Summary" runat="server" />
    </form>
</body>
</html>
