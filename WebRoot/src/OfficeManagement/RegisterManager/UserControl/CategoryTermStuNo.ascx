<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="CategoryTermStuNo.ascx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.UserControl.CategoryTermStuNo" %>
