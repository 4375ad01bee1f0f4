using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;

namespace Welririx.Cashiering
{
	/// <summary>
	/// Shows a charge handed in by its caller.
	/// </summary>
	public class ExternalChargeViewerApplet : InfoViewerApplet
	{
		protected override string PageUrl
		{
			get { return PagePath + "/ExternalChargeViewer.aspx"; }
		}

		public override Result InitView(object oCharge)
		{
			CompList.Add((IComponent)oCharge, "Charge");
			return OpenWindow(PageUrl, ViewerWidth, ViewerHeight);
		}
	}
}
