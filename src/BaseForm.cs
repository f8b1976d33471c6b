/*
 * Borderless-window behaviour for a WinForms form. Its WndProc answers the hit-test message with
 * edge codes so the form can be resized from a 5-pixel border. It turns left-button presses into
 * caption presses so the form can be dragged from anywhere. It also toggles visibility when hotkey
 * id 0 fires. The public isResize and isLocation fields gate the first two; any value above zero
 * enables them, and MainForm sets them from its configuration.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
namespace QStarter
{
    public class BaseForm : Form
    {
        /// <summary>
        /// Above zero lets the hit-test branch report border codes. Zero or less leaves the default
        /// result, which locks the size.
        /// </summary>
        public int isResize = 1;
        public int isLocation = 1;
        /// <summary>
        /// Hit-test results returned for the edges and corners; the system uses them to choose the
        /// resize cursor and direction.
        /// </summary>
        const int HTLEFT = 10;
        const int HTRIGHT = 11;
        const int HTTOP = 12;
        const int HTTOPLEFT = 13;
        const int HTTOPRIGHT = 14;
        const int HTBOTTOM = 15;
        const int HTBOTTOMLEFT = 16;
        const int HTBOTTOMRIGHT = 17;

        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case 0x84:
                    // 拖动改变窗体大小
                    base.WndProc(ref m);
                    // 判断是否可以改变
                    if (this.isResize > 0)
                    {
                        // LParam packs the screen X coordinate in the low 16 bits and Y in the
                        // high 16 bits, each signed, as screens left of or above the primary one
                        // are negative.
                        Point vPoint = new Point((short)((long)m.LParam & 0xFFFF),(short)((long)m.LParam >> 16 & 0xFFFF));
                        // Converted to client coordinates so the 5-pixel band is measured from the
                        // client area's own edges.
                        vPoint = PointToClient(vPoint);
                        // With a 300-wide client, X from 0 to 5 is the left band and 295 or more
                        // is the right band. Corners are tested first inside each band, so they
                        // win over plain edges.
                        if (vPoint.X <= 5)
                        {
                            if (vPoint.Y <= 5)
                                m.Result = (IntPtr)HTTOPLEFT;
                            else if (vPoint.Y >= ClientSize.Height - 5)
                                m.Result = (IntPtr)HTBOTTOMLEFT;
                            else
                                m.Result = (IntPtr)HTLEFT;
                        }
                        else if (vPoint.X >= ClientSize.Width - 5)
                        {
                            if (vPoint.Y <= 5)
                                m.Result = (IntPtr)HTTOPRIGHT;
                            else if (vPoint.Y >= ClientSize.Height - 5)
                                m.Result = (IntPtr)HTBOTTOMRIGHT;
                            else
                                m.Result = (IntPtr)HTRIGHT;
                        }
                        else if (vPoint.Y <= 5)
                            m.Result = (IntPtr)HTTOP;
                        else if (vPoint.Y >= ClientSize.Height - 5)
                            m.Result = (IntPtr)HTBOTTOM;
                    }
                    // Inside all bands the result from base.WndProc stays, so the interior keeps
                    // its normal hit-test answer.
                    break;
                // 窗口拖动功能
                case 0x201:
                    // 判断是否可以拖动位置
                    if (this.isLocation > 0)
                    {
                        // Rewritten before base.WndProc sees it, so the press is handled as a
                        // press on the caption (hit code 2) and the system starts a window move.
                        m.Msg = 0xA1;
                        m.LParam = IntPtr.Zero;
                        m.WParam = new IntPtr(2);
                    }
                    base.WndProc(ref m);
                    break;
                // 按下热键时触发
                case 0x0312:
                    // 判断第二个参数是否为0,如果是则切换窗体的显示与隐藏
                    {
                        // WParam carries the id given at registration. 0 is the id that MainForm
                        // and ConfigForm register, so other ids pass through untouched.
                        if (m.WParam.ToInt32() == 0)
                        {
                            if (this.Visible)
                                this.Hide();
                            else
                            {
                                // show the window and focus it.
                                this.Show();
                                // Show alone may leave the form behind the active window, so it is
                                // brought to the foreground to take input.
                                NativeMethods.SetForegroundWindow(Handle);
                            }
                        }
                        base.WndProc(ref m);
                        break;
                    }

                default:
                    base.WndProc(ref m);
                    break;
            }

        }
    }
}
