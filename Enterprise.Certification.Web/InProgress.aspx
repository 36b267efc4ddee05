<%@ Page Language="C#" MasterPageFile="~/AuthorizedMaster.master" Inherits="Enterprise.Certification.Web.InProgress" %>
<%@ Register TagPrefix="uc" TagName="CertificationsWithRelatedTests" Src="~/CertificationsWithRelatedTestsUserControl.ascx" %>
<asp:Content ContentPlaceHolderID="AuthorizedPlaceHolder" runat="server">
    <uc:CertificationsWithRelatedTests ID="CertificationsWithRelatedTestsUserControl1" runat="server"
        ShowOverallScore="true" ShowTestsCounts="true" ShowTestCompletedDate="true" EmptyDataText="No accreditations in progress" />
</asp:Content>
