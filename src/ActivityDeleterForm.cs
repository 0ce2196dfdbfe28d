/*
 * Windows Forms dialog that deletes Act framework activities scheduled for a chosen user. On load
 * it fills the user list; clicking the button walks every contact, fetches its activities, and
 * deletes those whose ScheduledFor text matches the chosen user. Only cleared activities are
 * deleted unless "Delete all activities" is checked. IDs of activities whose deletion throws are
 * copied to the clipboard at the end.
 */
using System;
using System.Collections.Generic;

using Act.Framework;
using Act.Framework.Activities;
using Act.Framework.ActivityAccessors;
using Act.Framework.CalendarDelegates;
using Act.Framework.Contacts;
using Act.Framework.Users;
using Act.Shared.Collections;

using Act.UI;
using System.Windows.Forms;

namespace Keystroke.Util.UserActivityDeleter
{
	public class ActivityDeleterForm : Form
	{
		/// <summary>
		/// Must be assigned before the form loads, since Load and the click handler read it
		/// directly.
		/// </summary>
		public ActApplication _actApp { get; set; }

		private System.ComponentModel.IContainer _components;
		private Label lblUsers;
		private ComboBox cmbUsers;
		private ProgressBar pbProgress;
		private Button btnYes;
		private Label lblNote;
		private Label lblCount;
		private CheckBox chkAll;
		private CheckBox cboListAll;
		private ComboBox cmbCalendars;
		private Label lblCalendars;

		public ActivityDeleterForm() {

			InitializeComponent();

			
		}

		private void ActivityDeleterForm_Load(Object o, EventArgs s) {

			cmbUsers.Items.AddRange(_actApp.ActFramework.Users.Users);
		}

