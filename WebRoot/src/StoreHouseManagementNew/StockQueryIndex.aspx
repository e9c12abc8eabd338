<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="StockQueryIndex.aspx.cs" Inherits="WebRoot.StoreHouseManagementNew.StockQueryIndex" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>库存查询</title>
</head>
<body>
    <form id="form1" runat="server">
    </form>
</body>
</html>
