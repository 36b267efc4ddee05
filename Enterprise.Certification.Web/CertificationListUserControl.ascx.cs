/*
 * Shows certifications in a GridView whose columns are built in code from designer-set flags. On
 * the first request OnInit adds a skill-description column, which is a Select button column when
 * CanSelect is set, plus optional score and pass, fail and remaining count columns. The flags must
 * therefore be set before OnInit runs, as markup attributes are. When there is no data, RowCreated
 * turns the empty row into captions matching those columns and appends a row carrying
 * EmptyDataText. Grid events are forwarded so a parent can react to selection, paging and sorting.
 */
using Enterprise.ZArchitecture.Core;
using System;
using System.ComponentModel;
using System.Web.UI.WebControls;

namespace Enterprise.Certification.Web
{
	public partial class CertificationListUserControl : System.Web.UI.UserControl
	{
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue("")]
		public string AdditionalGridViewCssClass
		{
			// Returns everything after the first space of the grid's CssClass: "certGrid wide
			// dark" gives "wide dark", and a single class gives an empty string.
			get
			{
				// get the initial css class settings from the gridview
				// this will have custom css class of this control followed by additional css classes possible to set from code behind
				var initialCssClass = CertificationsGridView.CssClass.Trim();

				// find the first space inside the initialCssClass string. Must not consider the first character
				var initialAdditionalCssClassPosition = initialCssClass.IndexOf(' ');
				if(initialAdditionalCssClassPosition <= -1)
				{
					return "";
				}
				return initialCssClass.Substring(initialAdditionalCssClassPosition).Trim();
			}
			// Keeps only the first current class and appends value, so earlier additional classes
			// are replaced rather than added to: "certGrid old" with value "new" becomes "certGrid
			// new".
			set
			{
				// get the initial css class settings from the gridview
				// this will have custom css class of this control followed by additional css classes possible to set from code behind
				var initialCssClass = CertificationsGridView.CssClass.Trim();

				// split
				var classes = initialCssClass.Split(' ');

				// assign class
				CertificationsGridView.CssClass = classes[0].Trim() + ' ' + value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Browsable(true)]
		[DefaultValue("")]
		public string EmptyDataText
		{
			get
			{
				return CertificationsGridView.EmptyDataText;
			}
			set
			{
				CertificationsGridView.EmptyDataText = value;
			}
		}

		/// <summary>
		/// ShowOverallScore and ShowTestsCounts are read both in OnInit and in SetupEmptyDataRows,
		/// which keeps the columns and the empty-state captions in step.
		/// </summary>
		[DefaultValue(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Browsable(true)]
		public bool ShowOverallScore { get; set; }

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Browsable(true)]
		public bool ShowTestsCounts { get; set; }

		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public bool CanSelect { get; set; }

		/// <summary>
		/// Handlers are attached directly to the inner grid, so subscribers receive the grid itself
		/// as sender.
		/// </summary>
		public event EventHandler GridViewSelectedIndexChanged
		{
			add
			{
				CertificationsGridView.SelectedIndexChanged += value;
			}

			remove
			{
				CertificationsGridView.SelectedIndexChanged -= value;
			}
		}

		public event EventHandler GridViewPageIndexChanged
		{
			add
			{
				CertificationsGridView.PageIndexChanged += value;
			}

			remove
			{
				CertificationsGridView.PageIndexChanged -= value;
			}
		}

		public event EventHandler GridViewSorted
		{
			add
			{
				CertificationsGridView.Sorted += value;
			}

			remove
			{
				CertificationsGridView.Sorted -= value;
			}
		}

		/// <summary>
		/// Both column builders use the bound field as the sort expression, so a sortable header
		/// sorts by its own column's data.
		/// </summary>
		private ButtonField GetButtonField(string headerText, string bindTo, string commandName)
		{
			ButtonField field = new ButtonField();
			field.HeaderText = headerText;
			field.DataTextField = bindTo;
			field.SortExpression = field.DataTextField;
			field.CommandName = commandName;

			return field;
		}

		private BoundField GetBoundField(string headerText, string bindTo)
		{
			BoundField field = new BoundField();
			field.HeaderText = headerText;
			field.DataField = bindTo;
			field.SortExpression = field.DataField;

			return field;
		}

		[Browsable(true)]
		[DefaultValue("")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public string BindTo
		{
			set
			{
				CertificationsDataSource.BindTo = value;
			}
		}

		public void ResetGridSelectedIndex()
		{
			CertificationsGridView.SelectedIndex = -1;
		}

		/// <summary>
		/// The selection is cleared as well because the selected index is a row position within a
		/// page and would point at a different row on page 0.
		/// </summary>
		public void ResetGridPagingAndSelectedIndex()
		{
			ResetGridSelectedIndex();
			CertificationsGridView.PageIndex = 0;
		}

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);

			// Columns are added only on the first request; GridView keeps its column collection in
			// view state, so adding them again on postback would duplicate them.
			if(!IsPostBack)
			{
				if(CanSelect)
				{
					CertificationsGridView.Columns.Add(GetButtonField(Res._GetString(57393, "2b9a509d-d2ae-43d8-a591-b0e34f210c3d", "Skill Description"), "JobSkill+HS_SkillDescription", "Select"));
				}
				else
				{
					CertificationsGridView.Columns.Add(GetBoundField(Res._GetString(57393, "2b9a509d-d2ae-43d8-a591-b0e34f210c3d", "Skill Description"), "JobSkill+HS_SkillDescription"));
				}

				if(ShowOverallScore)
				{
					CertificationsGridView.Columns.Add(GetBoundField(Res._GetString(57393, "e229f7b5-11f9-4003-917e-f9ef9a905134", "Score"), "CalculatedRatingTotal"));
				}

				if(ShowTestsCounts)
				{
					var passedColumn = GetBoundField(Res._GetString(57393, "5affbdd7-8e5e-4445-99f5-7708a4368e6a", "Passed"), "TestsPassCount");
					passedColumn.ItemStyle.CssClass = "cellTestsPassCount";
					CertificationsGridView.Columns.Add(passedColumn);

					var failedColumn = GetBoundField(Res._GetString(57393, "15616323-7b4b-4d9c-bf33-9663bdde84fc", "Failed"), "TestsFailCount");
					failedColumn.ItemStyle.CssClass = "cellTestsFailCount";
					CertificationsGridView.Columns.Add(failedColumn);

					CertificationsGridView.Columns.Add(GetBoundField(Res._GetString(57393, "936cd779-459d-4086-b846-b094d109af01", "Remaining"), "TestsRequiredCount"));
				}
			}
		}

