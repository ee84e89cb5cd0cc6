using System;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace App.Tests
{
	/// <summary>
	/// Drives the program's modal dialogs from a timer of the dialog's own message loop.
	/// </summary>
	static class Ui
	{
		/// <summary>
		/// Once a visible modal T opens, hands it to handle; with no T after ten seconds, closes the open
		/// modal dialog so the test goes on and fails.
		/// </summary>
		public static void WhenShown<T>(Action<T> handle) where T : Form
		{
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
			DateTime deadline = DateTime.Now.AddSeconds(10);
			timer.Interval = 100;
			timer.Tick += delegate
			{
				foreach (Form form in Application.OpenForms)
				{
					if (form is T && form.Visible && form.Modal)
					{
						timer.Dispose();
						handle((T)form);
						return;
					}
				}
				if (DateTime.Now < deadline)
					return;
				timer.Dispose();
				foreach (Form form in Application.OpenForms)
				{
					if (form.Modal)
					{
						form.Close();
						return;
					}
				}
			};
			timer.Start();
		}

		public static void Pump(Func<bool> done)
		{
			DateTime deadline = DateTime.Now.AddSeconds(30);
			while (!done() && DateTime.Now < deadline)
			{
				Application.DoEvents();
				Thread.Sleep(10);
			}
		}

		public static T Find<T>(Control parent, string name) where T : Control
		{
			return (T)parent.Controls.Find(name, true)[0];
		}
	}
}
