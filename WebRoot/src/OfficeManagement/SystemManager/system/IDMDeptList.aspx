<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="IDMDeptList.aspx.cs" Inherits="WebRoot.OfficeManagement.SystemManager.system.IDMDeptList" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <input type="button" id="btnSync" runat="server" />
        <asp:Label ID="lbl_DeptName" runat="server" />
    </form>
</body>
</html>
