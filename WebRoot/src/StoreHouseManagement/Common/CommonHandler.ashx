<%@ WebHandler Language="C#" CodeBehind="CommonHandler.ashx.cs" Class="WebRoot.StoreHouseManagement.Common.CommonHandler" %>
