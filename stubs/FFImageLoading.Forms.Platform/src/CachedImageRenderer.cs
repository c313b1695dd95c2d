// Stand-in for FFImageLoading.Forms.Platform (CachedImageRenderer): the Android start-up call of CachedImage.
namespace FFImageLoading.Forms.Platform
{
    public static class CachedImageRenderer
    {
        /// <summary>
        /// The head's start-up call. CachedImage here is a plain Forms view with no native
        /// renderer, so there is nothing to register or restyle.
        /// </summary>
        public static void Init(bool? isSmartStylesEnabled)
        {
        }
    }
}
