/*
 * Builds a three-level tree of root, types and profiles, rebuilt from ProfileXML after the cache
 * is cleared. Type nodes carry the profile type in Tag, and profile nodes copy it; their node Name
 * is the profile name, or "New" for the blank entry. Selecting a third-level node creates a new
 * editor for the parent's type and loads the profile into it by reflection. Any other selection
 * empties the editor panel. The static m_instance points to the most recently constructed window.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CyraLor.classes;

namespace CyraLor
{
    /// <summary>
    /// The profiles window: a tree of document types and their profiles. Selecting a profile (or
    /// the "New" entry of a type) shows the type's editor on the right; the editors save and
    /// delete and then call RefreshTree and GoToRoot.
    /// </summary>
    public class ManageProfiles : Form
    {
        /// <summary>
        /// Set in the constructor, so it refers to the latest window opened.
        /// </summary>
        public static ManageProfiles m_instance;
        /// <summary>
        /// The arguments of the latest selection, null when the handler was called directly with
        /// null.
        /// </summary>
        public TreeViewEventArgs currentTreeViewEventArgs;

        private const string NEW_PROFILE = "New";
        // Profile type and tree caption; pdf, word and excel have no editor.
        private static readonly string[][] s_types = new string[][]
        {
            new[] { "pdf", "PDF" }, new[] { "pdf envelope", "PDF Envelope" }, new[] { "word", "Word" },
            new[] { "excel", "Excel" }, new[] { "powerpoint", "PowerPoint" }, new[] { "xml", "XML" },
            new[] { "xps", "XPS" }, new[] { "openoffice", "OpenOffice" }, new[] { "detached", "Detached (PKCS#7)" }
        };

        /// <summary>
        /// Must agree with the cases in CreateEditor; a type listed here without a case gets a
        /// "New" entry whose selection shows an empty panel.
        /// </summary>
        private static readonly string[] s_editorTypes = { "detached", "openoffice", "pdf envelope", "powerpoint", "xml", "xps" };

        private TreeView profilesTreeView;
        private Panel editorPanel;
        private TreeNode rootNode;

        public ManageProfiles()
        {
            InitializeComponent();
            this.Text = Translator.TranslateWord("MANAGE_PROFILES");
            Translator.TranslateDirection(this);
            m_instance = this;
            RefreshTree();
            GoToRoot();
        }

        public void RefreshTree()
        {
            // Editors delete nodes from the file directly, so cached profiles are dropped here.
            ProfileXML.ClearCache();
            profilesTreeView.BeginUpdate();
            // Clearing drops the selection, so callers follow this with GoToRoot or GoToNode.
            profilesTreeView.Nodes.Clear();
            rootNode = profilesTreeView.Nodes.Add(Translator.TranslateWord("PROFILE_MANAGER"));
            foreach (string[] type in s_types)
            {
                TreeNode typeNode = rootNode.Nodes.Add(type[1]);
                // The type key that AfterSelect, CreateEditor and GoToNode match against.
                typeNode.Tag = type[0];
                foreach (string name in ProfileXML.GetProfileNames(type[0]))
                {
                    AddProfileNode(typeNode, name, name);
                }
                if (Array.IndexOf(s_editorTypes, type[0]) >= 0)
                {
                    AddProfileNode(typeNode, NEW_PROFILE, Translator.TranslateWord("NEW"));
                }
            }
            rootNode.ExpandAll();
            profilesTreeView.EndUpdate();
        }

        public void GoToRoot()
        {
            // The panel is also cleared directly, besides any clearing that the selection's
            // AfterSelect does.
            profilesTreeView.SelectedNode = rootNode;
            ShowEditor(null);
        }

        /// <summary>
        /// The type node is selected first and stays selected if no profile matches; no matching
        /// type changes nothing. The loop does not stop, so the last profile with that name wins.
        /// </summary>
        public void GoToNode(string docType, string profileName)
        {
            foreach (TreeNode typeNode in rootNode.Nodes)
            {
                if ((string)typeNode.Tag != docType)
                    continue;
                profilesTreeView.SelectedNode = typeNode;
                foreach (TreeNode profileNode in typeNode.Nodes)
                {
                    if (profileNode.Name == profileName)
                        profilesTreeView.SelectedNode = profileNode;
                }
                return;
            }
        }

        public void profilesTreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            currentTreeViewEventArgs = e;
            // A null argument is accepted so the handler can be called to clear the editor.
            TreeNode node = e == null ? null : e.Node;
            // Only profile nodes (third level) have an editor.
            if (node == null || node.Level != 2)
            {
                ShowEditor(null);
                return;
            }

            // The parent type node's Tag holds the type.
            Control editor = CreateEditor((string)node.Parent.Tag);
            if (editor != null)
            {
                // Every editor has SetProfile(string); "New" opens a blank profile.
                editor.GetType().GetMethod("SetProfile").Invoke(editor, new object[] { node.Name });
            }
            ShowEditor(editor);
        }

        private static void AddProfileNode(TreeNode typeNode, string name, string text)
        {
            // The first argument is the node's key (its Name); a null text shows the name itself.
            TreeNode node = typeNode.Nodes.Add(name, text ?? name);
            // Copied so each profile node carries its type too.
            node.Tag = typeNode.Tag;
        }

        private static Control CreateEditor(string type)
        {
            switch (type)
            {
                case "detached": return new DetachedProfileControl();
                case "openoffice": return new OpenOfficeControl();
                case "pdf envelope": return new PdfContainerControl();
                case "powerpoint": return new PowerPointProfileControl();
                case "xml": return new XMLProfileControl();
                case "xps": return new XpsProfileControl();
            }
            return null;
        }

        private void ShowEditor(Control editor)
        {
            // The old editor may be the one whose event handler called us, so it is only removed.
            editorPanel.Controls.Clear();
            if (editor != null)
            {
                // Placed top-left; the panel scrolls when the editor is larger than it.
                editor.Location = new Point(0, 0);
                editorPanel.Controls.Add(editor);
            }
        }

        private void InitializeComponent()
        {
            this.profilesTreeView = new TreeView();
            this.editorPanel = new Panel();
            this.SuspendLayout();
            // 
            // profilesTreeView
            // 
            this.profilesTreeView.Dock = DockStyle.Left;
            this.profilesTreeView.HideSelection = false;
            this.profilesTreeView.Name = "profilesTreeView";
            this.profilesTreeView.Size = new Size(220, 480);
            this.profilesTreeView.TabIndex = 0;
            this.profilesTreeView.AfterSelect += new TreeViewEventHandler(this.profilesTreeView_AfterSelect);
            // 
            // editorPanel
            // 
            this.editorPanel.AutoScroll = true;
            this.editorPanel.BackColor = Color.Transparent;
            this.editorPanel.Dock = DockStyle.Fill;
            this.editorPanel.Name = "editorPanel";
            this.editorPanel.TabIndex = 1;
            // 
            // ManageProfiles
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = Color.AliceBlue;
            this.ClientSize = new Size(790, 480);
            this.Controls.Add(this.editorPanel);
            this.Controls.Add(this.profilesTreeView);
            this.Name = "ManageProfiles";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
        }
    }
}
