/*
 * Builds an in-memory ActFramework with Ann as current user, three users, two contacts and five
 * activities, then runs ActivityDeleterForm against it on an STA thread.
 */
using System;
using System.Windows.Forms;

using Act.Framework;
using Act.Framework.Contacts;
using Act.Framework.Users;
using Act.UI;

using Keystroke.Util.UserActivityDeleter;

namespace Example
{
	// Plays the host's part: fills the stand-in SDK, sets _actApp and shows the dialog.
	static class Program
	{
		[STAThread]
		static void Main() {
			ActFramework framework = new ActFramework();
			User ann = framework.CurrentUser = framework.Users.Add("Ann");
			User bob = framework.Users.Add("Bob");
			User carol = framework.Users.Add("Carol");
			// Bob grants his calendar to Ann, so DeleteActivity accepts Bob's activities while Ann
			// is current but refuses Carol's.
			framework.CalendarDelegates.Add(bob, ann);

			Contact acme = framework.Contacts.Add("Acme");
			Contact globex = framework.Contacts.Add("Globex");
			framework.Activities.Add(acme, bob, true);
			framework.Activities.Add(acme, bob, false);
			framework.Activities.Add(acme, carol, true);
			framework.Activities.Add(globex, bob, true);
			framework.Activities.Add(globex, ann, false);

			Application.Run(new ActivityDeleterForm { _actApp = new ActApplication { ActFramework = framework } });
		}
	}
}
