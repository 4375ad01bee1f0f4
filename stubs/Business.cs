// Stand-in for the application framework (Welririx.Core.Business): components and the component list.
using System.Collections.Generic;
using System.Data;
using Welririx.Core.AccessControl;
using Welririx.Core.Data;

namespace Welririx.Core.Business
{
	public interface IComponent
	{
	}

	public interface IReadOnlyComponent : IComponent
	{
		bool IsLoaded { get; }
	}

	/// <summary>
	/// Base of the business components: loads one row with parameterised SQL.
	/// </summary>
	public abstract class Component : IReadOnlyComponent
	{
		public IAccessUser CurrentUser { get; set; }
		public bool IsLoaded { get; protected set; }

		protected Result LoadRow(string sSql, params object[] aValues)
		{
			DataTable oTable = Database.Query(sSql, aValues);
			IsLoaded = oTable.Rows.Count > 0;
			if (!IsLoaded)
				return Result.NoDataFound;
			Fill(oTable.Rows[0]);
			return Result.Success;
		}

		protected virtual void Fill(DataRow oRow)
		{
		}

		protected static int Key(object o)
		{
			return o is System.DBNull ? 0 : System.Convert.ToInt32(o);
		}
	}

	/// <summary>
	/// The components of an applet by id.
	/// </summary>
	public class CompList
	{
		readonly Dictionary<string, IComponent> m_Items = new Dictionary<string, IComponent>();
		readonly IAccessUser m_User;

		public CompList(IAccessUser oUser)
		{
			m_User = oUser;
		}

		public void Add(string sTypeName, string sID)
		{
			Add((IComponent)ServerApplication.NewComponent(sTypeName, m_User), sID);
		}

		public void Add(IComponent oComponent, string sID)
		{
			m_Items[sID] = oComponent;
		}

		public IComponent GetByID(string sID)
		{
			IComponent o;
			return m_Items.TryGetValue(sID, out o) ? o : null;
		}

		public void Clear()
		{
			m_Items.Clear();
		}
	}
}
