/*
 * Initializes the translate extension with TestResources. It then checks that the returned culture
 * was set on that class and that the key Login yields its text.
 */
using SelviLia.Framework.Mobile.Native.Resources;
using Xunit;

namespace Framework.Tests
{
    public class TranslateExtensionTests
    {
        [Fact]
        public void ReturnsTextOfKeyFromInitializedResourceClass()
        {
            var culture = TranslateExtension.Initialize(typeof(TestResources));

            Assert.Same(culture, TestResources.Culture);
            Assert.Equal("Log in", new TranslateExtension { Text = "Login" }.ProvideValue(null));
        }
    }
}
