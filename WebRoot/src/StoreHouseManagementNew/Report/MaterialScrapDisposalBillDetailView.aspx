<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MaterialScrapDisposalBillDetailView.aspx.cs" Inherits="WebRoot.StoreHouseManagementNew.Report.MaterialScrapDisposalBillDetailView" %>
<%@ Register TagPrefix="cc1" Namespace="WebRoot.ExtendControl" Assembly="WebRoot" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <cc1:ReportViewerControl ID="ReportViewerControl1" runat="server" />
    </form>
</body>
</html>
