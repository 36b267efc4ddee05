<%@ Application Language="C#" Inherits="Enterprise.LocalTransport.Mobile.WebService.Global" %>
