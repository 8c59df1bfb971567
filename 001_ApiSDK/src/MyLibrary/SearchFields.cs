namespace ApiSDK.MyLibrary
{
    /// <summary>
    /// Values follow member order, from Keyword as 0 to FilterLock as 23; new fields go at the end
    /// so existing numbers stay the same.
    /// </summary>
    public enum SearchFields
    {
        Keyword,
        Specialty,
        Topics,
        Institution,
        Speakers,
        RequerimentLevel,
        QualifiesFor,
        PublicationDate,
        ExpirationDate,
        IsPartOfBoardReview,
        Id,
        Name,
        CreatedDate,
        LectureAdfid,
        IsFreeContent,
        Relevance,
        Credits,
        IncludeZeroCredits,
        Status,
        PublicationDateAsc,
        CreditsAsc,
        ShowZeroCredits,
        LectureRating,
        FilterLock
    }
}
