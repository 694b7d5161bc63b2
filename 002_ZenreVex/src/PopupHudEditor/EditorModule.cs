namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Registers the popup editor's services.
    /// </summary>
    public class EditorModule
    {
        public void Initialize()
        {
            Workflow.RegisterInstance<IMassCloneDialogService>(new MassCloneDialogService());
        }
    }
}
