/*
 * Shows any result object in a small tool window. A result that is a Control is docked to fill the
 * form. Any other object goes into the tree view: the root is its type name, and AddToTree adds
 * one child per public property it can read plus one child per item when the object is enumerable.
 * A property value that is a class gets a "PlaceHolder" child, and its contents load only when
 * BeforeExpand reads the value kept in that node's Tag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Reflection;
using System.Collections;

namespace PluginTester
{
    public class frmResults : System.Windows.Forms.Form
    {

        #region " Windows Form Designer generated code "
        public delegate void FormClosedHandler(object sender);
        public event FormClosedHandler FormClosed;
        private System.Windows.Forms.TreeView treeView;

        private System.ComponentModel.Container components;

        public frmResults(object Result)
        {
          InitializeComponent();
          Type type = Result.GetType();

          // The tree view is still added but stays hidden, so the control is the only thing shown.
          if(typeof(System.Windows.Forms.Control).IsAssignableFrom(type))
          {
            this.Controls.Add(((Control)Result));
            ((Control)Result).Location = new System.Drawing.Point(0, 0);
            ((Control)Result).Name = "result";
            ((Control)Result).Size = new System.Drawing.Size(416, 512);
            ((Control)Result).TabIndex = 0;
            ((Control)Result).Dock = System.Windows.Forms.DockStyle.Fill;
            ((Control)Result).Visible = true;
          }
            else{
              treeView.Visible = true;

              TreeNode node = new TreeNode(type.Name);
              treeView.Nodes.Add(node);

              AddToTree(Result, node);
              // The root has no placeholder, so this expansion only reveals the children already
              // added.
              treeView.Nodes[0].Expand();
            }
        }

        public void AddToTree(object ResultProperty, TreeNode Node)
        { 
          Type t = ResultProperty.GetType();
          PropertyInfo[] pi = t.GetProperties();
          IEnumerator en = pi.GetEnumerator();
          en.Reset();
          while (en.MoveNext())
          {
            PropertyInfo p = en.Current as PropertyInfo;
            object pValue = null;
            Type pType = null;

            
            try
            {
              TreeNode pNode;

              // Each GetValue call runs the getter again. A null value leaves pType null, so the
              // node gets no placeholder.
              if (p.GetValue(ResultProperty, null) == null)
              {
                pNode = new TreeNode(p.Name + ":  Null");    
                pNode.Tag = p.GetValue(ResultProperty, null);
              }
              else
              {
                pValue = p.GetValue(ResultProperty, null);
                pType = pValue.GetType();
                
                pNode = new TreeNode(p.Name + ":  " + p.GetValue(ResultProperty, null).ToString());
                pNode.Tag =  p.GetValue(ResultProperty, null);

              }

              // Strings count as classes here. They also get a placeholder and expand into Length
              // and one node per character.
              if(pType != null && pType.IsClass)
                pNode.Nodes.Add("PlaceHolder");
              
              Node.Nodes.Add(pNode);

            }
            catch (Exception exception)
            {
              // A getter that throws skips only that property. This includes indexers, which are
              // read here without index arguments.
              System.Console.WriteLine(exception.Message);
            }
          }

          //If this is Array
          if (t.IsArray || t.GetInterface("System.Collections.IEnumerable") != null)
          {
            // Items come after the property nodes and are filled at once by recursion, not lazily.
            // For example, a list holding "a" and null gives "[0]  a" and "[1]  Null". The null
            // still advances i.
            IEnumerable collection = ResultProperty as IEnumerable;
            IEnumerator en2 = collection.GetEnumerator();
            // A fresh enumerator already starts before the first item; a lazily generated one cannot Reset.
            try { en2.Reset(); } catch (NotSupportedException) { }
            int i = 0;
            while(en2.MoveNext())
            {
              if (en2.Current == null)
              {
                Node.Nodes.Add(new TreeNode("[" + i + "]  Null"));
                i++;
                continue;
              }

              TreeNode n = new TreeNode("[" + i + "]  " + en2.Current.ToString());
              Node.Nodes.Add(n);

              AddToTree(en2.Current, n);
              i++;
            }
            
          }

        }



        //Form overrides dispose to clean up the component list.
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if ((components != null))
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
          this.treeView = new System.Windows.Forms.TreeView();
          this.SuspendLayout();
          // 
          // treeView
          // 
          this.treeView.ImageIndex = -1;
          this.treeView.Location = new System.Drawing.Point(0, 0);
          this.treeView.Name = "treeView";
          this.treeView.SelectedImageIndex = -1;
          this.treeView.Size = new System.Drawing.Size(416, 512);
          this.treeView.TabIndex = 0;
          this.treeView.Visible = false;
          this.treeView.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeView_BeforeExpand);
          // 
          // frmResults
          // 
          this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
          this.ClientSize = new System.Drawing.Size(418, 514);
          this.Controls.Add(this.treeView);
          this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
          this.MaximizeBox = false;
          this.MinimizeBox = false;
          this.Name = "frmResults";
          this.ShowInTaskbar = false;
          this.Text = "Results";
          this.Closing += new System.ComponentModel.CancelEventHandler(this.frmResults_Closing);
          this.ResumeLayout(false);

        }
        #endregion

        #region Event Handler Functions

        private void treeView_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
          // Do add any child objects.
          if (e.Node.Nodes.Count > 0 && e.Node.Nodes[0].Text == "PlaceHolder")
          {
            if (e.Node.Tag != null)
            {
              // The placeholder goes first so the real children take its place rather than sitting
              // behind it.
              e.Node.Nodes.RemoveAt(0); // Remove placeholder node
              AddToTree(e.Node.Tag, e.Node);
            }
            else
              e.Node.Nodes.RemoveAt(0); // Remove placeholder node
          }
        }

        #endregion

        private void frmResults_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
          try{
            // The empty catch absorbs any exception from this call, so the close goes ahead
            // whether or not a handler is attached.
            FormClosed(sender);
          }
          catch
          {
          }
          e.Cancel = false;
        }
    }
}
