// Stand-in for the application framework (Welririx.Core.Data): database access, operatives, the data
// dictionary of common IDs and the SqlBuilder of searches.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using MySqlConnector;

namespace Welririx.Core.Data
{
	public enum ComparisonOperator { Equal, NotEqual, GreaterOrEqual, LessOrEqual }

	/// <summary>
	/// Runs parameterised SQL (@0, @1, ...) on the database of the connection string "Welririx".
	/// </summary>
	public static class Database
	{
		public static DataTable Query(string sSql, params object[] aValues)
		{
			using (MySqlConnection oConnection = Open())
			using (MySqlDataReader oReader = Command(oConnection, sSql, aValues).ExecuteReader())
			{
				DataTable oTable = new DataTable();
				oTable.Load(oReader);
				return oTable;
			}
		}

		public static int Execute(string sSql, params object[] aValues)
		{
			using (MySqlConnection oConnection = Open())
				return Command(oConnection, sSql, aValues).ExecuteNonQuery();
		}

		static MySqlConnection Open()
		{
			MySqlConnection oConnection = new MySqlConnection(ConfigurationManager.ConnectionStrings["Welririx"].ConnectionString);
			oConnection.Open();
			return oConnection;
		}

		static MySqlCommand Command(MySqlConnection oConnection, string sSql, object[] aValues)
		{
			MySqlCommand oCommand = new MySqlCommand(sSql, oConnection);
			for (int i = 0; i < aValues.Length; i++)
				oCommand.Parameters.AddWithValue("@" + i, aValues[i] is char ? aValues[i].ToString() : aValues[i]);
			return oCommand;
		}
	}

	/// <summary>
	/// A module's common IDs, read from &lt;Module&gt;.dict beside the site: one "CommonID = SQL expression" a line.
	/// </summary>
	public static class DataDictionary
	{
		static readonly Dictionary<string, Dictionary<string, string>> s_Files = new Dictionary<string, Dictionary<string, string>>();

		/// <summary>The "key = value" lines of a file beside the site.</summary>
		public static Dictionary<string, string> Entries(string sFile)
		{
			Dictionary<string, string> oEntries;
			lock (s_Files)
				if (!s_Files.TryGetValue(sFile, out oEntries))
					s_Files[sFile] = oEntries = File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, sFile))
						.Where(l => l.Contains(" = ")).ToDictionary(l => l.Substring(0, l.IndexOf(" = ")), l => l.Substring(l.IndexOf(" = ") + 3));
			return oEntries;
		}

		public static string Get(string sModule, string sCommonID)
		{
			string sSql;
			if (!Entries(sModule + ".dict").TryGetValue(sCommonID, out sSql))
				throw new ArgumentException("Unknown common ID " + sModule + ":" + sCommonID);
			return sSql;
		}
	}

	public abstract class DBOperative
	{
		/// <summary>SQL of the operative, its values added to aValues.</summary>
		public abstract string ToSql(bool bFirst, List<object> aValues);
	}

	/// <summary>
	/// Compares the SQL of a common ID with a value; joined to the operatives before it by AND.
	/// </summary>
	public class IDOperativeByCommonID : DBOperative
	{
		static readonly string[] s_Operators = { "=", "<>", ">=", "<=" };
		readonly string m_sModule, m_sCommonID;
		readonly ComparisonOperator m_eOperator;
		readonly object m_oValue;

		public IDOperativeByCommonID(string sModule, string sCommonID, ComparisonOperator eOperator, object oValue)
		{
			m_sModule = sModule;
			m_sCommonID = sCommonID;
			m_eOperator = eOperator;
			m_oValue = oValue;
		}

		public override string ToSql(bool bFirst, List<object> aValues)
		{
			aValues.Add(m_oValue);
			return (bFirst ? "" : " AND ") + DataDictionary.Get(m_sModule, m_sCommonID) + " " + s_Operators[(int)m_eOperator] + " @" + (aValues.Count - 1);
		}
	}

	/// <summary>
	/// Free-form SQL, added as written.
	/// </summary>
	public class IDOpFreeForm : DBOperative
	{
		readonly string m_sSql;

		public IDOpFreeForm(string sSql)
		{
			m_sSql = sSql;
		}

		public override string ToSql(bool bFirst, List<object> aValues)
		{
			return " " + m_sSql;
		}
	}

	public class DBOperativeCollection : List<DBOperative>
	{
	}

	/// <summary>
	/// Selects common IDs of a module from the search root, the first part of the first common ID:
	/// "X.Y..." reads &lt;MODULE&gt;.&lt;X&gt; &lt;X&gt;.
	/// </summary>
	public class SqlBuilder
	{
		public string Module;
		public List<string> Columns = new List<string>();
		public DBOperativeCollection WhereOperatives = new DBOperativeCollection();

		public DataTable Execute()
		{
			string sRoot = Columns[0].Split('.')[0].ToUpper();
			List<object> aValues = new List<object>();
			string sSql = "SELECT " + string.Join(", ", Columns.Select(c => DataDictionary.Get(Module, c))) + " FROM " + Module.ToUpper() + "." + sRoot + " " + sRoot;
			if (WhereOperatives.Count > 0)
				sSql += " WHERE " + string.Concat(WhereOperatives.Select((o, i) => o.ToSql(i == 0, aValues)));
			return Database.Query(sSql + " ORDER BY 1", aValues.ToArray());
		}
	}
}
