<%@ WebHandler Language="C#" CodeBehind="StoreHouseNCHandler.ashx.cs" Class="WebRoot.StoreHouseManagement.Common.StoreHouseNCHandler" %>
