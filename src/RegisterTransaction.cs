/*
 * Loads register transactions by number and voids them. LoadByKey reads the transaction with the
 * cashier's employee ID and the voiding user's name. Fill maps the row onto properties and creates
 * unloaded components for the reference transaction, drawer and register from its keys. LoadByKey
 * then loads just the register. VoidTransaction writes the void columns and reloads.
 */
using System;
using System.Data;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.Cashiering
{
	/// <summary>
	/// Register transaction types by their code in REGISTERTRANSACTION.TRANTYPE.
	/// </summary>
	public enum CashRegTranType
	{
		/// <summary>
		/// Fill casts the first character of TRANTYPE to this enum, so 'P' gives Payment; a code
		/// not listed here still casts, to an unnamed value.
		/// </summary>
		Payment = 'P',
		Reversal = 'R'
	}

	public interface IRegisterTransaction : IReadOnlyComponent
	{
		int RegisterTransactionNumber { get; set; }
		CashRegTranType TransactionType { get; }
		bool IsVoided { get; }
		IVoidReason VoidReason { get; set; }
		ICashDrawer CashDrawer { get; set; }
		ICashRegister CashRegister { get; set; }
		IRegisterTransaction ReferenceTransactionNumber { get; }
		Result LoadByKey();
		Result VoidTransaction(IAccessUser oVoidBy, IVoidReason oVoidReason);
	}

	/// <summary>
	/// A transaction of a cash register, loaded by its number (REGTRANNO).
	/// </summary>
	public class RegisterTransaction : Component, IRegisterTransaction
	{
		public int RegisterTransactionNumber { get; set; }
		public CashRegTranType TransactionType { get; private set; }
		public IVoidReason VoidReason { get; set; }
		public ICashDrawer CashDrawer { get; set; }
		public ICashRegister CashRegister { get; set; }
		public IRegisterTransaction ReferenceTransactionNumber { get; private set; }
		public Employee Cashier { get; private set; }
		public decimal Amount { get; private set; }
		public string PayerName { get; private set; }
		public DateTime TransactionDate { get; private set; }
		public string VoidBy { get; private set; }
		public object VoidDate { get; private set; }

		public bool IsVoided
		{
			// VOIDDATE is kept as an object so that a DBNull becomes null here and marks the
			// transaction as not voided.
			get { return VoidDate != null; }
		}

		public RegisterTransaction()
		{
			// These defaults keep CashDrawer and CashRegister non-null before a load; Fill
			// replaces both.
			CashDrawer = new CashDrawer();
			CashRegister = new CashRegister();
		}

		public Result LoadByKey()
		{
			Result result = LoadRow(@"SELECT T.*, E.EMPLOYEEID, U.USERNAME FROM CASHIERING.REGISTERTRANSACTION T
LEFT JOIN EMPLOYEE.EMPLOYEE E ON E.EMPLOYEEKEY = T.CURRENTEMPLOYEEKEY LEFT JOIN ACCESSCONTROL.USERS U ON U.USERKEY = T.VOIDBY
WHERE T.REGTRANNO = @0", RegisterTransactionNumber);
			// Only the register is loaded further; the drawer, reference transaction and void
			// reason keep only their keys.
			if (IsLoaded)
				result += CashRegister.LoadByKey();
			return result;
		}

		protected override void Fill(DataRow oRow)
		{
			TransactionType = (CashRegTranType)((string)oRow["TRANTYPE"])[0];
			Amount = (decimal)oRow["AMOUNT"];
			PayerName = oRow["PAYERNAME"] as string;
			TransactionDate = (DateTime)oRow["TRANDATE"];
			VoidBy = oRow["USERNAME"] as string;
			VoidDate = oRow["VOIDDATE"] is DBNull ? null : oRow["VOIDDATE"];
			VoidReason = oRow["VOIDREASON"] is DBNull ? null : new VoidReason { CurrentUser = CurrentUser, Code = (string)oRow["VOIDREASON"] };
			// A reference transaction object is created for every row, even one without a
			// reference.
			ReferenceTransactionNumber = new RegisterTransaction { CurrentUser = CurrentUser, RegisterTransactionNumber = Key(oRow["REFTRANNO"]) };
			Cashier = new Employee { EmployeeKey = Key(oRow["CURRENTEMPLOYEEKEY"]), EmployeeID = oRow["EMPLOYEEID"] as string };
			CashDrawer = new CashDrawer { CurrentUser = CurrentUser, CashDrawerKey = Key(oRow["DRAWERKEY"]) };
			CashRegister = new CashRegister { CurrentUser = CurrentUser, CashRegisterKey = Key(oRow["CURRENTREGISTER"]) };
		}

		/// <summary>
		/// Records who voided the transaction, when and why.
		/// </summary>
		public Result VoidTransaction(IAccessUser oVoidBy, IVoidReason oVoidReason)
		{
			Database.Execute("UPDATE CASHIERING.REGISTERTRANSACTION SET VOIDBY = @0, VOIDDATE = NOW(), VOIDREASON = @1 WHERE REGTRANNO = @2",
				oVoidBy.UserKey, oVoidReason.Code, RegisterTransactionNumber);
			// Reloading replaces VoidBy, VoidDate and VoidReason with the stored values, including
			// the database's NOW() time.
			return LoadByKey();
		}
	}
}
