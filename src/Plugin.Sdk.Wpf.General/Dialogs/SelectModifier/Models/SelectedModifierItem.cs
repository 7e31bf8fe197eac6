/*
 * Plain data for one chosen modifier with no logic of its own; nothing here keeps Count within
 * MaxCount.
 */
using System;

namespace Plugin.Sdk.Wpf.Dialogs.SelectModifier.Models
{
    public class SelectedModifierItem
    {
        public Guid Id { get; set; }

        public Guid ModifierGroup { get; set; }

        public String Name { get; set; }

        public Int32 MaxCount { get; set; }

        public Int32 Count { get; set; }
    }
}
