<%@ WebHandler Language="C#" CodeBehind="StoreHouseLanLingBPMHandler.ashx.cs" Class="WebRoot.StoreHouseManagementNew.Common.StoreHouseLanLingBPMHandler" %>
