// Stand-in for the WF3 markup serializer (System.Workflow.ComponentModel.Serialization): writes a
// RuleSet as one markup element and reads it back.
using System.Workflow.Activities.Rules;
using System.Xml;

namespace System.Workflow.ComponentModel.Serialization
{
    public class WorkflowMarkupSerializer
    {
        private const string Namespace = "http://schemas.microsoft.com/winfx/2006/xaml/workflow";

        public void Serialize(XmlWriter writer, object obj)
        {
            // Only a RuleSet is accepted, and only Name and Description are written; the WF3
            // serializer writes any object's properties, including a rule set's rules.
            var ruleSet = (RuleSet)obj;
            writer.WriteStartElement("RuleSet", Namespace);
            writer.WriteAttributeString("Name", ruleSet.Name);
            if (ruleSet.Description != null)
            {
                writer.WriteAttributeString("Description", ruleSet.Description);
            }
            writer.WriteEndElement();
        }

        public object Deserialize(XmlReader reader)
        {
            reader.MoveToContent();
            return new RuleSet(reader.GetAttribute("Name")) { Description = reader.GetAttribute("Description") };
        }
    }
}
