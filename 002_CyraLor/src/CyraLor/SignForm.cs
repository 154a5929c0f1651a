/*
 * Base form for signing screens: a subclass supplies a document type, the accepted extensions and
 * a file list view, and RegisterEvents wires drag-drop, Ctrl+V paste and Delete onto that list.
 * Dropped or pasted paths go through HandleFileDrop, which adds one item per accepted path, tagged
 * with the full path. RefreshProfilesList reloads profile names for a document type into the list
 * behind the binding source. GetAvailableOutputName picks an unused file name in a target folder.
 */
using CyraLor.classes;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace CyraLor
{
	public class SignForm : Form
	{
		protected System.Windows.Forms.Timer resultMessageTimer;
		protected List<KeyValuePair<string, string>> m_signProfilesList = new List<KeyValuePair<string, string>>();
		protected BindingSource m_signProfilesBS = new BindingSource();
		protected CancellationTokenSource cancelTokenSource;

		protected virtual string DOCTYPE => "";

		/// <summary>
		/// Entries are compared with the lowercased extension including its dot, such as ".pdf",
		/// and an "any" entry accepts every file.
		/// </summary>
		protected virtual string[] EXTENSIONS => new string[] { };

		protected virtual ListView GetFilesListView() => null;

		/// <summary>
		/// Re-enables and activates the form, then cancels the token source if one is set.
		/// </summary>
		protected void cancelBlinkingForm()
		{
			this.Enabled = true;
			this.Activate();
			if (cancelTokenSource != null)
				cancelTokenSource.Cancel();
		}

		/// <summary>
		/// Nothing is wired when the subclass returns no list view, including the form-level paste
		/// handler.
		/// </summary>
		protected virtual void RegisterEvents()
		{
			ListView filesListView = GetFilesListView();
			if (filesListView != null)
			{
				filesListView.DragEnter += (o, e) =>
				{
					if (e.Data.GetDataPresent(DataFormats.FileDrop)) e.Effect = DragDropEffects.Move;
				};

				filesListView.DragDrop += (o, e) =>
				{
					HandleFileDrop(e.Data);
				};

				filesListView.KeyDown += (o, e) =>
				{
					if (e.KeyCode == Keys.Delete)
					{
						if (filesListView.SelectedItems.Count > 0)
						{
							foreach (ListViewItem item in filesListView.SelectedItems)
							{
								filesListView.Items.Remove(item);
							}
						}
					}
				};

				// Clipboard contents go through the same path as a drop, so only file lists are
				// added.
				this.KeyDown += (o, e) =>
				{
					if (e.Control && e.KeyCode == Keys.V)
					{
						IDataObject iData = Clipboard.GetDataObject();
						HandleFileDrop(iData);
					}
				};
			}
		}

		private void HandleFileDrop(IDataObject iDataObject)
        {
			ListView filesListView = GetFilesListView();
			// A null data object or non-file data yields null, and nothing is added.
			string[] files = iDataObject?.GetData(DataFormats.FileDrop) as string[];
			if (files == null) return;

			for (int i = 0; i < files.Length; i++)
			{
				// For "C:\a\Doc.PDF" the extension becomes ".pdf"; a matching item uses DOCTYPE as
				// its image key.
				if (EXTENSIONS.Any(ext => ext == Path.GetExtension(files[i]).ToLower()))
				{
					ListViewItem item = new ListViewItem(Path.GetFileName(files[i]), DOCTYPE) { Tag = files[i], ToolTipText = files[i] };
					filesListView.Items.Add(item);
				}
				else if (EXTENSIONS.Contains("any"))
				{
					// An unlisted extension is still added when EXTENSIONS contains "any", using
					// "any" as its image key.
					ListViewItem item = new ListViewItem(Path.GetFileName(files[i]), "any") { Tag = files[i], ToolTipText = files[i] };
					filesListView.Items.Add(item);
				}
			}
		}

		public static string GetAvailableOutputName(string fullpath, string targetFolder)
		{
			string ext = Path.GetExtension(fullpath);
			string nameWithoutExt;

			// An empty targetFolder throws here, since index -1 is read.
			if (targetFolder[targetFolder.Length - 1] != Path.DirectorySeparatorChar) targetFolder += Path.DirectorySeparatorChar;

			nameWithoutExt = Path.GetFileNameWithoutExtension(fullpath);

			if (File.Exists(Path.Combine(targetFolder, nameWithoutExt + ext)))
			{
				int i;
				// If "report.pdf" and "report1.pdf" exist, the loop stops at i = 2 and the method
				// returns the folder plus "report2.pdf"; nameWithoutExt ends up holding a full
				// path.
				for (i = 1; File.Exists(Path.Combine(targetFolder, nameWithoutExt + i.ToString() + ext)); i++);
				nameWithoutExt = Path.Combine(targetFolder, nameWithoutExt + i.ToString() + ext);
			}
			else
			{
				nameWithoutExt = Path.Combine(targetFolder, nameWithoutExt + ext);
			}

			return nameWithoutExt;
		}

		protected void RefreshProfilesList(string docType, string _defaultProfile, Action<string> setNewProfile)
		{
			m_signProfilesList.Clear();
			// Profile names are looked up with the lowercased docType.
			IEnumerable<string> profileNames = ProfileXML.GetProfileNames(docType.ToLower());

			profileNames.ToList().ForEach(a => m_signProfilesList.Add(new KeyValuePair<string, string>(a, a)));

			// Tells controls bound to m_signProfilesBS to re-read their data after the list was
			// rebuilt.
			m_signProfilesBS.ResetBindings(false);

			// If the previous profile is not in the list, select the first one
			if (!m_signProfilesList.Any(a => a.Key.Equals(_defaultProfile)) && m_signProfilesList.Any() && setNewProfile != null)
                setNewProfile(m_signProfilesList[0].Key);
		}
	}
}
