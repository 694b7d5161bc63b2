/*
 * Wraps a BaseStatsRange model in five editable range view models (VPIP, PFR, their difference,
 * limp and hand count) for binding, and copies them back into a model on request. SetModel builds
 * the wrappers and wires each one's PropertyChanged to the Changed event, so a listener learns of
 * any edit inside any range through one callback that passes this whole view model. GetModel is
 * the reverse path, and IsDefault reports whether every range is still at its widest value.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using Common;
using ZenreVex.Common.UndoRedo.Sujan;
using ZenreVex.RangeResearch;

namespace ZenreVex.Common
{
	public class BaseStatsRangeViewModel : ViewModelBase<BaseStatsRange>, IHasIsDefault
	{
		private Action<BaseStatsRangeViewModel> changed;

		private RangeViewModel vpip;

		public RangeViewModel Vpip
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.vpip;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				vpip = value;
				RaisePropertyChanged(nameof(Vpip));
			}
		}

		private RangeViewModel pfr;

		public RangeViewModel Pfr
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.pfr;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				pfr = value;
				RaisePropertyChanged(nameof(Pfr));
			}
		}

		private RangeViewModel vpipPfrDifference;

		public RangeViewModel VpipPfrDifference
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.vpipPfrDifference;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				vpipPfrDifference = value;
				RaisePropertyChanged(nameof(VpipPfrDifference));
			}
		}

		private RangeViewModel limp;

		public RangeViewModel Limp
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.limp;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				limp = value;
				RaisePropertyChanged(nameof(Limp));
			}
		}

		private RangeViewModel hands;

		public RangeViewModel Hands
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.hands;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				hands = value;
				RaisePropertyChanged(nameof(Hands));
			}
		}

		/// <summary>
		/// Subscriptions use a lock-free compare-and-swap loop: the combined delegate is published
		/// only if no other thread replaced the field in between, otherwise the loop retries with
		/// the newer value, so concurrent add and remove calls lose no handler.
		/// </summary>
		public event Action<BaseStatsRangeViewModel> Changed
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				Action<BaseStatsRangeViewModel> action = changed;
				Action<BaseStatsRangeViewModel> action2;
				do
				{
					action2 = action;
					Action<BaseStatsRangeViewModel> value2 = (Action<BaseStatsRangeViewModel>)Delegate.Combine(action2, value);
					action = Interlocked.CompareExchange(ref changed, value2, action2);
				}
				while ((object)action != action2);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				Action<BaseStatsRangeViewModel> action = changed;
				Action<BaseStatsRangeViewModel> action2;
				do
				{
					action2 = action;
					Action<BaseStatsRangeViewModel> value2 = (Action<BaseStatsRangeViewModel>)Delegate.Remove(action2, value);
					action = Interlocked.CompareExchange(ref changed, value2, action2);
				}
				while ((object)action != action2);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public BaseStatsRangeViewModel([global::Common.Annotations.NotNull] BaseStatsRange model, bool setModel = true, object parent = null)
			: base(model, setModel, parent)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void SetModel(BaseStatsRange model)
		{
			// Each call makes new wrappers, and the handlers wired below sit on these new objects;
			// the four percentage ranges are kept from having an infinite upper bound, while Hands
			// is left able to have one.
			Vpip = new RangeViewModel(model.VpipRange)
			{
				IsRightInfinityPossible = false
			};
			Pfr = new RangeViewModel(model.PfrRange)
			{
				IsRightInfinityPossible = false
			};
			VpipPfrDifference = new RangeViewModel(model.VpipPfrDifference)
			{
				IsRightInfinityPossible = false
			};
			Limp = new RangeViewModel(model.LimpRange)
			{
				IsRightInfinityPossible = false
			};
			Hands = new RangeViewModel(model.HandsRange);
			// Only Changed reports edits inside a range; the property setters above fire only when
			// a whole wrapper is replaced.
			Vpip.PropertyChanged += delegate
			{
				this.changed?.Invoke(this);
			};
			Pfr.PropertyChanged += delegate
			{
				this.changed?.Invoke(this);
			};
			VpipPfrDifference.PropertyChanged += delegate
			{
				this.changed?.Invoke(this);
			};
			Limp.PropertyChanged += delegate
			{
				this.changed?.Invoke(this);
			};
			Hands.PropertyChanged += delegate
			{
				this.changed?.Invoke(this);
			};
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override BaseStatsRange GetModel(BaseStatsRange model)
		{
			// Writes into the model passed in and returns that same instance rather than a new
			// one.
			model.VpipRange = Vpip.GetModel();
			model.PfrRange = Pfr.GetModel();
			model.VpipPfrDifference = VpipPfrDifference.GetModel();
			model.LimpRange = Limp.GetModel();
			model.HandsRange = Hands.GetModel();
			return model;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsDefault()
		{
			// Default means 0 to 100 for every percentage range and 0 to infinity for Hands,
			// matching the infinity rule set in SetModel; any one narrowed range makes the result
			// false.
			if (!Vpip.Equals(Range.ZeroTo100Instance))
			{
				return false;
			}
			if (!Pfr.Equals(Range.ZeroTo100Instance) || !VpipPfrDifference.Equals(Range.ZeroTo100Instance))
			{
				return false;
			}
			if (!Limp.Equals(Range.ZeroTo100Instance))
			{
				return false;
			}
			return Hands.Equals(Range.ZeroToInfInstance);
		}
	}
}
