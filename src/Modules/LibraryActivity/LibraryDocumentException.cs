#pragma warning disable CA1035 // ICollection implementations have members that are not overridden

using System;
using System.Runtime.Serialization;

namespace Belnetor.Viewer.Modules.LibraryActivity
{
	/// <summary>Represents errors that occur during Library document execution.</summary>
	[Serializable]
	public sealed class LibraryDocumentException : Exception
	{
		/// <summary>Initializes a new instance of the <see cref="LibraryDocumentException"/> class.</summary>
		public LibraryDocumentException() { }

		/// <summary>Initializes a new instance of the <see cref="LibraryDocumentException"/> class.</summary>
		/// <param name="message">The error message that explains the reason for the exception.</param>
		public LibraryDocumentException(string message) : base(message) { }

		/// <summary>Initializes a new instance of the <see cref="LibraryDocumentException"/> class.</summary>
		/// <param name="message">The error message that explains the reason for the exception.</param>
		/// <param name="innerException">The exception that is the cause of the current exception, or a null reference if no inner exception is specified.</param>
		public LibraryDocumentException(string message, Exception innerException) : base(message, innerException) { }

		/// <summary>
		/// Serialization constructor that [Serializable] exceptions need so they can be rebuilt
		/// after being serialized; it is private because the class is sealed.
		/// </summary>
		private LibraryDocumentException(SerializationInfo info, StreamingContext context) : base(info, context) { }
	}
}
