<%@ WebHandler Language="C#" CodeBehind="StoreHouseBPMHandler.ashx.cs" Class="WebRoot.StoreHouseManagementNew.Common.StoreHouseBPMHandler" %>
