/*
 * Extension method that returns an exception's own message text unchanged.
 */
using System;

namespace Eldetec.Utilities.Helpers;
#nullable disable
public static class ExceptionHelper
{
    public static string GetReadableErrorMessage(this Exception exception)
    {
        // A null exception throws NullReferenceException here.
        return exception.Message;
    }
}
