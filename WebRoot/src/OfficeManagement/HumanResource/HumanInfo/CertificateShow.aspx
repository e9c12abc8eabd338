<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CertificateShow.aspx.cs" Inherits="WebRoot.OfficeManagement.HumanResource.HumanInfo.CertificateShow" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="myForm" runat="server">
        <table><tr><td id="TdShow" runat="server"></td></tr></table>
        <table id="PicShow" runat="server"></table>
        <div id="ProjectManagement" runat="server">
            <img src="<%= IPATH %>/<%= HeadPic %>" alt="" />
            <div><%= Name %></div>
            <div><%= Sex %></div>
            <div><%= PostTitle %></div>
            <div><%= CertType %></div>
            <div><%= CertLevel %></div>
            <div><%= CertNo %></div>
            <div><%= CertValidDate %></div>
            <div><%= CertCreateDate %></div>
            <img src="../Upload/Certificate/CertQRCode/<%= QRCode %>" alt="" />
        </div>
    </form>
</body>
</html>
