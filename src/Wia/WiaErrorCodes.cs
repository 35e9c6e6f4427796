/*
 * Names the WIA error HRESULTs so that a COMException's ErrorCode can be matched. Each 0x8021 code
 * is above int.MaxValue, so unchecked turns it into its negative signed form, the same number
 * ErrorCode holds.
 */
namespace DocumentScanner.Wia
{
    /// <summary>
    /// The WIA error codes, named and valued as the fields of <see cref="WiaHResults"/>.
    /// </summary>
    public enum WiaErrorCodes
    {
        Busy = unchecked((int)0x80210006),
        CoverOpen = unchecked((int)0x80210016),
        DeviceCommunication = unchecked((int)0x8021000A),
        DeviceLocked = unchecked((int)0x8021000D),
        ExceptionInDriver = unchecked((int)0x8021000E),
        GeneralError = unchecked((int)0x80210001),
        IncorrectHardwareSetting = unchecked((int)0x8021000C),
        InvalidCommand = unchecked((int)0x8021000B),
        InvalidDriverResponse = unchecked((int)0x8021000F),
        Offline = unchecked((int)0x80210005),
        /// <summary>
        /// ScanPages, through WiaHResults.PaperEmpty, takes this code as an empty feeder: it ends
        /// the transfer loop and keeps the pages read so far instead of raising a WiaException.
        /// </summary>
        PaperEmpty = unchecked((int)0x80210003),
        PaperJam = unchecked((int)0x80210002),
        PaperProblem = unchecked((int)0x80210004),
        WarmingUp = unchecked((int)0x80210007),
        UserIntervention = unchecked((int)0x80210008),
        ItemDeleted = unchecked((int)0x80210009),
        LampOff = unchecked((int)0x80210017),
        MaximumPrinterEndorserCounter = unchecked((int)0x80210021),
        MultiFeed = unchecked((int)0x80210020),
        NoDeviceAvailable = unchecked((int)0x80210015),
    }
}
