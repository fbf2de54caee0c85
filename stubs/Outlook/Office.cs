// Stand-in for Office's command bars (Microsoft.Office.Core): an explorer's command bar is a
// toolbar of its window, and each button added to it is a button there.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Microsoft.Office.Core
{
	public enum MsoControlType
	{
		msoControlButton = 1
	}

	public delegate void _CommandBarButtonEvents_ClickEventHandler(CommandBarButton Ctrl, ref bool CancelDefault);

	public class CommandBars
	{
		private Dictionary<string, CommandBar>	mBars = new Dictionary<string, CommandBar>();

		public CommandBar this[object Index]
		{
			get { return mBars[(string)Index]; }
		}

		public void Add(string name, ToolStrip toolStrip)
		{
			mBars[name] = new CommandBar(toolStrip);
		}
	}

	public class CommandBar
	{
		public CommandBarControls	Controls;

		public CommandBar(ToolStrip toolStrip)
		{
			Controls = new CommandBarControls(toolStrip);
		}

		// The first control whose tag is Tag; null when there is none.
		public CommandBarControl FindControl(object Type, object Id, object Tag, object Visible, object Recursive)
		{
			// Only Tag is matched here; Type, Id, Visible and Recursive are ignored, whereas
			// Office also filters by them.
			return Controls.mControls.Find(control => control.Tag == (string)Tag);
		}
	}

	public class CommandBarControls
	{
		internal List<CommandBarControl>	mControls = new List<CommandBarControl>();
		private ToolStrip					mToolStrip;

		public CommandBarControls(ToolStrip toolStrip)
		{
			mToolStrip = toolStrip;
		}

		public CommandBarControl Add(object Type, object Id, object Parameter, object Before, object Temporary)
		{
			// This always makes a button, whatever Type asks for, unlike Office, which makes the
			// control type requested.
			CommandBarButton	button = new CommandBarButton();
			mControls.Add(button);
			mToolStrip.Items.Add(button.mButton);
			return button;
		}
	}

	public class CommandBarControl
	{
		internal ToolStripButton	mButton = new ToolStripButton();

		public string	Tag;

		public string Caption
		{
			get { return mButton.Text; }
			set { mButton.Text = value; }
		}

		public bool Enabled
		{
			get { return mButton.Enabled; }
			set { mButton.Enabled = value; }
		}
	}

	public class CommandBarButton : CommandBarControl
	{
		public event _CommandBarButtonEvents_ClickEventHandler	Click;

		public CommandBarButton()
		{
			mButton.Click += delegate
			{
				bool	cancelDefault = false;
				if (Click != null)
				{
					Click(this, ref cancelDefault);
				}
			};
		}
	}
}
