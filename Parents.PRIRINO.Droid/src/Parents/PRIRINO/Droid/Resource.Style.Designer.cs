#pragma warning disable 1591

namespace Parents.PRIRINO.Droid {
    
    
    /// <summary>
    ///  Application-defined resource ids 
    /// </summary>
    public partial class Resource {
        public partial class Style {
            
            static Style() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Style() {
            }
        }
    }
}
