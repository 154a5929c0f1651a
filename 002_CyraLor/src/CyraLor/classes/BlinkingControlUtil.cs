using System;
using System.Threading.Tasks;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;


namespace CyraLor.classes
{
    /// <summary>
    /// Sets the control's text, then cycles its colour until the token is cancelled.
    /// </summary>
    public class BlinkingControlUtil
    {
        /// <summary>
        /// Static method to animate blinking control
        /// </summary>
        /// <param name="controlParent">Parent holding the control to blink</param>
        /// <param name="text">Text to display</param>
        /// <param name="colorStart">1st color</param>
        /// <param name="colorStop">2nd color</param>
        /// <param name="cycleTime">cycle time in ms</param>
        /// <param name="bckClr">Whether back color or front color will be changed</param>
        /// <param name="ct">cancellation token for the loop</param>
        public static async Task DisplayBlinkingControlAsync(IBlinkingControlParent controlParent, string text,  Color colorStart, Color colorStop, short cycleTime, bool bckClr, CancellationToken ct)
        {
            Control visualControl = controlParent.BlinkingControl;
            Stopwatch sw = new Stopwatch();
            visualControl.Text = text;

            sw.Start();
            // Half of cycleTime, rounded. Keep cycleTime at 2 or more: 0 makes the modulo below
            // throw, and 1 rounds halfCycle to zero.
            short halfCycle = (short)Math.Round(cycleTime * 0.5);
            while (true)
            {
                // Yields on each pass so the calling thread stays responsive.
                await Task.Delay(1);
                // Triangle wave from 1 to 0 and back. With cycleTime 1000, 0 ms gives colorStop,
                // 500 ms gives colorStart and 750 ms gives halfway.
                double colorRatio = (double)Math.Abs(sw.ElapsedMilliseconds % cycleTime - halfCycle)/halfCycle;
                int R = ((short)Math.Round((colorStop.R - colorStart.R) * colorRatio)) + colorStart.R;
                int G = ((short)Math.Round((colorStop.G - colorStart.G) * colorRatio)) + colorStart.G;
                int B = ((short)Math.Round((colorStop.B - colorStart.B) * colorRatio)) + colorStart.B;
                Color color = Color.FromArgb(R,G,B);

                if (bckClr) visualControl.BackColor = color;
                else visualControl.ForeColor = color;
                try
                {
                    // Checked after painting. Cancellation ends the loop normally, so the task
                    // does not complete as canceled.
                    ct.ThrowIfCancellationRequested();
                }
                catch (OperationCanceledException)
                {
                    visualControl.ForeColor = Color.FromKnownColor(KnownColor.DarkSlateBlue);
                    (controlParent as Control).Dispose();

                    break;
                }
            }

        }
    }
}
