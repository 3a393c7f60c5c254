// The host's part, for trying the plug-in: stores and loads rule sets, and runs calls on a
// registered container as a rule would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Workflow.Activities.Rules;
using Qualerex.RulesEngine;
using Qualerex.RulesEngine.Client;
using RulesEngineCommon;
using Velneto.RISr2.Datastore.WebReference;
using Velneto.RISr2.UI.Main_Components.DataWindowViewers;

namespace RulesHost
{
    internal static class Program
    {
        /// <summary>
        /// Exit codes are 0 on success, 1 when load throws RuleSetException, and 2 when no verb
        /// accepts the arguments, as with "save x" (too few) or "load a b" (too many).
        /// </summary>
        [STAThread]
        private static int Main(string[] args)
        {
            if (args.Length >= 3 && args[0] == "save")
            {
                // Saves an empty rule set whose name, args[1], is also the name it is stored
                // under. args[2] is passed as the type, and the optional fourth argument as the
                // description, which stays null without one.
                var ruleSet = new RuleSet(args[1]) { Description = args.Length > 3 ? args[3] : null };
                new RuleSetSerializer().SaveRuleSet(ruleSet, args[1], args[2]);
                Console.WriteLine("saved {0}", args[1]);
                return 0;
            }
            if (args.Length == 2 && args[0] == "load")
            {
                try
                {
                    RuleSet ruleSet = new RuleSetSerializer().LoadRuleSet(args[1]);
                    Console.WriteLine("{0}: {1}", ruleSet.Name, ruleSet.Description);
                    return 0;
                }
                catch (RuleSetException ex)
                {
                    Console.Error.WriteLine(ex.Message);
                    return 1;
                }
            }
            if (args.Length >= 3 && args[0] == "run")
            {
                // Every argument after the order file is one call string, run in order on one
                // container. So "AbortAction=true AbortAction" sets the flag and then reads it
                // back as true.
                return Run(args[1], args[2], args.Skip(3));
            }
            Console.Error.WriteLine("usage: RulesHost save <ruleSetName> <ruleSetType> [<description>] | load <ruleSetName> | run <containerName> <orderFile> <call>...");
            return 2;
        }

        private static int Run(string containerName, string orderFile, IEnumerable<string> calls)
        {
            object container = Activator.CreateInstance(_RuleSetMain.RuleSetRepositoryDefinitions[containerName]);
            var full = container as IRuleSetRepositoryDefinition<DataSetContainer>;
            var limited = container as IRuleSetRepositoryDefinition<RISContext>;
            if (full != null)
            {
                var order = new DataSetContainer();
                // The same file is read into all seven data sets. IgnoreSchema drops data that
                // fits none of the tables a set already defines, so each set keeps only its own
                // part.
                foreach (DataSet set in new DataSet[] { order.orderDetail, order.spsDetail, order.ppsDetail, order.patientDetail, order.visitDetail, order.messageDetail, order.reportDetail })
                {
                    set.ReadXml(orderFile, XmlReadMode.IgnoreSchema);
                }
                full.DataContainer = order;
                // A fresh custom dictionary and a false AbortAction are set before the first call,
                // so the AbortAction printed at the end starts from false.
                full.CustomContainer = new Dictionary<string, object>();
                full.AbortAction = false;
            }
            else
            {
                var file = new DataSet();
                file.ReadXml(orderFile);
                // Without an inline schema the inferred columns are strings, hence the direct
                // string cast for PATIENT_ID and the invariant-culture conversion of ORDER_ID.
                // Only row 0 of ORDERS and of PATIENT is used.
                limited.DataContainer = new RISContext
                {
                    OrderID = Convert.ToDecimal(file.Tables["ORDERS"].Rows[0]["ORDER_ID"], CultureInfo.InvariantCulture),
                    PatientID = (string)file.Tables["PATIENT"].Rows[0]["PATIENT_ID"]
                };
                limited.CustomContainer = new Dictionary<string, object>();
                limited.AbortAction = false;
            }
            foreach (string call in calls)
            {
                string result;
                try
                {
                    result = Format(Evaluate(container, call));
                }
                catch (Exception ex)
                {
                    // Reflection wraps what the invoked member throws in
                    // TargetInvocationException. Unwrapping every level prints the member's own
                    // exception, for example "FormatException: ...".
                    while (ex is TargetInvocationException && ex.InnerException != null)
                    {
                        ex = ex.InnerException;
                    }
                    result = ex.GetType().Name + ": " + ex.Message;
                }
                Console.WriteLine("{0} = {1}", call, result);
            }
            Console.WriteLine("AbortAction = {0}", Format(full != null ? full.AbortAction : limited.AbortAction));
            return 0;
        }

