/*
 * Declares exception logging with optional string metadata, plus free-text debug messages.
 */
using System;
using System.Collections.Generic;

namespace Eldetec.Services.Logging
{
    public interface ILoggingService
    {
        void Log(Exception exception, Dictionary<string, string> data = null);

        void DebugLog(string description);
    }
}
