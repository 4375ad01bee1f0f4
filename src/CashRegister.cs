/*
 * Loads cash registers and register groups. CashRegister.LoadByKey reads the register row joined
 * to its group, and Fill hands that same row to RegisterGroupSetup, which takes REGISTERGROUP and
 * ACCESSID from it. RegisterGroupSetupCollection builds one RegisterGroupSetup per row of
 * REGISTERGROUPSETUP, and callers then enumerate it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.Cashiering
{
	public interface ICashRegister : IReadOnlyComponent
	{
		int CashRegisterKey { get; set; }
		string RegisterID { get; }
		IRegisterGroupSetup RegisterGroupSetupKey { get; }
		Result LoadByKey();
	}

	public interface IRegisterGroupSetup : IComponent
	{
		string RegisterGroup { get; }
		AccessItem AccessItem { get; }
	}

	public interface IRegisterGroupSetupCollection : IComponent, IEnumerable<IRegisterGroupSetup>
	{
		Result Load(bool bIncludeUnlicensed);
	}

	/// <summary>
	/// A cash register with its register group.
	/// </summary>
	public class CashRegister : Component, ICashRegister
	{
		public int CashRegisterKey { get; set; }
		public string RegisterID { get; private set; }
		public IRegisterGroupSetup RegisterGroupSetupKey { get; private set; }

		public Result LoadByKey()
		{
			// The LEFT JOIN keeps a register whose group row is missing; its G columns then come
			// back as DBNull, which RegisterGroupSetup turns into a null group name and access id
			// 0.
			return LoadRow(@"SELECT R.REGISTERID, G.* FROM CASHIERING.CASHREGISTER R
LEFT JOIN CASHIERING.REGISTERGROUPSETUP G ON G.REGISTERGROUPSETUPKEY = R.REGISTERGROUPSETUPKEY WHERE R.CASHREGISTERKEY = @0", CashRegisterKey);
		}

		protected override void Fill(DataRow oRow)
		{
			RegisterID = (string)oRow["REGISTERID"];
			RegisterGroupSetupKey = new RegisterGroupSetup(oRow);
		}
	}

	/// <summary>
	/// A register group and the access item that guards it.
	/// </summary>
	public class RegisterGroupSetup : IRegisterGroupSetup
	{
		public string RegisterGroup { get; private set; }
		public AccessItem AccessItem { get; private set; }

		public RegisterGroupSetup(DataRow oRow)
		{
			RegisterGroup = oRow["REGISTERGROUP"] as string;
			// A DBNull ACCESSID becomes 0; any other value is unboxed directly, so it must already
			// be an int.
			AccessItem = new AccessItem { AccessId = oRow["ACCESSID"] is System.DBNull ? 0 : (int)oRow["ACCESSID"] };
		}
	}

	public class RegisterGroupSetupCollection : Component, IRegisterGroupSetupCollection
	{
		readonly List<IRegisterGroupSetup> m_Items = new List<IRegisterGroupSetup>();

		/// <summary>
		/// Loads every register group.
		/// </summary>
		public Result Load(bool bIncludeUnlicensed)
		{
			// Clearing first lets a repeated Load replace the items instead of appending to them;
			// an empty table leaves the list empty and gives NoDataFound.
			m_Items.Clear();
			foreach (DataRow oRow in Database.Query("SELECT * FROM CASHIERING.REGISTERGROUPSETUP").Rows)
				m_Items.Add(new RegisterGroupSetup(oRow));
			return m_Items.Count > 0 ? Result.Success : Result.NoDataFound;
		}

		public IEnumerator<IRegisterGroupSetup> GetEnumerator()
		{
			return m_Items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
