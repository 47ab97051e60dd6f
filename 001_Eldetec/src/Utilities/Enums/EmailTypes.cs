/*
 * Email categories; Default is the last member, value three, not zero.
 */
namespace Eldetec.Utilities.Enums
{
    public enum EmailTypes
    {
        ReportProblem,
        Feedback, 
        AppQuestions,
        Default
    }
}
