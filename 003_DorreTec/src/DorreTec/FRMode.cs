/*
 * Task mode for Initialize and UnInitialize: Verification is 0, WatchList 1.
 */
namespace DorreTec
{
    public enum FRMode
    {
        Verification = 0,
        WatchList
    }
   
}
