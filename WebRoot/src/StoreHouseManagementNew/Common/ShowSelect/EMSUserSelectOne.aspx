<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="EMSUserSelectOne.aspx.cs" Inherits="WebRoot.StoreHouseManagementNew.Common.ShowSelect.EMSUserSelectOne" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="Label2" runat="server" />
        <asp:TextBox ID="ParamValue" runat="server" />
        <asp:TextBox ID="tmpValue" runat="server" />
        <asp:TextBox ID="frmName" runat="server" />
        <asp:LinkButton ID="LinkButtonHidden" runat="server" />
    </form>
</body>
</html>
