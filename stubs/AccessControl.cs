// Stand-in for the application framework (Welririx.Core.AccessControl): users, rights and access ids
// from the ACCESSCONTROL tables, the user's employee, and the licence server, which always refuses.
using System.Data;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.Core.AccessControl
{
	public class AccessItem
	{
		public int AccessId { get; set; }
	}

	public class Employee
	{
		public int EmployeeKey { get; set; }
		public string EmployeeID { get; set; }
	}

	public interface IAccessUser : IComponent
	{
		string UserName { get; set; }
		int UserKey { get; set; }
		Employee Employee { get; }
		Result Load();
		Result LoadByKey();
		Result ComparePassword(string sPassword, out bool bMatch);
		bool HaveAccRight(string sRight);
		bool HasAccess(int iAccessId);
		bool HasLicense(string sLicense);
		string GetProvider();
	}

	public class AccessUser : Component, IAccessUser
	{
		const string m_sSelect = "SELECT U.USERKEY, U.USERNAME, E.EMPLOYEEKEY, E.EMPLOYEEID FROM ACCESSCONTROL.USERS U LEFT JOIN EMPLOYEE.EMPLOYEE E ON E.EMPLOYEEKEY = U.EMPLOYEEKEY WHERE ";

		public string UserName { get; set; }
		public int UserKey { get; set; }
		public Employee Employee { get; private set; }

		/// <summary>Loads the user by UserName; NoDataFound for an unknown name.</summary>
		public Result Load()
		{
			return LoadRow(m_sSelect + "U.USERNAME = @0", UserName);
		}

		public Result LoadByKey()
		{
			return LoadRow(m_sSelect + "U.USERKEY = @0", UserKey);
		}

		protected override void Fill(DataRow oRow)
		{
			UserKey = Key(oRow["USERKEY"]);
			UserName = (string)oRow["USERNAME"];
			Employee = new Employee { EmployeeKey = Key(oRow["EMPLOYEEKEY"]), EmployeeID = oRow["EMPLOYEEID"] as string };
		}

		public Result ComparePassword(string sPassword, out bool bMatch)
		{
			bMatch = Database.Query("SELECT 1 FROM ACCESSCONTROL.USERS WHERE USERKEY = @0 AND PASSWORD = @1", UserKey, sPassword).Rows.Count > 0;
			return Result.Success;
		}

		public bool HaveAccRight(string sRight)
		{
			return Database.Query("SELECT 1 FROM ACCESSCONTROL.USERRIGHT WHERE USERKEY = @0 AND ACCESSRIGHT = @1", UserKey, sRight).Rows.Count > 0;
		}

		public bool HasAccess(int iAccessId)
		{
			return Database.Query("SELECT 1 FROM ACCESSCONTROL.USERACCESS WHERE USERKEY = @0 AND ACCESSID = @1", UserKey, iAccessId).Rows.Count > 0;
		}

		/// <summary>Licence-server stand-in: every licence is refused.</summary>
		public bool HasLicense(string sLicense)
		{
			return false;
		}

		public string GetProvider()
		{
			return "Welririx";
		}
	}
}
