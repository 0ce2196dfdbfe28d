// Stand-in for the host CRM's SDK, which no registry serves: a plain in-memory store with the
// members that the dialog calls and the few Add calls that the example and tests fill it with.
using System;
using System.Collections.Generic;
using System.Linq;

using Act.Framework;
using Act.Framework.Activities;
using Act.Framework.CalendarDelegates;
using Act.Framework.Contacts;
using Act.Framework.Users;

namespace Act.UI
{
	public class ActApplication
	{
		public ActFramework ActFramework { get; set; }
	}
}

namespace Act.Shared.Collections
{
	public class SortCriteria { }
}

namespace Act.Framework
{
	public class ActFramework
	{
		public ActFramework() { Activities = new ActivityAccessors.ActivityManager(this); }

		public UserManager Users { get; } = new UserManager();
		public User CurrentUser { get; set; }
		public CalendarDelegateManager CalendarDelegates { get; } = new CalendarDelegateManager();
		public ContactManager Contacts { get; } = new ContactManager();
		public ActivityAccessors.ActivityManager Activities { get; }
	}
}

namespace Act.Framework.Users
{
	public class User
	{
		public Guid ID { get; } = Guid.NewGuid();
		public String Name { get; set; }

		public override String ToString() { return Name; }
	}

	public class UserManager
	{
		private readonly List<User> _users = new List<User>();

		public User[] Users { get { return _users.ToArray(); } }

		public User Add(String name) {
			User user = new User { Name = name };
			_users.Add(user);
			return user;
		}
	}
}

namespace Act.Framework.CalendarDelegates
{
	/// <summary>A grant by which Grantor lets Accessor work on Grantor's calendar.</summary>
	public class CalendarDelegateGrantor
	{
		public User Grantor { get; set; }
		public User Accessor { get; set; }
	}

	public class CalendarDelegateManager
	{
		private readonly List<CalendarDelegateGrantor> _grants = new List<CalendarDelegateGrantor>();

		public void Add(User grantor, User accessor) {
			_grants.Add(new CalendarDelegateGrantor { Grantor = grantor, Accessor = accessor });
		}

		public CalendarDelegateGrantor GetCalendarDelegateGrantorByAccessorId(Guid id) {
			return _grants.FirstOrDefault(g => g.Accessor.ID == id);
		}
	}
}

namespace Act.Framework.Contacts
{
	public class Contact
	{
		public String Name { get; set; }

		public override String ToString() { return Name; }
	}

	public class ContactList : List<Contact>
	{
		public ContactList(IEnumerable<Contact> contacts) : base(contacts) { }
	}

	public class ContactManager
	{
		private readonly List<Contact> _contacts = new List<Contact>();

		public ContactList GetContacts(Shared.Collections.SortCriteria[] sort) { return new ContactList(_contacts); }

		public Contact Add(String name) {
			Contact contact = new Contact { Name = name };
			_contacts.Add(contact);
			return contact;
		}
	}
}

namespace Act.Framework.Activities
{
	public enum FirstInstanceRestriction { None }

	public class Activity
	{
		internal Contact Contact;
		internal User Owner;

		public Guid ActivityId { get; } = Guid.NewGuid();
		public Boolean IsCleared { get; set; }
		/// <summary>Display name of the user whose calendar the activity is on.</summary>
		public String ScheduledFor { get { return Owner.Name; } }
	}
}

namespace Act.Framework.ActivityAccessors
{
	public class ActivityManager
	{
		private readonly ActFramework _framework;
		private readonly List<Activity> _activities = new List<Activity>();

		internal ActivityManager(ActFramework framework) { _framework = framework; }

		public Activity Add(Contact contact, User scheduledFor, Boolean cleared) {
			Activity activity = new Activity { Contact = contact, Owner = scheduledFor, IsCleared = cleared };
			_activities.Add(activity);
			return activity;
		}

		/// <summary>Returns a copy, so deleting while enumerating it is safe.</summary>
		public Activity[] GetActivitiesForContact(Contact contact, FirstInstanceRestriction restriction) {
			return _activities.Where(a => a.Contact == contact).ToArray();
		}

		/// <summary>Only the current user's calendar, or the grantor's, may be deleted from.</summary>
		public void DeleteActivity(Activity activity, CalendarDelegateGrantor grantor, Boolean deleteSeries) {
			if (activity.Owner != _framework.CurrentUser && (grantor == null || grantor.Grantor != activity.Owner))
				throw new UnauthorizedAccessException("No access to the calendar of " + activity.ScheduledFor);
			_activities.Remove(activity);
		}
	}
}
