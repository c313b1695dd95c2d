// Stand-in for CarouselView.FormsPlugin.Droid (CarouselViewRenderer): the Android start-up call of CarouselViewControl.
namespace CarouselView.FormsPlugin.Droid
{
    public static class CarouselViewRenderer
    {
        /// <summary>
        /// The head's start-up call. CarouselViewControl here is a plain Forms view with no native
        /// renderer, so there is nothing to register.
        /// </summary>
        public static void Init()
        {
        }
    }
}
