/*
 * Stores marked poker hands as text files, one per hand, named by game number inside a per-room
 * subfolder of the marked-hands directory. Their game numbers are also kept in an in-memory set.
 * Load fills that set from the existing files, and until it runs IsHandMarked reports false for
 * hands marked earlier. Mark and Unmark write or delete the file, publish a HandMarked or
 * HandUnmarked event and update the set, all under one shared lock. GetMarkedHands re-reads the
 * hands from the files rather than using the set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using Common.Annotations;
using Common.Workflow;
using ZenreVex.Common;
using ZenreVex.Import;
using ZenreVex.MarkedHands;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
	public class MarkedHandsProvider : IMarkedHandsProvider
    {
	    private object _lock = new object();
	    /// <summary>
	    /// Holds game numbers only, not rooms, so the same number in two rooms is a single entry.
	    /// </summary>
	    private HashSet<long> markedHandsIDs;

	    public MarkedHandsProvider()
	    {
		    markedHandsIDs = new HashSet<long>();
	    }

	    [MethodImpl( MethodImplOptions.NoInlining )]
		public MarkedHandsProvider Load()
	    {
			if ( Directory.Exists( PathsProvider.MarkedHandsDir ) )
				Directory.GetFiles( PathsProvider.MarkedHandsDir, "*", SearchOption.AllDirectories ).ForEach( loadFile );
		    
		    return this;
	    }

        [MethodImpl( MethodImplOptions.NoInlining )]
        public IEnumerable<Hand> GetMarkedHands()
        {
	        lock( _lock )
	        {
		        if( Directory.Exists( PathsProvider.MarkedHandsDir ) )
		        {
			        List<Hand> h = HandsFromFilesProvider.GetHandsFromDirectory( PathsProvider.MarkedHandsDir ).NotNull().ToList();
			        // The sort key is each hand's age, measured from the current time back to when
			        // it was played.
			        h.SortBy( x => DateTime.Now - x.DatePlayed );
			        return h;
		        }

		        return Enumerable.Empty<Hand>();
	        }
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        public void Unmark( Hand hand )
        {
	        lock (_lock)
	        {
		        FileHelper.RemoveIfExists(getMarkedHandFilePath(hand.GameNumber, hand.Room));

		        EventAggregator.GetEvent<HandUnmarked>().Publish(hand);

		        markedHandsIDs.Remove(hand.GameNumber);
	        }
        }

		[MethodImpl( MethodImplOptions.NoInlining )]
		public void Mark( Hand hand )
        {
	        if (hand == null)
		        throw new ArgumentNullException(nameof(hand));

	        lock (_lock)
	        {
		        // The room folder is created first because File.WriteAllText does not create
		        // missing directories.
		        DirectoryHelper.CreateIfNotExists(getHandRoomDir(hand.Room));

		        File.WriteAllText(getMarkedHandFilePath(hand.GameNumber, hand.Room), hand.HHString);

		        EventAggregator.GetEvent<HandMarked>().Publish(hand);

		        markedHandsIDs.Add(hand.GameNumber);
	        }
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        public bool IsHandMarked( Hand hand )
        {
	        return markedHandsIDs.Contains(hand.GameNumber);
        }

		[MethodImpl( MethodImplOptions.NoInlining )]
		private string getMarkedHandFilePath( long gameNumber, Rooms room )
        {
            string path = Path.Combine(getHandRoomDir(room), gameNumber + ".txt");

	        return path;
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        private string getHandRoomDir( Rooms room )
        {
            return Path.Combine(PathsProvider.MarkedHandsDir, room.ToString());
        }

		[MethodImpl( MethodImplOptions.NoInlining )]
		private void loadFile( string filePath )
        {
			long id = 0;

			// Only files whose name, minus .txt, parses as a long are added, and other files are
			// skipped. The search includes subdirectories, so every room folder is covered.
			if(long.TryParse(new FileInfo(filePath).Name.Remove(".txt"), out id))
				markedHandsIDs.Add(id);
        }
    }
}
