/*
 * Accepts a database only when it is not the configured main database on that same server and it
 * verifies as any known database type.
 */
using System.Runtime.CompilerServices;
using Common;

namespace ZenreVex.Database
{
	public class DatabaseFilterImport : IDatabaseFilter
	{
		[MethodImpl( MethodImplOptions.NoInlining )]
		public bool HitsFilter( ServerConnection sc, string databaseName )
		{
			return ( sc.Equals( ConfigDbServer.I.ServerConnection ) == false || databaseName != ConfigDbServer.I.DatabaseName )
				&& DatabaseTypesHelper.VerifyAnyOfType( sc, databaseName, DatabaseTypesExtensions.AllDatabaseTypes );
		}
	}
}
