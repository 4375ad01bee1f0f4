/*
 * Loads a cash drawer by key: the drawer query's Fill swaps in a CashRegister that carries the
 * row's register key and the drawer's CurrentUser, and LoadByKey then loads that register.
 */
using System.Data;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.Cashiering
{
	public interface ICashDrawer : IReadOnlyComponent
	{
		int CashDrawerKey { get; set; }
		ICashRegister CashRegister { get; }
		Result LoadByKey();
	}

	/// <summary>
	/// A cash drawer and the cash register it belongs to.
	/// </summary>
	public class CashDrawer : Component, ICashDrawer
	{
		public int CashDrawerKey { get; set; }
		public ICashRegister CashRegister { get; private set; }

		public CashDrawer()
		{
			// Gives CashRegister a value before any load, so it is not null until Fill replaces
			// it.
			CashRegister = new CashRegister();
		}

		public Result LoadByKey()
		{
			Result result = LoadRow("SELECT CASHREGISTERKEY FROM CASHIERING.CASHDRAWER WHERE CASHDRAWERKEY = @0", CashDrawerKey);
			// The register is loaded only when the drawer row was found, because only then has
			// Fill set its key.
			if (IsLoaded)
				result += CashRegister.LoadByKey();
			return result;
		}

		protected override void Fill(DataRow oRow)
		{
			CashRegister = new CashRegister { CurrentUser = CurrentUser, CashRegisterKey = Key(oRow["CASHREGISTERKEY"]) };
		}
	}
}
