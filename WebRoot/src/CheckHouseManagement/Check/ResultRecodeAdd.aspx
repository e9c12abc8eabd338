<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ResultRecodeAdd.aspx.cs" Inherits="webroot.CheckHouseManagement.Check.ResultRecodeAdd" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="hidden" id="hidDetailID" runat="server" />
        <input type="hidden" id="hidID" runat="server" />
        <input type="hidden" id="hidHouseID" runat="server" />
        <input type="hidden" id="hidIpadId" runat="server" />
        <input type="button" id="btnSave" runat="server" />
        <input type="hidden" id="ID" runat="server" />
        <input type="text" id="txtClassName" runat="server" />
        <input type="hidden" id="hidClassID" runat="server" />
        <input type="text" id="Position" runat="server" />
        <textarea id="Content" runat="server"></textarea>
        <textarea id="Remark" runat="server"></textarea>
        <input type="hidden" id="ImageFileID" runat="server" />
        <div id="ImageFileList" runat="server"></div>
        <input type="hidden" id="RecordFileID" runat="server" />
        <div id="RecordFileList" runat="server"></div>
    </form>
</body>
</html>
