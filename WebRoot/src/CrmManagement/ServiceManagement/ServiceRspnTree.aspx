<%@ Page Language="C#" AutoEventWireup="false" CodeBehind="ServiceRspnTree.aspx.cs" Inherits="WebRoot.CrmManagement.ServiceManagement.ServiceRspnTree" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:PlaceHolder ID="jsPc" runat="server" />
    </form>
</body>
</html>
