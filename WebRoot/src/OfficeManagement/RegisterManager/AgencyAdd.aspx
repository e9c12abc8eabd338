<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="AgencyAdd.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.AgencyAdd" %>
<%@ Register TagPrefix="cc1" Namespace="FredCK.FCKeditorV2" Assembly="FredCK.FCKeditorV2" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="button" id="btnSave" runat="server" />
        <input type="text" id="txtAgencyName" runat="server" />
        <input type="text" id="txtAgencyCode" runat="server" />
        <input type="text" id="txtAgencyAddress" runat="server" />
        <input type="text" id="txtLinkMan" runat="server" />
        <input type="text" id="txtLinkPhone" runat="server" />
        <input type="radio" id="rdoStatus_1" runat="server" />
        <input type="radio" id="rdoStatus_0" runat="server" />
        <cc1:FCKeditor ID="txtIntroduction" runat="server" />
    </form>
</body>
</html>
