/*
 * xUnit tests that drive ActivityDeleterForm against an in-memory ActFramework. Each test seeds
 * activities, opens the form, picks a user in cmbUsers and clicks btnYes through Delete. It then
 * checks lblCount, the activities left and the clipboard. Controls are found by name through
 * form.Controls, so renaming a control on the form breaks these tests. The click can open modal
 * MessageBoxes, so Delete arms a timer that runs inside their message loop to close them.
 */
using System;
using System.Linq;
using System.Windows.Forms;

using Act.Framework;
using Act.Framework.Activities;
using Act.Framework.Contacts;
using Act.Framework.Users;
using Act.UI;

using Keystroke.Util.UserActivityDeleter;
using Xunit;

// One test's timer closes every form but its own dialog, so tests must not overlap.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	public class ActivityDeleterFormTests
	{
		/// <summary>
		/// xUnit creates a new instance of the class for each test, so every test starts from its
		/// own empty store.
		/// </summary>
		private readonly ActFramework _framework = new ActFramework();
		private readonly User _ann, _bob, _carol;
		private readonly Contact _acme, _globex;

		// Ann is the current user; Bob has delegated his calendar to her, Carol has not.
		public ActivityDeleterFormTests() {
			_ann = _framework.CurrentUser = _framework.Users.Add("Ann");
			_bob = _framework.Users.Add("Bob");
			_carol = _framework.Users.Add("Carol");
			_framework.CalendarDelegates.Add(_bob, _ann);
			_acme = _framework.Contacts.Add("Acme");
			_globex = _framework.Contacts.Add("Globex");
		}

		private ActivityDeleterForm Open() {
			ActivityDeleterForm form = new ActivityDeleterForm { _actApp = new ActApplication { ActFramework = _framework } };
			form.Show();
			return form;
		}

		// Clicks Delete Selected, closing the MessageBoxes that it shows.
		private static void Delete(ActivityDeleterForm form, User user) {
			((ComboBox)form.Controls["cmbUsers"]).SelectedItem = user;
			// This is the WinForms timer, so Tick runs on the UI thread and fires while a modal
			// box blocks PerformClick.
			Timer timer = new Timer { Interval = 50 };
			timer.Tick += (o, s) => {
				// ToList snapshots OpenForms first, because closing a form while enumerating the
				// live collection would change it mid-loop.
				foreach (Form open in Application.OpenForms.Cast<Form>().Where(f => f != form).ToList()) open.Close();
			};
			timer.Start();
			((Button)form.Controls["btnYes"]).PerformClick();
			// Disposing after the click returns stops the timer, so it cannot close forms during
			// later steps of the test.
			timer.Dispose();
		}

		/// <summary>
		/// Acme's activities come first and Globex's after, each in insertion order, so the asserts
		/// list expected activities in that order.
		/// </summary>
		private Activity[] Remaining() {
			return _framework.Activities.GetActivitiesForContact(_acme, FirstInstanceRestriction.None)
				.Concat(_framework.Activities.GetActivitiesForContact(_globex, FirstInstanceRestriction.None)).ToArray();
		}

		[Fact]
		public void OpeningListsTheHostsUsersByName() {
			using (ActivityDeleterForm form = Open()) {
				ComboBox users = (ComboBox)form.Controls["cmbUsers"];
				// GetItemText compares display text, so this checks that the users are shown by
				// name and in the order they were added.
				Assert.Equal(new[] { "Ann", "Bob", "Carol" }, users.Items.Cast<Object>().Select(users.GetItemText));
			}
		}

		[Fact]
		public void DeleteSelectedRemovesTheUsersActivitiesAcrossContacts() {
			_framework.Activities.Add(_acme, _bob, true);
			Activity open = _framework.Activities.Add(_acme, _bob, false);
			_framework.Activities.Add(_globex, _bob, true);
			Activity carols = _framework.Activities.Add(_acme, _carol, true);
			Activity anns = _framework.Activities.Add(_globex, _ann, false);
			using (ActivityDeleterForm form = Open()) {
				// Bob has two cleared activities and one open one. With chkAll unchecked only the
				// cleared two go, so lblCount reads 2 and open remains.
				Delete(form, _bob);
				Assert.Equal("2", form.Controls["lblCount"].Text);
				Assert.Equal(new[] { open, carols, anns }, Remaining());

				((CheckBox)form.Controls["chkAll"]).Checked = true;
				// Once chkAll is ticked, the open activity is deleted as well, leaving a count of
				// 1.
				Delete(form, _bob);
				Assert.Equal("1", form.Controls["lblCount"].Text);
				Assert.Equal(new[] { carols, anns }, Remaining());
			}
		}

		[Fact]
		public void DeleteSelectedWithNoUserDeletesNothing() {
			_framework.Activities.Add(_acme, _ann, true);
			using (ActivityDeleterForm form = Open()) {
				// With no user selected, the click deletes nothing and btnYes stays visible.
				Delete(form, null);
				Assert.Single(Remaining());
				Assert.True(form.Controls["btnYes"].Visible);
			}
		}

		// The form matches on display text, ignoring case, so BOB's activity is tried too and the
		// host refuses it: BOB has delegated nothing to Ann.
		[Fact]
		public void RefusedDeleteIsCopiedToTheClipboardAndTheRestStillGo() {
			User otherBob = _framework.Users.Add("BOB");
			_framework.Activities.Add(_acme, _bob, true);
			Activity refused = _framework.Activities.Add(_acme, otherBob, true);
			_framework.Activities.Add(_globex, _bob, true);
			using (ActivityDeleterForm form = Open()) {
				Delete(form, _bob);
				Assert.Equal(new[] { refused }, Remaining());
				// Each refused activity's ID goes to the clipboard followed by a newline. Both of
				// Bob's own activities are still deleted.
				Assert.Equal(refused.ActivityId + Environment.NewLine, Clipboard.GetText());
				Assert.True(form.Controls["btnYes"].Visible);
			}
		}

		[Fact]
		public void TickingOutOfDelegationTogglesTheCalsList() {
			using (ActivityDeleterForm form = Open()) {
				CheckBox listAll = (CheckBox)form.Controls["cboListAll"];
				// The test expects cmbCalendars to be enabled only while cboListAll is ticked.
				listAll.Checked = true;
				Assert.True(form.Controls["cmbCalendars"].Enabled);
				listAll.Checked = false;
				Assert.False(form.Controls["cmbCalendars"].Enabled);
			}
		}
	}
}
