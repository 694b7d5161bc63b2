/*
 * Counts an import's progress as its worker reports it, and raises ProgressChanged after each
 * report so a view can read the counters again. The calls are meant to come in order:
 * OnPreviewStarted or OnStarted, then any number of OnHandImported and OnFileProcessed calls, then
 * OnCompleted. One stopwatch times the run. Speed, ElapsedTime and ProgressPercents are worked out
 * from it and the counters each time they are read.
 */
using System;
using System.Diagnostics;
using Common;
using ZenreVex.Common;
using ZenreVex.Properties;

namespace ZenreVex.Import
{
    /// <summary>
    /// Follows a light import (hand histories loaded into the database): files and hands done,
    /// duplicates skipped, speed and elapsed time.
    /// </summary>
    public class LightImportObserver : IProgressObserver
    {
        /// <summary>
        /// Runs from the first start call until OnCompleted; OnPreviewStarted restarts it from
        /// zero.
        /// </summary>
        private readonly Stopwatch _stopwatch = new Stopwatch();

        public LightImportObserver() : this(0)
        {
        }

        /// <param name="filesToImportCount">Zero when the count is not known yet.</param>
        public LightImportObserver(int filesToImportCount)
        {
            FilesToImportCount = filesToImportCount;
        }

        public event Action ProgressChanged;

        public int FilesToImportCount { get; set; }
        public int FilesProcessedCount { get; private set; }
        public int HandsProcessedCount { get; private set; }
        public int DuplicatesCount { get; private set; }
        public bool IsCompleted { get; private set; }
        public bool IsWorking { get; private set; }
        public string CurrentOperationDescription { get; set; }
        public bool PerformingProgresslessOperation { get; set; }

        public TimeSpan ElapsedTime => _stopwatch.Elapsed;

        /// <summary>
        /// Hands per second since the start.
        /// </summary>
        public double Speed => _stopwatch.Elapsed.TotalSeconds > 0 ? HandsProcessedCount / _stopwatch.Elapsed.TotalSeconds : 0;

        public virtual double ProgressPercents
        {
            get
            {
                // With no file count, progress jumps from 0 straight to 100 when the import
                // completes. Otherwise 3 of 8 files gives 3 * 100.0 / 8 = 37.5.
                if (FilesToImportCount <= 0)
                    return IsCompleted ? 100 : 0;
                return FilesProcessedCount * 100.0 / FilesToImportCount;
            }
        }

        /// <summary>
        /// The duplicates part is added only when at least one duplicate was skipped.
        /// </summary>
        public virtual string ProgressDetails =>
            $"{FilesProcessedCount}/{FilesToImportCount} files, {HandsProcessedCount} {MainWindow.Hands}{(DuplicatesCount > 0 ? $", {DuplicatesCount} {MainWindow.Duplicates}" : null)}";

        public void OnPreviewStarted()
        {
            IsWorking = true;
            IsCompleted = false;
            _stopwatch.Restart();
            Raise();
        }

        public void OnOperationChanged() => Raise();

        public void OnStarted()
        {
            IsWorking = true;
            // A clock already started by OnPreviewStarted keeps running, so the preview time stays
            // in ElapsedTime and Speed.
            if (!_stopwatch.IsRunning)
                _stopwatch.Start();
            Raise();
        }

        public void OnHandImported(bool isDuplicate)
        {
            // A duplicate counts only in DuplicatesCount, so Speed and the hands figure count new
            // hands alone.
            if (isDuplicate)
                DuplicatesCount++;
            else
                HandsProcessedCount++;
            Raise();
        }

        public void OnFileProcessed()
        {
            FilesProcessedCount++;
            Raise();
        }

        public void OnCompleted()
        {
            IsCompleted = true;
            IsWorking = false;
            _stopwatch.Stop();
            Raise();
        }

        /// <summary>
        /// Runs on the reporting caller's thread; with no subscriber nothing happens.
        /// </summary>
        private void Raise() => ProgressChanged?.Invoke();
    }
}
