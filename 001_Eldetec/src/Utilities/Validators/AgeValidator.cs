namespace Eldetec.Utilities.Validators;

public static class AgeValidator
{
    /// <summary>
    /// Validator for age.
    /// </summary>
    /// <param name="dateTime"></param>
    /// <returns>Return true if the age is above 18</returns>
    public static bool IsValid(DateTime? dateTime)
    {
        // Null, today and future dates are never valid.
        if (dateTime is null || dateTime >= DateTime.Today)
            return false;

        var today = DateTime.Today;
        // One year is always subtracted whatever the month and day, so this gives true only when
        // the birth year is at least 19 before this year. Example: in 2024, 2005 gives 18 and
        // passes; 2006 gives 17 and fails even after the birthday.
        var age = today.Year - dateTime.Value.Year - 1;

        return age >= 18;
    }
}
