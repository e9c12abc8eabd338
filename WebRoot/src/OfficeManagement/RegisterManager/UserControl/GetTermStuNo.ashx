<%@ WebHandler Language="C#" CodeBehind="GetTermStuNo.ashx.cs" Class="WebRoot.OfficeManagement.RegisterManager.UserControl.GetTermStuNo" %>
