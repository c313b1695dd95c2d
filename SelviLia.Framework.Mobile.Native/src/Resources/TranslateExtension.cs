using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelviLia.Framework.Mobile.Native.Resources
{
    /// <summary>
    /// Gives the text of the key in Text from the resource class passed to Initialize, e.g.
    /// {resources:Translate Login}.
    /// </summary>
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        private const BindingFlags StaticMembers = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        private static ResourceManager _resourceManager;
        private static CultureInfo _culture;

        public string Text { get; set; }

        /// <summary>
        /// Takes a designer-style resource class (static ResourceManager and Culture), sets its Culture
        /// to the current UI culture and returns that culture.
        /// </summary>
        public static CultureInfo Initialize(Type resxDesignerType)
        {
            _culture = CultureInfo.CurrentUICulture;
            _resourceManager = (ResourceManager) resxDesignerType.GetProperty("ResourceManager", StaticMembers).GetValue(null);
            resxDesignerType.GetProperty("Culture", StaticMembers).SetValue(null, _culture);
            return _culture;
        }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return _resourceManager.GetString(Text, _culture);
        }
    }
}
