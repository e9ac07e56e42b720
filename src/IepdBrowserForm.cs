/*
 * A Windows Forms browser over one schema file. Open builds the Iepd held in the iepd field and
 * fills tvTypes with its type hierarchy. Selecting a type lists that type's elements in
 * tvElements, and selecting an element lists its lookup values in lvLookup. An element's child
 * elements are loaded only when its node is expanded, through a placeholder node. The handlers
 * read iepd, so they work only once Open has run, which is also what puts nodes into tvTypes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;

namespace IepdBrowser
{
	public partial class IepdBrowserForm : Form
	{
		protected Iepd iepd;

		public IepdBrowserForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Loads the schema with the schemas it imports and shows its type hierarchy.
		/// </summary>
		public void Open(string filename)
		{
			iepd = new Iepd(filename);
			iepd.BuildTypeHierarchyFromElements();
			tvTypes.Nodes.Clear();
			tvElements.Nodes.Clear();
			lvLookup.Items.Clear();

			foreach (QName qname in iepd.TypeHierarchy.Keys)
			{
				// A type with no entry in ParentList is a root; AddType then walks down from it
				// through TypeHierarchy.
				if (!iepd.ParentList.ContainsKey(qname))
				{
					AddType(tvTypes.Nodes, qname);
				}
			}

			tvTypes.ExpandAll();
		}

		protected void AddType(TreeNodeCollection nodes, QName qname)
		{
			TreeNode node = nodes.Add(qname.name);
			node.Tag = qname;
			List<XmlSchemaType> children;

			if (iepd.TypeHierarchy.TryGetValue(qname, out children))
			{
				foreach (XmlSchemaType xst in children)
				{
					AddType(node.Nodes, new QName(xst.QualifiedName));
				}
			}
		}

		/// <summary>
		/// Adds the elements with their substitution-group members.  The child elements of an element
		/// are loaded when it is expanded, as schemas nest and recurse.
		/// </summary>
		protected void AddElements(TreeNodeCollection nodes, List<ElementInfo> elements, string prefix)
		{
			foreach (ElementInfo el in elements)
			{
				// A MaxOccurs equal to the text of decimal.MaxValue is shown as "unbounded", as in
				// "Place (0..unbounded)".
				string max = el.MaxOccurs == decimal.MaxValue.ToString() ? "unbounded" : el.MaxOccurs;
				TreeNode node = nodes.Add(prefix + el.Name + " (" + el.MinOccurs + ".." + max + ")");
				node.Tag = el;
				// Substitution members are added before the placeholder, so the placeholder, when
				// present, is always the last child.
				AddElements(node.Nodes, el.SubstGroupElements, "substitution: ");

				if (iepd.HasChildElements(el))
				{
					// The placeholder has a null Tag. That is how OnElementExpanding tells it
					// apart from real element nodes.
					node.Nodes.Add("...");
				}
			}
		}

		protected void OnOpen(object sender, EventArgs e)
		{
			OpenFileDialog ofd = new OpenFileDialog();
			ofd.Filter = "XML Schema (*.xsd)|*.xsd";

			if (ofd.ShowDialog() == DialogResult.OK)
			{
				Open(ofd.FileName);
			}
		}

		protected void OnTypeSelected(object sender, TreeViewEventArgs e)
		{
			tvElements.Nodes.Clear();
			lvLookup.Items.Clear();
			AddElements(tvElements.Nodes, iepd.GetElements((QName)e.Node.Tag), "");
		}

		protected void OnElementExpanding(object sender, TreeViewCancelEventArgs e)
		{
			TreeNode last = e.Node.LastNode;

			// Only a node whose last child is the placeholder gets loaded. After the first
			// expansion that child has a Tag, so expanding the node again does not load its
			// children twice.
			if (last.Tag == null)
			{
				last.Remove();
				AddElements(e.Node.Nodes, iepd.GetElements(new QName(((ElementInfo)e.Node.Tag).RefName)), "");
			}
		}

		protected void OnElementSelected(object sender, TreeViewEventArgs e)
		{
			lvLookup.Items.Clear();
			ElementInfo el = e.Node.Tag as ElementInfo;

			if (el != null)
			{
				XmlQualifiedName simpleContentType;
				// This GetElements overload is called only for its out value; the returned element
				// list is not used here.
				iepd.GetElements(new QName(el.RefName), out simpleContentType);
				el.SimpleContentType = simpleContentType;

				foreach (EnumFacet ef in iepd.GetLookupData(el))
				{
					lvLookup.Items.Add(new ListViewItem(new string[] { ef.Value, ef.Documentation }));
				}
			}
		}
	}
}
