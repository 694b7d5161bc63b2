/*
 * Turns download callbacks into bindable progress. The On* methods only store byte counts, and a
 * 200 ms dispatcher timer started by OnDownloadStarted copies them into ProgressPercents and a
 * megabyte description. The operation is shown as progressless until enough bytes arrive to give a
 * nonzero megabyte count. OnDownloadCompleted stops the timer, so it must come after
 * OnDownloadStarted.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Threading;
using Common;

namespace ZenreVex.Common
{
	public class DownloadProgressViewModel : ObservableObject, IDownloadProgressObserver
	{
		public DispatcherTimer _updateProgressTimer;

		private double progressPercents;

		private string prorgessDescription;

		private bool performingProgresslessOperation;

		public int BytesToDownload;

		public int DownloadedBytes;

		public double ProgressPercents
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.progressPercents;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				progressPercents = value;
				RaisePropertyChanged(nameof(ProgressPercents));
			}
		}

		public string ProrgessDescription
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.prorgessDescription;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				prorgessDescription = value;
				RaisePropertyChanged(nameof(ProrgessDescription));
			}
		}

		public bool PerformingProgresslessOperation
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.performingProgresslessOperation;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				performingProgresslessOperation = value;
				RaisePropertyChanged(nameof(PerformingProgresslessOperation));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void updateProgress()
		{
			// Until OnDownloadSizeKnown has set a total, BytesToDownload is 0 and this double
			// division gives NaN or infinity instead of throwing. Example: 1,572,864 of 3,145,728
			// bytes gives 50 and "1.5/3 Mb".
			ProgressPercents = (double)DownloadedBytes / (double)BytesToDownload * 100.0;
			// Below about 5,243 bytes the megabyte figure rounds to 0, so the bar stays
			// indeterminate until then.
			if (calculateMbytes(DownloadedBytes) > 0.0)
			{
				PerformingProgresslessOperation = false;
			}
			ProrgessDescription = string.Format("{0}/{1} Mb", calculateMbytes(DownloadedBytes), calculateMbytes(BytesToDownload));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnDownloadStarted()
		{
			PerformingProgresslessOperation = true;
			_updateProgressTimer = new DispatcherTimer
			{
				Interval = TimeSpan.FromMilliseconds(200.0)
			};
			_updateProgressTimer.Tick += delegate
			{
				this.updateProgress();
			};
			_updateProgressTimer.Start();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private double calculateMbytes(int bytes)
		{
			return Math.Round((double)bytes / 1024.0 / 1024.0, 2);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnDownloadSizeKnown(int bytesToDownloadCount)
		{
			BytesToDownload = bytesToDownloadCount;
		}

		/// <summary>
		/// Counts accumulate across calls and are not reset anywhere in this class.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnBytesReceived(int bytesCount)
		{
			DownloadedBytes += bytesCount;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnDownloadCompleted()
		{
			_updateProgressTimer.Stop();
		}
	}
}
