/*
 * Lazily builds a relative WPF pack URI to a component XAML resource on first read of Source, then
 * returns that cached instance.
 */
using System;
using System.Windows.Resources;

class TaskFileSource
{
    public static Uri Source
    {
        
        get
        {
            if (source == null)
            {
                source = new Uri("/UIFramework;component/ExternalXAML/TaskFiles.xaml", UriKind.Relative);
            }
            return source;
        }
    }
    private static Uri source = null;
}
