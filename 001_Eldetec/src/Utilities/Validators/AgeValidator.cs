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
        // One year is subtracted only when this year's birthday has not come yet, so this gives
        // the number of full years. Example: in 2024, 2006 gives 18 and passes once the
        // birthday has come; before it, 17 and fails.
        var age = today.Year - dateTime.Value.Year;
        if (dateTime.Value.Date > today.AddYears(-age))
            age--;

        return age >= 18;
    }
}
