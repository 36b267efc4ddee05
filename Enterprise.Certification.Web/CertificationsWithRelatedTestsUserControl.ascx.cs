/*
 * Combines a certification list, a related-tests list and a training-materials grid, passing its
 * designer properties through to the inner controls. OnInit makes paging and sorting of the
 * certification grid clear its selection, and paging also resets the tests list's empty text. Each
 * training material row gets a type icon in its anchor, and the materials header and container are
 * hidden when no rows bind.
 */
using Enterprise.Recruiter.Business;
using Enterprise.ZArchitecture.Core;
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Enterprise.Certification.Web
{
	public partial class CertificationsWithRelatedTestsUserControl : UserControl
	{
		[DefaultValue("")]
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public string BindTo
		{
			set { CertificationListUserControl1.BindTo = value; }
		}

		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public bool ShowOverallScore
		{
			get { return CertificationListUserControl1.ShowOverallScore; }
			set { CertificationListUserControl1.ShowOverallScore = value; }
		}

		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public bool ShowTestsCounts
		{
			get { return CertificationListUserControl1.ShowTestsCounts; }
			set { CertificationListUserControl1.ShowTestsCounts = value; }
		}

		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public bool ShowTestCompletedDate
		{
			get { return ExaminationListUserControl1.ShowCompletedDate; }
			set { ExaminationListUserControl1.ShowCompletedDate = value; }
		}

		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public string EmptyDataText
		{
			get
			{
				return CertificationListUserControl1.EmptyDataText;
			}
			set
			{
				CertificationListUserControl1.EmptyDataText = value;
			}
		}

		public Enterprise.ZArchitecture.Web.UI.WebControls.BusinessObjectDataSource CertificationListDataSource
		{
			get
			{
				return CertificationListUserControl1.CertificationsDataSource;
			}
		}

		/// <summary>
		/// Resets both inner grids together so that neither keeps a page or a selection left over
		/// from the previous data.
		/// </summary>
		public void ResetGridPagingAndSelectedIndex()
		{
			CertificationListUserControl1.ResetGridPagingAndSelectedIndex();
			ExaminationListUserControl1.ResetGridPagingAndSelectedIndex();
		}

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);

			// One delegate serves both events: after paging or sorting, the selected row index
			// would point at a different certification, so the selection is cleared.
			EventHandler resetGridSelectedIndex = delegate { CertificationListUserControl1.ResetGridSelectedIndex(); };
			CertificationListUserControl1.GridViewPageIndexChanged += resetGridSelectedIndex;
			CertificationListUserControl1.GridViewSorted += resetGridSelectedIndex;

			CertificationListUserControl1.GridViewPageIndexChanged +=
				delegate { ExaminationListUserControl1.EmptyDataText = Res._GetString(57393, "5e7fcb28-0412-44bd-9640-2de790431485", "No related tests"); };
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// On postback the materials grid is rebound here, which reruns RowDataBound and
			// DataBound so the icons and the header visibility are refreshed.
			if (IsPostBack)
			{
				TrainingMaterialsGridView.DataBind();
			}
		}

		protected void TrainingMaterialsGridView_RowDataBound(object sender, GridViewRowEventArgs e)
		{
			if (e.Row.RowType == DataControlRowType.DataRow)
			{
				var currentSkillMaterial = e.Row.DataItem as JobSkillMaterial;
				if (currentSkillMaterial != null)
				{
					var image = new Image();
					image.ToolTip = currentSkillMaterial.Lookups.Types.GetDescriptionFromCode(currentSkillMaterial.Type);

					// Type "VID" gets the Flash icon; every other type, including unknown codes,
					// falls back to the PDF icon.
					switch ((string)currentSkillMaterial.Type)
					{
						case "VID": image.ImageUrl = "~/Images/adobeflash.gif"; break;
						default: image.ImageUrl = "~/Images/adobepdf.gif"; break;
					}

					var hyperLink = e.Row.FindControl("TrainingMaterialAnchor");
					hyperLink.Controls.AddAt(0, image);
				}
			}
		}

		/// <summary>
		/// An empty style value clears the display setting, so the header and container reappear
		/// once rows bind again.
		/// </summary>
		protected void TrainingMaterialsGridView_DataBound(object sender, EventArgs e)
		{
			bool hasData = TrainingMaterialsGridView.Rows.Count > 0;
			string displayStyle = hasData ? "" : "none";

			TrainingMaterialsHeader.Style[HtmlTextWriterStyle.Display] = displayStyle;
			TrainingMaterialsGridContainer.Style[HtmlTextWriterStyle.Display] = displayStyle;
		}
	}
}
