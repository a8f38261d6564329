/*
 * Tests for frmResults that only look at its public surface: each test builds a form from a result
 * object, shows it, and checks either the single TreeView through its node texts or the control
 * placed in the window. Sample packs several property kinds and a list of items containing null
 * into one result, so a single tree covers each way a value can be shown. Tests that close the
 * form check that FormClosed is raised with the form as sender, and that the form is disposed
 * afterwards.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace PluginTester
{
    public class Inner
    {
        public int Depth { get { return 2; } }
    }

    public class Sample : IEnumerable
    {
        public string Name { get { return "x"; } }
        public string Missing { get { return null; } }
        public Inner Child { get { return new Inner(); } }
        /// <summary>
        /// The test expects this throwing getter to be skipped, not to stop the form from building.
        /// </summary>
        public int Broken { get { throw new InvalidOperationException("broken getter"); } }
        public int this[int i] { get { return i; } }

        public IEnumerator GetEnumerator()
        {
          // The middle null item is what makes node [1] read "Null".
          return new object[] { new Inner(), null, new Inner() }.GetEnumerator();
        }
    }

    // One class, so the tests share the Windows Forms thread one after another.
    public class FrmResultsTests
    {
        static TreeView Tree(frmResults form)
        {
          // Single throws if there is no TreeView or more than one, so the test fails in either
          // case.
          return form.Controls.OfType<TreeView>().Single();
        }

        static string[] Texts(TreeNodeCollection nodes)
        {
          return nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
        }

        /// <summary>
        /// Yields one item, so the list's last node is "[0]".
        /// </summary>
        static IEnumerable Lazy()
        {
          yield return new Inner();
        }

        [Fact]
        public void ObjectResultIsShownAsPropertyTreeWithItems()
        {
          StringWriter console = new StringWriter();
          Console.SetOut(console);
          using (frmResults form = new frmResults(new Sample()))
          {
            form.Show();
            TreeView tree = Tree(form);
            Assert.True(tree.Visible);
            TreeNode root = tree.Nodes[0];
            Assert.Equal("Sample", root.Text);
            Assert.True(root.IsExpanded);
            // Properties come first in declaration order, then the items numbered from [0], each
            // as a name or index, two spaces, then the value.
            Assert.Equal(new[] { "Name:  x", "Missing:  Null", "Child:  PluginTester.Inner",
                                 "[0]  PluginTester.Inner", "[1]  Null", "[2]  PluginTester.Inner" },
                         Texts(root.Nodes));
            // Items get their own properties at once; the getter that throws and the indexer are left out.
            Assert.Equal(new[] { "Depth:  2" }, Texts(root.Nodes[5].Nodes));
            // A null item gets no children.
            Assert.Empty(root.Nodes[4].Nodes);
            // Only checks that something was written, not what.
            Assert.NotEmpty(console.ToString());
          }
          // A lazily generated sequence, whose enumerator cannot Reset, still lists its items.
          using (frmResults lazy = new frmResults(Lazy()))
            Assert.Equal("[0]  PluginTester.Inner", Texts(Tree(lazy).Nodes[0].Nodes).Last());
        }

        [Fact]
        public void ExpandingClassValueLoadsItsChildrenOnce()
        {
          using (frmResults form = new frmResults(new Sample()))
          {
            form.Show();
            TreeNode child = Tree(form).Nodes[0].Nodes[2];
            // Before it is expanded, a class-valued node holds a single placeholder child; the
            // second Expand must not add Depth again.
            Assert.Equal(new[] { "PlaceHolder" }, Texts(child.Nodes));
            child.Expand();
            child.Collapse();
            child.Expand();
            Assert.Equal(new[] { "Depth:  2" }, Texts(child.Nodes));
          }
        }

        [Fact]
        public void ControlResultFillsTheWindowAndTreeStaysHidden()
        {
          Label label = new Label();
          using (frmResults form = new frmResults(label))
          {
            form.Show();
            Assert.Same(label, form.Controls["result"]);
            Assert.Equal(DockStyle.Fill, label.Dock);
            // With Dock set to Fill, the label's size matches the form's client area once the form
            // is shown.
            Assert.Equal(form.ClientSize, label.Size);
            Assert.True(label.Visible);
            Assert.False(Tree(form).Visible);
          }
        }

        [Fact]
        public void ClosingRaisesFormClosed()
        {
          frmResults form = new frmResults(new Sample());
          object closedBy = null;
          form.FormClosed += delegate(object sender) { closedBy = sender; };
          form.Show();
          form.Close();
          Assert.Same(form, closedBy);
          Assert.True(form.IsDisposed);
        }

        [Fact]
        public void WindowClosesWithNoSubscriberAndWithThrowingHandler()
        {
          frmResults quiet = new frmResults(new Sample());
          quiet.Show();
          quiet.Close();
          Assert.True(quiet.IsDisposed);

          frmResults failing = new frmResults(new Sample());
          // The test passes only if Close still returns normally and disposes the form after this
          // handler throws.
          failing.FormClosed += delegate(object sender) { throw new InvalidOperationException("handler"); };
          failing.Show();
          failing.Close();
          Assert.True(failing.IsDisposed);
        }
    }
}
