/*
 * Declares a single asynchronous call that returns the list of announcements.
 */
using Eldetec.Models.Response;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Eldetec.Services.App
{
	public interface IAppService
	{

        Task<List<AnnouncementResponse>> GetAnnouncements();
    }
}
