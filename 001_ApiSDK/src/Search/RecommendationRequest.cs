/*
 * Asks for recommendations for one customer, paged from page 1 with 20 per page by default.
 */
namespace ApiSDK.Search
{
    public class RecommendationRequest
    {
        public RecommendationRequest()
        {
        }

        public int CustomerId { get; set; }
        public string ScopeOfPracticeString { get; set; }
        public int PageNumber { get; set; } = 1;
        public int PageSize { get; set; } = 20;
    }
}
