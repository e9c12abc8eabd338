<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="CategoryTermSelStuSel.ascx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.UserControl.CategoryTermSelStuSel" %>
