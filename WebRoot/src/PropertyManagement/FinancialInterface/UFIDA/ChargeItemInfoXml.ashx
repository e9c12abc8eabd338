<%@ WebHandler Language="C#" CodeBehind="ChargeItemInfoXml.ashx.cs" Class="WebRoot.PropertyManagement.FinancialInterface.UFIDA.ChargeItemInfoXml" %>
