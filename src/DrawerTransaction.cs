using System.Collections;
using System.Data;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.Cashiering
{
	/// <summary>
	/// Drawer transaction types; the first letter of the name is the code.
	/// </summary>
	public enum CashDrawerTranType
	{
		Reversal
	}

	public interface IDrawerTransaction : IReadOnlyComponent
	{
		decimal TransactionAmount { get; }
	}

	public interface IDrawerTransactionCollection : IComponent, IEnumerable
	{
		Result Load(DBOperativeCollection oWhere);
	}

	/// <summary>
	/// A movement of money in a cash drawer made by a register transaction.
	/// </summary>
	public class DrawerTransaction : Component, IDrawerTransaction
	{
		public int DrawerTransactionKey { get; set; }
		public decimal TransactionAmount { get; private set; }
		public string TransactionType { get; private set; }
		public RegisterTransaction RegisterTransaction { get; private set; }

		public Result LoadByKey()
		{
			return LoadRow("SELECT * FROM CASHIERING.DRAWERTRANSACTION WHERE DRAWERTRANKEY = @0", DrawerTransactionKey);
		}

		protected override void Fill(DataRow oRow)
		{
			TransactionAmount = (decimal)oRow["AMOUNT"];
			TransactionType = (string)oRow["TRANTYPE"];
			RegisterTransaction = new RegisterTransaction { CurrentUser = CurrentUser, RegisterTransactionNumber = Key(oRow["REGTRANNO"]) };
		}
	}
}
