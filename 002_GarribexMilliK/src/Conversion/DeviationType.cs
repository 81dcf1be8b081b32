/*
 * Lists the two DeviationType choices: Coefficients or DataPairs.
 */
namespace Garribex.MilliK.Conversion
{
    public enum DeviationType
    {
        Coefficients,
        DataPairs
    }
}
