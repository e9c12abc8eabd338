<%@ WebHandler Language="C#" CodeBehind="HandlerStoreHouseOut.ashx.cs" Class="WebRoot.StoreHouseManagement.Common.SaveOutStoreHouseBill" %>
