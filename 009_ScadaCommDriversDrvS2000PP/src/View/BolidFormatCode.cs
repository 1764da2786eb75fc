/*
 * Defines three string format codes, each constant's value equal to its own name.
 */
namespace Scada.Comm.Drivers.DrvS2000PP.View
{
    internal static class BolidFormatCode
    {
        public const string BolidState = "BolidState";
        public const string BolidCommand = "BolidCommand";
        public const string DisarmArm = "DisarmArm";
    }
}
