using Welririx.Core;
using Welririx.Search;

namespace Welririx.Cashiering
{
	/// <summary>
	/// Lists the cash registers; the one picked is handed back to the caller by its key.
	/// </summary>
	public class RegisterSearchApplet : SearchApplet
	{
		protected override string PageUrl
		{
			get { return PagePath + "/RegisterSearch.ascx"; }
		}

		public override Result InitView()
		{
			return base.InitView(false, PageUrl);
		}

		protected override Result InitialLoad()
		{
			Result result = base.InitialLoad();
			result += PerformSearch();
			return result;
		}

		public Result OnRegisterSelected(params object[] keys)
		{
			return CloseView(Converter.CastToInt(keys[0]));
		}
	}
}
