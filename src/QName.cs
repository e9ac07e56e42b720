using System;
using System.Xml;

namespace IepdBrowser
{
	/// <summary>
	/// The name and namespace of a schema type or element.  Two QNames with the same name and namespace
	/// are equal, so a fresh instance finds the entries of TypeHierarchy and ParentList.
	/// </summary>
	public class QName
	{
		public string name;
		public string ns;

		public QName(XmlQualifiedName xqn)
		{
			name = xqn.Name;
			ns = xqn.Namespace;
		}

		public override bool Equals(object obj)
		{
			QName qname = obj as QName;
			return qname != null && qname.name == name && qname.ns == ns;
		}

		public override int GetHashCode()
		{
			// Equal QNames give equal hashes, as the dictionaries need; swapped name and namespace
			// collide, which only slows a lookup.
			return name.GetHashCode() ^ ns.GetHashCode();
		}
	}
}
