using System;
using Common;
using ProtoBuf;
using ZenreVex.Common;
using ZenreVex.IO.Hand;

namespace ZenreVex.Config
{
    /// <summary>
    /// The language the program is shown in; until the user picks one it follows the UI culture
    /// the program started with.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class ConfigLanguage : SingleFileObject<ConfigLanguage>
    {
        private static ConfigLanguage _i;

        [ProtoMember(1, IsRequired = true)]
        public Languages Language = LanguageHelper.GetDefaultLanguage();

        public static ConfigLanguage I
        {
            get { return _i ?? (_i = new ConfigLanguage().Load()); }
        }
    }
}