        /// <summary>
        /// A member path on the container, its last member called with arguments in parentheses,
        /// or Member=value to set a property and read it back.
        /// </summary>
        private static object Evaluate(object container, string call)
        {
            int open = call.IndexOf('(');
            int equals = call.IndexOf('=');
            // An '=' means assignment only when it comes before the first '(', so "F(a=b)" stays a
            // call and a leading '=' is neither. For example, "DataContainer.OrderID=5" splits at
            // index 21 into the path and the text 5, which is converted to the property's type.
            if (equals > 0 && (open < 0 || equals < open))
            {
                string path = call.Substring(0, equals);
                int dot = path.LastIndexOf('.');
                object target = dot < 0 ? container : Evaluate(container, path.Substring(0, dot));
                PropertyInfo property = target.GetType().GetProperty(path.Substring(dot + 1));
                property.SetValue(target, ConvertTo(call.Substring(equals + 1), property.PropertyType));
                return property.GetValue(target);
            }
            // Only the text before the first '(' splits on dots, so dots inside arguments stay
            // with them. For example, "SearchInLookupTables.Hospital(H1)" gives the members
            // SearchInLookupTables and Hospital.
            string[] members = (open < 0 ? call : call.Substring(0, open)).Split('.');
            object value = container;
            for (int i = 0; i < members.Length; i++)
            {
                if (i == members.Length - 1 && open >= 0)
                {
                    // Arguments lie between the first '(' and the last ')', so nested calls keep
                    // their parentheses. They are resolved against the container, not against the
                    // value reached so far.
                    value = Invoke(container, value, members[i], SplitArguments(call.Substring(open + 1, call.LastIndexOf(')') - open - 1)));
                }
                else
                {
                    value = Member(container, value, members[i]);
                }
            }
            return value;
        }

        private static object Member(object container, object target, string name)
        {
            // Tried in order: public property, then public field, then a method called with no
            // arguments. Invoke resolves that method to a parameterless or params overload, or
            // else reports MissingMemberException.
            PropertyInfo property = target.GetType().GetProperty(name);
            if (property != null)
            {
                return property.GetValue(target);
            }
            FieldInfo field = target.GetType().GetField(name);
            if (field != null)
            {
                return field.GetValue(target);
            }
            return Invoke(container, target, name, new string[0]);
        }

        /// <summary>
        /// Takes the overload with as many parameters as there are arguments, else one with a
        /// params array, else the one with the most parameters, whose last string parameter then
        /// gets the remaining arguments joined with commas.
        /// </summary>
        private static object Invoke(object container, object target, string name, string[] arguments)
        {
            MethodInfo[] methods = target.GetType().GetMethods().Where(m => m.Name == name).ToArray();
            // Choice order is an exact non-params parameter count, then any params overload, then
            // the longest overload with at least one parameter but fewer than there are arguments.
            // For ModalityType(string) called as "ModalityType(CT, MR)", the third applies and its
            // parameter gets "CT,MR". When none of the three exists, nothing is found.
            MethodInfo method = methods.FirstOrDefault(m => m.GetParameters().Length == arguments.Length && !IsParams(m))
                ?? methods.FirstOrDefault(IsParams)
                ?? methods.Where(m => m.GetParameters().Length > 0 && m.GetParameters().Length < arguments.Length).OrderByDescending(m => m.GetParameters().Length).FirstOrDefault();
            if (method == null)
            {
                throw new MissingMemberException(target.GetType().Name, name);
            }
            ParameterInfo[] parameters = method.GetParameters();
            var values = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                if (i == parameters.Length - 1 && IsParams(method))
                {
                    // The params slot collects every remaining argument into an object array. Each
                    // one is evaluated, or kept as text since object is the target type.
                    values[i] = arguments.Skip(i).Select(argument => Argument(container, argument, typeof(object))).ToArray();
                }
                else if (i == parameters.Length - 1 && arguments.Length > parameters.Length)
                {
                    values[i] = string.Join(",", arguments.Skip(i));
                }
                else
                {
                    values[i] = Argument(container, arguments[i], parameters[i].ParameterType);
                }
            }
            return method.Invoke(target, values);
        }

