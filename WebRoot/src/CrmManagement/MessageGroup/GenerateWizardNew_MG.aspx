<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="GenerateWizardNew_MG.aspx.cs" Inherits="WebRoot.CrmManagement.MessageGroup.GenerateWizardNew_MG" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
    </form>
</body>
</html>
