using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.Cashiering
{
	public interface IVoidReason : IComponent
	{
		string Code { get; set; }
		Result LoadByID();
	}

	/// <summary>
	/// A reason for voiding register transactions, known by its code.
	/// </summary>
	public class VoidReason : Component, IVoidReason
	{
		public string Code { get; set; }

		public Result LoadByID()
		{
			return LoadRow("SELECT CODE FROM CASHIERING.VOIDREASON WHERE CODE = @0", Code);
		}
	}
}
