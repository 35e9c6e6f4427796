/*
 * Snapshot of one WIA device taken at construction. The constructor copies the device ID and reads
 * the name, manufacturer and type from the device's property collection. Private setters keep
 * every value fixed after that.
 */
using System;

namespace DocumentScanner.Wia
{
    /// <summary>
    /// A scanner device.
    /// </summary>
    public class WiaDevice
    {
        /// <summary>
        /// Gets the index.
        /// </summary>
        /// <value>
        /// The index.
        /// </value>
        public int ManagerIndex
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the manager unique identifier.
        /// </summary>
        /// <value>
        /// The manager unique identifier.
        /// </value>
        public string ManagerGuid
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the name of the device.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the name of the manufacturer.
        /// </summary>
        /// <value>
        /// The manufacturer.
        /// </value>
        public string Manufacturer
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the type of the device.
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        public DeviceTypes Type
        {
            get;
            private set;
        }

        /// <summary>
        /// Internal, so devices are created only inside this assembly; the index is stored as
        /// given.
        /// </summary>
        internal WiaDevice(int index, WIA.DeviceInfo device)
        {
            this.ManagerIndex = index;
            this.ManagerGuid = device.DeviceID;
            this.Name = (string)device.Properties.GetProperty(7);
            this.Manufacturer = (string)device.Properties.GetProperty(3);
            // Only the upper 16 bits of the property choose the type: a value of 0x00010001 shifts
            // to 1. The casts throw InvalidCastException if a property holds another type.
            this.Type = (DeviceTypes)((int)device.Properties.GetProperty(5) >> 16);
        }
    }
}
