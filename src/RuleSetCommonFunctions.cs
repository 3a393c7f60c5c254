/*
 * Static helpers for client rule code: a permission test on the current user's authorization
 * level, message-box notifications that take optional String.Format arguments, and copies of
 * lookup datasets from the RISDataStore singleton.
 */
using System;

using System.Data;

using Velneto.RISr2.Datastore;

using Velneto.RISr2.r2Common.Controls;
using System.Windows.Forms;
using Velneto.RISr2.r2Common.Login;

namespace Qualerex.RulesEngine.Client
{
    public static class RuleSetCommonFunctions
    {

        /// <summary>
        /// Determines whether the specified authorization item has permission.
        /// </summary>
        /// <param name="authorizationItem">The authorization item.</param>
        /// <returns></returns>
        public static bool UserHasPermission(string authorizationItem)
        {
            // Only the Full level counts as permission; any other level makes the method return
            // false.
            AuthLevelEnum currentUserAuthLevel = AuthorizationManager.GetAuthLevelCurrentUser(authorizationItem);
            return (AuthLevelEnum.Full == currentUserAuthLevel);
        }

        /// <summary>
        /// Nitifications the specified text.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="args">The args.</param>
        public static void Notification(string text, params object[] args)
        {
            // With args, text is a format string, so ("Saved {0} rows", 3) shows "Saved 3 rows".
            string textToView = CustomFormat(text, args);
            MessageBoxCS.Show(textToView, "Vue RIS", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, false);

        }

        public static DialogResult Notification(string text, MessageBoxButtons buttons, params object[] args)
        {
            string textToView = CustomFormat(text, args);
            // Returns the button the user pressed, so callers can branch on the answer.
            return MessageBoxCS.Show(textToView, "Vue RIS", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, false);
        }

        private static string CustomFormat(string text, params object[] args)
        {
            // Without arguments the text is shown as is, so braces in it need no escaping; with
            // arguments, a malformed placeholder makes String.Format throw FormatException.
            if (args == null || args.Length == 0)
                return text; return String.Format(text, args);
        }

        #region lookup interface with c sharp
        /// <summary>
        /// return_lookup_table
        /// </summary>
        /// <param name="lookupSet"></param>
        /// <returns></returns>
        public static DataTable LookupTable(string lookupSet)
        {
            RISDataStore lookupData = RISDataStore.getInstance();
            // Copy() detaches the result from the store's dataset, so callers can edit the
            // returned table without changing the shared lookup; the first table of the copy is
            // returned.
            DataSet lookupDataSet = lookupData.getLookupTable(lookupSet).Copy();
            return lookupDataSet.Tables[0];
        }

        /// <summary>
        /// return_lookup_table
        /// </summary>
        /// <param name="lookupSet"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public static DataTable LookupTable(string lookupSet, string tableName)
        {
            RISDataStore lookupData = RISDataStore.getInstance();
            DataSet lookupDataSet = lookupData.getLookupTable(lookupSet).Copy();
            // DataTableCollection's name indexer gives null when the copy has no table of that
            // name.
            return lookupDataSet.Tables[tableName];
        }

        #endregion

    }
}
