<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MaterialApplyBuyBillEnterpriseIndex.aspx.cs" Inherits="WebRoot.StoreHouseManagement.MaterialApplyBuyBillEnterpriseIndex" %>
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
