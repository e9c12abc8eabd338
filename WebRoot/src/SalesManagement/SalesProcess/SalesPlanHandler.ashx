<%@ WebHandler Language="C#" CodeBehind="SalesPlanHandler.cs" Class="webroot.SalesManagement.SalesProcess.SalesPlanHandler" %>
