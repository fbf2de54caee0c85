using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Radar
{
	internal class ClipboardChainWatcher : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox mTbxFormats;
		private System.Windows.Forms.Label mLblLastChanged;
		private System.Windows.Forms.Button mBtnRefresh;
		private System.Windows.Forms.Label mLblNextWindow;

		// Clipboard chain API
		[DllImport("User32.dll")]
		public static extern int SetClipboardViewer(int hWndNewViewer);
		[DllImport("User32.dll")]
		public static extern bool ChangeClipboardChain(
			int hWndRemove,  // handle to window to remove
			int hWndNewNext  // handle to next window
			);
		[DllImport("User32.dll")]
		public static extern int SendMessage(
			int hWnd,    // handle to destination window
			int Msg,     // message
			int wParam,  // first message parameter
			int lParam   // second message parameter
			);

		IntPtr mNextWindowInCBChain = IntPtr.Zero;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		System.Collections.ArrayList mListeners = null;

		int mRefreshCount = 0;

		public ClipboardChainWatcher()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			mListeners = new System.Collections.ArrayList();

			this.HandleCreated += new EventHandler(ClipboardChainWatcher_HandleCreated);
			this.Closing +=new CancelEventHandler(ClipboardChainWatcher_Closing);
			// Reading Handle forces the window to be created, which raises HandleCreated and joins
			// the viewer chain. The HandleCreated subscription must come first or this window
			// never joins.
			IntPtr h = this.Handle;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.mTbxFormats = new System.Windows.Forms.TextBox();
			this.mLblLastChanged = new System.Windows.Forms.Label();
			this.mBtnRefresh = new System.Windows.Forms.Button();
			this.mLblNextWindow = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// mTbxFormats
			// 
			this.mTbxFormats.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.mTbxFormats.Location = new System.Drawing.Point(8, 64);
			this.mTbxFormats.Multiline = true;
			this.mTbxFormats.Name = "mTbxFormats";
			this.mTbxFormats.ReadOnly = true;
			this.mTbxFormats.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.mTbxFormats.Size = new System.Drawing.Size(272, 192);
			this.mTbxFormats.TabIndex = 2;
			this.mTbxFormats.Text = "";
			// 
			// mLblLastChanged
			// 
			this.mLblLastChanged.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.mLblLastChanged.Location = new System.Drawing.Point(8, 12);
			this.mLblLastChanged.Name = "mLblLastChanged";
			this.mLblLastChanged.Size = new System.Drawing.Size(184, 16);
			this.mLblLastChanged.TabIndex = 0;
			// 
			// mBtnRefresh
			// 
			this.mBtnRefresh.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.mBtnRefresh.Location = new System.Drawing.Point(208, 8);
			this.mBtnRefresh.Name = "mBtnRefresh";
			this.mBtnRefresh.TabIndex = 1;
			this.mBtnRefresh.Text = "Refresh";
			this.mBtnRefresh.Click += new System.EventHandler(this.mBtnRefresh_Click);
			// 
			// mLblNextWindow
			// 
			this.mLblNextWindow.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.mLblNextWindow.Location = new System.Drawing.Point(8, 40);
			this.mLblNextWindow.Name = "mLblNextWindow";
			this.mLblNextWindow.Size = new System.Drawing.Size(184, 16);
			this.mLblNextWindow.TabIndex = 3;
			// 
			// ClipboardChainWatcher
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(292, 266);
			this.Controls.Add(this.mLblNextWindow);
			this.Controls.Add(this.mBtnRefresh);
			this.Controls.Add(this.mLblLastChanged);
			this.Controls.Add(this.mTbxFormats);
			this.Name = "ClipboardChainWatcher";
			this.Text = "ClipboardChainWatcher";
			this.ResumeLayout(false);

		}
		#endregion

		/* ************************************************************************** */

		protected override void WndProc(ref Message m) 
		{
			switch(m.Msg) 
			{
				case 0x308: // WM_DRAWCLIPBOARD
					//
					// When a clipboard format is placed on the clipboard, WM_DRAWCLIPBOARD messages are sent 
					// to the clipboard viewer. These messages are sent only to the window at the front of 
					// the clipboard viewer chain. The clipboard owner sends this message to the first 
					// clipboard viewer whenever the content of the clipboard changes.  
					//
					if (!mNextWindowInCBChain.Equals(IntPtr.Zero))
					{
						// pass the message on to the next window in the chain
						SendMessage(
							mNextWindowInCBChain.ToInt32(), 
							m.Msg, 
							m.WParam.ToInt32(), 
							m.LParam.ToInt32()); // pass all the way to next
					}
					// SendMessage blocks until the rest of the chain has handled the message, so
					// local listeners run only after every later viewer.
					ClipboardChanged();	// stop when the above returns.
					break;
				case 0x30D: // WM_CHANGECBCHAIN
					//
					// Before a clipboard viewer window removes itself from the chain, it must pass the 
					// WM_CHANGECBCHAIN message on to the next clipboard viewer. The clipboard viewer should 
					// call the ChangeClipboardChain function to remove itself from the chain. 
					//
					IntPtr removeMe = m.WParam; // the window that is being removed
					IntPtr nextMe = m.LParam; // the window that follows removeMe in the chain
					// If the departing window is our successor, its successor becomes ours.
					// Otherwise the message still goes on down the chain.
					if (mNextWindowInCBChain == removeMe)
					{
						// Sine the window being removed is the next window in the chain,
						// update our pointer so we pass msgs to the window after it.
						mNextWindowInCBChain = nextMe;
					}
					// pass the message on to the next window in the chain
					if (!mNextWindowInCBChain.Equals(IntPtr.Zero))
					{
						SendMessage(
							mNextWindowInCBChain.ToInt32(), 
							m.Msg, 
							m.WParam.ToInt32(), 
							m.LParam.ToInt32()); // pass all the way to next
					} 
					break;
				default:
					base.WndProc(ref m);
					break;
			}
		}

		/// <summary>
		/// The returned handle is the next viewer and is zero when no other viewer follows this
		/// window.
		/// </summary>
		private void AddToClipboardChain()
		{
			// Viewers register themselves using the SetClipboardViewer, which takes a single 
			// parameter specifying the handle of the window to be added to the clipboard chain. 
			// The function returns a value identifying the next window in the clipboard viewer 
			// chain. Applications should save this value so that they can remove the window from 
			// the chain, if necessary, by specifying the handle of the next window in the chain 
			// in the first parameter when calling the ChangeClipboardChain function.

			mNextWindowInCBChain = (IntPtr) SetClipboardViewer(this.Handle.ToInt32());
		}

		/// <summary>
		/// Passing our successor lets the window before us link straight to it.
		/// </summary>
		private void RemoveFromClipboardChain() 
		{
			ChangeClipboardChain(
				this.Handle.ToInt32(), 
				mNextWindowInCBChain.ToInt32());
		}

		private void ClipboardChainWatcher_HandleCreated(object sender, EventArgs e)
		{
			AddToClipboardChain();
		}

		/// <summary>
		/// This runs on Closing, while the handle is still valid for ChangeClipboardChain.
		/// </summary>
		private void ClipboardChainWatcher_Closing(object sender, CancelEventArgs e)
		{
			RemoveFromClipboardChain();
		}

		/* ************************************************************************** */

		class ListenerInfo
		{
			public string mFormat;
			private ChangedHandler mChanged;

			public event ClipboardChainWatcher.ChangedHandler Changed
			{
				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
				add 
				{
					this.mChanged = (ChangedHandler)System.Delegate.Combine(mChanged, value);
				}
				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
				remove
				{
					this.mChanged = (ChangedHandler)System.Delegate.Remove(mChanged, value);
				}
			}

			public virtual void OnChanged(object source, object data) 
			{
				if (this.mChanged != null)
				{
					// Passing this listener's own format tells a handler shared across formats
					// which registration fired.
					this.mChanged(source, mFormat, data);
				}
			}
		}

	
		public delegate void ChangedHandler(object sender, string format, object data);

		//
		//add a client; they will receive the data when the format is hit anywhere on the clipoard chain
		//
		public void RegisterChangedHandler(
			ChangedHandler delegateChangedHandler, string format) 
		{
			ListenerInfo li = new ListenerInfo();
			li.mFormat = format;
			li.Changed += delegateChangedHandler;

			//send this caller any data that is already on the clipboard which matches the format
			IDataObject cbData;
			object val;
			try
			{
				// GetDataObject or GetData may throw. Errors are swallowed and the listener is
				// still registered below.
				cbData = Clipboard.GetDataObject();
				val = cbData.GetData(format);
				// The handler is called even when the format is absent, in which case val is
				// normally null.
				delegateChangedHandler(this, format, val);
			}
			catch
			{
			}

			lock( mListeners ) 
			{
				mListeners.Add( li );
			}
		}

		//
		// Something has been put on the clipboard, 
		// see if its a format one of our clients is software(not human) listening for.
		//
		private void ClipboardChanged() 
		{
			try
			{
				IDataObject cbData = Clipboard.GetDataObject();
				// Each listener has its own try, so one throwing handler does not stop the rest.
				// The lock keeps a registration from another thread out until every listener is
				// called.
				lock( mListeners ) 
				{
					foreach ( ListenerInfo li in mListeners ) 
					{
						try 
						{
							// Every listener is called on every clipboard change, with null data when
							// its format is not present.
							li.OnChanged(this, cbData.GetData(li.mFormat));
						}
						catch (Exception)
						{
						}
					}
				}
				// for testing in the cb chain watcher window only
				RefreshClipboardView(cbData);
			}
			catch
			{
			}
		}

		private void mBtnRefresh_Click(object sender, System.EventArgs e)
		{
			// A null argument makes RefreshClipboardView read the clipboard itself.
			this.RefreshClipboardView(null);
		}

		private void RefreshClipboardView(IDataObject clipboardData)
		{
			try
			{
				if (clipboardData == null)
				{
					clipboardData = Clipboard.GetDataObject();
				}
				bool found = clipboardData.GetDataPresent("EventNameValuePairList");
				mRefreshCount++;
				// For example, refresh 7 with the format present shows "007 - 09:15:30.250 -
				// True". Past 999, the count grows beyond three digits.
				mLblLastChanged.Text = 
					mRefreshCount.ToString("D3") + " - " + 
					System.DateTime.Now.ToString("HH:mm:ss.fff") + " - " + 
					found.ToString();
				// A next-window handle of 0x1A2B shows as "0x00001A2B".
				mLblNextWindow.Text = 
					"0x" + mNextWindowInCBChain.ToInt32().ToString("X8");
				mTbxFormats.Clear();
				// Passing false lists only formats stored as they are, not those the data can be
				// converted to.
				string[] formats = clipboardData.GetFormats(false);
				System.Array.Sort(formats);
				foreach(string format in formats)
				{
					mTbxFormats.AppendText(format + "\r\n");
				}
			}
			catch
			{
			}

		}
	}
}
