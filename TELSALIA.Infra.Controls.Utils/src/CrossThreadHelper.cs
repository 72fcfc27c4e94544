/*
 * Sets the text, visibility, fore color, enabled state or cursor of a WinForms control from any
 * thread. Each setter checks InvokeRequired; off the control's owning thread, it calls itself
 * again through Control.Invoke, which blocks until the UI thread runs it. A null control is
 * ignored.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TELSALIA.Infra.Controls.Utils
{
	/// <summary>
	/// Helper class pour modifier les contrôles WinForms depuis n'importe quel thread.
	/// </summary>
	public class CrossThreadHelper
	{
		#region SetControlText

		public static void SetControlText(Control ctrl, string text)
		{
			// Est-on dans le Thread Principal????
			if (ctrl != null)
			{
				// The re-entered call runs on the owning thread, where InvokeRequired is false, so
				// it reaches the else branch.
				if (ctrl.InvokeRequired)
					ctrl.Invoke( (EventHandler)delegate { SetControlText(ctrl, text); } );
				else
				{
					// Assigns only when the value differs, so an equal value leaves the control
					// untouched.
					if (ctrl.Text != text)
						ctrl.Text = text;
				}
			}
		}

		#endregion

		#region SetControlVisible

		public static void SetControlVisible(Control ctrl, bool visible)
		{
			// Est-on dans le Thread Principal????
			if (ctrl != null)
			{
				if (ctrl.InvokeRequired)
					ctrl.Invoke( (EventHandler)delegate { SetControlVisible(ctrl, visible); } );
				else
				{
					if (ctrl.Visible != visible)
						ctrl.Visible = visible;
				}
			}
		}

		#endregion

		#region SetControlForeColor

		public static void SetControlForeColor(Control ctrl, Color color)
		{
			// Est-on dans le Thread Principal????
			if (ctrl != null)
			{
				if (ctrl.InvokeRequired)
					ctrl.Invoke( (EventHandler)delegate { SetControlForeColor(ctrl, color); } );
				else
				{
					if (ctrl.ForeColor != color)
						ctrl.ForeColor = color;
				}
			}
		}

		#endregion

		#region SetControlEnabled

		public static void SetControlEnabled(Control ctrl, bool enabled)
		{
			// Est-on dans le Thread Principal????
			if (ctrl != null)
			{
				if (ctrl.InvokeRequired)
					ctrl.Invoke( (EventHandler)delegate { SetControlEnabled(ctrl, enabled); } );
				else
				{
					if (ctrl.Enabled != enabled)
						ctrl.Enabled = enabled;
				}
			}
		}

		#endregion

		#region SetCursor

		public static void SetCursor(Control ctrl, Cursor cursor)
		{
			// There is no null check here: a null control, or a failing Invoke, throws into the
			// empty catch and is ignored.
			try
			{
				if (ctrl.InvokeRequired)
					ctrl.Invoke( (EventHandler)delegate { SetCursor(ctrl, cursor); } );
				else
				{
					ctrl.Cursor = cursor;
				}
			}
			catch
			{
			}
		} // SetCursor

		#endregion

		#region SetWaitCursor / SetDefaultCursor

		/// <summary>
		/// Both shortcuts go through SetCursor, so they can be called from any thread.
		/// </summary>
		public static void SetWaitCursor(Control ctrl)
		{
			SetCursor(ctrl, Cursors.WaitCursor);
		}

		public static void SetDefaultCursor(Control ctrl)
		{
			SetCursor(ctrl, Cursors.Default);
		}

		#endregion
	}
}
