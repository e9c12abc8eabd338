<%@ Page Language="C#" AutoEventWireup="false" CodeBehind="PushBillServiceAttachmentDetail.aspx.cs" Inherits="WebRoot.StoreHouseManagement.Dialog.PushBillServiceAttachmentDetail" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="paramForm" runat="server">
        <input type="button" id="btnsave" runat="server" />
        <input type="button" id="btnsavePost" runat="server" />
        <input type="file" id="uploadfile" runat="server" />
    </form>
</body>
</html>
