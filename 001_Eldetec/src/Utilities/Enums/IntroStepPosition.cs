/*
 * Onboarding steps with explicit values in order, from None (zero) through Finished (seven).
 */
namespace Eldetec.Utilities.Enums;

public enum IntroStepPosition
{
    None = 0,
    ProfilePhotoRegistration = 1,
    AstrologyLevel = 2,
    BirthRegistrationLevel = 3,
    SunArchetype = 4,
    MoonArchetype = 5,
    RisingArchetype = 6,
    Finished = 7
}
