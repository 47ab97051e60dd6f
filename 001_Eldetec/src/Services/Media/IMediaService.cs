/*
 * Declares photo capture and gallery picking through NativeMedia's IMediaFile. Each call can be
 * cancelled with a token.
 */
using NativeMedia;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Eldetec.Services.Media
{
    public interface IMediaService
    {
        Task<IMediaFile> TakePhotoAsync(CancellationToken token = default);

        Task<IMediaFile> PickPhotoAsync(CancellationToken token = default);

        /// <summary>
        /// selectionLimit caps how many photos one pick may return.
        /// </summary>
        Task<IEnumerable<IMediaFile>> PickPhotosAsync(int selectionLimit, CancellationToken token = default);
    }
}
