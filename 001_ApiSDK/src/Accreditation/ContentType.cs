/*
 * Two content kinds with implicit values: Lecture is 0, Issue is 1.
 */
namespace ApiSDK.Accreditation
{
    public enum ContentType
    {
        Lecture,
        Issue
    }
}
