<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="FeeInvoicingSituation.aspx.cs" Inherits="WebRoot.OfficeManagement.MemberManager.FeeInvoicingSituation" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="submit" id="btnSave1" runat="server" />
        <input type="button" id="btnSave" runat="server" />
        <input type="hidden" id="hidExpressID" runat="server" />
        <input type="hidden" id="hidMemberID" runat="server" />
        <input type="text" id="txtExpressDate" runat="server" />
        <input type="hidden" id="hidAnnexFileID" runat="server" />
        <asp:FileUpload ID="AnnexFile" runat="server" />
        <input type="text" id="txtRemark" runat="server" />
    </form>
</body>
</html>
