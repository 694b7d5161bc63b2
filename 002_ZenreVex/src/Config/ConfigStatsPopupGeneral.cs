/*
 * Holds the stats popup settings, serialized with protobuf and loaded once into a shared instance.
 * HoverDelay picks either the HUD delay or the popup delay from that instance.
 */
using System;
using Common;
using ProtoBuf;

namespace ZenreVex.Config
{
	[Serializable]
	[ProtoContract]
	[ViewModel(typeof(ConfigStatsPopupGeneralViewModel))]
	[Config]
	public class ConfigStatsPopupGeneral : SingleFileObject<ConfigStatsPopupGeneral>
	{
		private static ConfigStatsPopupGeneral _instance;

		[ProtoMember(1, IsRequired = true)] public bool OpenAssignedPopupOnMouseClick = true;
		[ProtoMember(2)] public int StatsPopupOnHoverDelayInPopup = 1500;
		[ProtoMember(3)] public int StatsPopupOnHoverDelayInHud = 500;
		[ProtoMember(4)] public bool HideDefaultPopupIfAssigned = false;

		public static ConfigStatsPopupGeneral I => _instance ?? (_instance = new ConfigStatsPopupGeneral().Load());

		/// <summary>
		/// With the defaults, HoverDelay(true) gives 500 and HoverDelay(false) gives 1500.
		/// </summary>
		public static int HoverDelay(bool isHud)
		{
			return isHud ? I.StatsPopupOnHoverDelayInHud : I.StatsPopupOnHoverDelayInPopup;
		}
	}
}
