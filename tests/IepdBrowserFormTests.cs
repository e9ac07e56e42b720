/*
 * xUnit tests that drive the form directly. Each test opens data/exchange.xsd from the test output
 * folder and sets SelectedNode or calls Expand. That raises the form's AfterSelect and
 * BeforeExpand handlers the same way a user's click would.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using IepdBrowser;
using Xunit;

public class IepdBrowserFormTests
{
	static T Find<T>(Form form, string name) where T : Control
	{
		// Find searches nested controls too; Single throws if the name matches no control or more
		// than one.
		return (T)form.Controls.Find(name, true).Single();
	}

	/// <summary>The main window, shown, with the example exchange schema opened and its IncidentType selected.</summary>
	static IepdBrowserForm OpenIncidentType()
	{
		var form = new IepdBrowserForm();
		// The form is shown before the schema is opened, so the tree and list controls exist when
		// selection and expansion raise their events.
		form.Show();
		form.Open(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "exchange.xsd"));
		var types = Find<TreeView>(form, "tvTypes");
		// The path is ObjectType, then ActivityType, then IncidentType. Selecting it fills
		// tvElements for the other tests.
		types.SelectedNode = types.Nodes[0].Nodes[0].Nodes[0];
		return form;
	}

	[Fact]
	public void StartShowsTheMainWindowWithFileOpen()
	{
		using (var form = new IepdBrowserForm())
		{
			form.Show();
			var file = (ToolStripMenuItem)form.MainMenuStrip.Items[0];
			Assert.True(form.Visible);
			Assert.Equal("&Open...", file.DropDownItems[0].Text);
		}
	}

	[Fact]
	public void OpenShowsTheTypeHierarchyAcrossImportedSchemas()
	{
		using (var form = OpenIncidentType())
		{
			var root = Assert.Single(Find<TreeView>(form, "tvTypes").Nodes.Cast<TreeNode>());
			Assert.Equal("ObjectType", root.Text);
			Assert.Equal("ActivityType", Assert.Single(root.Nodes.Cast<TreeNode>()).Text);
			Assert.Equal("IncidentType", Assert.Single(root.Nodes[0].Nodes.Cast<TreeNode>()).Text);
		}
	}

	[Fact]
	public void SelectingATypeListsItsElementsWithOccurrencesAndSubstitutionMembers()
	{
		using (var form = OpenIncidentType())
		{
			var place = Assert.Single(Find<TreeView>(form, "tvElements").Nodes.Cast<TreeNode>());
			Assert.Equal("Place (0..unbounded)", place.Text);
			Assert.Equal("substitution: Address (0..unbounded)", place.Nodes[0].Text);
		}
	}

	[Fact]
	public void ExpandingAnElementLoadsItsChildElements()
	{
		using (var form = OpenIncidentType())
		{
			var place = Find<TreeView>(form, "tvElements").Nodes[0];
			place.Expand();
			// Expanding Place replaces its placeholder with LocationName and LocationCategoryCode.
			// The substitution node stays first because it was added first.
			Assert.Equal(new[] { "substitution: Address (0..unbounded)", "LocationName (1..1)", "LocationCategoryCode (0..1)" },
				place.Nodes.Cast<TreeNode>().Select(n => n.Text));
			// LocationName got no placeholder, so it has no child nodes.
			Assert.Empty(place.Nodes[1].Nodes);
			place.Nodes[0].Expand();
			Assert.Equal("AddressCityName (1..1)", Assert.Single(place.Nodes[0].Nodes.Cast<TreeNode>()).Text);
		}
	}

	[Fact]
	public void SelectingACodeElementListsItsLookupValuesWithDocumentation()
	{
		using (var form = OpenIncidentType())
		{
			var elements = Find<TreeView>(form, "tvElements");
			var lookup = Find<ListView>(form, "lvLookup");
			elements.Nodes[0].Expand();
			// Nodes[2] is LocationCategoryCode, whose enumeration fills the list.
			elements.SelectedNode = elements.Nodes[0].Nodes[2];
			Assert.Equal(new[] { "urban", "rural" }, lookup.Items.Cast<ListViewItem>().Select(i => i.Text));
			// Trim ignores whitespace around the documentation text.
			Assert.Equal("A city or town", lookup.Items[0].SubItems[1].Text.Trim());
			elements.SelectedNode = elements.Nodes[0].Nodes[1];
			// Selecting LocationName clears the list first, and that element adds no values.
			Assert.Empty(lookup.Items);
		}
	}
}
