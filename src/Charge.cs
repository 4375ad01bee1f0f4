/*
 * Loads one charge by ChargeKey, joined to its charge setup for the charge type; Fill copies the
 * row's detail, keys, description and amount onto read-only properties.
 */
using System.Data;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.Cashiering
{
	public interface ICharge : IReadOnlyComponent
	{
		int ChargeKey { get; set; }
		ChargeSetup ChargeSetup { get; }
		string Detail { get; }
		int ParentKey { get; }
		int BackOfficeRecordKey { get; }
		Result LoadByKey();
	}

	public class ChargeSetup
	{
		public string ChargeType { get; set; }
	}

	/// <summary>
	/// A charge paid by a register transaction; Detail names the applet that shows the charged record.
	/// </summary>
	public class Charge : Component, ICharge
	{
		public int ChargeKey { get; set; }
		public ChargeSetup ChargeSetup { get; private set; }
		public string Detail { get; private set; }
		public int ParentKey { get; private set; }
		public int BackOfficeRecordKey { get; private set; }
		public string Description { get; private set; }
		public decimal Amount { get; private set; }

		public Result LoadByKey()
		{
			// The LEFT JOIN keeps a charge that has no setup row; CHARGETYPE is then DBNull and
			// ChargeType becomes null.
			return LoadRow(@"SELECT C.*, S.CHARGETYPE FROM CASHIERING.CHARGE C
LEFT JOIN CASHIERING.CHARGESETUP S ON S.CHARGESETUPKEY = C.CHARGESETUPKEY WHERE C.CHARGEKEY = @0", ChargeKey);
		}

		protected override void Fill(DataRow oRow)
		{
			ChargeSetup = new ChargeSetup { ChargeType = oRow["CHARGETYPE"] as string };
			Detail = oRow["DETAIL"] as string;
			ParentKey = Key(oRow["PARENTKEY"]);
			BackOfficeRecordKey = Key(oRow["BACKOFFICERECORDKEY"]);
			Description = oRow["DESCRIPTION"] as string;
			// AMOUNT is unboxed straight to decimal, so the column must hold a non-null decimal
			// value.
			Amount = (decimal)oRow["AMOUNT"];
		}
	}
}
