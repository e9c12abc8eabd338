<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="CategoryTermStu.ascx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.UserControl.CategoryTermStu" %>
