/*
 * Loads an XML schema, compiles it together with the schemas it imports, and answers browsing
 * questions about its types and elements. The constructor builds a depth-first list of the root
 * and all reachable schemas, and a map from substitution-group heads to their member elements.
 * Type and element lookups then search those collections. GetElements and HasChildElements resolve
 * a name first as a type, then as an element's declared type, and look only inside complex content
 * that extends a base with a sequence. BuildTypeHierarchyFromElements must be called before
 * TypeHierarchy or ParentList hold anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Diagnostics;

using Clifton.Tools.Strings;

namespace IepdBrowser
{
	public class Iepd
	{
		protected XmlSchema xsd;
		protected XmlSchemaSet xsdSet;
		/// <summary>
		/// Maps a base type name to the types that extend it through complex content; parentList
		/// holds the reverse link from each derived type to its base.
		/// </summary>
		protected Dictionary<QName, List<XmlSchemaType>> typeChildren;
		protected Dictionary<QName, QName> parentList;
		/// <summary>
		/// Maps a substitution-group head element name to its member elements, in the order they
		/// appear across schemaImports.
		/// </summary>
		protected Dictionary<XmlQualifiedName, List<XmlSchemaElement>> substGroupMap;
		/// <summary>
		/// Holds the root schema first, then each schema reached through Includes, each only once.
		/// </summary>
		protected List<XmlSchema> schemaImports;

		public Dictionary<QName, List<XmlSchemaType>> TypeHierarchy { get { return typeChildren; } }
		public Dictionary<QName, QName> ParentList { get { return parentList; } }

		public Iepd(string filename)
		{
			XmlTextReader xtr = new XmlTextReader(filename);
			// Because a handler is supplied, read problems go to ValidationHandler instead of
			// being thrown.
			xsd = XmlSchema.Read(xtr, new ValidationEventHandler(ValidationHandler));
			xsdSet = new XmlSchemaSet();
			xsdSet.Add(xsd);
			// Adding and compiling the set loads the imported schemas and fills post-compilation
			// values such as ElementSchemaType and BaseXmlSchemaType, which the later steps and
			// the lookup methods read.
			xsdSet.Compile();
			typeChildren = new Dictionary<QName, List<XmlSchemaType>>();
			parentList = new Dictionary<QName, QName>();
			substGroupMap = new Dictionary<XmlQualifiedName, List<XmlSchemaElement>>();
			schemaImports = new List<XmlSchema>();
			// Must run before the substitution-group map is built, because that map walks
			// schemaImports.
			BuildSchemaList(xsd);
			BuildSubstitutionGroupDictionary();
		}

		public void BuildTypeHierarchyFromElements()
		{
			// Only types declared at the root schema's top level start the walk; FindParent then
			// climbs into imported base types.
			foreach (System.Collections.DictionaryEntry de in xsd.SchemaTypes)
			{
				FindParent(de.Value as XmlSchemaType);
			}
		}

		public List<ElementInfo> GetElements(QName qname)
		{
			XmlQualifiedName simpleContentType;
			return GetElements(qname, out simpleContentType);
		}

		/// <summary>
		/// Determines whether a node has any direct child elements.
		/// Direct child: <Incident><LocationActivityCode/></Incident>
		/// </summary>
		public bool HasChildElements(QName qname)
		{
			bool ret = false;
			// A name that isn't a type is tried as a global element and replaced by its declared
			// type; if both lookups fail, xst stays null and the result is false.
			var xst = GetSchemaType(qname);

			if (xst == null)
			{
				var xse = GetSchemaElement(qname);
				if (xse != null)
				{
					xst = GetSchemaType(new QName(xse.SchemaTypeName));
				}
			}

			// Only complex content that extends a base with a sequence is inspected, so choice,
			// all, restrictions and simple content give false, and elements inherited from the
			// base are not counted.
			if (xst is XmlSchemaComplexType)
			{
				var xsct = (XmlSchemaComplexType)xst;
				if (xsct.ContentModel is XmlSchemaComplexContent)
				{
					var xscc = (XmlSchemaComplexContent)xsct.ContentModel;
					if (xscc.Content is XmlSchemaComplexContentExtension)
					{
						var xsccContent = (XmlSchemaComplexContentExtension)xscc.Content;
						if (xsccContent.Particle is XmlSchemaSequence)
						{
							XmlSchemaSequence xss = (XmlSchemaSequence)xsccContent.Particle;
							foreach (var xso in xss.Items)
							{
								if (xso is XmlSchemaElement)
								{
									ret = true;
									break;
								}
							}
						}
					}
				}
			}

			return ret;
		}

		public List<ElementInfo> GetElements(QName qname, out XmlQualifiedName simpleContentType)
		{
			// Stays null unless the type has simple content extending a base; in that case the
			// list comes back empty and this holds the base type name.
			simpleContentType = null;
			List<ElementInfo> l = new List<ElementInfo>();
			var xst = GetSchemaType(qname);

			if (xst == null)
			{
				var xse = GetSchemaElement(qname);
				if (xse != null)
				{
					xst = GetSchemaType(new QName(xse.SchemaTypeName));
				}
			}

			if (xst is XmlSchemaComplexType)
			{
				var xsct = (XmlSchemaComplexType)xst;
				if (xsct.ContentModel is XmlSchemaComplexContent)
				{
					var xscc = (XmlSchemaComplexContent)xsct.ContentModel;
					if (xscc.Content is XmlSchemaComplexContentExtension)
					{
						var xsccContent = (XmlSchemaComplexContentExtension)xscc.Content;
						if (xsccContent.Particle is XmlSchemaSequence)
						{
							XmlSchemaSequence xss = (XmlSchemaSequence)xsccContent.Particle;
							foreach (var xso in xss.Items)
							{
								if (xso is XmlSchemaElement)
								{
									var xse = (XmlSchemaElement)xso;
									// The sequence entries are element references, so the
									// referenced global declaration supplies the schema type
									// recorded for each element.
									var subst = GetSchemaElement(xse.RefName);
									var el = new ElementInfo(xse, xse.MinOccurs.ToString(), xse.MaxOccurs.ToString(), xse.RefName.Name, subst.ElementSchemaType, xse.RefName);
									l.Add(el);
									// Check if we have substitution groups for this element...
									if (xse.ElementSchemaType is XmlSchemaComplexType)
									{
										if (substGroupMap.ContainsKey(xse.QualifiedName))
										{
											foreach (var sge in substGroupMap[xse.QualifiedName])
											{
												el.DrillIntoSubstGroup(this, sge);
											}
										}
									}
								}
							}
						}
					}
				}
				else if (xsct.ContentModel is XmlSchemaSimpleContent)
				{
					var xssc = (XmlSchemaSimpleContent)xsct.ContentModel;
					if (xssc.Content is XmlSchemaSimpleContentExtension)
					{
						var xsccContent = (XmlSchemaSimpleContentExtension)xssc.Content;
						simpleContentType = xsccContent.BaseTypeName;
					}
				}
			}

			return l;
		}

		public bool HasChildElements(ElementInfo elInfo)
		{
			return elInfo.HasChildElements(this);
		}

		/// <summary>
		/// Records xst under its base and then climbs to that base, so one call fills the whole
		/// chain. For C extends B extends A, it stores C under B and B under A, and sets parentList
		/// C to B and B to A. The Contains check stops the climb at a type already recorded. A base
		/// found in no schema comes back null and ends the recursion, since null is not a complex
		/// type.
		/// </summary>
		protected void FindParent(XmlSchemaType xst)
		{
			if (xst is XmlSchemaComplexType)
			{
				var xsc = (XmlSchemaComplexType)xst;
				if (xsc.ContentModel is XmlSchemaComplexContent)
				{
					var xscc = (XmlSchemaComplexContent)xsc.ContentModel;
					if (xscc.Content is XmlSchemaComplexContentExtension)
					{
						var xscce = (XmlSchemaComplexContentExtension)xscc.Content;
						var parentName = xscce.BaseTypeName;
						var parent = new QName(parentName);
						if (!typeChildren.ContainsKey(parent))
						{
							typeChildren[parent] = new List<XmlSchemaType>();
						}
						if (!typeChildren[parent].Contains(xst))
						{
							typeChildren[parent].Add(xst);
							var child = new QName(xst.QualifiedName);
							parentList[child] = parent;
							XmlSchemaType baseParent = FindType(parentName);
							FindParent(baseParent);
						}
					}
				}
			}
		}

		protected XmlSchemaType FindType(XmlQualifiedName baseType)
		{
			XmlSchemaType ret = null;

			// Schemas are searched in schemaImports order, so the root schema's definition wins
			// over an imported one with the same name; the result is null when no schema has it.
			foreach (XmlSchema xs in schemaImports)
			{
				ret = xs.SchemaTypes[baseType] as XmlSchemaType;

				if (ret != null)
				{
					break;
				}
			}
			
			return ret;
		}

		public void GetElements()
		{
			var xsot = xsd.Elements;
			foreach (System.Collections.DictionaryEntry de in xsot)
			{
				string qn = de.Key.ToString();
				var xqn = GetXmlQualifiedName(qn);
				var xse = (XmlSchemaElement)xsd.Elements[xqn];
				var xst = (XmlSchemaType)xsd.SchemaTypes[GetXmlQualifiedName(xse.SchemaTypeName.Name, xse.SchemaTypeName.Namespace)];

				if (xst is XmlSchemaComplexType)
				{
					var xsct = (XmlSchemaComplexType)xst;
					if (xsct.ContentModel is XmlSchemaComplexContent)
					{
						var xscc = (XmlSchemaComplexContent)xsct.ContentModel;
						if (xscc.Content is XmlSchemaComplexContentExtension)
						{
							var baseType = ((XmlSchemaComplexContentExtension)xscc.Content).BaseTypeName;
						}
					}
				}
			}
		}

		public XmlSchemaType GetSchemaType(QName qname)
		{
			return GetSchemaType(GetXmlQualifiedName(qname));
		}

		public XmlSchemaType GetSchemaType(XmlQualifiedName xqn)
		{
			XmlSchemaType ret = null;
			
			// Uses the same search as FindType: first match in schemaImports order, root first, or
			// null.
			foreach (XmlSchema xs in schemaImports)
			{
				ret = xs.SchemaTypes[xqn] as XmlSchemaType;

				if (ret != null)
				{
					break;
				}
			}

			return ret;
		}

		/// <summary>
		/// i.e. <Incident/>, will return <incident,http://release.niem.gov/niem/domains/jxdm/4.1> element schema definition.
		/// </summary>
		public XmlSchemaElement GetSchemaElement(QName qname)
		{
			return GetSchemaElement(GetXmlQualifiedName(qname));
		}

		/// <summary>
		/// Searches the root schema and then only the schemas listed directly in its Includes, not
		/// the deeper ones held in schemaImports; returns null if none matches.
		/// </summary>
		public XmlSchemaElement GetSchemaElement(XmlQualifiedName xqn)
		{
			XmlSchemaElement ret = xsd.Elements[xqn] as XmlSchemaElement;

			if (ret == null)
			{
				foreach (XmlSchemaImport xsi in xsd.Includes)
				{
					ret = xsi.Schema.Elements[xqn] as XmlSchemaElement;

					if (ret != null)
					{
						break;
					}
				}
			}

			return ret;			
		}

		public void GetTypes()
		{
			List<XmlQualifiedName> l = new List<XmlQualifiedName>();

			XmlSchemaObjectTable xsot = xsd.SchemaTypes;
		}

		/// <summary>
		/// Returns enumeration values with their documentation, or an empty list for null input or
		/// a type without enumerations. Simple-content elements use the recorded base type; others
		/// use the base of the element's own schema type.
		/// </summary>
		public List<EnumFacet> GetLookupData(ElementInfo elInfo)
		{
			List<EnumFacet> enums = new List<EnumFacet>();

			if (elInfo != null)
			{
				if (elInfo.SimpleContentType != null)
				{
					var xst = GetSchemaType(elInfo.SimpleContentType);
					
					if (xst is XmlSchemaSimpleType)
					{
						var xsst = xst as XmlSchemaSimpleType;
						GetLookupData(enums, xsst);
					}
				}
				else
				{
					var xst = elInfo.SchemaType;
					if (xst.BaseXmlSchemaType is XmlSchemaSimpleType)
					{
						XmlSchemaSimpleType xsst = xst.BaseXmlSchemaType as XmlSchemaSimpleType;
						GetLookupData(enums, xsst);
					}
				}
			}

			return enums;
		}

		/// <summary>
		/// Only restrictions are read, and within them only enumeration facets; other facets such
		/// as patterns or lengths are skipped.
		/// </summary>
		protected void GetLookupData(List<EnumFacet> enums, XmlSchemaSimpleType xsst)
		{
			if (xsst.Content is XmlSchemaSimpleTypeRestriction)
			{
				var xstr = xsst.Content as XmlSchemaSimpleTypeRestriction;
				if (xstr.Facets != null)
				{
					foreach (var facet in xstr.Facets)
					{
						if (facet is XmlSchemaEnumerationFacet)
						{
							XmlSchemaEnumerationFacet xsef = facet as XmlSchemaEnumerationFacet;
							var docs = GetDocumentation(xsef.Annotation);
							var val = xsef.Value;
							enums.Add(new EnumFacet(val, docs));
						}
					}
				}
			}
		}

		/// <summary>
		/// Works depth-first: each schema is added before its includes are visited. The Contains
		/// check keeps a schema imported from several places, or reached through a cycle, from
		/// being added twice.
		/// </summary>
		protected void BuildSchemaList(XmlSchema xsd)
		{
			schemaImports.Add(xsd);

			foreach (XmlSchemaImport xsi in xsd.Includes)
			{
				if (!schemaImports.Contains(xsi.Schema))
				{
					BuildSchemaList(xsi.Schema);
				}
			}
		}

		protected void BuildSubstitutionGroupDictionary()
		{
			foreach (XmlSchema xs in schemaImports)
			{
				foreach (var xso in xs.Items)
				{
					if (xso is XmlSchemaElement)
					{
						var xse = xso as XmlSchemaElement;
						if (xse.SubstitutionGroup != null)
						{
							if (!substGroupMap.ContainsKey(xse.SubstitutionGroup))
							{
								substGroupMap[xse.SubstitutionGroup] = new List<XmlSchemaElement>();
							}
							substGroupMap[xse.SubstitutionGroup].Add(xse);
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns the first member registered for the head name, or null when the head has no
		/// members.
		/// </summary>
		protected XmlSchemaElement FindFirstSubstitutionGroupElement(XmlQualifiedName elxqn)
		{
			List<XmlSchemaElement> l = null;
			XmlSchemaElement ret = null;

			substGroupMap.TryGetValue(elxqn, out l);

			if (l != null)
			{
				ret = l[0];
			}

			return ret;
		}

		/// <summary>
		/// Concatenates the text of every documentation node, each followed by CRLF; returns an
		/// empty string when there is no annotation.
		/// </summary>
		protected string GetDocumentation(XmlSchemaAnnotation xsa)
		{
			StringBuilder sb = new StringBuilder();

			if (xsa != null)
			{
				foreach (var a in xsa.Items)
				{
					if (a is XmlSchemaDocumentation)
					{
						var d = a as XmlSchemaDocumentation;
						foreach (var q in d.Markup)
						{
							sb.Append(q.InnerText);
							sb.Append("\r\n");
						}
					}
				}
			}

			return sb.ToString();
		}
			

		/// <summary>
		/// Only writes each message to debug output, so schema errors and warnings never stop
		/// loading.
		/// </summary>
		protected void ValidationHandler(object sender, ValidationEventArgs args)
		{
			Debug.WriteLine(args.Message);
		}

		/// <summary>
		/// Splits at the rightmost colon so that a namespace containing colons stays whole; for
		/// "ns:Incident" the name is "Incident" and the namespace is "ns".
		/// </summary>
		protected XmlQualifiedName GetXmlQualifiedName(string qname)
		{
			string right = qname.RightOfRightmostOf(':');
			string left = qname.LeftOfRightmostOf(':');
			return new XmlQualifiedName(right, left);
		}

		protected XmlQualifiedName GetXmlQualifiedName(string name, string ns)
		{
			return new XmlQualifiedName(name, ns);
		}

		protected XmlQualifiedName GetXmlQualifiedName(QName qname)
		{
			return new XmlQualifiedName(qname.name, qname.ns);
		}
	}
}
