// Stand-in for the application framework (Welririx.UI.Web.Controls): plain subclasses of System.Web
// controls, the grid and its state.
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.Core;
using Welririx.Core.Data;

namespace Welririx.UI.Web.Controls
{
	public class EditBox : TextBox
	{
		/// <summary>Property path of a component in the applet's list whose value the box shows.</summary>
		public string Bind { get; set; }
		public bool Required { get; set; }

		public string Value
		{
			get { return Text; }
			set
			{
				Text = value;
				((Web.Page)Page).Applet.VContext.ControlValues[ClientID] = value;
			}
		}

		protected override void Render(HtmlTextWriter writer)
		{
			base.Render(writer);
			writer.Write(((Web.Page)Page).ValidationHtml(ClientID));
		}
	}

	/// <summary>A submit button that raises the named rule.</summary>
	public class Button : System.Web.UI.WebControls.Button
	{
		public string Rule { get; set; }
	}

	public class GroupBox : Panel
	{
	}

	public class NavigationBar : Panel
	{
	}

	public class SearchRange : Panel
	{
	}

	public class SearchGridLayout : Panel
	{
	}

	public class TabPane : Panel
	{
	}

	/// <summary>A tab with its title; a tab with a rule raises it with the tab id.</summary>
	public class TabPage : Panel
	{
		public string Text { get; set; }
		public string Rule { get; set; }

		protected override void RenderContents(HtmlTextWriter writer)
		{
			string sText = HttpUtility.HtmlEncode(Text);
			writer.Write("<h3>" + (Rule == null ? sText : "<a href=\"" + HttpUtility.HtmlAttributeEncode(((Web.Page)Page).RuleUrl(Parent.ClientID, Rule, ID)) + "\">" + sText + "</a>") + "</h3>");
			base.RenderContents(writer);
		}
	}

	public class DropDownItem : Control
	{
		public string Text { get; set; }
		public string Value { get; set; }

		public DropDownItem()
		{
		}

		public DropDownItem(string sText, string sValue, object oTag)
		{
			Text = sText;
			Value = sValue;
		}

		protected override void Render(HtmlTextWriter writer)
		{
			writer.Write("<option value=\"{0}\"{1}>{2}</option>", HttpUtility.HtmlAttributeEncode(Value), ((DropDownBox)Parent).SelectedValue == Value ? " selected" : "", HttpUtility.HtmlEncode(Text));
		}
	}

	[ParseChildren(false)]
	public class DropDownBox : WebControl
	{
		public string SelectedValue { get; set; }

		public ControlCollection Items
		{
			get { return Controls; }
		}

		protected override HtmlTextWriterTag TagKey
		{
			get { return HtmlTextWriterTag.Select; }
		}

		protected override void AddAttributesToRender(HtmlTextWriter writer)
		{
			writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
			base.AddAttributesToRender(writer);
		}
	}

	/// <summary>A column shows a common ID; it may link to a URL ({0}: the row key) or raise a rule with the key.</summary>
	public class GridColumn : Control
	{
		public string CommonID { get; set; }
		public string Text { get; set; }
		public string Rule { get; set; }
		public string NavigateUrl { get; set; }
	}

	/// <summary>
	/// Rows of the state with a check box each, keyed by the first column. A grid with a filter is filled
	/// with the rows whose FilterID equals the value of the FilterBind path.
	/// </summary>
	[ParseChildren(false)]
	public class Grid : WebControl
	{
		public string FilterID { get; set; }
		public string FilterBind { get; set; }
		public GridState State;

		IEnumerable<GridColumn> Columns
		{
			get { return Controls.OfType<GridColumn>(); }
		}

		public GridState NewState(Applet oApplet)
		{
			GridState oState = new GridState();
			oState.Columns.AddRange(Columns.Select(c => c.CommonID));
			if (FilterID != null)
			{
				SqlBuilder oBuilder = new SqlBuilder { Module = oApplet.Module, Columns = oState.Columns };
				oBuilder.WhereOperatives.Add(new IDOperativeByCommonID(oApplet.Module, FilterID, ComparisonOperator.Equal, oApplet.Eval(FilterBind)));
				oState.Fill(oBuilder.Execute());
			}
			return oState;
		}

		protected override HtmlTextWriterTag TagKey
		{
			get { return HtmlTextWriterTag.Table; }
		}

		protected override void RenderContents(HtmlTextWriter writer)
		{
			writer.Write("<tr><th></th>" + string.Concat(Columns.Select(c => "<th>" + HttpUtility.HtmlEncode(c.Text) + "</th>")) + "</tr>");
			foreach (GridState.GridRow oRow in State.Rows)
			{
				writer.Write("<tr><td><input type=\"checkbox\" name=\"{0}\" value=\"{1}\"{2} /></td>", UniqueID, oRow.Key, State.Selected.Contains(oRow.Key) ? " checked" : "");
				foreach (GridColumn c in Columns)
				{
					string sText = HttpUtility.HtmlEncode(Converter.CastToString(oRow.Cells[c.CommonID].Value));
					string sUrl = c.NavigateUrl != null ? string.Format(c.NavigateUrl, oRow.Key) : c.Rule != null ? ((Web.Page)Page).RuleUrl(ClientID, c.Rule, oRow.Key) : null;
					writer.Write("<td>" + (sUrl == null ? sText : "<a href=\"" + HttpUtility.HtmlAttributeEncode(sUrl) + "\">" + sText + "</a>") + "</td>");
				}
				writer.Write("</tr>");
			}
		}
	}

	public class GridState
	{
		public class GridCell
		{
			public object Value;
		}

		public class GridRow
		{
			public int Key;
			public Dictionary<string, GridCell> Cells = new Dictionary<string, GridCell>();
		}

		public List<string> Columns = new List<string>();
		public List<GridRow> Rows = new List<GridRow>();
		public List<int> Selected = new List<int>();

		public List<GridRow> SelectedRows
		{
			get { return Rows.Where(r => Selected.Contains(r.Key)).ToList(); }
		}

		public object SelectedKey
		{
			get { return Selected.Count > 0 ? (object)Selected[0] : null; }
		}

		/// <summary>The selected rows by key.</summary>
		public Hashtable GetSelectedList()
		{
			Hashtable oList = new Hashtable();
			foreach (GridRow oRow in SelectedRows)
				oList[oRow.Key] = oRow;
			return oList;
		}

		/// <summary>Selects the posted keys (comma-separated).</summary>
		public void Select(string sPosted)
		{
			Selected = (sPosted ?? "").Split(',').Where(s => s != "").Select(int.Parse).ToList();
		}

		public void Fill(DataTable oTable)
		{
			Selected.Clear();
			Rows = oTable.Rows.Cast<DataRow>().Select(r => new GridRow { Key = System.Convert.ToInt32(r[0]), Cells = Columns.Select((c, i) => new { c, i }).ToDictionary(x => x.c, x => new GridCell { Value = r[x.i] is System.DBNull ? null : r[x.i] }) }).ToList();
		}
	}
}
