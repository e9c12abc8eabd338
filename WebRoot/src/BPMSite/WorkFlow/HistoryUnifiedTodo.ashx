<%@ WebHandler Language="C#" CodeBehind="HistoryUnifiedTodo.cs" Class="WebRoot.BPMSite.WorkFlow.HistoryUnifiedTodo" %>
