<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ChargeRemittingBankToNc.aspx.cs" Inherits="WebRoot.PropertyManagement.Report.ChargeRemittingBankToNc" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="paramForm" runat="server">
        <input type="text" id="txtDepartMentName" runat="server" />
        <input type="hidden" id="sDepartMentID" runat="server" />
    </form>
</body>
</html>
