<%@ WebHandler Language="C#" CodeBehind="RepairQuestionTreeXLoad.ashx.cs" Class="WebRoot.CrmManagement.RepairManagement.RepairQuestionTreeXLoad1" %>
