<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="FeeInvoicingSituation.aspx.cs" Inherits="WebRoot.OfficeManagement.MemberManager.FeeInvoicingSituation" %>
<%@ Register TagPrefix="web45" Namespace="WebForms45" Assembly="WebForms45" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="submit" id="btnSave1" runat="server" onserverclick="save_ServerClick" />
        <input type="button" id="btnSave" runat="server" />
        <input type="hidden" id="hidExpressID" runat="server" />
        <input type="hidden" id="hidMemberID" runat="server" />
        <input type="text" id="txtExpressDate" runat="server" />
        <input type="hidden" id="hidAnnexFileID" runat="server" />
        <web45:FileUpload AllowMultiple="true" ID="AnnexFile" runat="server" />
        <input type="text" id="txtRemark" runat="server" />
    </form>
</body>
</html>
