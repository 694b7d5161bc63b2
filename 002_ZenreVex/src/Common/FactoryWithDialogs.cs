using System.Windows;
using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// A factory that asks the user before it deletes an entity.
    /// </summary>
    public class FactoryWithDialogs<T> : Factory<T> where T : MultiEntity
    {
        private readonly Repository<T> repository;

        public FactoryWithDialogs(Repository<T> repository) : base(repository)
        {
            this.repository = repository;
        }

        /// <summary>
        /// Deletes the entity and its file after the user answers Yes; true when it was deleted.
        /// </summary>
        public bool DeleteWithDialog(T entity)
        {
            if (entity == null)
                return false;
            var answer = Workflow.Get<IMessageDialogService>()?.ShowYesNoCancelDialog($"Delete \"{entity.Name}\"?", false);
            if (answer != MessageBoxResult.Yes)
                return false;
            repository.RemoveAndDeleteObject(entity);
            return true;
        }
    }
}
