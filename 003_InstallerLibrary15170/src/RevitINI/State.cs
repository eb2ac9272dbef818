/*
 * Defines a three-value enum; members after Country number implicitly, so Language is 1 and
 * Unknown is 2.
 */
namespace RevitINI
{
    public enum State
    {
        Country = 0 ,
        Language,
        Unknown
    };
}
