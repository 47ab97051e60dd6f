/*
 * Declares the user's profile operations: reading the profile, and updating birth data, the photo,
 * personal information and notification preferences. It also covers deleting the account, checking
 * the app version, and loading chart contents. Most update calls return an EldetecUserModel.
 */
using Eldetec.Models.Data;
using Eldetec.Models.Request;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Eldetec.Services.Profile
{
    public interface IProfileService
    {
        Task<EldetecUserModel> GetUserProfileAsync();

        Task<EldetecUserModel> UpdateBirthRegistrationInfoAsync(UpdateBirthInfoRequest request);

        Task<EldetecUserModel> UpdateProfilePhotoAsync(string profilePicKey);

        Task<EldetecUserModel> RemoveProfilePhotoAsync(string profilePicKey);

        /// <summary>
        /// Unlike most updates, this returns no model. keepSunArcheType is passed together with the
        /// new birth time.
        /// </summary>
        Task UpdateBirthTimeAsync(TimeSpan birthTime, bool keepSunArcheType);

        Task ResetBirthTimeAsync(bool keepSunArcheType);

        Task DeleteAccountAsync(string email);

        /// <summary>
        /// This returns the target version as a string, while CheckForAppVersion returns an int.
        /// </summary>
        Task<string> GetTargetAppVersion();

        Task<int> CheckForAppVersion();

        Task<EldetecUserModel> UpdateNotificationPreferencesAsync(NotificationPreferencesModel model);

        Task<List<MyChartContent>> GetMyChartContentsAsync();

        Task<WheelChartContent> GetWheelChartAsync();

        Task<EldetecUserModel> UpdatePersonalInfoAsync(UpdatePersonalInfoRequest request); 
    }
}
