<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="FinancialVoucherDetailList.aspx.cs" Inherits="WebRoot.PropertyManagement.FinancialInterface.UFIDA.FinancialVoucherDetailList" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="paramForm" runat="server">
        <asp:Label ID="departmentIdLab" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <input type="text" id="CalcStartDate" runat="server" />
        <input type="text" id="CalcEndDate" runat="server" />
        <input type="text" id="txtShouldDate" runat="server" />
        <input type="text" id="txtShouldEndDate" runat="server" />
        <asp:Label ID="Label9" runat="server" />
        <input type="text" id="checkBeginDate" runat="server" />
        <input type="text" id="checkEndDate" runat="server" />
        <asp:Label ID="Label2" runat="server" />
    </form>
</body>
</html>
