<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Charge_ChargeItemClass_Index.aspx.cs" Inherits="WebRoot.PropertyManagement.charge.ChargeSet.ChargeItemClassIndex" %>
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
