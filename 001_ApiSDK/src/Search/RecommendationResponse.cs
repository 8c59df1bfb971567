/*
 * One page of recommendations plus the total result count. Recommendations stays null until
 * assigned.
 */
using System.Collections.Generic;
using ApiSDK.Playlists.Models;

namespace ApiSDK.Search
{
    public class RecommendationResponse
    {
       public RecommendationResponse()
        {
        }
    
        public List<Recommendation> Recommendations { get; set; }

        public int TotalResults { get; set; }
    }
}
