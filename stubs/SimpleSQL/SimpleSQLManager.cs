// Stand-in for the SQLite ORM plug-in the scripts reach through this namespace: one database file per component, handed on to sqlite-net.
using System.Collections.Generic;
using System.IO;
using SQLite;

namespace SimpleSQL
{
	// Marks the key of a row class; the tables themselves are made with CREATE TABLE, which sets the key.
	[System.AttributeUsage(System.AttributeTargets.Property)]
	public class PrimaryKeyAttribute : System.Attribute
	{
	}

	public class SimpleSQLManager : UnityEngine.MonoBehaviour
	{
		// File name in Application.persistentDataPath, e.g. "user.db" or "master.db"
		public string databaseFile = "";

		private SQLiteConnection connection;

		private SQLiteConnection Connection
		{
			get
			{
				if (connection == null)
				{
					connection = new SQLiteConnection(Path.Combine(UnityEngine.Application.persistentDataPath, databaseFile));
				}
				return connection;
			}
		}

		public List<T> Query<T>(string sql, params object[] args) where T : new()
		{
			return Connection.Query<T>(sql, args);
		}

		public int Execute(string sql, params object[] args)
		{
			return Connection.Execute(sql, args);
		}

		public void BeginTransaction()
		{
			Connection.BeginTransaction();
		}

		public void Commit()
		{
			Connection.Commit();
		}

		void OnDestroy()
		{
			if (connection != null) connection.Close();
			connection = null;
		}
	}
}
