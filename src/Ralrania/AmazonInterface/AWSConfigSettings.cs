using UnityEngine;
using Amazon;
using Ralrania.AmazonInterface;

namespace Ralrania.AmazonInterface
{
    /// <summary>
    /// Unity stores enum fields as their integer value, so reordering or inserting members changes
    /// which bucket saved settings select.
    /// </summary>
    public enum BucketEnum
    {
        //Deploy is the only live bucket
        //Do not use any other bucket for production as those buckets
        //  are set up for testing/development
        Aaron,
        Bryant,
        Deploy,
        Joe,
        Kevin
    }

    public enum RegionEndpointEnum
    {
        SAEast1, APNortheast2, APSouth1, APSoutheast1, APSoutheast2, USGovCloudWest1, CNNorth1, CACentral1, 
        APNortheast1, USEast1, USEast2, USWest1, USWest2, EUWest1, EUWest2, EUCentral1
    }
}
