<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="RepairVisaTreeXLoad.aspx.cs" Inherits="WebRoot.CrmManagement.RepairManagement.RepairVisaTreeXLoad" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="hidden" id="hidPrecinctID" runat="server" />
    </form>
</body>
</html>
