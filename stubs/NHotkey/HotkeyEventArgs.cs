// Stand-in for NHotkey (namespace NHotkey): written for this project, only the members ZenreVex calls.
using System;

namespace NHotkey
{
    public class HotkeyEventArgs : EventArgs
    {
        public HotkeyEventArgs(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public bool Handled { get; set; }
    }
}
