<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="EquipClassPlanIndex.aspx.cs" Inherits="webroot.PropertyManagement.Equip.Equip.EquipClassPlanIndex" %>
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
