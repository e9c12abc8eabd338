<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="StudyAdd.aspx.cs" Inherits="WebRoot.OfficeManagement.StudyCenter.StudyAdd" %>
<%@ Register TagPrefix="web45" Namespace="WebForms45" Assembly="WebForms45" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="submit" id="btnSave1" runat="server" onserverclick="save_ServerClick" />
        <input type="hidden" id="type" runat="server" />
        <input type="hidden" id="hidId" runat="server" />
        <input type="text" id="txtTitle" runat="server" />
        <textarea id="txtIntroduction" runat="server"></textarea>
        <input type="text" id="txtStartDate" runat="server" />
        <input type="text" id="txtValidDays" runat="server" />
        <input type="radio" id="rdoIsDownload1" name="rdoIsDownload" value="1" runat="server" />
        <input type="radio" id="rdoIsDownload2" name="rdoIsDownload" value="0" runat="server" />
        <input type="radio" id="rdoMemberType1" name="rdoMemberType" value="2" runat="server" />
        <input type="radio" id="rdoMemberType2" name="rdoMemberType" value="1" runat="server" />
        <input type="radio" id="rdoMemberType3" name="rdoMemberType" value="0" runat="server" />
        <input type="hidden" id="hidFileID" runat="server" />
        <web45:FileUpload AllowMultiple="true" ID="InfoFile" runat="server" />
        <input type="hidden" id="hidAnnexFileID" runat="server" />
        <web45:FileUpload AllowMultiple="true" ID="AnnexFile" runat="server" />
    </form>
</body>
</html>
