/*
 * Carries a connection's details to the service. It can be built empty, from ids, from birth
 * details picked in a form, or by copying a ConnectionResponse so it can be sent back. Update
 * overwrites the birth details the same way the birth-details constructor sets them, and returns
 * the same instance so calls can be chained.
 */
using Eldetec.Models.Response;
using Eldetec.Utilities.Enums;

namespace Eldetec.Models.Request
{
    public class ConnectionRequest
    {
        public string Id { get; set; }

        public string PrimaryUserId { get; set; }

        public string RelationshipId { get; set; }

        public ConnectionStatus StatusType { get; set; }

        public string FirstName { get; set; }

        public PronounType Pronoun { get; set; }

        public DateTime? BirthDate { get; set; }

        public string BirthPlace { get; set; }

        public string PlaceId { get; set; }

        public string BirthTime { get; set; }

        public ConnectionRequest() { }

        /// <summary>
        /// Pronoun, birth place, place id, birth time and StatusType are left at their defaults
        /// here.
        /// </summary>
        public ConnectionRequest(string id, string relationshipId, string primaryUserId, string name, DateTime? birthDate)
        {
            Id = id;
            FirstName = name;
            BirthDate = birthDate;
            PrimaryUserId = primaryUserId;
            RelationshipId = relationshipId;
        }

        public ConnectionRequest(string name, PronounType pronoun, DateTime birthDate, GooglePlaceAutoCompletePredictionResponse place, TimeSpan? birthTime)
        {
            FirstName = name;
            Pronoun = pronoun;
            BirthDate = birthDate;
            // A null place prediction leaves both BirthPlace and PlaceId null instead of failing.
            BirthPlace = place?.Description;
            PlaceId = place?.PlaceId;
            // The time is sent as TimeSpan text, so 14:30 becomes "14:30:00"; an unknown time
            // stays null.
            BirthTime = birthTime.HasValue ? birthTime.ToString() : null;
        }

        public ConnectionRequest(ConnectionResponse response)
        {
            Id = response.Id;
            PrimaryUserId = response.PrimaryUserId;
            RelationshipId = response.RelationshipId;
            FirstName = response.FirstName;
            Pronoun = response.Pronoun;
            BirthDate = response.BirthDate;
            BirthPlace = response.BirthPlace;
            PlaceId = response.PlaceId;
            BirthTime = response.BirthTime;
            StatusType = response.StatusType;
        }

        /// <summary>
        /// Id, the user ids and StatusType are kept, so only the edited birth details change before
        /// the request is sent again.
        /// </summary>
        public ConnectionRequest Update(string name, PronounType pronoun, DateTime birthDate, GooglePlaceAutoCompletePredictionResponse place, TimeSpan? birthTime)
        {
            FirstName = name;
            Pronoun = pronoun;
            BirthDate = birthDate;
            BirthPlace = place?.Description;
            PlaceId = place?.PlaceId;
            BirthTime = birthTime.HasValue ? birthTime.ToString() : null;

            return this;
        }
    }
}
