using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Threading;

using Belsavo.Classes;

namespace Belsavo.Classes
{
	/// <summary>
	/// COM automatizačný objekt Kelp.Eat.Belsavo.Reminder.
	/// Pravidelne kontroluje na web. serveri zmeny objednávok a pokiaľ
	/// sú nejaké zmeny, upozorní na ne užívateľa ikonou v systémovej lište.
	/// </summary>
	[ProgId("Kelp.Eat.Belsavo.Reminder")]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[Guid("4CB58900-A4FB-3E56-BBDB-666B6B1B9AA4")]
	public class Reminder
	{
		/// <summary>
		/// užívateľská ikonka v tray
		/// </summary>
		private NotifyIcon notifiIcon = null;
		/// <summary>
		/// určuje interval kontroly na synchronizačnom web. serveri
		/// </summary>
		private System.Windows.Forms.Timer timer = null;
		/// <summary>
		/// vlákno zabezpečuje asynchrónnu kontrolu na synchronizačnom web. serveri
		/// </summary>
		private Thread thr = null;
		/// <summary>
		/// Objekt, nad ktorým sa vykonáva kontrola zmien
		/// </summary>
		private Embedded embedded = null;
		/// <summary>
		/// Posledná výnimka pri kontrole na synchronizačnom web. serveri
		/// </summary>
		private Exception lastException = null;
		/// <summary>
		/// true vtedy, keď je kontrola pozastavená užívateľom
		/// </summary>
		private bool userPauseControl = false;

		/// <summary>
		/// Položka menu pre pozastavenie kontroly v užívateľskej ikone v tray
		/// </summary>
		private ToolStripItem pauseToolStripItem = null;

		/// <summary>
		/// dátum a čas poslednej kontroly
		/// </summary>
		private DateTime lastControl = DateTime.MinValue;

		/// <summary>
		/// signál pre spustenie kontroly v kontrolnom vlákne
		/// </summary>
		private AutoResetEvent ars = new AutoResetEvent( false );

		/// <summary>
		/// delegát pre oznámenie zmeny stavu objednávok na serveri
		/// </summary>
		public delegate void RemindHandler(string message);

		public Reminder()
		{
		}
		public Reminder( Embedded embedded )
		{
			this.embedded = embedded;
		}

		/// <summary>
		/// Užívateľská ikona v tray
		/// </summary>
		public NotifyIcon NotifiIcon
		{
			get { return notifiIcon; }
			set { notifiIcon = value; }
		}

		/// <summary>
		/// časovač
		/// </summary>
		public System.Windows.Forms.Timer Timer
		{
			get { return timer; }
			set { timer = value; }
		}

		/// <summary>
		/// Vlákno, v ktorom prebieha kontrola stavu objednávok na web. serveri
		/// </summary>
		public Thread ControlThread
		{
			get { return thr; }
			set { thr = value; }
		}

		/// <summary>
		/// Signál pre spustenie kontroly v kontrolnom vlákne
		/// </summary>
		[ComVisible( false )]
		public AutoResetEvent Ars
		{
			get { return ars; }
			set { ars = value; }
		}

		public Embedded Embedded
		{
			get { return embedded; }
			set { embedded = value; }
		}

		/// <summary>
		/// Posledná výnimka pri kontrole
		/// </summary>
		public Exception LastException
		{
			get { return lastException; }
			set { lastException = value; }
		}

		/// <summary>
		/// Kontrola pozastavená užívateľom
		/// </summary>
		public bool UserPauseControl
		{
			get { return userPauseControl; }
			set { userPauseControl = value; }
		}

		/// <summary>
		/// dátum a čas poslednej kontroly
		/// </summary>
		public DateTime LastControl
		{
			get { return lastControl; }
			// Every stored check time is rounded, so a value read back can differ from the one
			// assigned.
			set { lastControl = GlobalClass.RoundDateTimeMiliseconds( value ); }
		}

