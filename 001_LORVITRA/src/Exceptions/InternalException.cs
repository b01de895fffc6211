using System;
using System.Runtime.Serialization;

namespace LORVITRA.Exceptions
{
    [Serializable]
    public class InternalException : InvalidOperationException, ISerializable {
        /// <summary>
        /// Deserialization needs this constructor for the type to round-trip.
        /// </summary>
        protected InternalException(SerializationInfo info, StreamingContext context) : base(info, context) {
        }
        public InternalException(string message, Exception innerException) : base(message, innerException) {
        }
        public InternalException(string message) : base(message) {
        }
        public InternalException() {
        }
    }

	/// <summary>
	/// This exception is thrown when a switch statement does not match on a selector value that should not
	/// appear at all.
	/// </summary>
	[Serializable]
    public class SwitchFallthroughException : InternalException {
		protected SwitchFallthroughException(SerializationInfo info, StreamingContext context) : base(info, context) {
		}
		public SwitchFallthroughException(string message, Exception innerException) : base(message, innerException) {
		}
		public SwitchFallthroughException(string message) : base(message) {
		}
		public SwitchFallthroughException() {
		}
	}
}
