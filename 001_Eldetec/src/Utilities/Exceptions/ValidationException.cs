/*
 * Validation failure derived from ArgumentException, so handlers that catch ArgumentException also
 * catch it.
 */
using System;

namespace Eldetec.Utilities.Exceptions;

public class ValidationException : ArgumentException
{
    public ValidationException(string message) : base(message)
    {
    }

    public ValidationException(string message, Exception innerException) : base(message, innerException)
    {
    }
}
