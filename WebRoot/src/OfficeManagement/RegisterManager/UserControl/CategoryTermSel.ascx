<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="CategoryTermSel.ascx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.UserControl.CategoryTermSel" %>
