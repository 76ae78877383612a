<%@ Page Language="C#" AutoEventWireup="true" CodeFile="Pay_state_info.aspx.cs" Inherits="Vipuser_Pay_state_info" %>
