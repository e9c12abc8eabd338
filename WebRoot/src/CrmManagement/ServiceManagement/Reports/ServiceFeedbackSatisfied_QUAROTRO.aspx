<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ServiceFeedbackSatisfied_QUAROTRO.aspx.cs" Inherits="WebRoot.CrmManagement.ServiceManagement.Reports.ServiceFeedbackSatisfied_QUAROTRO" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="myForm" runat="server">
        <input type="button" id="btnBack" runat="server" />
        <input type="text" id="HouseName" runat="server" />
        <asp:TextBox ID="txtServiceTypeID" runat="server" />
        <input type="hidden" id="hidServiceTypeID" runat="server" />
        <asp:TextBox ID="txtBindDate" runat="server" />
        <asp:TextBox ID="txtEndDate" runat="server" />
        <asp:RequiredFieldValidator ID="cvrtxtBindDate" runat="server" ControlToValidate="txtBindDate" />
        <asp:TextBox ID="txtFinishDate" runat="server" />
        <asp:TextBox ID="txtFinishEndDate" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="txtFinishEndDate" />
    </form>
</body>
</html>
