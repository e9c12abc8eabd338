<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PrecinctShouldChargeInfo.aspx.cs" Inherits="WebRoot.PropertyManagement.Report.PrecinctShouldChargeInfo" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="paramForm" runat="server">
        <input type="text" id="txtDepartMentName" runat="server" />
        <input type="hidden" id="sDepartMentID" runat="server" />
        <input type="text" id="BeginDate" runat="server" />
        <input type="text" id="EndDate" runat="server" />
        <input type="text" id="OperateBeginDate" runat="server" />
        <input type="text" id="OperateEndDate" runat="server" />
        <input type="text" id="BeginTime" runat="server" />
        <input type="text" id="EndTime" runat="server" />
    </form>
</body>
</html>
