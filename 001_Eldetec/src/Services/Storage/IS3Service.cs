/*
 * Declares retrieval of presigned URLs and upload of raw bytes to a given URL.
 */
using Eldetec.Models.Response;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Eldetec.Services.Storage
{
    public interface IS3Service
    {
        /// <summary>
        /// The count defaults to one, and the result is a list of PreSignedUrlModelResponse.
        /// </summary>
        Task<IList<PreSignedUrlModelResponse>> GetPreSignedUrlAsync(int count = 1);

        Task UploadFileAsync(string uploadUrl, byte[] bytes);
    }
}
