<%@ Page Language="C#" AutoEventWireup="false" CodeBehind="DevelopImport.aspx.cs" Inherits="WebRoot.PropertyManagement.charge.Develop.DevelopImport" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:PlaceHolder ID="pHolder" runat="server" />
        <asp:PlaceHolder ID="pHolder2" runat="server" />
        <select id="DBAccess" runat="server"></select>
        <select id="sSquareTypeID" runat="server"></select>
        <input type="button" id="CarbarnbtnCheck" runat="server" />
        <input type="button" id="CarbarnbtnImport" runat="server" />
        <input type="hidden" id="hidBatchId" runat="server" />
        <input type="hidden" id="hidDBAccessID" runat="server" />
        <asp:Button ID="Button1" runat="server" OnClick="Button1_Click" />
        <select id="sPayBank" runat="server"></select>
        <input type="hidden" id="OFileID" runat="server" />
    </form>
</body>
</html>
