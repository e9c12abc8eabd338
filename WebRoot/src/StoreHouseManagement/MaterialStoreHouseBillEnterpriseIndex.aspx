<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MaterialStoreHouseBillEnterpriseIndex.aspx.cs" Inherits="WebRoot.StoreHouseManagement.MaterialStoreHouseBillEnterpriseIndex" %>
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
