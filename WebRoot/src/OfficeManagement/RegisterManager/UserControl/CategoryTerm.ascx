<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="CategoryTerm.ascx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.UserControl.CategoryTerm" %>
