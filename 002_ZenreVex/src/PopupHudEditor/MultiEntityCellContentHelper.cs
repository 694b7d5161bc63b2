/*
 * Clones an entity or opens its editor, with the entity looked up by id and the factory, editor
 * and message services fetched from Workflow.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Properties;

namespace ZenreVex.PopupHudEditor
{
	public class MultiEntityCellContentHelper<T>
		where T : MultiEntity
	{
		public T CloneExecute(int entityId)
		{
			var original = entityId.GetEntity<T>();
			if (original != null)
			{
				// The clone, not the original, is opened in the editor and returned; an unknown id
				// yields default(T) and shows no message.
				var entity = Workflow.Get<Factory<T>>().CloneObject(original);
				Workflow.Get<IMultiEntityEditorService<T>>().ShowEditor(entity);
				return entity;
			}
			return default(T);
		}

		public void EditExecute(int entityId)
		{
			var entity = entityId.GetEntity<T>();
			if (entity != null)
			{
				Workflow.Get<IMultiEntityEditorService<T>>().ShowEditor(entity);
			}
			else
			{
				Workflow.Get<IMessageDialogService>().ShowOkDialog($"{typeof(T).Name} {Properties.Common.NotFound}");
			}
		}
	}
}
