/*
 * Decides whether two doubles are equal within an absolute tolerance of 1e-6.
 */
namespace RecoveryTools.Helpers;

public class DoubleUtilHelper
{
    /// <summary>
    /// Value.
    /// </summary>
    private const double Epsilon = 1e-6;

    public static bool Execute(double value1, double value2)
    {
        // Equal infinities give NaN when subtracted, so they must match here.
        if (value1 == value2) return true;
        var delta = value1 - value2;

        return delta is < Epsilon and > -Epsilon;
    }
}