		/// <summary>
		/// Inicializácia ikony, menu a časovača a spustenie kontroly
		/// </summary>
		/// <param name="interval"></param>
		public void InitializeReminder(int interval)
		{
			// Each call creates a new icon, timer and thread; calling it twice leaves the first
			// set running.
			notifiIcon = new NotifyIcon();
			notifiIcon.Text = "Webová jedáleň: Kontrola nových objedávok";
			notifiIcon.Icon = Resource1.Reminder;
			notifiIcon.BalloonTipTitle = "Webová jedáleň";
			notifiIcon.BalloonTipText = "Existujú nové nezosynchronizované objednávky.";
			notifiIcon.BalloonTipIcon = ToolTipIcon.Warning;
			notifiIcon.Visible = true;
			notifiIcon.ContextMenuStrip = new ContextMenuStrip();
			notifiIcon.ContextMenuStrip.Items.Add(
				"Pozastaviť kontrolu",
				Resource1.ReminderDisabled.ToBitmap(),
				new System.EventHandler( PauseControl )
			);
			// Index 0 is the pause item only because it is added first to a fresh menu;
			// PauseControl relies on this reference.
			pauseToolStripItem = notifiIcon.ContextMenuStrip.Items[ 0 ];

			// The manual check reuses timer_Tick, so it goes through the same signal and the same
			// pause check as the timer.
			notifiIcon.ContextMenuStrip.Items.Add(
				"Skontrolovať teraz",
				Resource1.ReminderInProgress.ToBitmap(),
				new System.EventHandler( timer_Tick )
			);

			notifiIcon.ContextMenuStrip.Items.Add( "-" );

			notifiIcon.ContextMenuStrip.Items.Add(
				"Stav kontroly",
				Resource1.Reminder.ToBitmap(),
				new System.EventHandler( ControlState ) 
			);

			timer = new System.Windows.Forms.Timer();
			// The timer stays off until StartReminder, which starts the worker thread first so the
			// first tick finds it waiting.
			timer.Enabled = false;

			// Milliseconds; Windows Forms rejects values of zero or less.
			timer.Interval = interval;
			timer.Tick += new System.EventHandler( timer_Tick );

			StartReminder();
		}

		/// <summary>
		/// Spustenie kontrolného vlákna a časovača
		/// </summary>
		public void StartReminder()
		{
			// A foreground thread with an endless loop; unless StopReminder aborts it, it keeps
			// the process alive after the UI closes.
			thr = new Thread( new ParameterizedThreadStart( ReminderGo ) );

			thr.Start();
			// Ticks run on the UI thread and only set the signal; the check itself runs on the
			// worker thread.
			timer.Start();
		}

		/// <summary>
		/// Zastavenie remindera
		/// </summary>
		public void StopReminder()
		{
			if( NotifiIcon != null )
			{
				NotifiIcon.Visible = false;
			}

			if( Timer != null )
			{
				Timer.Stop();
			}

			// Tests the property but aborts the field; both refer to the same thread. Join waits
			// at most 500 ms, so the thread may still be running when this returns.
			if( ControlThread != null )
			{
				thr.Abort();
				thr.Join( 500 );
			}
		}

		/// <summary>
		/// Hlavná slučka kontroly vykonávaná v samostatnom vlákne
		/// </summary>
		public void ReminderGo( object o )
		{
			// Runs until aborted; each pass handles one signal. Because the event auto-resets,
			// several Set calls before WaitOne yield one check.
			do
			{
				// ars belongs to this Reminder, so only its own timer and RunNow wake this loop.
				ars.WaitOne();

				try
				{
					// A pause skips the check entirely, so LastControl and LastException keep
					// their previous values.
					if( UserPauseControl ) 
					{
						continue;
					}

					if( embedded == null ) 
					{
						continue;
					}

					// zobrazenie indikácie kontroly
					notifiIcon.Icon = Resource1.ReminderInProgress;

					// samotná kontrola
					embedded.GetDataChanges1();

					// upozornenie užívateľa pri zistení zmien
					if( embedded.DataChanges.ChangedOrdersCount > 0 ) 
					{
						// Balloon and Remind event are raised on the worker thread, so Remind
						// handlers run there, not on the UI thread.
						notifiIcon.ShowBalloonTip( 10, "Webová jedáleň", 
							"Zmena objednávok - počet zmien: " + embedded.DataChanges.ChangedOrdersCount + "\nProsím, spustite synchronizáciu.", ToolTipIcon.Info );

						if( Remind != null ) 
						{
							Remind( "Zmena objednávok na webovej jeldálni. Počet: " + embedded.DataChanges.ChangedOrdersCount );
						}
					}

					// úspešná kontrola a vymazanie prípadnej poslednej chyby
					LastControl = GlobalClass.RoundDateTimeMiliseconds( DateTime.Now );
					// A successful check clears the earlier error, so ControlState reports only
					// the latest outcome.
					LastException = null;
					lock( notifiIcon ) notifiIcon.Icon = UserPauseControl ? Resource1.ReminderDisabled : Resource1.Reminder;
				}
				catch( Exception exc )
				{
					// pri chybe indikácia v užívateľskej ikone
					LastException = exc;
					// The time is recorded on failure too, so ControlState can tell "not yet run"
					// (MinValue) from "failed".
					LastControl = GlobalClass.RoundDateTimeMiliseconds( DateTime.Now );
					notifiIcon.ShowBalloonTip( 10, "Webová jedáleň", "Nie je možné zistiť stav objednávok: " + exc.Message, ToolTipIcon.Warning );

					// The error icon stays until the next successful check or a pause toggle.
					lock( notifiIcon ) notifiIcon.Icon = UserPauseControl ? Resource1.ReminderDisabled : Resource1.ReminderError;
				}

			} while( true );
		}

