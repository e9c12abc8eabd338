<%@ WebHandler Language="C#" CodeBehind="RepairConstructionTreeXLoad.ashx.cs" Class="WebRoot.CrmManagement.RepairManagement.RepairConstructionTreeXLoad1" %>
