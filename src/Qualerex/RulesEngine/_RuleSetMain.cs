/*
 * Keeps a static name-to-type registry, filled once by the static constructor, that maps two
 * container names to the client rule-set container types they select.
 */
using System;
using System.Collections.Generic;

namespace Qualerex.RulesEngine
{
    public static class _RuleSetMain
    {

        public static Dictionary<string, Type> RuleSetRepositoryDefinitions;

        static _RuleSetMain()
        {
            RuleSetRepositoryDefinitions = new Dictionary<string, Type>();

            RuleSetRepositoryDefinitions.Add( "FullDataSetContainer", typeof( Client.RuleSetFullDataSetContainer ) );
            RuleSetRepositoryDefinitions.Add( "LimitedContextContainer", typeof( Client.RuleSetLimitedContextContainer ) );

        }

    }
}
