using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using ZenreVex.Config;
using ZenreVex.Config.Binders;

namespace Elicitation
{
    /// <summary>
    /// The settings page of an [AutoView] settings object: one bound control for each public
    /// writable property its view model (named by [ViewModel]) declares.
    /// </summary>
    public static class AutoView
    {
        public static bool IsAutoView(Type settingsType)
        {
            return settingsType.GetCustomAttribute<AutoViewAttribute>() != null;
        }

        /// <summary>
        /// The view model is the one made for the settings object by its [ViewModel] type.
        /// </summary>
        public static FrameworkElement Create(object viewModel)
        {
            var panel = new StackPanel { Margin = new Thickness(8), DataContext = viewModel };
            foreach (PropertyInfo property in viewModel.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                         .Where(x => x.CanRead && x.CanWrite && x.GetIndexParameters().Length == 0))
            {
                panel.Children.Add(PropertyBinder.Bind(property, viewModel));
            }
            return panel;
        }
    }
}
