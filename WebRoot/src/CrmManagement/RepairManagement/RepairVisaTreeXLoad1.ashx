<%@ WebHandler Language="C#" CodeBehind="RepairVisaTreeXLoad1.ashx.cs" Class="WebRoot.CrmManagement.RepairManagement.RepairVisaTreeXLoad1" %>
