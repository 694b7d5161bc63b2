/*
 * Appends hands to one XML hand-history archive file. When the file does not exist yet, it is
 * first created with an XML declaration and the first hand's general section. WriteHandsIntoFile
 * opens a single append writer for all the hands, and each hand contributes its game element cut
 * from its raw history text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Common;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Import
{
	public class IPokerArchiveHelper
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static void WriteHandsIntoFile(string fileName, IEnumerable<Hand> hands)
		{
			Hand lastHand = null;

			StreamWriter sw = null;
			try
			{
				foreach (Hand hand in hands)
				{
					// Only the first hand of a call can write the header, and only when no file
					// exists yet; later calls append to the existing file without a header.
					if (lastHand == null && !File.Exists(fileName))
						PutInTheStartOfTheFile(fileName, hand);

					lastHand = hand;

					if (sw == null)
						sw = File.AppendText(fileName);

					WtiteHand(sw, hand);
				}
			}
			catch (Exception ex)
			{
				// Failures are logged, not thrown, and the finally block still disposes the
				// writer, so hands written before the failure are kept.
				Logger.Main.LogExceptionUnique("In WriteHandsIntoFile", ex, "writehands", Gurock.SmartInspect.Level.Warning);
			}
			finally
			{
				sw?.Dispose();
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static void WtiteHand(StreamWriter sw, Hand hand)
		{
			// Copies from the start of the game element through its closing tag. The closing tag
			// is searched from that start, so an earlier closing tag cannot be matched.
			int index = hand.HHString.IndexOf("<game gamecode=", System.StringComparison.Ordinal);
			int last = hand.HHString.IndexOf("</game>", index, System.StringComparison.Ordinal) + "</game>".Length;

			sw.WriteLine(hand.HHString.Substring(index, last - index));
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static void PutInTheStartOfTheFile(string fileName, Hand hand)
		{
			string fileText = "<?xml version=\"1.0\" encoding=\"utf-8\"?>";

			int index = hand.HHString.IndexOf("<general>", System.StringComparison.Ordinal);
			int last = hand.HHString.IndexOf("</general>", System.StringComparison.Ordinal) + "</general>".Length;

			fileText += "\n" + hand.HHString.Substring(index, last - index);

			// WriteAllText creates or overwrites the file; the caller calls this only when the
			// file is missing.
			File.WriteAllText(fileName, fileText);
		}
	}
}
