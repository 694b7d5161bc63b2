/*
 * Builds a Repository for one entity type, backed by the root folder's full path, the type's file
 * extension and the bin directory. It then fills the repository with the entity of each tree item
 * found under the folder.
 */
using System.Linq;
using Common;
using ZenreVex.Model;

namespace ZenreVex.Common
{
	public class RepositoryLoadHelper
	{
		public static Repository<T> LoadRepositoryFromRootFolder<T>(MultiEntityRootFolder<T> rootFolder)
			where T : MultiEntity
		{
			var rep = new Repository<T>(new SaveLoadObjectProto(), 
				                                rootFolder.GetFullPath(), 
				                                PathsProvider.GetExtension<T>(), 
				                                PathsProvider.BinDirectory);

			// Only items of type MultiEntityTreeItem<T> add an entity; other children are skipped.
			// Entities are added in the order GetAllChildren returns them.
			rootFolder.GetAllChildren().OfType<MultiEntityTreeItem<T>>().ForEach(x => rep.AddObject(x.Entity));

			return rep;
		}
		
	}
}
