<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="InvoicePushAdd.aspx.cs" Inherits="WebRoot.OfficeManagement.MeetingRegister.InvoicePushAdd" %>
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
        <input type="hidden" id="hidKind" runat="server" />
        <input type="hidden" id="hidTId" runat="server" />
        <input type="hidden" id="hidId" runat="server" />
        <input type="hidden" id="hidImageFileID" runat="server" />
        <web45:FileUpload ID="ImageFile" runat="server" />
    </form>
</body>
</html>
