/*
 * Holds the Miscallaneous area's Feature list, initialized empty rather than null.
 */
using System.Collections.Generic;

namespace ApiSDK.Features
{
    public class MiscallaneousFeatures
    {
        public List<Feature> Features { get; set; } = new List<Feature>();
    }
}
