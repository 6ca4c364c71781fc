// Stand-in for Prism's Prism.Regions namespace (no Prism package is served here); not Prism's code.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Prism.Regions
{
    public interface IRegionManager
    {
        IRegionManager RegisterViewWithRegion(string regionName, Func<object> getContentDelegate);
    }

    /// <summary>
    /// A view names a region by setting RegionName on a ContentControl; the control is filled with
    /// the content registered for that name, whichever of the two comes first.
    /// </summary>
    public class RegionManager : IRegionManager
    {
        public static readonly DependencyProperty RegionNameProperty = DependencyProperty.RegisterAttached(
            "RegionName", typeof(string), typeof(RegionManager), new PropertyMetadata(null, OnRegionNameChanged));

        private static readonly Dictionary<string, Func<object>> Views = new Dictionary<string, Func<object>>();
        private static readonly Dictionary<string, ContentControl> Controls = new Dictionary<string, ContentControl>();

        public static string GetRegionName(DependencyObject element)
        {
            return (string)element.GetValue(RegionNameProperty);
        }

        public static void SetRegionName(DependencyObject element, string value)
        {
            element.SetValue(RegionNameProperty, value);
        }

        public IRegionManager RegisterViewWithRegion(string regionName, Func<object> getContentDelegate)
        {
            Views[regionName] = getContentDelegate;
            if (Controls.TryGetValue(regionName, out var control))
            {
                control.Content = getContentDelegate();
            }
            return this;
        }

        private static void OnRegionNameChanged(DependencyObject element, DependencyPropertyChangedEventArgs e)
        {
            var control = (ContentControl)element;
            var regionName = (string)e.NewValue;
            Controls[regionName] = control;
            if (Views.TryGetValue(regionName, out var getContent))
            {
                control.Content = getContent();
            }
        }
    }
}
