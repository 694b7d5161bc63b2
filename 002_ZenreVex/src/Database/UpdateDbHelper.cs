/*
 * Brings the database schema up to date by creating the reports table, with an integer key, a text
 * header and an oid data column, when it is missing.
 */
using System.Runtime.CompilerServices;
using Common;

namespace ZenreVex.Database
{
	public class UpdateDbHelper
	{
		/// <summary>
		/// Always call it after db created
		/// </summary>
		[MethodImpl( MethodImplOptions.NoInlining )]
		public static void Update()
		{
			updateReportTable();
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		private static void updateReportTable()
		{
			bool exists = PgDatabaseHelper.TableExists( "reports" );

			// Checking first lets Update run repeatedly without failing on an existing table.
			if( exists == false )
			{
				string sql = " CREATE TABLE reports\r\n            (\r\n                report_id integer PRIMARY KEY,\r\n                header text,\r\n                data oid\r\n            );";

				QueryExtensions.ExecuteNonQuery( sql );
			}
		}
	}
}
