<%@ WebHandler Language="C#" CodeBehind="ExportToExcel.ashx.cs" Class="WebRoot.OfficeManagement.RegisterManager.UserControl.ExportToExcel" %>
