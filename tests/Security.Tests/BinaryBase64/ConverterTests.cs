/*
 * Drives the BinaryBase64 Converter form through its own buttons, reached by reflection on its
 * private fields. A timer fills in and confirms Mono's file dialog, because the dialog would
 * otherwise block the button click. Each test runs inside WithConverter, which builds and shows
 * the form on a new STA thread and rethrows any failure on the test's thread. The tests cover
 * loading a binary file as Base64, saving the decoded bytes, refusing invalid text with a message
 * box, round-tripping a Base64 text file, and clipboard copy and paste.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BinaryBase64;
using Xunit;

namespace Security.Tests.BinaryBase64
{
    public class ConverterTests
    {
        // Runs the test on an STA thread with the Converter shown, as Program.Main shows it.
        static void WithConverter(Action<Converter> test)
        {
            // Mono's file dialog opens in the desktop folder and stops on a message box where it is
            // missing, as on a fresh machine.
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
            // An exception thrown on the STA thread does not reach xunit by itself, so it is kept
            // here and rethrown after Join, wrapped so that the first exception stays as
            // InnerException.
            Exception failure = null;
            var thread = new Thread(() =>
            {
                try
                {
                    using (var form = new Converter())
                    {
                        form.Show();
                        test(form);
                    }
                }
                catch (Exception e) { failure = e; }
            });
            // WinForms dialogs and the clipboard need a single-threaded apartment, and the test's
            // own thread is not guaranteed to be one.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (failure != null) throw new Exception(failure.Message, failure);
        }

        /// <summary>
        /// GetField gives null for a name the form lacks, so a misspelt field name ends in a
        /// NullReferenceException here.
        /// </summary>
        static T Field<T>(Converter form, string name) =>
            (T)typeof(Converter).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);

        // Clicks a button whose handler opens a file dialog, and answers the dialog with fileName
        // the way a user types a name and presses Open / Save (Mono's own file dialog).
        static void ClickAnswering(Converter form, string button, string fileName)
        {
            // The timer is started before the click, because PerformClick does not return while
            // the modal dialog's loop runs; that loop keeps pumping messages, so Tick can still
            // fire, find the dialog and answer it.
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                foreach (Form open in Application.OpenForms)
                {
                    // Mono's dialog form keeps its FileDialog in a private "owner" field; forms
                    // without that field, or whose owner is no FileDialog, are skipped.
                    var owner = open.GetType().GetField("owner", BindingFlags.NonPublic | BindingFlags.Instance);
                    if (!(owner?.GetValue(open) is FileDialog dialog)) continue;
                    // Stopped before answering, so a later tick cannot answer a second dialog.
                    timer.Stop();
                    var flags = BindingFlags.NonPublic | BindingFlags.Instance;
                    ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", flags).GetValue(dialog)).Text = fileName;
                    ((Button)typeof(FileDialog).GetField("openSaveButton", flags).GetValue(dialog)).PerformClick();
                    return;
                }
            };
            timer.Start();
            // Disposing in finally stops the timer even when the click throws, so it cannot fire
            // during later code on this thread.
            try { Field<Button>(form, button).PerformClick(); }
            finally { timer.Dispose(); }
        }

        static string TempFile(byte[] content = null)
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".bin");
            if (content != null) File.WriteAllBytes(path, content);
            return path;
        }

        [Fact]
        public void LoadBinaryFileShowsItsBase64()
        {
            // Ten bytes encode to 16 characters: 1,2,3 give "AQID", 4,5,6 give "BAUG", 7,8,9 give
            // "BwgJ", and the lone byte 10 gives "Cg" padded with "==".
            string file = TempFile(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 });
            WithConverter(form =>
            {
                ClickAnswering(form, "loadFileButton", file);
                Assert.Equal("AQIDBAUGBwgJCg==", Field<TextBox>(form, "base64TextBox").Text);
            });
        }

        [Fact]
        public void SaveToBinaryFileWritesTheDecodedBytes()
        {
            string file = TempFile();
            WithConverter(form =>
            {
                // The line break has to be skipped when decoding: "AQID" decodes to 1,2,3 and
                // "BAU=" to 4,5.
                Field<TextBox>(form, "base64TextBox").Text = "AQID\r\nBAU=";
                ClickAnswering(form, "saveFileButton", file);
            });
            Assert.Equal(new byte[] { 1, 2, 3, 4, 5 }, File.ReadAllBytes(file));
        }

        [Fact]
        public void SaveToBinaryFileRefusesInvalidBase64()
        {
            string file = TempFile();
            WithConverter(form =>
            {
                Field<TextBox>(form, "base64TextBox").Text = "not base64!";
                string shown = null;
                // A second timer closes the error message box, which would otherwise hold the save
                // click. Its caption is kept so it can be checked once the click returns.
                var timer = new System.Windows.Forms.Timer { Interval = 50 };
                timer.Tick += (s, e) =>
                {
                    foreach (Form open in Application.OpenForms)
                    {
                        if (open.GetType().Name != "MessageBoxForm") continue;
                        shown = open.Text;
                        open.Close();
                        break;
                    }
                };
                timer.Start();
                try { ClickAnswering(form, "saveFileButton", file); }
                finally { timer.Dispose(); }
                Assert.Equal("Invalid Base64", shown);
            });
            // TempFile() without content only makes a path, so the file can exist only if the
            // refused save wrote it.
            Assert.False(File.Exists(file));
        }

        [Fact]
        public void Base64TextFileRoundTripsAndClearEmptiesTheBox()
        {
            string file = TempFile();
            WithConverter(form =>
            {
                var box = Field<TextBox>(form, "base64TextBox");
                box.Text = "SGVsbG8=";
                ClickAnswering(form, "saveBase64Button", file);
                // Clearing first means the next equality can pass only if loading really reads the
                // file back.
                Field<Button>(form, "clearButton").PerformClick();
                Assert.Equal("", box.Text);
                ClickAnswering(form, "loadBase64Button", file);
                Assert.Equal("SGVsbG8=", box.Text);
            });
            Assert.Equal("SGVsbG8=", File.ReadAllText(file));
        }

        [Fact]
        public void CopyWithEmptyBoxDoesNotThrow()
        {
            // The handler must cope with an empty box; any exception it throws fails the test
            // through WithConverter.
            WithConverter(form => Field<Button>(form, "copyToClipboardButton").PerformClick());
        }

        [Fact]
        public void ClipboardCopyAndPaste()
        {
            WithConverter(form =>
            {
                var box = Field<TextBox>(form, "base64TextBox");
                box.Text = "QUJD";
                Field<Button>(form, "copyToClipboardButton").PerformClick();
                // Emptied so that the expected text can only come back by pasting from the
                // clipboard.
                box.Text = "";
                Field<Button>(form, "pasteClipboardButton").PerformClick();
                Assert.Equal("QUJD", box.Text);
            });
        }
    }
}