		/// <summary>
		/// Pozastavenie alebo obnovenie kontroly užívateľom
		/// </summary>
		private void PauseControl( object sender, EventArgs e )
		{
			// Read by the worker thread on its next signal; a check already running is not
			// interrupted.
			UserPauseControl = !UserPauseControl;

			pauseToolStripItem.Text = UserPauseControl ? "Obnoviť kontrolu" : "Pozastaviť kontrolu";
			pauseToolStripItem.Image = UserPauseControl ? Resource1.Reminder.ToBitmap() : Resource1.ReminderDisabled.ToBitmap();

			// Resuming resets the icon to normal even if the last check failed.
			lock( notifiIcon ) notifiIcon.Icon = UserPauseControl ? Resource1.ReminderDisabled : Resource1.Reminder;
		}

		/// <summary>
		/// Zobrazenie stavu poslednej kontroly v MessageBoxe
		/// </summary>
		private void ControlState( object sender, EventArgs e )
		{
			try
			{
				string info = "";
				// MinValue means no check has finished, whether successful or not.
				if( LastControl == DateTime.MinValue )
				{
					info = "Kontrola ešte nebola vykonaná.";
				}
				else if( LastException != null )
				{
					info = "Posledná kontrola " + LastControl.ToString() + " skončila neúspešne.\n\n" + LastException.Message;
				}
				else
				{
					info = "Posledná kontrola " + LastControl.ToString() + " prebehla v poriadku.";
					// DataChanges is shown from the last successful check; the error branch above
					// takes precedence.
					if( embedded != null )
					{
						if( embedded.DataChanges.ChangedOrdersCount > 0 )
						{
							info += "\nNa webovej jedálni sa zmenili objednávky. Počet: " + embedded.DataChanges.ChangedOrdersCount;
						}
						else
						{
							info += "\nNa webovej jedálni nie sú zmeny objednávok.";
						}
					}
				}

				// kontrola, či je kontrola pozastavená užívateľom
				if( UserPauseControl ) 
				{
					info = "Kontrola pozastavená užívateľom.\n" + info;
				}

				MessageBox.Show( info, "Kontrola web. jedálne", MessageBoxButtons.OK, MessageBoxIcon.Information );
			}
			catch( Exception exc )
			{
				// A failure showing the dialog is stored as if it were a check error and is
				// overwritten by the next check.
				LastException = exc;
			}
		}

		/// <summary>
		/// Tick časovača spúšťa kontrolu
		/// </summary>
		private void timer_Tick( object sender, EventArgs e )
		{
			RunNow();
		}

		/// <summary>
		/// Okamžité spustenie kontroly
		/// </summary>
		internal void RunNow()
		{
			// Only signals the worker; returns at once without waiting for the check.
			ars.Set();
		}

		/// <summary>
		/// udalosť pri zistení zmeny objednávok
		/// </summary>
		public event RemindHandler Remind;
	}
}
