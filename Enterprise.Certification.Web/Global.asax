<%@ Application Inherits="Enterprise.Certification.Web.Global" Language="C#" %>
