/*
 * Clones HUD table cells, page items and filter containers for a mass-clone dialog, giving each
 * clone its own copy of the attached filter, altered either by the dialog's criteria or by a
 * custom template filter. CloneCells finds the bounding box of the given cells, clones each cell,
 * swaps its filter id for one from CloneFilter and shifts the cells so the box starts at 0,0.
 * CloneFilter keeps the per-instance createdFilters map from original to cloned filter id, so a
 * filter shared by many cells is cloned once per helper; it saves each new clone and can overwrite
 * filters with the same name. SetDisplayOptions copies the same criteria onto display options.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.PopupHudEditor
{
	public class MassCloneHelper
	{
		/// <summary>
		/// All ten position flags. A dialog position equal to this, or zero, means no restriction
		/// and is never written; it is also the value given to the player's preflop actions once
		/// the player position moves into a hand option.
		/// </summary>
		private const Positions AllPositions = Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB;

		/// <summary>
		/// Список всех фильтров: item1 оригинального фильтра item2 нового фильтра
		/// </summary>
		private List<Tuple<int, int>> createdFilters = new List<Tuple<int, int>>();

		/// <summary>
		/// Resolved once, when the helper is created; used only to find and overwrite filters that
		/// share a clone's name.
		/// </summary>
		private Repository<Filter> filterRepository = Workflow.Get<Repository<Filter>>();

		/// <summary>
		/// Places the clones under the selection: freeRow is the first row past the lowest selected
		/// span, table.RowCount rows are added there, and each clone, already rebased to 0,0 by
		/// CloneCells, is shifted by minCol and freeRow. Example: a cell at row 3 with RowSpan 1
		/// gives freeRow 4, so a clone at relative row 1 lands on row 5. An empty selection makes
		/// Min throw.
		/// </summary>
		public void CloneSelectedCellsInserted(StatsTableViewModel vm, MassCloneDialogResult dialogResult)
		{
			int     minRow  = vm.SelectedCells.Min(x => x.Row);
			int     minCol  = vm.SelectedCells.Min(x => x.Column);
			int     freeRow = vm.SelectedCells.Max(x => x.Row + x.RowSpan);
			StatsTable table = CloneCells(vm.SelectedCells.Select(x => x.GetModel()).ToList(), dialogResult);
			for (int i = 0; i < table.RowCount; i++)
			{
				vm.AddRow(freeRow);
			}

			foreach (StatsTableCell selectedClone in table.Cells)
			{
				selectedClone.Column += minCol;
				selectedClone.Row    += freeRow;
				vm.ReplaceCell(new StatsTableCellViewModel(vm, selectedClone, vm.UndoRedoManager, false));
			}
		}

		/// <summary>
		/// Builds a new page item from the selected cells. Cells are cloned without per-cell
		/// display options; when both dialog flags are set the options go once onto the item
		/// instead. The item keeps its width and height but moves to 0,0.
		/// </summary>
		public StatPageItemViewModel CloneSelectedCellsSeparate(StatPageItemViewModel vm, MassCloneDialogResult dialogResult)
		{
			if (vm == null) { throw new ArgumentNullException(nameof(vm)); }
			if (dialogResult == null) { throw new ArgumentNullException(nameof(dialogResult)); }

			StatsTable newContent = CloneCells(vm.Content.Cast<StatsTableViewModel>().SelectedCells.Select(x => x.GetModel()).ToList(), dialogResult, false);
			StatPageItem newModel = vm.GetModel().CloneByProto();
			newModel.Content = newContent;
			newModel.Bounds  = new System.Windows.Rect(0, 0, newModel.Bounds.Width, newModel.Bounds.Height);
			if (dialogResult.ApplyDisplayConditions && dialogResult.CloneByParameters)
			{
				SetDisplayOptions(newModel.GetOrCreateDisplayOptions(), dialogResult);
			}

			return StatPageItemViewModelFactory.GetViewModel(newModel, vm.UndoRedoManager, vm.Parent);
		}

		/// <summary>
		/// The clone points to a cloned filter only when its FilterId resolves to a Filter;
		/// otherwise it keeps the original id.
		/// </summary>
		public T Clone<T>(T obj, MassCloneDialogResult dialogRes) where T : IFilterContainer
		{
			if (dialogRes == null) { throw new ArgumentNullException(nameof(dialogRes)); }

			T clon = obj.CloneByProto();

			Filter filter = clon.FilterId.GetEntity<Filter>();
			if (filter != null)
			{
				clon.FilterId = CloneFilter(filter, dialogRes).Id;
			}

			return clon;
		}

		public StatsTable CloneCells(List<StatsTableCell> cellsToClone, MassCloneDialogResult dialogRes, bool applyDisplayOptions = true)
		{
			if (dialogRes == null) { throw new ArgumentNullException(nameof(dialogRes)); }

			// find bounds
			int minCol = int.MaxValue;
			// maxCol and maxRow are exclusive ends (start plus span). Example: cells at column 2
			// with span 1 and at column 4 with span 2 give minCol 2 and maxCol 6, so the new table
			// is 4 columns wide.
			int maxCol = 0;
			int minRow = int.MaxValue;
			int maxRow = 0;
			foreach (StatsTableCell statsTableCell in cellsToClone)
			{
				if (statsTableCell.Column < minCol)
				{
					minCol = statsTableCell.Column;
				}
				if (statsTableCell.Column + statsTableCell.ColumnSpan > maxCol)
				{
					maxCol = statsTableCell.Column + statsTableCell.ColumnSpan;
				}
				if (statsTableCell.Row < minRow)
				{
					minRow = statsTableCell.Row;
				}
				if (statsTableCell.Row + statsTableCell.RowSpan > maxRow)
				{
					maxRow = statsTableCell.Row + statsTableCell.RowSpan;
				}
			}

			StatsTable newContent = new StatsTable(maxCol - minCol, maxRow - minRow);
			foreach (StatsTableCell cell in cellsToClone)
			{
				StatsTableCell selectedClone = cell.CloneByProto();
				// The id comes from an IFilterContainer first, else from an IMultiEntityContainer
				// on the original cell; the write-back below only targets
				// IMultiEntityContainer<Filter>.
				int? id = selectedClone.Content is IFilterContainer filterContainer
					? filterContainer.FilterId
					: (cell.Content as IMultiEntityContainer)?.EntityId;
				if (id != null)
				{
					Filter filter = id.Value.GetEntity<Filter>();
					if (filter != null)
					{
						int newFilterId = CloneFilter(filter, dialogRes).Id;
						if (selectedClone.Content is IFilterContainer content2)
						{
							content2.FilterId = newFilterId;
						}
						else if (selectedClone.Content is IMultiEntityContainer<Filter> content1)
						{
							content1.EntityId = newFilterId;
						}
					}
				}

				// Rebases the clone so the new table's top-left cell is 0,0.
				selectedClone.Row    -= minRow;
				selectedClone.Column -= minCol;
				newContent.ReplaceCell(selectedClone);

				// Per-cell display options need the caller's flag and both dialog flags.
				if (applyDisplayOptions && dialogRes.ApplyDisplayConditions && dialogRes.CloneByParameters)
				{
					SetDisplayOptions(selectedClone.GetOrCreateDisplayOptions(), dialogRes);
				}
			}

			return newContent;
		}

		/// <summary>
		/// Each criterion is written only when it differs from its no-restriction value: positions
		/// of zero or all ten, a player count of 2 to 10, a stack range of 0 to infinity. The
		/// villain position goes into HerosPosition, and the stack range goes into the among-VPIP
		/// fields or the plain ones, with the BB flag beside it.
		/// </summary>
		public DisplayOptions SetDisplayOptions(DisplayOptions displayOptions, MassCloneDialogResult dialogRes)
		{
			if (dialogRes.PlayerPosition > 0 && dialogRes.PlayerPosition != AllPositions)
			{
				displayOptions.Position = dialogRes.PlayerPosition;
			}
			if (dialogRes.VillainPosition > 0 && dialogRes.VillainPosition != AllPositions)
			{
				displayOptions.HerosPosition = dialogRes.VillainPosition;
			}
			if (!dialogRes.PlayersCount.IsFrom2To10)
			{
				displayOptions.InitialPlayersRange = dialogRes.PlayersCount.Clone();
			}
			if (!dialogRes.EffStackOnFirstActionRange.IsZeroToInf)
			{
				if (dialogRes.IsEffStackAmongVpiped)
				{
					displayOptions.EffStackOnFirstActionAmongVpipedRange = dialogRes.EffStackOnFirstActionRange.Clone();
					displayOptions.IsEffStackOnFirstActionAmongVpipedInBB = dialogRes.IsStacksizeInBB;
				}
				else
				{
					displayOptions.EffStackOnFirstActionRange = dialogRes.EffStackOnFirstActionRange.Clone();
					displayOptions.IsEffStackOnFirstActionInBB = dialogRes.IsStacksizeInBB;
				}
			}

			return displayOptions;
		}

		public Filter CloneFilter(Filter filter, MassCloneDialogResult dialogRes)
		{
			if (filter == null) { throw new ArgumentNullException(nameof(filter)); }

			// ищем клон в списке. множество играков обычно используют один и тот же фильтр. комнируем его.
			int existAllready = createdFilters.FirstOrDefault(x => x.Item1 == filter.Id)?.Item2 ?? 0;
			if (existAllready != 0)
			{
				return MultyEntityExtensions.GetFilter(existAllready);
			}

			Filter clon = dialogRes.CloneByCustomFilter
				? CloneByCustomFilter(filter, dialogRes.CustomFilter, dialogRes.GetNewFilterName(filter.Name))
				: CloneByCriteria(filter, dialogRes.PlayerPosition, dialogRes.VillainPosition, dialogRes.EffStackOnFirstActionRange, dialogRes.IsStacksizeInBB, dialogRes.IsEffStackAmongVpiped, dialogRes.PlayersCount, dialogRes.GetNewFilterName(filter.Name));
			// The mapping is stored before the clone is saved, so its Id must already be set here.
			createdFilters.Add(new Tuple<int, int>(filter.Id, clon.Id));
			clon.SaveEntity();

			// Every other filter with the clone's name is overwritten by the clone, and the map
			// entry is moved to that filter's id so later lookups return it; with several such
			// filters the entry ends on the last one, while this call still returns clon.
			if (dialogRes.OverwriteExistingFiltersWithSameName)
			{
				foreach (Filter filter1 in filterRepository.ListObjects.Where(x => x.Name == clon.Name && !ReferenceEquals(clon, x)).ToList())
				{
					Tuple<int, int> tables = createdFilters.FirstOrDefault(x => x.Item2 == clon.Id);
					if (tables != null)
					{
						createdFilters.Remove(tables);
						createdFilters.Add(new Tuple<int, int>(tables.Item1, filter1.Id));
					}
					filterRepository.Overwrite(clon, filter1);
				}
			}

			return clon;
		}
		
		/// <summary>
		/// Applies each criterion only when it is not the no-restriction value. The player position
		/// becomes a hand option, and the player's preflop actions are opened to all positions; the
		/// villain position restricts every non-player preflop action.
		/// </summary>
		public Filter CloneByCriteria(Filter filterToClone, Positions playerPosition, Positions villainPosition, Range playerEffStacksize, bool isEffStackInBB, bool isEffStackAmongVpiped, Range playersCount, string newFilterName)
		{
			if (filterToClone == null) { throw new ArgumentNullException(nameof(filterToClone)); }
			var clon = Workflow.Get<Factory<Filter>>().CloneObject(newFilterName, filterToClone, false);

			if (playerPosition > 0 && playerPosition != AllPositions)
			{
				clon.HandOptions.AddOrSet(HandOptionParameters.PlayersPosition, (double)playerPosition);

				foreach (ActionInFilter action in clon.GetAllActions(Streets.Preflop).Where(x => x.IsPlayersAction))
				{
					action.Positions = AllPositions;
				}
			}

			if (villainPosition > 0 && villainPosition != AllPositions)
			{
				foreach (ActionInFilter action in clon.GetAllActions(Streets.Preflop).Where(x => !x.IsPlayersAction))
				{
					action.Positions = villainPosition;
				}
			}

			// Only the player's first actions get stack bounds. The two flags pick one of four
			// parameters per side: among VPIP or not, in BB or not. Example: 20 to infinity in BB,
			// not among VPIP, sets only EffStackBbOnFirstAction to 20.
			if (!playerEffStacksize.IsZeroToInf)
			{
				// только первый экшн. по сути обычно он же единственный.
				foreach (ActionInFilter action in clon.GetFirstActions(x => x.IsPlayersAction).NotNull())
				{
					if (!playerEffStacksize.Left.IsAlmostZero(1e-05))
					{
						action.Pars.AddOrSet(isEffStackAmongVpiped ? (isEffStackInBB ? ActionParameters.EffStackBbOnFirstActionAmongVpiped : ActionParameters.EffStackOnFirstActionAmongVpiped) : (isEffStackInBB ? ActionParameters.EffStackBbOnFirstAction : ActionParameters.EffStackOnFirstAction), playerEffStacksize.Left);
					}
					if (!double.IsPositiveInfinity(playerEffStacksize.Right))
					{
						action.Pars.AddOrSet(isEffStackAmongVpiped ? (isEffStackInBB ? ActionParameters.EffStackBbOnFirstActionAmongVpipedRight : ActionParameters.EffStackOnFirstActionAmongVpipedRight) : (isEffStackInBB ? ActionParameters.EffStackBbOnFirstActionRight : ActionParameters.EffStackOnFirstActionRight), playerEffStacksize.Right);
					}
				}
			}

			// The left bound is skipped when it is about 2 and the right when it is at least
			// 9.999999. Example: 3 to 6 writes both, each passed through RoundDeviation.
			if (!playersCount.IsFrom2To10)
			{
				if (!playersCount.Left.IsAlmostEqual(2,1e-6))
				{
					clon.HandOptions.AddOrSet(HandOptionParameters.PlayersInHandLeft, playersCount.Left.RoundDeviation());
				}
				if (playersCount.Right < 9.999999)
				{
					clon.HandOptions.AddOrSet(HandOptionParameters.PlayersInHandRight, playersCount.Right.RoundDeviation());
				}
			}

			return clon;
		}

		/// <summary>
		/// Custom mode: the clone takes its new name, then the template is laid over it.
		/// </summary>
		private Filter CloneByCustomFilter(Filter filterToClone, Filter template, string newFilterName)
		{
			if (filterToClone == null) { throw new ArgumentNullException(nameof(filterToClone)); }
			if (template == null) { throw new ArgumentNullException(nameof(template)); }
			Filter new1 = Workflow.Get<Factory<Filter>>().CloneObject(newFilterName, filterToClone);
			ImposeActionOnFilter(new1, template);
			return new1;
		}

		public Filter ImposeActionOnFilter(Filter filter, Filter template)
		{
			if (filter == null) { throw new ArgumentNullException(nameof(filter)); }
			if (template == null) { throw new ArgumentNullException(nameof(template)); }
			// The template is copied first, so the rows, actions and details added to filter are
			// the copy's objects and not the template's own.
			template = new ObjectCopierProto().Clone(template);

			foreach (StreetFilterOptions streetOption in template.Streets)
			{
				if (streetOption.ActionRows.Count > 0)
				{
					List<ActionRow> templateRow = streetOption.ActionRows;
					List<ActionRow> filterRow   = filter.GetOrCreateStreetOptions(streetOption.Street).ActionRows;
					foreach (ActionRow templateAction in templateRow)
					{
						// Template rows are matched to the filter's rows by index: a matching row
						// gets its actions imposed, and a template row past the filter's end is
						// appended whole.
						int num = templateRow.IndexOf(templateAction);
						if (filterRow.Count > num)
						{
							ImposeAction(templateAction.Actions, filterRow.ElementAt(num).Actions);
						}
						else
						{
							filterRow.Add(templateAction);
						}
					}
				}

				if (streetOption.StreetDetails != null && !streetOption.StreetDetails.IsDefault())
				{
					filter.GetOrCreateStreetOptions(streetOption.Street).StreetDetails = streetOption.StreetDetails;
				}
			}

			// Hand options are merged key by key; street details and hand strength replace the
			// filter's only when the template's are not default.
			if (!template.IsHandOptionsDefault())
			{
				template.HandOptions.ForEach(x => filter.HandOptions.AddOrSet(x.Key, x.Value));
			}

			if (!template.HandStregth.IsDefalut())
			{
				filter.HandStregth = template.HandStregth;
			}

			return filter;
		}

		/// <summary>
		/// Replaces by index: template action i takes slot i, and extra template actions are
		/// appended. Filter actions past the template's length stay, so a 2-action template over 3
		/// actions replaces the first two and keeps the third.
		/// </summary>
		public void ImposeAction(List<ActionInFilter> actionsTemplate, List<ActionInFilter> actionsInFilter)
		{
			foreach (ActionInFilter templateAction in actionsTemplate)
			{
				int num = actionsTemplate.IndexOf(templateAction);
				if (actionsInFilter.Count > num)
				{
					actionsInFilter.RemoveAt(num);
					actionsInFilter.Insert(num, templateAction);
				}
				else
				{
					actionsInFilter.Add(templateAction);
				}
			}
		}
	}
}
