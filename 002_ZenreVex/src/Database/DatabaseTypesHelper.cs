using System;
using Common;
using ZenreVex.Common;
using Npgsql;
using System.Linq;

namespace ZenreVex.Database
{
	public class DatabaseTypesHelper
	{
		public static DatabaseTypes AllDatabaseTypes;
		public static DatabaseTypes SideTrackers;

		/// <summary>
		/// Returns true if the database matches any flag set in databaseTypes; an empty flag set
		/// yields false.
		/// </summary>
		public static bool VerifyAnyOfType(ServerConnection sc, string databaseName, DatabaseTypes databaseTypes)
		{
			try
			{
				return databaseTypes.GetFlags().Any(x => VerifyDatabaseType(sc, databaseName, x));
			}
			catch (Exception e)
			{
				LogSessions.Database.LogException("in DatabaseTypesHelper.VerifyAnyOfType ", e);
			}

			return false;
		}

		/// <summary>
		/// TELVAREL3 is checked directly; every other type goes through its side-tracker service. Any
		/// exception is logged and treated as a mismatch.
		/// </summary>
		public static bool VerifyDatabaseType(ServerConnection sc, string databaseName, DatabaseTypes dbTypes)
		{
			try
			{
				if(dbTypes == DatabaseTypes.TELVAREL3)
				{
					using (NpgsqlConnection conn = sc.Open(databaseName))
					{
						return DatabaseService.IsCalsaLia3Database(conn);
					}
				}
				else
				{
					using (NpgsqlConnection conn = sc.Open(databaseName))
					{
						ISideTrackerService st = SideTrackersHelper.GetSideTrackerService(dbTypes, null, sc);
						return st.VerifyDatabaseType(conn);
					}
				}
			}
			catch(Exception e)
			{
				LogSessions.Database.LogException("in VerifyDatabaseType " + dbTypes, e);
			}

			return false;
		}

		static DatabaseTypesHelper()
		{
			// SideTrackers excludes the TELVAREL2 and TELVAREL3 types, which AllDatabaseTypes adds.
			SideTrackers = DatabaseTypes.HM1 | DatabaseTypes.HM2 | DatabaseTypes.PT4;
			AllDatabaseTypes = DatabaseTypes.HM1 | DatabaseTypes.HM2 | DatabaseTypes.PT4 | DatabaseTypes.TELVAREL2 | DatabaseTypes.TELVAREL3;
		}
	}
}
