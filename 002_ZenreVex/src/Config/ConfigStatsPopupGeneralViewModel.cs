/*
 * Edits ConfigStatsPopupGeneral through properties that raise PropertyChanged. SetModel copies the
 * model's four settings in, and GetModel writes them back into the given model and returns it.
 */
using Common;

namespace ZenreVex.Config
{
	public class ConfigStatsPopupGeneralViewModel : ConfigViewModelBase<ConfigStatsPopupGeneral>
	{
		private bool _openAssignedPopupOnMouseClick;
		private int _statsPopupOnHoverDelayInPopup;
		private int _statsPopupOnHoverDelayInHud;
		private bool _hideDefaultPopupIfAssigned;
		private bool _closeOnLeftClick;

		public ConfigStatsPopupGeneralViewModel(ConfigStatsPopupGeneral model, bool setModel = true, object parent = null) : base(model, setModel, parent)
		{
		}

		/// <summary>
		/// Each setting is assigned through its property, so bound views update for each one.
		/// </summary>
		public override void SetModel(ConfigStatsPopupGeneral model)
		{
			OpenAssignedPopupOnMouseClick = model.OpenAssignedPopupOnMouseClick;
			StatsPopupOnHoverDelayInHud = model.StatsPopupOnHoverDelayInHud;
			StatsPopupOnHoverDelayInPopup = model.StatsPopupOnHoverDelayInPopup;
			HideDefaultPopupIfAssigned = model.HideDefaultPopupIfAssigned;
		}

		/// <summary>
		/// Writes into the instance passed in rather than a copy, so the caller's model is changed
		/// and is also returned.
		/// </summary>
		public override ConfigStatsPopupGeneral GetModel(ConfigStatsPopupGeneral model)
		{
			model.OpenAssignedPopupOnMouseClick = OpenAssignedPopupOnMouseClick;
			model.StatsPopupOnHoverDelayInHud = StatsPopupOnHoverDelayInHud;
			model.StatsPopupOnHoverDelayInPopup = StatsPopupOnHoverDelayInPopup;
			model.HideDefaultPopupIfAssigned = HideDefaultPopupIfAssigned;
			return model;
		}

		/// <summary>
		/// Mirrors a model field that defaults to true and is marked IsRequired, so protobuf-net
		/// writes it even when it is false.
		/// </summary>
		public bool OpenAssignedPopupOnMouseClick
		{
			get { return _openAssignedPopupOnMouseClick; }
			set
			{
				_openAssignedPopupOnMouseClick = value;
				RaisePropertyChanged(nameof(OpenAssignedPopupOnMouseClick));
			}
		}

		/// <summary>
		/// This delay is read by HoverDelay(false) and defaults to 1500 in the model. The HUD delay
		/// below is read by HoverDelay(true) and defaults to 500.
		/// </summary>
		public int StatsPopupOnHoverDelayInPopup
		{
			get { return _statsPopupOnHoverDelayInPopup; }
			set
			{
				_statsPopupOnHoverDelayInPopup = value;
				RaisePropertyChanged(nameof(StatsPopupOnHoverDelayInPopup));
			}
		}

		public int StatsPopupOnHoverDelayInHud
		{
			get { return _statsPopupOnHoverDelayInHud; }
			set
			{
				_statsPopupOnHoverDelayInHud = value;
				RaisePropertyChanged(nameof(StatsPopupOnHoverDelayInHud));
			}
		}

		public bool HideDefaultPopupIfAssigned
		{
			get { return _hideDefaultPopupIfAssigned; }
			set
			{
				_hideDefaultPopupIfAssigned = value;
				RaisePropertyChanged(nameof(HideDefaultPopupIfAssigned));
			}
		}

		public bool CloseOnLeftClick
		{
			get { return _closeOnLeftClick; }
			set
			{
				_closeOnLeftClick = value;
				RaisePropertyChanged(nameof(CloseOnLeftClick));
			}
		}
	}
}
