using System.Data;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.Cashiering
{
	/// <summary>
	/// Cash drawer styles by their code in CASHIERINGSETUP.CASHDRAWERSTYLE.
	/// </summary>
	public enum CashDrawerStyle
	{
		Shared = 'S'
	}

	public interface ICashieringSetup : IComponent
	{
		CashDrawerStyle CashDrawerStyle { get; }
		Result LoadByKey();
	}

	/// <summary>
	/// The one row of cashiering setup.
	/// </summary>
	public class CashieringSetup : Component, ICashieringSetup
	{
		public CashDrawerStyle CashDrawerStyle { get; private set; }

		public Result LoadByKey()
		{
			return LoadRow("SELECT CASHDRAWERSTYLE FROM CASHIERING.CASHIERINGSETUP LIMIT 1");
		}

		protected override void Fill(DataRow oRow)
		{
			CashDrawerStyle = (CashDrawerStyle)((string)oRow["CASHDRAWERSTYLE"])[0];
		}
	}
}
