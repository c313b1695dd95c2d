// Stand-in for BranchXamarinSDK (IBranchBUOSessionInterface, BranchUniversalObject, BranchContentMetadata,
// BranchLinkProperties, BranchError): what a Branch session hands to the app.
using System.Collections.Generic;

namespace BranchXamarinSDK
{
    public interface IBranchBUOSessionInterface
    {
        void InitSessionComplete(BranchUniversalObject buo, BranchLinkProperties blp);

        void SessionRequestError(BranchError error);
    }

    public class BranchContentMetadata
    {
        private readonly Dictionary<string, string> _customMetadata = new Dictionary<string, string>();

        public Dictionary<string, string> GetCustomMetadata()
        {
            return _customMetadata;
        }
    }

    public class BranchUniversalObject
    {
        public BranchContentMetadata metadata { get; } = new BranchContentMetadata();
    }

    public class BranchLinkProperties
    {
    }

    public class BranchError
    {
    }
}
