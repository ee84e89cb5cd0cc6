/*
 * Checks that the main window opens with a visible legend and that each menu entry opens its own
 * dialog type. Opened registers a handler that records the type of the next shown form and closes
 * it, then clicks the item. The About test checks how a version point is formatted.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace App.Tests
{
	public class StartTests
	{
		[Fact]
		public void MainWindowShowsLegendAndOpensEachDialogFromItsMenu()
		{
			using (MainForm form = new MainForm())
			{
				form.Show();
				Assert.Contains(Application.OpenForms.Cast<Form>(), candidate => candidate is LegendForm && candidate.Visible);
				Menu.MenuItemCollection menu = form.Menu.MenuItems;
				Assert.Equal(typeof(MillsSettingsForm), Opened(menu[2].MenuItems[0]));
				Assert.Equal(typeof(DateRangeForm), Opened(menu[2].MenuItems[1]));
				Assert.Equal(typeof(SprayLogForm), Opened(menu[3]));
				Assert.Equal(typeof(PasswordForm), Opened(menu[4].MenuItems[1]));
				Assert.Equal(typeof(AboutForm), Opened(menu[5]));
				// The spray entry's caption is expected to be the localized Sprays text.
				Assert.Equal(MainForm.localizer.GetText(LocalizedStrings.StringKey.Sprays), menu[3].Text);
			}
		}

		private static Type Opened(MenuItem item)
		{
			Type opened = null;
			Ui.WhenShown<Form>(delegate (Form dialog)
			{
				opened = dialog.GetType();
				dialog.Close();
			});
			item.PerformClick();
			return opened;
		}

		[Fact]
		public void AboutShowsTheVersionAfterTheLocalizedPrefix()
		{
			using (AboutForm form = new AboutForm(new Point(2, 5)))
			{
				// Point(2, 5) is expected to show as "2.05": the second part is padded to two
				// digits.
				Assert.Equal(MainForm.localizer.GetText(LocalizedStrings.StringKey.Version) + "2.05", Ui.Find<Label>(form, "label_version").Text);
			}
		}
	}
}
