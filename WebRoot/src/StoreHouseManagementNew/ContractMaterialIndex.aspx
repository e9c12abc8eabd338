<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ContractMaterialIndex.aspx.cs" Inherits="WebRoot.StoreHouseManagementNew.ContractMaterialIndex" %>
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
