<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MessageList_New.aspx.cs" Inherits="WebRoot.CrmManagement.MessageGroup.MessageList_New" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="button" id="btnSearch" runat="server" />
        <select id="sltMsgTemplete" runat="server"></select>
        <asp:DropDownList ID="ddlMessageGroupStatus" runat="server" />
        <input type="text" id="txtOperatorName" runat="server" />
    </form>
</body>
</html>