		protected void CertificationsGridView_RowCreated(object sender, GridViewRowEventArgs e)
		{
			if(e.Row.RowType == DataControlRowType.EmptyDataRow)
			{
				SetupEmptyDataRows(e.Row);
			}
		}

		private void SetupEmptyDataRows(GridViewRow row)
		{
			// The grid gives the empty row one cell spanning all columns; setting the span to 1
			// lets each caption sit in its own column.
			row.Cells[0].ColumnSpan = 1;
			row.CssClass = "gridHeader";
			row.Cells[0].Text = Res._GetString(57393, "2b9a509d-d2ae-43d8-a591-b0e34f210c3d", "Skill Description");

			if(ShowOverallScore)
			{
				AddNewCell(row.Cells, Res._GetString(57393, "e229f7b5-11f9-4003-917e-f9ef9a905134", "Score"));
			}

			if(ShowTestsCounts)
			{
				AddNewCell(row.Cells, Res._GetString(57393, "5affbdd7-8e5e-4445-99f5-7708a4368e6a", "Passed"));
				AddNewCell(row.Cells, Res._GetString(57393, "15616323-7b4b-4d9c-bf33-9663bdde84fc", "Failed"));
				AddNewCell(row.Cells, Res._GetString(57393, "936cd779-459d-4086-b846-b094d109af01", "Remaining"));
			}

			// The new row holds one cell spanning all captions: with both flags on there are 1 + 1
			// + 3 = 5 cells, so ColumnSpan is 5. A data item index of -1 marks it as bound to no
			// item.
			GridViewRow newRow = new GridViewRow(row.RowIndex + 1, -1, DataControlRowType.EmptyDataRow, DataControlRowState.Normal);
			TableCell allCellsCell = AddNewCell(newRow.Cells, EmptyDataText);
			allCellsCell.ColumnSpan = row.Cells.Count;

			// The row is appended at PreRender, after the grid has placed the empty row in its
			// table. The handler unsubscribes itself so it runs only once, and the one-element
			// array lets the anonymous method reach its own delegate.
			EventHandler[] preRenderHandler = new EventHandler[1];
			EventHandler handler = delegate(object sender, EventArgs e)
				{
					((Table) row.Parent).Rows.Add(newRow);
					CertificationsGridView.PreRender -= preRenderHandler[0];
				};

			preRenderHandler[0] = handler;
			CertificationsGridView.PreRender += handler;
		}

		private TableCell AddNewCell(TableCellCollection cells, string innerText)
		{
			TableCell cell = new TableCell();
			cell.Text = innerText;
			cells.Add(cell);
			return cell;
		}
	}
}
