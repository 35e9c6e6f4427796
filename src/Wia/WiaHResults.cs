/*
 * Names the WIA error HRESULTs as int fields and turns a COMException into a readable message.
 * Each field casts its hexadecimal value with unchecked, because values from 0x80000000 up do not
 * fit in int and a checked constant conversion would not compile. They become negative, so
 * 0x80210006 is -2145320954, the same number that COMException.HResult reports. The fields are
 * static readonly rather than const, so they cannot serve as case labels in a switch, and
 * comparisons go through equality or the lookup below.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace DocumentScanner.Wia
{
    /// <summary>
    /// Provides WIA error constants returned from WIA APIs.
    /// </summary>
    public static class WiaHResults
    {
        /// <summary>
        /// The device is busy. Close any apps that are using this device or wait for it to finish and then try again.
        /// </summary>
        public static readonly int Busy = unchecked((int)0x80210006);

        /// <summary>
        /// One or more of the device’s covers is open.
        /// </summary>
        public static readonly int CoverOpen = unchecked((int)0x80210016);

        /// <summary>
        /// Communication with the WIA device failed. Make sure that the device is powered on and connected to the PC. If the problem persists, disconnect and reconnect the device.
        /// </summary>
        public static readonly int DeviceCommunication = unchecked((int)0x8021000A);

        /// <summary>
        /// The device is locked. Close any apps that are using this device or wait for it to finish and then try again.
        /// </summary>
        public static readonly int DeviceLocked = unchecked((int)0x8021000D);

        /// <summary>
        /// The device driver threw an exception.
        /// </summary>
        public static readonly int ExceptionInDriver = unchecked((int)0x8021000E);

        /// <summary>
        /// An unknown error has occurred with the WIA device.
        /// </summary>
        public static readonly int GeneralError = unchecked((int)0x80210001);

        /// <summary>
        /// There is an incorrect setting on the WIA device.
        /// </summary>
        public static readonly int IncorrectHardwareSetting = unchecked((int)0x8021000C);

        /// <summary>
        /// The device doesn't support this command.
        /// </summary>
        public static readonly int InvalidCommand = unchecked((int)0x8021000B);

        /// <summary>
        /// The WIA device gave an invalid response.
        /// </summary>
        public static readonly int InvalidDriverResponse = unchecked((int)0x8021000F);

        /// <summary>
        /// The device is offline. Make sure the device is powered on and connected to the PC.
        /// </summary>
        public static readonly int Offline = unchecked((int)0x80210005);

        /// <summary>
        /// There are no documents in the document feeder.
        /// </summary>
        public static readonly int PaperEmpty = unchecked((int)0x80210003);

        /// <summary>
        /// Paper is jammed in the scanner's document feeder.
        /// </summary>
        public static readonly int PaperJam = unchecked((int)0x80210002);

        /// <summary>
        /// An unspecified problem occurred with the scanner's document feeder.
        /// </summary>
        public static readonly int PaperProblem = unchecked((int)0x80210004);

        /// <summary>
        /// The device is warming up.
        /// </summary>
        public static readonly int WarmingUp = unchecked((int)0x80210007);

        /// <summary>
        /// There is a problem with the WIA device. Make sure that the device is turned on, online, and any cables are properly connected.
        /// </summary>
        public static readonly int UserIntervention = unchecked((int)0x80210008);

        /// <summary>
        /// The WIA device was deleted. It's no longer available.
        /// </summary>
        public static readonly int ItemDeleted = unchecked((int)0x80210009);

        /// <summary>
        /// The scanner's lamp is off.
        /// </summary>
        public static readonly int LampOff = unchecked((int)0x80210017);

        /// <summary>
        /// A scan job was interrupted because an Imprinter/Endorser item reached the maximum valid value for WIA_IPS_PRINTER_ENDORSER_COUNTER, and was reset to 0. This feature is available with Windows 8 and later versions of Windows.
        /// </summary>
        public static readonly int MaximumPrinterEndorserCounter = unchecked((int)0x80210021);

        /// <summary>
        /// A scan error occurred because of a multiple page feed condition. This feature is available with Windows 8 and later versions of Windows.
        /// </summary>
        public static readonly int MultiFeed = unchecked((int)0x80210020);

        /// <summary>
        /// No scanner device was found. Make sure the device is online, connected to the PC, and has the correct driver installed on the PC.
        /// </summary>
        public static readonly int NoDeviceAvailable = unchecked((int)0x80210015);

        /// <summary>
        /// Static fields initialize in the order written, so this dictionary must stay below the
        /// fields it uses as keys. Declared above them, every key would read 0 and each indexer
        /// assignment would overwrite the previous one, which leaves a single entry. Indexer
        /// initializers overwrite without throwing, so two fields with the same value would also
        /// keep only the later message. Each of the twenty fields above has an entry here.
        /// </summary>
        static Dictionary<int, string> errorDescriptions = new Dictionary<int, string>()
        {
            [Busy] = "The device is busy. Close any apps that are using this device or wait for it to finish and then try again.",
            [CoverOpen] = "One or more of the device’s cover is open.",
            [DeviceCommunication] = "Communication with the WIA device failed. Make sure that the device is powered on and connected to the PC. If the problem persists, disconnect and reconnect the device.",
            [DeviceLocked] = "The device is locked. Close any apps that are using this device or wait for it to finish and then try again.",
            [ExceptionInDriver] = "The device driver threw an exception.",
            [GeneralError] = "An unknown error has occurred with the WIA device.",
            [IncorrectHardwareSetting] = "There is an incorrect setting on the WIA device.",
            [InvalidCommand] = "The device doesn't support this command.",
            [InvalidDriverResponse] = "The response from the driver is invalid.",
            [ItemDeleted] = "The WIA device was deleted. It's no longer available.",
            [LampOff] = "The scanner's lamp is off.",
            [MaximumPrinterEndorserCounter] = "A scan job was interrupted because an Imprinter/Endorser item reached the maximum valid value for WIA_IPS_PRINTER_ENDORSER_COUNTER, and was reset to 0. This feature is available with Windows 8 and later versions of Windows.",
            [MultiFeed] = "A scan error occurred because of a multiple page feed condition. This feature is available with Windows 8 and later versions of Windows.",
            [Offline] = "The device is offline. Make sure the device is powered on and connected to the PC.",
            [PaperEmpty] = "There are no documents in the document feeder.",
            [PaperJam] = "Paper is jammed in the scanner's document feeder.",
            [PaperProblem] = "An unspecified problem occurred with the scanner's document feeder.",
            [WarmingUp] = "The device is warming up.",
            [UserIntervention] = "There is a problem with the WIA device. Make sure that the device is turned on, online, and any cables are properly connected.",
            [NoDeviceAvailable] = "No scanner device was found. Make sure the device is online, connected to the PC, and has the correct driver installed on the PC."
        };

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <param name="comException">The COM exception.</param>
        /// <returns></returns>
        public static string GetDescription(COMException comException)
        {
            // The exception's HResult is the key, so a COMException with HResult -2145320958, the
            // PaperJam value, gets the paper jam message. A null argument throws
            // NullReferenceException before any lookup.
            if (errorDescriptions.TryGetValue(comException.HResult, out string description))
            {
                return description;
            }
            // Any HRESULT without an entry, including COM errors from outside WIA, gets this fixed
            // text.
            return "Unknown Error";
        }
    }
}
