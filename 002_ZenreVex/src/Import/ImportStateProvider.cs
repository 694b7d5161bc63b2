namespace ZenreVex.Import
{
    /// <summary>
    /// Whether a manual import runs now, from the import's started and stopped events.
    /// </summary>
    public class ImportStateProvider
    {
        public bool IsManualImportRunning { get; private set; }

        public ImportStateProvider()
        {
            Workflow.EventAggregator.GetEvent<ManualImportStarted>().Subscribe(OnManualImportStarted);
            Workflow.EventAggregator.GetEvent<ManualImportStopped>().Subscribe(OnManualImportStopped);
        }

        private void OnManualImportStarted(object obj)
        {
            IsManualImportRunning = true;
        }

        private void OnManualImportStopped(object obj)
        {
            IsManualImportRunning = false;
        }
    }
}
