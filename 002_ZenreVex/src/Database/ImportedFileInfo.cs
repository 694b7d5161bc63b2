/*
 * Captures a file's path, UTC last-write time and length as a snapshot, returning null instead of
 * throwing when the file is missing or reading it fails.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;

namespace ZenreVex.Database
{
	public class ImportedFileInfo
	{
		public string FilePath;
		public DateTime LastModified;
		public long Size;

		[MethodImpl( MethodImplOptions.NoInlining )]
		public static ImportedFileInfo FromFile( string filePath )
		{
			try
			{
				FileInfo fileInfo = new FileInfo( filePath );

				if ( !File.Exists( filePath ) )
					return null;

				return new ImportedFileInfo
				{
					FilePath = filePath,
					LastModified = fileInfo.LastWriteTimeUtc,
					Size = fileInfo.Length
				};
			}
			catch ( Exception ex )
			{
				// Failures are logged once as a warning in the import log session and then
				// swallowed.
				LogSessions.Import.LogExceptionUnique( "in GetImportedFileInfo", ex, null, Level.Warning );
				return null;
			}
		}
	}
}
