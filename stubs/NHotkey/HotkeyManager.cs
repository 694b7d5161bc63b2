// Stand-in for NHotkey.Wpf (NHotkey.Wpf.HotkeyManager): written for this project, only the members ZenreVex calls.
// Registrations are kept in a dictionary; no global hotkeys are registered with the OS.
using System;
using System.Collections.Generic;
using System.Windows.Input;
using NHotkey;

namespace NHotkey.Wpf
{
    public class HotkeyManager
    {
        private readonly Dictionary<string, Registration> registrations = new Dictionary<string, Registration>();

        private sealed class Registration
        {
            public Key Key;
            public ModifierKeys Modifiers;
            public EventHandler<HotkeyEventArgs> Handler;
        }

        public static HotkeyManager Current { get; } = new HotkeyManager();

        public void AddOrReplace(string name, Key key, ModifierKeys modifiers, EventHandler<HotkeyEventArgs> handler)
        {
            lock (registrations)
            {
                registrations[name] = new Registration { Key = key, Modifiers = modifiers, Handler = handler };
            }
        }

        public void Remove(string name)
        {
            lock (registrations)
            {
                registrations.Remove(name);
            }
        }
    }
}
