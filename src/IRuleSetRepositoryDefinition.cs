using System;
using System.Collections.Generic;
using System.Data;

namespace Qualerex.RulesEngine.Client
{
    /// <summary>
    /// What the host sets and reads on every container registered in
    /// _RuleSetMain.RuleSetRepositoryDefinitions; T is the data the rules run on.
    /// </summary>
    public interface IRuleSetRepositoryDefinition<T>
    {
        bool AbortAction { get; set; }

        T DataContainer { get; set; }

        Dictionary<string, object> CustomContainer { get; set; }

        DataTable LookupTable(string lookupSet);

        DataTable LookupTable(string lookupSet, string tableName);

        ISearchInLookupTables SearchInLookupTables { get; }

        decimal? GetValueAsNumber(object data);

        string GetValueAsString(object data);

        DateTime? GetValueAsDateTime(object data);
    }
}
