<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="RepairContractHouseReport.aspx.cs" Inherits="WebRoot.CrmManagement.RepairManagement.RepairContractHouseReport" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form2" runat="server">
        <input type="hidden" id="DB" runat="server" />
        <select id="cboDB" runat="server"></select>
        <input type="hidden" id="PrecinctIDs" runat="server" />
        <input type="text" id="ContractGetHouseStart" runat="server" />
        <input type="text" id="ContractGetHouseEnd" runat="server" />
        <input type="text" id="MoveInHouseStart" runat="server" />
        <input type="text" id="MoveInHouseEnd" runat="server" />
        <input type="text" id="RefuseGetHouseStart" runat="server" />
        <input type="text" id="RefuseGetHouseEnd" runat="server" />
        <input type="text" id="RepairStart" runat="server" />
        <input type="text" id="RepairEnd" runat="server" />
    </form>
</body>
</html>
