<%@ Page Language="C#" MasterPageFile="~/AuthorizedMaster.master" Inherits="Enterprise.Certification.Web.AllAccreditations" %>
<%@ Register TagPrefix="uc" TagName="CertificationsWithRelatedTests" Src="~/CertificationsWithRelatedTestsUserControl.ascx" %>
<asp:Content ContentPlaceHolderID="AuthorizedPlaceHolder" runat="server">
    <asp:CheckBox ID="ShowNonCompletedOnlyCheckBox" runat="server" Text="Show non-completed only" AutoPostBack="true"
        OnCheckedChanged="ShowNonCompletedOnlyCheckBox_CheckedChanged" />
    <uc:CertificationsWithRelatedTests ID="CertificationsWithRelatedTestsUserControl1" runat="server"
        ShowOverallScore="true" ShowTestsCounts="true" ShowTestCompletedDate="true" EmptyDataText="No accreditations" />
</asp:Content>
