<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CRM_CallInOutByLogList.aspx.cs" Inherits="WebRoot.CrmManagement.ServiceManagement.CRM_CallInOutByLogList" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="button" id="btnSearch" runat="server" />
        <input type="button" id="Button1" runat="server" />
        <input type="text" id="hdnPrecinctNames" runat="server" />
        <input type="hidden" id="PrecinctFlag" runat="server" />
        <input type="text" id="txtCustomerRoomName" runat="server" />
        <input type="hidden" id="hdnCustomerRoomID" runat="server" />
        <input type="text" id="hidUserName" runat="server" />
        <input type="hidden" id="hidUserID" runat="server" />
    </form>
</body>
</html>
