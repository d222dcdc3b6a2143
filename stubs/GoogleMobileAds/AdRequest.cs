// Stand-in for the Google Mobile Ads plug-in's API, with no ad server: the request an ad is loaded with.
namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        private AdRequest()
        {
        }

        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }
}
