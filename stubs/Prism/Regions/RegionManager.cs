// Stand-in for Prism (not served by the package registry here): the RegionName attached property
// and the views registered for each region name.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Prism.Ioc;
using Prism.Mvvm;

namespace Prism.Regions
{
    public class RegionManager : IRegionManager
    {
        #region Fields
        private readonly IContainerProvider _container;
        private readonly Dictionary<string, List<Type>> _views = new Dictionary<string, List<Type>>();
        private readonly Dictionary<string, List<WeakReference<DependencyObject>>> _hosts =
            new Dictionary<string, List<WeakReference<DependencyObject>>>();
        #endregion

        #region Attached properties
        /// <summary>
        /// Makes a ContentControl (shows the first registered view) or an ItemsControl (shows them all)
        /// the region of that name.
        /// </summary>
        public static readonly DependencyProperty RegionNameProperty =
            DependencyProperty.RegisterAttached("RegionName", typeof(string), typeof(RegionManager),
                new PropertyMetadata(null, onRegionNameChanged));

        public static string GetRegionName(DependencyObject obj) => (string)obj.GetValue(RegionNameProperty);

        public static void SetRegionName(DependencyObject obj, string value) => obj.SetValue(RegionNameProperty, value);
        #endregion

        #region Constructors
        public RegionManager(IContainerProvider container)
        {
            _container = container;
        }
        #endregion

        #region Public methods
        public IRegionManager RegisterViewWithRegion(string regionName, Type viewType)
        {
            if (!_views.TryGetValue(regionName, out List<Type> views))
                _views[regionName] = views = new List<Type>();
            views.Add(viewType);
            foreach (DependencyObject host in liveHosts(regionName))
                show(host, viewType);
            return this;
        }
        #endregion

        #region Private methods
        private static void onRegionNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(d) || !(e.NewValue is string name) || name.Length == 0)
                return;
            // The application's region manager; there is none before PrismApplication has made the container.
            if (ContainerLocator.Current?.Resolve<IRegionManager>() is RegionManager manager)
                manager.attach(d, name);
        }

        private void attach(DependencyObject host, string regionName)
        {
            if (!_hosts.TryGetValue(regionName, out List<WeakReference<DependencyObject>> hosts))
                _hosts[regionName] = hosts = new List<WeakReference<DependencyObject>>();
            hosts.Add(new WeakReference<DependencyObject>(host));
            if (_views.TryGetValue(regionName, out List<Type> views))
                foreach (Type viewType in views)
                    show(host, viewType);
        }

        private IEnumerable<DependencyObject> liveHosts(string regionName)
        {
            if (!_hosts.TryGetValue(regionName, out List<WeakReference<DependencyObject>> hosts))
                return Enumerable.Empty<DependencyObject>();
            hosts.RemoveAll(h => !h.TryGetTarget(out _));
            return hosts.Select(h => h.TryGetTarget(out DependencyObject host) ? host : null).Where(h => h != null).ToList();
        }

        /// <summary>
        /// Resolves the view through the container, gives it its view model unless the view sets
        /// AutoWireViewModel itself, and puts it into the host.
        /// </summary>
        private void show(DependencyObject host, Type viewType)
        {
            // A ContentControl that already has content keeps it in this stub, and later views for
            // it are never resolved; Prism's ContentControl region adapter throws when the
            // control's Content is already set.
            if (host is ContentControl contentControl && contentControl.Content != null)
                return;
            object view = _container.Resolve(viewType);
            if (view is FrameworkElement element && element.DataContext == null && ViewModelLocator.GetAutoWireViewModel(element) == null)
                ViewModelLocator.Wire(element);
            switch (host)
            {
                case ContentControl content:
                    content.Content = view;
                    break;
                case ItemsControl items:
                    items.Items.Add(view);
                    break;
                default:
                    throw new InvalidOperationException($"The region host {host.GetType()} is neither a ContentControl nor an ItemsControl.");
            }
        }
        #endregion
    }
}
