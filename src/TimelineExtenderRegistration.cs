/*
 * Extension entry point whose Init merges the timeline resource dictionary and then the icon
 * dictionary into the application resources, making them available app-wide. It reports Ok unless
 * loading a dictionary throws.
 */
using System;
using System.Windows;
using Api;

namespace Timeline
{
    public class TimelineExtenderRegistration : ExtenderRegistration
    {
        public override ExtenderRegistration.Error Init()
        {
            ResourceDictionary rd = new ResourceDictionary();
            Uri uriResource = new Uri("pack://application:,,,/3D_Timeline;Component/Resources/Resource.xaml", UriKind.Absolute);
            rd.Source = uriResource;
            // Requires Application.Current to exist when Init runs.
            Application.Current.Resources.MergedDictionaries.Add(rd);


            rd = new ResourceDictionary();
            uriResource = new Uri("pack://application:,,,/3D_Timeline;Component/Resources/IconsResources.xaml", UriKind.Absolute);
            rd.Source = uriResource;
            Application.Current.Resources.MergedDictionaries.Add(rd);

            return ExtenderRegistration.Error.Ok;
        }
    }
}
