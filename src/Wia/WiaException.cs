/*
 * Exception for WIA failures that can carry a WiaErrorCodes value along with the usual message and
 * inner exception. Only the three-argument constructor sets WiaErrorCode, and the other
 * constructors leave it at the enum's default value. Since WiaException derives from
 * ApplicationException, handlers that catch ApplicationException also catch it.
 */
using System;

namespace DocumentScanner.Wia
{
    /// <summary>
    /// Provides error codes or Windows Image Acquisition Errors.
    /// </summary>
    public class WiaException : ApplicationException
    {
        /// <summary>
        /// Gets the wia error code.
        /// </summary>
        /// <value>
        /// The error code.
        /// </value>
        public WiaErrorCodes WiaErrorCode
        {
            get;
            private set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WiaException"/> class.
        /// </summary>
        public WiaException() : base()
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WiaException"/> class.
        /// </summary>
        /// <param name="message">A message that describes the exception.</param>
        public WiaException(string message) : base(message)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WiaException"/> class.
        /// </summary>
        /// <param name="message">A message that describes the exception.</param>
        /// <param name="innerException">The inner exception.</param>
        public WiaException(string message, Exception innerException) : base(message, innerException)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WiaException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="wiaErrorCode">The wia error code.</param>
        /// <param name="innerException">The inner exception.</param>
        public WiaException(string message, int wiaErrorCode, Exception innerException) : base(message, innerException)
        {
            // The int is cast without validation, so a code with no matching WiaErrorCodes member
            // is kept as a bare number. An HRESULT such as WiaHResults.PaperJam, 0x80210002,
            // arrives as the negative int -2145320958.
            WiaErrorCode = (WiaErrorCodes)wiaErrorCode;
        }
    }
}