		private void btnYes_Click(Object o, EventArgs s) {
			// With no user selected there is nothing to match, so the click does nothing.
			if (cmbUsers.SelectedItem == null) return;

			pbProgress.Visible = true;
			btnYes.Visible = false;

			int count = 0;
			lblCount.Text = count.ToString();
			String output = "";
			// The current user's delegate grantor, passed to every DeleteActivity call.
			CalendarDelegateGrantor grantor = _actApp.ActFramework.CalendarDelegates.GetCalendarDelegateGrantorByAccessorId(_actApp.ActFramework.CurrentUser.ID);

			ContactList cl = _actApp.ActFramework.Contacts.GetContacts(new SortCriteria[0]);
			// One progress step per contact; with zero contacts the loop never runs.
			pbProgress.Maximum = cl.Count;
			pbProgress.Value = 0;
			foreach (Contact c in cl)
			{
				pbProgress.Value += 1;
				lblCount.Text = count.ToString();
				
				// Lets the progress bar and count repaint during the long synchronous loop.
				Application.DoEvents();
				try
				{
					foreach (Activity act in _actApp.ActFramework.Activities.GetActivitiesForContact(c, FirstInstanceRestriction.None))
					{
						try
						{
							if (!chkAll.Checked)
							{
								if (!act.IsCleared) continue;
							}

							// Compares the text case-insensitively, so "chris" matches "CHRIS".
							if (act.ScheduledFor.ToLower() != cmbUsers.Text.ToLower()) continue;
							
							//Delete it
							_actApp.ActFramework.Activities.DeleteActivity(act, grantor, true);
							
							//Inc Counter
							count++;
						}
						catch
						{
							// A failed deletion records its ID, one per line, and the loop moves
							// on to the next activity.
							output += act.ActivityId + Environment.NewLine;
						}
					}
				}
				catch (Exception ex)
				{
					// A failure while fetching a contact's activities is reported, and processing
					// continues with the next contact.
					MessageBox.Show("Error processing contact: " + c.ToString() + ":" + ex.ToString() , "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}

			}
			lblCount.Text = count.ToString();

			MessageBox.Show("Done");
			if (string.IsNullOrEmpty(output))
			{
				pbProgress.Visible = false;
				btnYes.Visible = true;
				return;
			}
			else
			{
				Clipboard.SetText(output);
				MessageBox.Show("Activities that could not be deleted were copied to the clipboard.");
			}

			pbProgress.Visible = false;
			btnYes.Visible = true;

		}

		private void cboListAll_Changed(Object o, EventArgs s) {
			if (cboListAll.Checked) cmbCalendars.Enabled = true;
			else cmbCalendars.Enabled = false;
		}

		protected override void Dispose(Boolean disposing) {
			if (disposing) {
				if (_components != null) _components.Dispose();
			}

			base.Dispose(disposing);
		}

		#region Designer

		private void InitializeComponent() {
			lblUsers = new Label();
			cmbUsers = new ComboBox();
			pbProgress = new ProgressBar();
			btnYes = new Button();
			lblCount = new Label();
			lblCalendars = new Label();
			cboListAll = new CheckBox();
			chkAll = new CheckBox();
			cmbCalendars = new ComboBox();
			lblNote = new Label();
			SuspendLayout();
			// 
			// lblUsers
			// 
			lblUsers.AutoSize = true;
			lblUsers.Location = new System.Drawing.Point(12, 23);
			lblUsers.Name = "lblUsers";
			lblUsers.Size = new System.Drawing.Size(32, 13);
			lblUsers.TabIndex = 0;
			lblUsers.Text = "User:";
			// 
			// cmbUsers
			// 
			cmbUsers.DropDownStyle = ComboBoxStyle.DropDownList;
			cmbUsers.FormattingEnabled = true;
			cmbUsers.Location = new System.Drawing.Point(61, 20);
			cmbUsers.Name = "cmbUsers";
			cmbUsers.Size = new System.Drawing.Size(151, 21);
			cmbUsers.TabIndex = 1;
			// 
			// pbProgress
			// 
			pbProgress.Location = new System.Drawing.Point(9, 174);
			pbProgress.Name = "pbProgress";
			pbProgress.Size = new System.Drawing.Size(372, 23);
			pbProgress.TabIndex = 2;
			pbProgress.Visible = false;
			// 
			// btnYes
			// 
			btnYes.Location = new System.Drawing.Point(127, 174);
			btnYes.Name = "btnYes";
			btnYes.Size = new System.Drawing.Size(127, 23);
			btnYes.TabIndex = 3;
			btnYes.Text = "Delete Selected";
			btnYes.UseVisualStyleBackColor = true;
			btnYes.Click += btnYes_Click;
			// 
			// lblCount
			// 
			lblCount.AutoSize = true;
			lblCount.Location = new System.Drawing.Point(110, 144);
			lblCount.Name = "lblCount";
			lblCount.Size = new System.Drawing.Size(0, 13);
			lblCount.TabIndex = 5;
			// 
			// lblCalendars
			// 
			lblCalendars.AutoSize = true;
			lblCalendars.Location = new System.Drawing.Point(12, 83);
			lblCalendars.Name = "lblCalendars";
			lblCalendars.Size = new System.Drawing.Size(34, 13);
			lblCalendars.TabIndex = 0;
			lblCalendars.Text = "Cals:";
			// 
			// cboListAll
			// 
			cboListAll.AutoSize = true;
			cboListAll.Location = new System.Drawing.Point(12, 56);
			cboListAll.Name = "cboListAll";
			cboListAll.Size = new System.Drawing.Size(196, 17);
			cboListAll.TabIndex = 7;
			cboListAll.Text = "Also Delete Events Out of Deleagation";
			cboListAll.UseVisualStyleBackColor = true;
			cboListAll.CheckedChanged += cboListAll_Changed;
			// 
			// chkAll
			// 
			chkAll.AutoSize = true;
			chkAll.Location = new System.Drawing.Point(218, 22);
			chkAll.Name = "chkAll";
			chkAll.Size = new System.Drawing.Size(120, 17);
			chkAll.TabIndex = 6;
			chkAll.Text = "Delete all activities";
			chkAll.UseVisualStyleBackColor = true;
			// 
			// cmbCalendars
			// 
			cmbCalendars.DropDownStyle = ComboBoxStyle.DropDownList;
			cmbCalendars.FormattingEnabled = true;
			cmbCalendars.Location = new System.Drawing.Point(61, 79);
			cmbCalendars.Name = "cmbCalendars";
			cmbCalendars.Size = new System.Drawing.Size(151, 21);
			cmbCalendars.TabIndex = 8;
			// 
			// lblNote
			// 
			lblNote.AutoSize = true;
			lblNote.Location = new System.Drawing.Point(9, 144);
			lblNote.Name = "lblNote";
			lblNote.Size = new System.Drawing.Size(95, 13);
			lblNote.TabIndex = 4;
			lblNote.Text = "Activities removed:";
			// 
			// ActivityDeleterForm
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new System.Drawing.Size(396, 209);
			Controls.Add(cmbCalendars);
			Controls.Add(cboListAll);
			Controls.Add(chkAll);
			Controls.Add(lblCount);
			Controls.Add(lblNote);
			Controls.Add(btnYes);
			Controls.Add(pbProgress);
			Controls.Add(cmbUsers);
			Controls.Add(lblCalendars);
			Controls.Add(lblUsers);
			FormBorderStyle = FormBorderStyle.FixedSingle;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "ActivityDeleterForm";
			StartPosition = FormStartPosition.CenterParent;
			Text = "Delete User Activities";
			Load += ActivityDeleterForm_Load;
			ResumeLayout(false);
			PerformLayout();

		}

		#endregion
	}
}
