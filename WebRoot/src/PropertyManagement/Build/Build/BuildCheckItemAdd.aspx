<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="BuildCheckItemAdd.aspx.cs" Inherits="Webroot.PropertyManagement.Build.Build.BuildCheckItemAdd" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <input type="button" id="btnSave" runat="server" />
        <input type="button" id="btnBack" runat="server" />
        <input type="hidden" id="ID" runat="server" />
        <input type="hidden" id="HouseID" runat="server" />
        <div id="HouseName" runat="server"></div>
        <input type="hidden" id="BuildClassID" runat="server" />
        <div id="BuildClassName" runat="server"></div>
        <input type="text" id="ItemName" runat="server" />
        <textarea id="ItemContent" runat="server"></textarea>
        <input type="text" id="OrderID" runat="server" />
        <asp:RadioButtonList ID="InputType" runat="server" />
        <asp:DropDownList ID="ddlItemStatus" runat="server" />
        <asp:DropDownList ID="ddlCheckItemClass" runat="server" />
        <input type="text" id="MinValue" runat="server" />
        <input type="text" id="MaxValue" runat="server" />
        <input type="text" id="ValueUnit" runat="server" />
    </form>
</body>
</html>
