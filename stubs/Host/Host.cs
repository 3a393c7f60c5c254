// Stand-ins for the host program's services that the rules call: configuration, user context,
// permissions, translation, logging, the organization tree, the RIS context and its message box.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Windows.Forms;
using Velneto.RISr2.Datastore;
using Velneto.RISr2.Datastore.WebReference;

namespace Velneto.RISr2.Configuration
{
    public class SystemConfiguration
    {
        public decimal? OrderJustificationRequiredStatusKey { get; set; }
    }
}

namespace Velneto.RISr2.r2Common.Utils
{
    public class GUIConfiguration : Configuration.SystemConfiguration
    {
        private static readonly GUIConfiguration _instance = new GUIConfiguration { OrderJustificationRequiredStatusKey = HostSettings.Number("OrderJustificationRequiredStatusKey") };

        public static GUIConfiguration getInstance()
        {
            return _instance;
        }
    }

    /// <summary>
    /// The logged-in user's section and role group.
    /// </summary>
    public class UserContext
    {
        private static readonly UserContext _instance = new UserContext
        {
            CurrentOrganization = HostSettings.Number("CurrentOrganization") ?? 0,
            RoleGroupKey = HostSettings.Number("RoleGroupKey") ?? 0
        };

        public static UserContext getInstance()
        {
            return _instance;
        }

        public decimal CurrentOrganization { get; set; }

        public decimal RoleGroupKey { get; set; }
    }

    public static class OrganizationStructureHelper
    {
        /// <summary>
        /// The son's key and its ancestors' keys, comma-separated, walked up the parent key.
        /// </summary>
        public static string GetOrgHeirarchyFromSon(decimal decSonOrgStruchture)
        {
            var organizations = ((OrganizationStructure)RISDataStore.getInstance().getLookupTable(new OrganizationStructure().DataSetName)).ORG_STRUCTURE;
            var keys = new List<object> { decSonOrgStruchture };
            var organization = organizations.Rows.Find(decSonOrgStruchture);
            while (organization != null && !organization.IsNull("PARENT_ORG_STRUCTURE_KEY"))
            {
                keys.Add(organization["PARENT_ORG_STRUCTURE_KEY"]);
                organization = organizations.Rows.Find(organization["PARENT_ORG_STRUCTURE_KEY"]);
            }
            return string.Join(",", keys);
        }
    }

    public static class StringExtensions
    {
        public static bool IsNullEmptyOrSpaces(this string text)
        {
            return string.IsNullOrWhiteSpace(text);
        }
    }
}

namespace Velneto.RISr2.r2Common.Login
{
    public enum AuthLevelEnum
    {
        None,
        Full
    }

    public static class AuthorizationManager
    {
        /// <summary>
        /// The items on which the current user has full permission (setting FullPermissionItems,
        /// comma-separated).
        /// </summary>
        public static HashSet<string> FullPermissionItems { get; set; } = new HashSet<string>(HostSettings.Text("FullPermissionItems", "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));

        public static AuthLevelEnum GetAuthLevelCurrentUser(string authorizationItem)
        {
            return FullPermissionItems.Contains(authorizationItem) ? AuthLevelEnum.Full : AuthLevelEnum.None;
        }
    }
}

namespace Velneto.RISr2.r2Common.ControlIntercept
{
    public static class GUIIntercept
    {
        /// <summary>
        /// Known translations; the settings named Translation.TEXT give their starting values.
        /// </summary>
        public static Dictionary<string, string> Translations { get; set; } = ConfigurationManager.AppSettings.AllKeys.Where(key => key.StartsWith("Translation.")).ToDictionary(key => key.Substring("Translation.".Length), key => ConfigurationManager.AppSettings[key]);

        public static string ApplyTranslation(string text)
        {
            string translation;
            return Translations.TryGetValue(text, out translation) ? translation : text;
        }
    }
}

namespace Velneto.RISr2.Lib.LogWriter
{
    /// <summary>
    /// Writes to standard error what the level (setting LogLevel: Debug, Error or Off) lets through.
    /// </summary>
    public static class LogManager
    {
        public static string Level { get; set; } = HostSettings.Text("LogLevel", "Off");

        public static bool IsDebugEnabled(string loggerName)
        {
            return Level == "Debug";
        }

        public static bool IsErrorEnabled(string loggerName)
        {
            return Level == "Debug" || Level == "Error";
        }

        public static void Debug(string loggerName, string message)
        {
            if (IsDebugEnabled(loggerName))
            {
                Console.Error.WriteLine("DEBUG {0}: {1}", loggerName, message);
            }
        }

        public static void Error(string loggerName, string message, Exception exception)
        {
            if (IsErrorEnabled(loggerName))
            {
                Console.Error.WriteLine("ERROR {0}: {1} {2}", loggerName, message, exception);
            }
        }
    }
}

namespace Velneto.RISr2.r2Common.Logging
{
    public static class RISPerformanceLogManager
    {
        public static void Log(string action, DateTime start, DateTime stop)
        {
            Console.Error.WriteLine("PERFORMANCE {0}: {1} ms", action, (stop - start).TotalMilliseconds);
        }
    }
}

namespace Velneto.RISr2.UI.Main_Components.DataWindowViewers
{
    public class RISContext
    {
        public decimal OrderID { get; set; }

        public string PatientID { get; set; }
    }
}

namespace Velneto.RISr2.r2Common.Controls
{
    public static class MessageBoxCS
    {
        /// <summary>
        /// What the host does with the last flag is not known from its callers; it is ignored here.
        /// </summary>
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, bool flag)
        {
            return MessageBox.Show(text, caption, buttons, icon);
        }
    }
}
