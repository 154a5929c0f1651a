/*
 * Collects a handwritten signature on a panel through a Tablet PC ink overlay, and in parallel
 * reads Wintab tablet packets that it turns into left-button presses and releases over the panel,
 * so the overlay records them as strokes. The constructor builds the controls, attaches the
 * overlay and its handlers, runs Init, then opens a Wintab context sized to the panel whose
 * packets arrive in MyWTPacketEventHandler. The packet, paint and new-packet handlers share the
 * last point, the write mode and the click timestamps. OK saves the ink as bytes in IsfImage and
 * as a GIF bitmap in InkBitmap before closing with a dialog result.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using Microsoft.Ink;
using System.IO;
using CyraLor.Wacom;

namespace CyraLor.InkForm
{
	 /**
   * Represents an ink form
   */
	public class InkForm : System.Windows.Forms.Form
	{
    /// <summary>
    /// Set only by the OK handler, from the overlay's default Ink.Save output; null until then.
    /// </summary>
    public byte[] IsfImage;
    /// <summary>
    /// Set only when the GIF save in the OK handler succeeds.
    /// </summary>
    public Bitmap InkBitmap;
    private enum InkDrawStateEnum
    {
      Ink = 0,
      Select = 1,
      Delete = 2,
      PointErase = 3,
    };
    private Font m_drawFont = new Font(FontFamily.GenericSerif, 20);
    private System.ComponentModel.Container components;
    private InkOverlay m_InkOverlay;

    /// <summary>
    /// When true, the next Painted event removes the newest stroke and clears this flag.
    /// </summary>
    private bool m_DontAddStroke = false;


    private CWintabContext m_logContext;

    private CWintabData m_wtData;

    /// <summary>
    /// Values from the latest accepted Wintab packet, in panel-sized output units.
    /// </summary>
    private int m_pkX = 0;
    private int m_pkY = 0;
    private UInt32 m_pressure = 0;
    private UInt32 m_pkTime = 0;
    private UInt32 m_pkTimeLast = 0;
    /// <summary>
    /// The packet handler does nothing unless this is 1; Init and Enable_Scribble both set it to 1.
    /// </summary>
    private UInt32 m_maxPkts = 1;
    private Graphics m_graphics;
    private Pen m_pen;
    private Pen m_backPen;
    private const int m_TABEXTX = 10000;
    private const int m_TABEXTY = 10000;
    /// <summary>
    /// Point.Empty means no point yet, so the first packet seeds it; a real point at (0,0) is also
    /// read as empty.
    /// </summary>
    private Point m_lastPoint = Point.Empty;
    /// <summary>
    /// True from a synthesized press until a zero-pressure packet releases it; InkPainted sends a
    /// release only while it is set.
    /// </summary>
    private bool m_writeMode;
    private DateTime m_lastClick = DateTime.Now;
    private DateTime m_curClick = DateTime.Now;
    /// <summary>
    /// Window in milliseconds: activity within 300 ms of m_lastClick counts as the same stroke.
    /// </summary>
    private int m_timeSpanMS = 300;
    private Panel inkPanel;
    private Button CancelButton;
    private Button OkButton;
    private Button CleanButton;
    private StatusStrip statusStrip1;
    private ToolStripStatusLabel statusLabel;
    private GroupBox groupBox1;
    private PictureBox signingPADPictureBox;
    /// <summary>
    /// Starts true, so the first Init call queries the tablet; each call flips it.
    /// </summary>
    private bool m_showingTextButton = true;

    public InkForm()
    {
      InitializeComponent();
      // The overlay attaches to the panel's window handle, so InitializeComponent must run first.
      m_InkOverlay = new InkOverlay(inkPanel.Handle);
      m_InkOverlay.Enabled = true;
      m_InkOverlay.EditingMode = InkOverlayEditingMode.Ink;
      m_InkOverlay.Stroke += new InkCollectorStrokeEventHandler(InkStrokeAdded);
      m_InkOverlay.Painted += new InkOverlayPaintedEventHandler(InkPainted);
      m_InkOverlay.NewPackets += new InkCollectorNewPacketsEventHandler(m_InkOverlay_NewPackets);
      Init();
      // Height comes first here; InitDataCapture passes them on as width, height.
      this.InitDataCapture(inkPanel.Height, inkPanel.Width, false);
    }
    /// <summary>
    /// Marks pen activity for the 300 ms test in InkPainted and shows the current stroke count.
    /// </summary>
    private void m_InkOverlay_NewPackets(object sender, InkCollectorNewPacketsEventArgs e)
    {
      m_curClick = DateTime.Now;
      statusLabel.Text = m_InkOverlay.Ink.Strokes.Count.ToString();
    }



    private HCTX HLogContext => m_logContext.HCtx;
    /// <summary>
    /// Clean-up.
    /// </summary>
    private void CloseCurrentContext()
    {
      try
      {
        if (m_logContext != null)
        {
          m_logContext.Close();
          m_logContext = null;
          m_wtData = null;
        }
      }
      catch (Exception)
      {
      }
    }

    /// <summary>
    /// Enabling recreates the panel graphics and the black and white pens; disabling closes the
    /// Wintab context and repaints the panel.
    /// </summary>
    private void Enable_Scribble(bool enable)
    {
      if (enable)
      {
        m_maxPkts = 1;
        m_graphics = inkPanel.CreateGraphics();
        m_graphics.SmoothingMode = SmoothingMode.AntiAlias;
        m_pen = new Pen(Color.Black);
        m_backPen = new Pen(Color.White);
      }
      else
      {
        CloseCurrentContext();

        if (m_graphics != null)
        {
          this.inkPanel.Invalidate();
          m_graphics = null;
        }
      }
    }
    /// <summary>
    /// Recreates the graphics and pens, closes any open context, and on a call with
    /// m_showingTextButton set writes Wintab availability and device info to the console; any
    /// exception turns the signing pad light red.
    /// </summary>
    public void  Init()
    {
      m_maxPkts = 1;
      m_graphics = inkPanel.CreateGraphics();
      m_graphics.SmoothingMode = SmoothingMode.AntiAlias;
      m_pen = new Pen(Color.Black);
      m_backPen = new Pen(Color.White);

      try
      {
        CloseCurrentContext();
        if (m_showingTextButton)
        {
          this.inkPanel.Invalidate();
          m_showingTextButton = false;

          if (!CWintabInfo.IsWintabAvailable())
          {
            Console.WriteLine("NOT GOOD");
          }
          Console.WriteLine(CWintabInfo.GetDeviceInfo());
          CWintabContext defaultDigitizingContext = CWintabInfo.GetDefaultDigitizingContext(ECTXOptionValues.CXO_SYSTEM);
          CWintabContext defaultSystemContext = CWintabInfo.GetDefaultSystemContext();
          uint defaultDeviceIndex = CWintabInfo.GetDefaultDeviceIndex();
          uint axisX = CWintabInfo.GetDeviceAxis(-1, EAxisDimension.AXIS_X);
          uint axisY = CWintabInfo.GetDeviceAxis(-1, EAxisDimension.AXIS_Y);
          uint axisZ = CWintabInfo.GetDeviceAxis(-1, EAxisDimension.AXIS_Z);
          bool isLeftHanded = false;
          CWintabInfo.GetDeviceOrientation(out isLeftHanded);
        }
        else
        {
          m_showingTextButton = true;
        }
      }
      catch (Exception)
      {
        signingPADPictureBox.BackgroundImage = Resources1.redLight;

      }
    }

    /// <summary>
    /// WintabDN WTPacket event handler
    /// </summary>
    /// <param name="sender">Our app</param>
    /// <param name="eventArgs">Wintab packet data captured in our MyWTPacketEventHandler method</param>
    private void MyWTPacketEventHandler(object sender,
      MessageReceivedEventArgs eventArgs)
    {

      // No context is open, so there is no packet to fetch.
      if (m_wtData == null)
      {
        return;
      }

      try
      {
        if (m_maxPkts == 1)
        {
          // The Wintab WT_PACKET message carries the packet serial number in wParam.
          uint wParam = (uint)(int)eventArgs.Message.WParam;

          WintabPacket pkt = m_wtData.GetDataPacket(
            wParam);

          // A zero context handle is taken as no valid packet.
          if (pkt.pkContext != 0)
          {
            m_pkX = pkt.pkX;
            m_pkY = pkt.pkY;

            m_pressure = pkt.pkNormalPressure.pkAbsoluteNormalPressure;

            m_pkTime = pkt.pkTime;

            int inkPanelHeight = this.inkPanel.Height;

            int scribbleX = m_pkX;

            // Wintab counts y upward from the bottom, so it is flipped: with a 400-high panel, pkY
            // 100 becomes 300.
            int scribbleY = inkPanelHeight - (m_pkY);

            Point newPoint = new Point(scribbleX, scribbleY);

            if (m_lastPoint.Equals(Point.Empty))
            {
              m_lastPoint = newPoint;
              m_pkTimeLast = m_pkTime;
            }

            // Integer division happens before the conversion to float. Pressure 450 gives width
            // 2, and any pressure under 200 gives 0.
            m_pen.Width = m_pressure / 200;
            // Pressure above 80 counts as pen down; 1 to 80 neither presses nor releases.
            if (m_pressure > 80)
            {
              m_curClick = DateTime.Now;
              // m_lastClick moves only after a gap of more than 300 ms, so a fast run of packets
              // keeps the first timestamp.
              if (m_curClick - m_lastClick > TimeSpan.FromMilliseconds(m_timeSpanMS))
              {
                m_lastClick = m_curClick;
                // reset the dectection of an repeated down event
              }
              // Without the MOVE flag, mouse_event ignores dx and dy. The click lands where this
              // cursor position puts it, offset by the panel's screen position.
              Cursor.Position = inkPanel.PointToScreen(new Point(scribbleX, scribbleY));
              Win32.mouse_event((uint)Win32.MouseEventFlags.LEFTDOWN, (uint)m_lastPoint.X, (uint)m_lastPoint.Y, 0,
                  new UIntPtr(0));
              Win32.mouse_event((uint)Win32.MouseEventFlags.LEFTDOWN, (uint)newPoint.X, (uint)newPoint.Y, 0, new UIntPtr(0));
              m_writeMode = true;
            }
            else if (m_pressure == 0 && m_writeMode)
            {
              // Zero pressure after a press releases the button once and leaves write mode.
              Cursor.Position = inkPanel.PointToScreen(new Point(scribbleX, scribbleY));
              Win32.mouse_event((uint)Win32.MouseEventFlags.LEFTUP, (uint)m_lastPoint.X, (uint)m_lastPoint.Y, 0,
                  new UIntPtr(0));

              m_writeMode = false;
            }
            // Advances on every valid packet, so the next press and release use this point.
            m_lastPoint = newPoint;
            m_pkTimeLast = m_pkTime;
          }
        }
      }
      catch (Exception e)
      {
        // Any failure is rethrown with the original exception text in the message.
        throw new Exception("FAILED to get packet data: " + e.ToString());
      }
    }

    /// <summary>
    /// Opens a Wintab digitizing context whose output area is mapped to the given size.
    /// </summary>
    /// <param name="width"></param>
    /// <param name="height"></param>
    /// <param name="ctrlSysCursor"></param>
    /// <returns></returns>
    private CWintabContext OpenTestDigitizerContext(int width, int height, bool ctrlSysCursor)
    {
      CWintabContext wtContext = null;

      try
      {
        // Get a defult digitizing context.
        wtContext = CWintabInfo.GetDefaultDigitizingContext(
          ECTXOptionValues.CXO_MESSAGES);

        // If non-null, go ahead and continue configuring the context
        if (wtContext != null)
        {
          // modify the digitizing region
          wtContext.Name = "WintabDN Event Data Context";

          // Map the output area to the given width and height.
          wtContext.OutOrgX = wtContext.OutOrgY = 0;
          wtContext.OutExtX = width;
          wtContext.OutExtY = height;

          // Ctrl the sys cursor, or let Windows also respond to pen movement
          if (ctrlSysCursor)
          {
            // CXO_SYSTEM lets the pen also drive the system cursor; the constructor passes false.
            wtContext.Options |= (uint)ECTXOptionValues.CXO_SYSTEM;
          }

          wtContext.Open();
        }
      }
      catch (Exception)
      {
      }

      return wtContext;
    }

    /// <summary>
    /// Opens a test digitizing context, opens it, and starts WintabDN's data capture.
    /// </summary>
    /// <param name="ctxHeight">The conexts output height</param>
    /// <param name="ctxWidth"></param>
    /// <param name="ctrlSysCursor"></param>
    private void InitDataCapture(int ctxHeight,
      int ctxWidth,
      bool ctrlSysCursor)
    {
      try
      {
        CloseCurrentContext();

        this.m_logContext = OpenTestDigitizerContext(ctxWidth,
          ctxHeight, ctrlSysCursor);

        if (m_logContext != null)
        {
          m_wtData = new CWintabData(m_logContext);

          m_wtData.SetWTPacketEventHandler(MyWTPacketEventHandler);
        }
      }
      catch (Exception)
      {
      }
    }


    /// <summary>
    /// An stroke added event handler for our main tablet PC ink caputure control.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void InkStrokeAdded(object sender, InkCollectorStrokeEventArgs e)
    {
      // Repaints the form after each finished stroke.
      Invalidate();
    }

    /// <summary>
    /// An InkPainted event handler for our main tablet PC ink capture object.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void InkPainted(object sender, PaintEventArgs e)
    {
      // Removes the newest stroke once and draws stroke ids over the ink.
      if (m_DontAddStroke)
      {
        //handle the case where the other stroke was removed
        m_DontAddStroke = false;

        //remove the other stroke
        m_InkOverlay.Ink.Strokes.RemoveAt(m_InkOverlay.Ink.Strokes.Count - 1);

        statusLabel.Text = "REMOVED STROKE";
        RendererEx.DrawStrokeIds(e.Graphics, m_drawFont, m_InkOverlay.Ink);
      }

      else
      {
        m_curClick = DateTime.Now;
        // More than 300 ms since the last activity is treated as the end of a stroke; otherwise
        // the stroke ids are drawn.
        if (m_curClick - m_lastClick > TimeSpan.FromMilliseconds(m_timeSpanMS))
        {
          // Only a press the tablet path made is released: with the mouse (no tablet) a LEFTUP
          // would end the user's own stroke, and user32 is absent under Mono.
          if (m_writeMode)
          Win32.mouse_event((uint)Win32.MouseEventFlags.LEFTUP, (uint)m_lastPoint.X, (uint)m_lastPoint.Y, 0,
                 new UIntPtr(0));
        }
        else
          RendererEx.DrawStrokeIds(e.Graphics, m_drawFont, m_InkOverlay.Ink);
      }
    }

    /// <summary>
    /// Deleting the strokes clears the ink data; the panel is also wiped at once instead of waiting
    /// for a repaint.
    /// </summary>
    private void cleanButton_Click(object sender, EventArgs e)
    {
      // remove all the strokes from the InkCollector
      m_InkOverlay.Ink.DeleteStrokes();
      using (Graphics g = Graphics.FromHwnd(inkPanel.Handle))
        g.Clear(inkPanel.BackColor);

      //repaints always work with the underlying ink data after
      //removeing all of the strokes, the screen will be clear.
      // But I cleared it anyway to be shure
    }

    private void CancelButton_Click(object sender, EventArgs e)
    {
      // Setting DialogResult closes a modal form.
      DialogResult = DialogResult.Cancel;
    }

    private void OkButton_Click(object sender, EventArgs e)
    {
      // The first save sits outside the try, so a failure there propagates instead of cancelling.
      MemoryStream memStream = new MemoryStream();
      byte[] imageData = m_InkOverlay.Ink.Save();
      memStream.Write(imageData, 0, imageData.Length);
      IsfImage = memStream.ToArray();
      try
      {
        memStream = new MemoryStream();
        // A failure here cancels the dialog, but IsfImage has already been set.
        imageData = m_InkOverlay.Ink.Save(PersistenceFormat.Gif, CompressionMode.Maximum);
        memStream.Write(imageData, 0, imageData.Length);
        // Rewinds so Image.FromStream reads from the start; the stream is not disposed, which GDI+
        // needs for the bitmap's lifetime.
        memStream.Seek(0, SeekOrigin.Begin);
        InkBitmap = (Bitmap)Image.FromStream(memStream);

        DialogResult = DialogResult.OK;
      }
      catch
      {
        DialogResult = DialogResult.Cancel;
      }
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
        // The Wintab context is closed before the overlay and drawing objects are released.
        CloseCurrentContext();
        if (m_InkOverlay != null)
        {
          m_InkOverlay.Dispose();
          m_InkOverlay = null;
        }
        if (m_graphics != null)
        {
          m_graphics.Dispose();
          m_graphics = null;
        }
        if (m_pen != null)
        {
          m_pen.Dispose();
        }
        if (m_backPen != null)
        {
          m_backPen.Dispose();
        }

      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.inkPanel = new System.Windows.Forms.Panel();
      this.CancelButton = new System.Windows.Forms.Button();
      this.OkButton = new System.Windows.Forms.Button();
      this.CleanButton = new System.Windows.Forms.Button();
      this.statusStrip1 = new System.Windows.Forms.StatusStrip();
      this.statusLabel = new System.Windows.Forms.ToolStripStatusLabel();
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this.signingPADPictureBox = new System.Windows.Forms.PictureBox();
      this.statusStrip1.SuspendLayout();
      this.groupBox1.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.signingPADPictureBox)).BeginInit();
      this.SuspendLayout();
      // 
      // inkPanel
      // 
      this.inkPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.inkPanel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
      this.inkPanel.Location = new System.Drawing.Point(12, 12);
      this.inkPanel.Name = "inkPanel";
      this.inkPanel.Size = new System.Drawing.Size(400, 400);
      this.inkPanel.TabIndex = 0;
      // 
      // CancelButton
      // 
      this.CancelButton.BackgroundImage = Resources1.button_grad;
      this.CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.CancelButton.Location = new System.Drawing.Point(346, 433);
      this.CancelButton.Name = "CancelButton";
      this.CancelButton.Size = new System.Drawing.Size(66, 22);
      this.CancelButton.TabIndex = 2;
      this.CancelButton.Text = "Cancel";
      this.CancelButton.UseVisualStyleBackColor = true;
      this.CancelButton.Click += new System.EventHandler(this.CancelButton_Click);
      // 
      // OkButton
      // 
      this.OkButton.BackgroundImage = Resources1.button_grad;
      this.OkButton.Location = new System.Drawing.Point(274, 433);
      this.OkButton.Name = "OkButton";
      this.OkButton.Size = new System.Drawing.Size(66, 22);
      this.OkButton.TabIndex = 1;
      this.OkButton.Text = "OK";
      this.OkButton.UseVisualStyleBackColor = true;
      this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
      // 
      // CleanButton
      // 
      this.CleanButton.BackgroundImage = Resources1.button_grad;
      this.CleanButton.Location = new System.Drawing.Point(12, 433);
      this.CleanButton.Name = "CleanButton";
      this.CleanButton.Size = new System.Drawing.Size(66, 22);
      this.CleanButton.TabIndex = 3;
      this.CleanButton.Text = "Clean";
      this.CleanButton.UseVisualStyleBackColor = true;
      this.CleanButton.Click += new System.EventHandler(this.cleanButton_Click);
      // 
      // statusStrip1
      // 
      this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.statusLabel});
      this.statusStrip1.Location = new System.Drawing.Point(0, 473);
      this.statusStrip1.Name = "statusStrip1";
      this.statusStrip1.Size = new System.Drawing.Size(430, 22);
      this.statusStrip1.TabIndex = 4;
      this.statusStrip1.Text = "statusStrip1";
      // 
      // statusLabel
      // 
      this.statusLabel.Name = "statusLabel";
      this.statusLabel.Size = new System.Drawing.Size(0, 17);
      // 
      // groupBox1
      // 
      this.groupBox1.BackColor = System.Drawing.Color.Transparent;
      this.groupBox1.Controls.Add(this.signingPADPictureBox);
      this.groupBox1.Location = new System.Drawing.Point(114, 418);
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.Size = new System.Drawing.Size(136, 47);
      this.groupBox1.TabIndex = 5;
      this.groupBox1.TabStop = false;
      this.groupBox1.Text = "Signing pad available";
      // 
      // signingPADPictureBox
      // 
      this.signingPADPictureBox.BackgroundImage = Resources1.greenLight;
      this.signingPADPictureBox.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
      this.signingPADPictureBox.Location = new System.Drawing.Point(49, 15);
      this.signingPADPictureBox.Name = "signingPADPictureBox";
      this.signingPADPictureBox.Size = new System.Drawing.Size(33, 26);
      this.signingPADPictureBox.TabIndex = 0;
      this.signingPADPictureBox.TabStop = false;
      // 
      // InkForm
      // 
      this.AcceptButton = this.OkButton;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackgroundImage = Resources1.ctBackground;
      this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
      this.ClientSize = new System.Drawing.Size(430, 495);
      this.Controls.Add(this.groupBox1);
      this.Controls.Add(this.statusStrip1);
      this.Controls.Add(this.CleanButton);
      this.Controls.Add(this.OkButton);
      this.Controls.Add(this.CancelButton);
      this.Controls.Add(this.inkPanel);
      this.DoubleBuffered = true;
      this.MaximizeBox = false;
      this.Name = "InkForm";
      this.Text = "Ink Signing";
      this.statusStrip1.ResumeLayout(false);
      this.statusStrip1.PerformLayout();
      this.groupBox1.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.signingPADPictureBox)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion



  }
}
