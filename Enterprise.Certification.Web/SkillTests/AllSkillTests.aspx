<%@ Page Language="C#" MasterPageFile="~/AuthorizedMaster.master" Inherits="Enterprise.Certification.Web.AllSkillTests" %>
<%@ Register TagPrefix="uc" TagName="ExaminationList" Src="~/ExaminationListUserControl.ascx" %>
<asp:Content ContentPlaceHolderID="AuthorizedPlaceHolder" runat="server">
    <uc:ExaminationList ID="ExaminationListUserControl1" runat="server" DataSourceID="SkillTestsDataSource"
        ShowPassMark="true" ShowCompletedDate="true" EmptyDataText="No skill tests" />
    <z:BusinessObjectDataSource ID="SkillTestsDataSource" runat="server" SelectMethod="GetApplicantSkillTests"
        TypeName="Enterprise.Certification.Business.CertificationBizODataSourceProvider" />
</asp:Content>
