using System;

namespace Common.SoldeDex
{
    /// <summary>
    /// DayView.xaml names the toolkit only through its xmlns URI; the XAML compiler looks that URI
    /// up in the assemblies this one references, and C# keeps a reference only to an assembly
    /// whose types it uses.
    /// </summary>
    internal static class XamlAssemblyReferences
    {
        internal static readonly Type TouchEffect = typeof(Xamarin.CommunityToolkit.Effects.TouchEffect);
    }
}
