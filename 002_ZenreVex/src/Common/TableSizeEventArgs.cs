/*
 * Event data that carries one TableSize in a public field.
 */
using System;
using System.Runtime.CompilerServices;

namespace ZenreVex.Common
{
    public class TableSizeEventArgs : EventArgs
    {
        public TableSize TableSize;
    }
}
