<%@ WebHandler Language="C#" CodeBehind="RepairPersonTreeXLoad1.ashx.cs" Class="WebRoot.CrmManagement.RepairManagement.RepairPersonTreeXLoad1" %>
