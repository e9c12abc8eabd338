<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="RepairFormPrint.aspx.cs" Inherits="WebRoot.CrmManagement.RepairManagement.RepairFormPrint" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="button" id="btntest" runat="server" />
    </form>
</body>
</html>
