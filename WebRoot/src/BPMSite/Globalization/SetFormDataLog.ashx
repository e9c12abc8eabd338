<%@ WebHandler Language="C#" CodeBehind="SetFormDataLog.ashx.cs" Class="WebRoot.BPMSite.Globalization.SetFormDataLog" %>
