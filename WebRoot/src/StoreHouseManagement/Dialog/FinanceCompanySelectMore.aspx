<%@ Page Language="C#" AutoEventWireup="false" CodeBehind="FinanceCompanySelectMore.aspx.cs" Inherits="WebRoot.StoreHouseManagement.Dialog.FinanceCompanySelectMore" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
    </form>
</body>
</html>
