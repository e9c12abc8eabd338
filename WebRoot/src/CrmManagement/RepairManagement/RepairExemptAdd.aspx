<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="RepairExemptAdd.aspx.cs" Inherits="WebRoot.CrmManagement.RepairManagement.RepairExemptAdd" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="button" id="btnSave" runat="server" />
        <input type="radio" id="rdoExemptType1" runat="server" />
        <input type="radio" id="rdoExemptType2" runat="server" />
    </form>
</body>
</html>