        private static bool IsParams(MethodInfo method)
        {
            ParameterInfo[] parameters = method.GetParameters();
            return parameters.Length > 0 && parameters[parameters.Length - 1].IsDefined(typeof(ParamArrayAttribute), false);
        }

        /// <summary>
        /// An argument that starts with a member of the container is evaluated; any other is a
        /// literal, double quotes around it dropped.
        /// </summary>
        private static object Argument(object container, string text, Type type)
        {
            // Only the name before the first '.' or '(' is looked up among the container type's
            // public members. So a literal equal to a member name is evaluated unless quoted,
            // because the quote then stays part of the name looked up.
            if (container.GetType().GetMember(text.Split('.', '(')[0]).Length > 0)
            {
                return Evaluate(container, text);
            }
            // Trim drops every leading and trailing quote, so a quoted CT and a bare CT give the
            // same value.
            return ConvertTo(text.Trim('"'), type);
        }

        private static object ConvertTo(string text, Type type)
        {
            if (text == "null")
            {
                return null;
            }
            // A nullable type converts as its underlying type, so "5" for a decimal? gives 5m.
            // Object targets keep the text, and Convert.ChangeType uses the invariant culture, so
            // "1.5" reads as one and a half under any system culture.
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type == typeof(object) ? text : Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Splits on the commas that stand outside double quotes and parentheses.
        /// </summary>
        private static string[] SplitArguments(string text)
        {
            var arguments = new List<string>();
            int depth = 0;
            int start = 0;
            bool quoted = false;
            // The loop runs one step past the end to add the last argument. Blank text gives no
            // arguments rather than one empty one, and "a," gives "a" and an empty string.
            for (int i = 0; text.Trim().Length > 0 && i <= text.Length; i++)
            {
                // Commas split only at depth zero outside quotes. For example, "x,y" in quotes,
                // then F(1,2), then z gives three arguments, the first keeping its quotes.
                if (i == text.Length || (text[i] == ',' && depth == 0 && !quoted))
                {
                    arguments.Add(text.Substring(start, i - start).Trim());
                    start = i + 1;
                }
                else if (text[i] == '"')
                {
                    quoted = !quoted;
                }
                else if (!quoted && text[i] == '(')
                {
                    depth++;
                }
                else if (!quoted && text[i] == ')')
                {
                    depth--;
                }
            }
            return arguments.ToArray();
        }

        private static string Format(object value)
        {
            if (value == null)
            {
                return "null";
            }
            if (value is bool)
            {
                return (bool)value ? "true" : "false";
            }
            var table = value as DataTable;
            if (table != null)
            {
                // Rows are separated by "; ", and each row is formatted as Column=value pairs.
                return string.Join("; ", table.Rows.Cast<DataRow>().Select(Format));
            }
            var row = value as DataRow;
            if (row != null)
            {
                // Concatenation uses each value's own ToString under the current culture, and
                // DBNull prints as nothing, as in "NAME=".
                return string.Join(", ", row.Table.Columns.Cast<DataColumn>().Select(column => column.ColumnName + "=" + row[column]));
            }
            var list = value as IEnumerable;
            // Strings are excluded because they enumerate as characters; a list of CT and MR
            // prints as "CT,MR".
            if (list != null && !(value is string))
            {
                return string.Join(",", list.Cast<object>());
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
