<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Check.aspx.cs" Inherits="WebRoot.OfficeManagement.CreditManager.Check" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="button" id="btnSearch" runat="server" />
        <input type="button" id="btnDelete" runat="server" />
        <input type="button" id="btnDownMain" runat="server" />
        <input type="button" id="btnDownList" runat="server" />
        <input type="button" id="btnBatchPass" runat="server" />
        <input type="button" id="btnBatchPublish" runat="server" />
        <input type="button" id="btnBatchNotPublish" runat="server" />
        <asp:Label ID="outportTotalNum" runat="server" />
        <asp:Label ID="dealNum" runat="server" />
    </form>
</body>
</html>
