/*
 * Declares a scheduling helper that returns resource SPS descriptions as text.
 */
namespace Qualerex.RulesEngine.Client
{
    public interface ISchedulingUtils
    {
        string GetResourceSpsDescriptions();
    }
}
