<%@ WebHandler Language="C#" CodeBehind="AjaxDeal.ashx.cs" Class="WebRoot.OfficeManagement.CreditManager.AjaxDeal" %>
