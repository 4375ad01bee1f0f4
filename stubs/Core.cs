// Stand-in for the application framework (Welririx.Core): results, conversions and component creation.
using System;
using System.Configuration;
using System.Linq;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;

namespace Welririx.Core
{
	public enum ResultSeverity { Success, NoDataFound, Error, ErrorFatal }

	/// <summary>
	/// Outcome of an operation; a + b keeps the more severe of the two.
	/// </summary>
	public class Result
	{
		public long Code;
		public ResultSeverity Severity;
		public string Message;

		public Result(long lCode, ResultSeverity eSeverity, string sMessage)
		{
			Code = lCode;
			Severity = eSeverity;
			Message = sMessage;
		}

		public static Result Success { get { return new Result(0, ResultSeverity.Success, ""); } }
		public static Result NoDataFound { get { return new Result(100, ResultSeverity.NoDataFound, "No data found."); } }
		public bool IsSuccess { get { return Severity < ResultSeverity.Error; } }
		public bool IsNoDataFound { get { return Code == 100; } }

		public static Result operator +(Result a, Result b)
		{
			return b.Severity > a.Severity ? b : a;
		}
	}

	public static class NullDefault
	{
		public const string StringDefault = "";
	}

	public static class Converter
	{
		public static int CastToInt(object o)
		{
			int i;
			return o is int ? (int)o : int.TryParse(Convert.ToString(o), out i) ? i : 0;
		}

		public static string CastToString(object o)
		{
			return o == null ? NullDefault.StringDefault : o.ToString();
		}
	}

	/// <summary>
	/// Creates components by full type name and signs in the user named by the SignedInUser setting.
	/// </summary>
	public static class ServerApplication
	{
		public static object NewComponent(string sTypeName, IAccessUser oUser = null)
		{
			Type t = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(sTypeName)).FirstOrDefault(x => x != null);
			if (t == null)
				return null;
			object o = Activator.CreateInstance(t);
			if (o is Component)
				((Component)o).CurrentUser = oUser;
			return o;
		}

		public static Result NewUserComponent(string sProvider, out IAccessUser oUser)
		{
			oUser = new AccessUser();
			return Result.Success;
		}

		public static IAccessUser SignIn()
		{
			IAccessUser oUser = new AccessUser();
			oUser.UserName = ConfigurationManager.AppSettings["SignedInUser"];
			oUser.Load();
			return oUser;
		}
	}
}

namespace Welririx.Core.Search { }
namespace Welririx.Core.Classification { }
namespace Welririx.Core.Language { }
namespace Welririx.Core.Reporting { }
namespace Welririx.LU { }
namespace Welririx.UI.Core.Layout { }
namespace Welririx.Localization { }
namespace Welririx.Resources { }
namespace Welririx.UI.Web.DataProviders { }
