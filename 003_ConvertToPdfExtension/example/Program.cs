// Example host: plays Windows Explorer's part for the ConvertToPdfExtension context menu.
// It hands the files to the extension as the selection, asks whether the menu is shown, prints
// the menu and clicks the item named with --click. The message boxes the extension shows are
// printed and closed, as a user reading them and pressing OK would.
using ConvertToPdfExtension;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace ConvertToPdfExample
{
    static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            string click = null;
            var files = new List<string>();
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--click" && i + 1 < args.Length)
                    click = args[++i];
                else
                    files.Add(Path.GetFullPath(args[i]));
            }
            if (files.Count == 0)
            {
                Console.WriteLine("Usage: ConvertToPdfExample [--click \"<menu item>\"] <file> [<file> ...]");
                return 1;
            }

            var extension = new ConvertToPdfExt();
            extension.Initialize(files);
            ContextMenuStrip menu = extension.QueryContextMenu();
            if (menu == null)
            {
                Console.WriteLine("The menu is not shown for this selection.");
                return 2;
            }

            var items = new List<ToolStripMenuItem>();
            foreach (ToolStripMenuItem item in menu.Items)
                Print(item, string.Empty, items);
            if (click == null)
                return 0;

            ToolStripMenuItem chosen = items.FirstOrDefault(item => item.Text == click);
            if (chosen == null)
            {
                Console.WriteLine("No menu item \"" + click + "\".");
                return 3;
            }

            Console.WriteLine("Clicking \"" + click + "\"");
            var timer = new Timer { Interval = 300 };
            timer.Tick += (sender, e) => CloseDialogs();
            timer.Start();
            chosen.PerformClick();
            timer.Stop();
            return 0;
        }

        private static void Print(ToolStripMenuItem item, string indent, List<ToolStripMenuItem> items)
        {
            Console.WriteLine(indent + item.Text);
            items.Add(item);
            foreach (ToolStripMenuItem child in item.DropDownItems)
                Print(child, indent + "  ", items);
        }

        private static void CloseDialogs()
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            {
                // Mono keeps a message box's text in the field msgbox_text.
                var field = form.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                Console.WriteLine("[" + form.Text + "] " + (field?.GetValue(form) ?? string.Empty));
                form.Close();
            }
        }
    }
}
