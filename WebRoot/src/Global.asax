<%@ Application Codebehind="Global.asax.cs" Inherits="WebRoot.Global" Language="C#" %>
