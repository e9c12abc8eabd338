<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="TrainingClassIndex.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.TrainingClassIndex" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="myForm" runat="server">
        <asp:DataGrid ID="MyDataGrid" runat="server" />
        <asp:Label ID="lblRecNum" runat="server" />
        <asp:Label ID="lblCurrentPage" runat="server" />
        <asp:Label ID="lblTotalPage" runat="server" />
        <asp:DropDownList ID="ddlCurrentPage" runat="server" />
        <asp:LinkButton ID="lnkFirst" runat="server" />
        <asp:LinkButton ID="lnkPrevious" runat="server" />
        <asp:LinkButton ID="lnkNext" runat="server" />
        <asp:LinkButton ID="lnkLast" runat="server" />
        <asp:Button ID="btnSave" runat="server" />
        <asp:Button ID="btnBack" runat="server" />
        <asp:TextBox ID="txt_stepID" runat="server" />
        <asp:DropDownList ID="txt_toStepID" runat="server" />
        <asp:CompareValidator ID="Comparevalidator1" runat="server" ControlToValidate="txt_toStepID" Operator="DataTypeCheck" />
        <asp:Label ID="Label6" runat="server" />
        <asp:DropDownList ID="pRange" runat="server" />
        <input type="button" id="btnQuery" runat="server" />
        <input type="button" id="btnAdd" runat="server" />
        <input type="button" id="btnDel" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:TextBox ID="publishTitle" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <asp:TextBox ID="FormBy" runat="server" />
        <asp:Label ID="Label5" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <input type="text" id="txtStartDate" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <input type="text" id="txtEndDate" runat="server" />
        <asp:PlaceHolder ID="jsPc" runat="server" />
    </form>
</body>
</html>
