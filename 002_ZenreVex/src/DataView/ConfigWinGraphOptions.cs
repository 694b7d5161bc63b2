/*
 * Keeps the win-graph options in one lazily created shared instance, filled on first access from
 * Load, with Options stored as protobuf field 1.
 */
using System;
using Common;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
	[System.Serializable]
	[ProtoBuf.ProtoContract]
	public class ConfigWinGraphOptions : SingleFileObject<ConfigWinGraphOptions>
	{
		private static ConfigWinGraphOptions _instance;
		public static ConfigWinGraphOptions I
		{
			get
			{
				return _instance ?? (_instance = new ConfigWinGraphOptions().Load());
			}
		}

		[ProtoBuf.ProtoMember(1)]
		public WinGraphOptions Options;
	}
}
