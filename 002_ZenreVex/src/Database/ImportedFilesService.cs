/*
 * Decides whether a file was already imported by comparing its current size and modification time
 * with its row in the imported_files table. IsFileImported takes the disk snapshot from
 * ImportedFileInfo.FromFile, looks up the stored row, and says imported only when the sizes match
 * and the timestamps are almost equal. MarkFileAsImported writes the current snapshot through the
 * update_imported_file database function. Paths are embedded in the SQL text after ReplacePgChars.
 */
using System;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;
using JetBrains.Annotations;
using Npgsql;

namespace ZenreVex.Database
{
    public class ImportedFilesService
	{
		[MethodImpl( MethodImplOptions.NoInlining )]
		public static bool IsFileImportedOrCatch( [CanBeNull] string filePath, bool exceptionResult )
		{
			try
			{
				return IsFileImported( filePath );
			}
			catch ( Exception )
			{
				// Any failure, including the IOException for an unreadable file, becomes the
				// result the caller chose.
				return exceptionResult;
			}
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		public static bool IsFileImported([CanBeNull] string filePath)
		{
			ImportedFileInfo fileInfo = ImportedFileInfo.FromFile( filePath );

			if ( fileInfo == null )
				throw new IOException( "Can't read fileinfo for " + filePath );

			ImportedFileInfo importedFileInfo = GetImpotedFileInfoFromDb( filePath );

			if( importedFileInfo == null )
				return false;

			if(importedFileInfo.Size != fileInfo.Size)
				return false;

			// The timestamp is compared with a tolerance rather than exactly, because it goes
			// through a text format both when written and when read back.
			bool isEqual = importedFileInfo.LastModified.AlmostEqual( fileInfo.LastModified, 1000 );

			return isEqual;
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		public static void MarkFileAsImported([CanBeNull] string filePath)
		{
			if ( filePath == null )
				throw new ArgumentNullException( nameof( filePath ) );

			ImportedFileInfo fileInfo = ImportedFileInfo.FromFile( filePath );

			// A file that has vanished or cannot be read is not marked, and no error is raised.
			if ( fileInfo != null )
				MarkFileAsImported( fileInfo );
		}

        [MethodImpl( MethodImplOptions.NoInlining )]
        public static void MarkFileAsImported( [NotNull] ImportedFileInfo fileInfo )
        {
            if ( fileInfo == null )
                throw new ArgumentNullException( nameof( fileInfo ) );

            // The timestamp is formatted with the invariant culture, so the SQL literal does not
            // change with the machine's locale.
            string sql = $"SELECT update_imported_file('{PgDatabaseHelper.ReplacePgChars( fileInfo.FilePath )}',timestamp '{fileInfo.LastModified.ToString( DateTimeHelper.Format_yyyy_mm_dd_H_mm_ss, System.Globalization.CultureInfo.InvariantCulture )}', {fileInfo.Size})::TEXT";

            sql.ExecuteNonQuery();
        }

		[MethodImpl( MethodImplOptions.NoInlining )]
		[CanBeNull]
		public static ImportedFileInfo GetImpotedFileInfoFromDb([CanBeNull] string filePath)
		{
			if ( filePath == null )
				throw new ArgumentNullException( nameof( filePath ) );

			string sql = String.Format( "SELECT to_char(last_modified_date, '{0}') , file_size FROM imported_files WHERE file_path = '{1}'", DateTimeHelper.SelectPgFormat, PgDatabaseHelper.ReplacePgChars( filePath ) );

			// FirstOrDefault yields null when no row matches, and IsFileImported reads that as not
			// imported.
			ImportedFileInfo result = QueryExtensions.ExecuteQuery( sql,
				dr => new ImportedFileInfo
				{
					FilePath = filePath,
                    LastModified = DateTimeHelper.Parse(dr[0].ToString()),
					Size = Convert.ToInt64( dr[1] )
				} ).FirstOrDefault();

			return result;
		}
	}
}
