using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;

namespace IepdBrowser
{
	/// <summary>
	/// An element of a type's content: its name, occurrences and schema type, and the members of the
	/// substitution group it heads.
	/// </summary>
	public class ElementInfo
	{
		public string MinOccurs { get; protected set; }
		public string MaxOccurs { get; protected set; }
		public string Name { get; protected set; }
		public XmlSchemaType SchemaType { get; protected set; }
		public XmlQualifiedName RefName { get; protected set; }
		public List<ElementInfo> SubstGroupElements { get; protected set; }

		/// <summary>
		/// The base type of the element's simple content, as Iepd.GetElements hands it back.
		/// </summary>
		public XmlQualifiedName SimpleContentType { get; set; }

		/// <summary>
		/// xse is not read; the member's own values come in through the other arguments.
		/// </summary>
		public ElementInfo(XmlSchemaElement xse, string minOccurs, string maxOccurs, string name, XmlSchemaType schemaType, XmlQualifiedName refName)
		{
			MinOccurs = minOccurs;
			MaxOccurs = maxOccurs;
			Name = name;
			SchemaType = schemaType;
			RefName = refName;
			SubstGroupElements = new List<ElementInfo>();
		}

		/// <summary>
		/// Adds a member of this element's substitution group, which stands in this element's place.
		/// </summary>
		public void DrillIntoSubstGroup(Iepd iepd, XmlSchemaElement sge)
		{
			var xqn = sge.QualifiedName;
			// The member takes its head's MinOccurs and MaxOccurs, since it stands where the head
			// stands, but keeps its own name, type and qualified name.
			SubstGroupElements.Add(new ElementInfo(sge, MinOccurs, MaxOccurs, xqn.Name, sge.ElementSchemaType, xqn));
		}

		public bool HasChildElements(Iepd iepd)
		{
			// Asked by RefName, so a substitution member is looked up under its own qualified
			// name, not its head's.
			return iepd.HasChildElements(new QName(RefName));
		}
	}
}
