/*
 * Wraps a tray NotifyIcon, switching its icon by status, closing its context menu and showing info
 * balloons. The last status is cached so the icon is reassigned only on a change. None and OK map
 * to the same icon.
 */
using SyreLia.properties;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace SyreLia.GUI
{
	class NotifyIconController
	{
		readonly NotifyIcon _notifyIcon;
		NotifyIconStatus _lastStatus;
		readonly Dictionary<NotifyIconStatus, Icon> _iconStatusMap;


		public NotifyIconController(NotifyIcon notifyIcon)
		{
			_notifyIcon = notifyIcon;
			_lastStatus = NotifyIconStatus.None;

			_iconStatusMap = new Dictionary<NotifyIconStatus, Icon>
			{
				{ NotifyIconStatus.None, Resources.SyreLia },
				{ NotifyIconStatus.OK, Resources.SyreLia },
				{ NotifyIconStatus.Problem, Resources.problem }
			};
		}


		public void SetIcon(NotifyIconStatus status)
		{
			if (_lastStatus != status)
			{
				// A status missing from the map throws KeyNotFoundException.
				_notifyIcon.Icon = _iconStatusMap[status];
				_lastStatus = status;
			}
		}

		public NotifyIconStatus GetCurrentStatus()
		{
			return _lastStatus;
		}

		public void CloseMenu()
		{
			var menu = _notifyIcon.ContextMenuStrip;
			// Any exception while closing, including one from a missing menu, is swallowed.
			try
			{
				menu.Close();
			}
			catch (Exception)
			{ }
		}

		/// <summary>
		///  metoda za ispis obavijesti u sustavu
		/// </summary>
		public void ShowBallon(String msg, String title = "", int timeout = 200)
		{
			// Blank or whitespace-only messages are skipped without showing anything.
			if (!String.IsNullOrWhiteSpace(msg))
			{
				_notifyIcon.ShowBalloonTip(timeout, title, msg, ToolTipIcon.Info);
			}
		}
	}
}
