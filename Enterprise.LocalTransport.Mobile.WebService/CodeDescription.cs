/*
 * Holds one lookup row (GUID key, code, description, optional related GUID and kind) as filled by
 * the database helpers, and ToString returns only the description.
 */
using System;
using System.Web;
using System.Web.Services;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Enterprise.LocalTransport.Mobile.WebService
{
	/// <summary>
	/// Summary description for CodeDescription.
	/// </summary>
	public class CodeDescription
	{
		public enum CodeDescriptionType {Driver, Branch, Department};


		/// <summary>
		/// Type is not set here, so it stays at Driver, the enum's first member with value 0.
		/// </summary>
		public CodeDescription()
		{
			PK = Guid.Empty;
			Code = "";
			Description = "";
			RelatedEntityPK = Guid.Empty;
		}

		public CodeDescription(Guid pk, string code, string description, Guid relatedEntityPK, CodeDescriptionType type)
		{
			this.PK = pk;
			this.Code = code;
			this.Description = description;
			this.Type = type;
			this.RelatedEntityPK = relatedEntityPK;
		}

		[WebMethod]
		public override string ToString()
		{
			// A null description passed to the second constructor makes this return null.
			return this.Description;
		}

		public Guid PK { get; set; }
		public string Code { get; set; }
		public string Description { get; set; }
		public Guid RelatedEntityPK { get; set; }
		public CodeDescriptionType Type { get; set; }
	}
}
