/*
 * Copies a stream's remaining bytes into a new array and returns null for a null or Stream.Null
 * input.
 */
using System.IO;

namespace Eldetec.Utilities.Extensions;

public static class StreamExtensions
{
    public static byte[]? ReadFully(this Stream input)
    {
        if (input == null || input == Stream.Null)
        {
            return null;
        }

        using var ms = new MemoryStream();
        input.CopyTo(ms);

        return ms.ToArray();
    }
}
